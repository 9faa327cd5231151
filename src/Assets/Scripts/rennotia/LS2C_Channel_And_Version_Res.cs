/*
 * Wraps a required int code, an optional flag and an optional download string as a channel and
 * version reply that protobuf-net maps by tag number.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LS2C_Channel_And_Version_Res")]
	public class LS2C_Channel_And_Version_Res
	{
		private int _errorCode;
		/// <summary>
		/// A false flag equals its DefaultValue and is left off the wire, so a reader sees false
		/// whether it was sent or not.
		/// </summary>
		private bool _isEnforceUpgrade = default(bool);
		/// <summary>
		/// Starts as the empty string, so an absent field reads as "" rather than null, and an
		/// empty value is not written.
		/// </summary>
		private string _versionDownload = string.Empty;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"isEnforceUpgrade", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isEnforceUpgrade
		{
			get { return _isEnforceUpgrade; }
			set { _isEnforceUpgrade = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"versionDownload", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string versionDownload
		{
			get { return _versionDownload; }
			set { _versionDownload = value; }
		}
	}
}

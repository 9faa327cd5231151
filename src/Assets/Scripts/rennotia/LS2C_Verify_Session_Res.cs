/*
 * Carries a session verification reply under tags 1 to 9. It holds a required int code and session
 * string, then six optional strings and an optional int flag. Each property simply wraps its field
 * for protobuf-net.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LS2C_Verify_Session_Res")]
	public class LS2C_Verify_Session_Res
	{
		private int _errorCode;
		/// <summary>
		/// The session string is required. Unlike the six optional strings below, it has no
		/// initializer, so it is null until assigned or decoded.
		/// </summary>
		private string _sessionId;
		/// <summary>
		/// The optional strings start as "" to match DefaultValue(""), and protobuf-net skips an
		/// empty value when writing. Sending "" and not sending the field therefore both decode to
		/// "", and a reader cannot tell them apart.
		/// </summary>
		private string _cuid = string.Empty;
		private string _fPlayerId = string.Empty;
		private string _fDeviceId = string.Empty;
		private string _fTypeId = string.Empty;
		private string _dTypeId = string.Empty;
		private string _dPlayerId = string.Empty;
		/// <summary>
		/// Defaults to zero, and a zero flag is not written but reads back as zero. A negative
		/// value, written as a TwosComplement varint, takes ten bytes.
		/// </summary>
		private int _bindFlag = default(int);

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"sessionId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string sessionId
		{
			get { return _sessionId; }
			set { _sessionId = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"cuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string cuid
		{
			get { return _cuid; }
			set { _cuid = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"fPlayerId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string fPlayerId
		{
			get { return _fPlayerId; }
			set { _fPlayerId = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"fDeviceId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string fDeviceId
		{
			get { return _fDeviceId; }
			set { _fDeviceId = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"fTypeId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string fTypeId
		{
			get { return _fTypeId; }
			set { _fTypeId = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"dTypeId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string dTypeId
		{
			get { return _dTypeId; }
			set { _dTypeId = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"dPlayerId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string dPlayerId
		{
			get { return _dPlayerId; }
			set { _dPlayerId = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"bindFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int bindFlag
		{
			get { return _bindFlag; }
			set { _bindFlag = value; }
		}
	}
}

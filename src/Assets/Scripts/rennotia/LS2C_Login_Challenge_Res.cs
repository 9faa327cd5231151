/*
 * Carries a required int code and two optional byte arrays under tags 3 and 4 as a login challenge
 * reply. Tag 2 is not used by this contract.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LS2C_Login_Challenge_Res")]
	public class LS2C_Login_Challenge_Res
	{
		private int _errorCode;
		/// <summary>
		/// Both arrays default to null, and protobuf-net writes nothing for null. A reply without
		/// them therefore decodes with null here rather than an empty array, so check for null
		/// before reading Length.
		/// </summary>
		private byte[] _salt = default(byte[]);
		private byte[] _b = default(byte[]);

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"salt", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(byte[]))]
		public byte[] salt
		{
			get { return _salt; }
			set { _salt = value; }
		}

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"b", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(byte[]))]
		public byte[] b
		{
			get { return _b; }
			set { _b = value; }
		}
	}
}

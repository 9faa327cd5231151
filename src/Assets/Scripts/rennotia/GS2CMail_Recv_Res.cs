/*
 * Reply delivering a single Mail_Proto together with an error code; both tags are marked required.
 */
namespace rennotia
{
	using ProtoBuf;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Mail_Recv_Res")]
  public class GS2C_Mail_Recv_Res
  {
		
		/// <summary>
		/// There is no initializer, so this stays null if the decoded bytes contain no tag 1.
		/// Callers should test it before reading its fields.
		/// </summary>
		private Mail_Proto _mail;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"mail", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public Mail_Proto mail
		{
			get { return _mail; }
			set { _mail = value; }
		}
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
  }

}

/*
 * Reply with an error code and an unread-mail count. Both fields are required, so a count of 0 is
 * still written, unlike the optional counts in several other replies.
 */
namespace rennotia
{
	using ProtoBuf;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Mail_Get_New_Num_Res")]
  public class GS2C_Mail_Get_New_Num_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		private int _newMailNum;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"newMailNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int newMailNum
		{
			get { return _newMailNum; }
			set { _newMailNum = value; }
		}
  }

}

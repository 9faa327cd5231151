/*
 * Reply returning an error code and an optional operation id, declared as a protobuf-net contract.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_OSS_Del_Bucket_Res")]
  public class GS2C_OSS_Del_Bucket_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		private int _operateId = (int)0;
		/// <summary>
		/// Optional with DefaultValue 0, so id 0 is not sent and reads back as 0.
		/// GS2C_OSS_Notify_End_Res marks its operateId required instead.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int operateId
		{
			get { return _operateId; }
			set { _operateId = value; }
		}
  }

}

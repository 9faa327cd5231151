/*
 * Reply returning an error code with the operation id, bucket name, object key and a buffer index.
 * Every field after the error code is optional, and each is omitted when it holds its default.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_OSS_Put_Bucket_Res")]
  public class GS2C_OSS_Put_Bucket_Res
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
		/// Optional with DefaultValue 0, so id 0 is not written and reads back as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int operateId
		{
			get { return _operateId; }
			set { _operateId = value; }
		}
		private string _bucket = string.Empty;
		/// <summary>
		/// Strings start as "" to match DefaultValue(""), so an absent bucket or key decodes as "",
		/// not null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"bucket", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string bucket
		{
			get { return _bucket; }
			set { _bucket = value; }
		}
		private string _objKey = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"objKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string objKey
		{
			get { return _objKey; }
			set { _objKey = value; }
		}
		private int _bufIndex = (int)0;
		/// <summary>
		/// Optional with DefaultValue 0, so an index of 0 is never sent. A reader cannot tell index
		/// 0 from an index that was left out.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"bufIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int bufIndex
		{
			get { return _bufIndex; }
			set { _bufIndex = value; }
		}
  }

}

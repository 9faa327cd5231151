/*
 * Reply returning an error code and a list of nested UserBucket records. Each record holds a
 * required operation id plus optional game id, bucket, object key, gold amount, save time, an md5
 * string, fname and an integer type. Records are decoded in wire order and appended to the list.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_OSS_Get_Bucket_Res")]
  public class GS2C_OSS_Get_Bucket_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		/// <summary>
		/// Getter-only list filled by appending, so it is empty rather than null when the reply has
		/// no records.
		/// </summary>
		private readonly System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Res.UserBucket> _userBuckets = new System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Res.UserBucket>();
		[global::ProtoBuf.ProtoMember(2, Name=@"userBuckets", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Res.UserBucket> userBuckets
		{
			get { return _userBuckets; }
		}
	
		/// <summary>
		/// One stored-object record. Only operateId is required; every other field is left out of
		/// the bytes when it holds its default.
		/// </summary>
		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserBucket")]
  		public class UserBucket
		{
			private int _operateId;
			/// <summary>
			/// Required, so it is written even when 0. This differs from the optional operateId in
			/// the put and delete replies.
			/// </summary>
			[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int operateId
			{
				get { return _operateId; }
				set { _operateId = value; }
			}
			private int _gameId = (int)0;
			/// <summary>
			/// Optional with DefaultValue 0, so game id 0 is not sent and reads back as 0.
			/// </summary>
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			[global::System.ComponentModel.DefaultValue(default(int))]
			public int gameId
			{
				get { return _gameId; }
				set { _gameId = value; }
			}
			private string _bucket = string.Empty;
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
			private long _gold = (long)0;
			/// <summary>
			/// A 64-bit TwosComplement value defaulting to 0. A negative amount would be encoded as
			/// ten bytes, and 0 is omitted.
			/// </summary>
			[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			[global::System.ComponentModel.DefaultValue(default(long))]
			public long gold
			{
				get { return _gold; }
				set { _gold = value; }
			}
			private string _saveTime = string.Empty;
			/// <summary>
			/// The save time arrives as a string, not a number, so any comparison or ordering has
			/// to parse it first.
			/// </summary>
			[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"saveTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string saveTime
			{
				get { return _saveTime; }
				set { _saveTime = value; }
			}
			private string _md5 = string.Empty;
			/// <summary>
			/// Plain text defaulting to ""; this code runs no check against it.
			/// </summary>
			[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"md5", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string md5
			{
				get { return _md5; }
				set { _md5 = value; }
			}
			private string _fname = string.Empty;
			[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"fname", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string fname
			{
				get { return _fname; }
				set { _fname = value; }
			}
			private int _type = (int)0;
			/// <summary>
			/// Optional integer defaulting to 0, which is omitted on the wire; the meaning of its
			/// values is not defined here.
			/// </summary>
			[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			[global::System.ComponentModel.DefaultValue(default(int))]
			public int type
			{
				get { return _type; }
				set { _type = value; }
			}
		}
		
  }

}

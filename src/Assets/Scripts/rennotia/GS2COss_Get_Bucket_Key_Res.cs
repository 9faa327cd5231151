/*
 * Reply returning an error code and a list of nested UserBucketKey entries. Each entry holds an
 * integer key type and five strings: endpoint, access key id, access key secret, security token
 * and expiration. All entry fields are optional, so a receiver must treat any of them as possibly
 * empty.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_OSS_Get_Bucket_Key_Res")]
  public class GS2C_OSS_Get_Bucket_Key_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		/// <summary>
		/// Getter-only list that decoding appends to, so merging two replies into one instance
		/// keeps the entries from both.
		/// </summary>
		private readonly System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Key_Res.UserBucketKey> _userBucketKeys = new System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Key_Res.UserBucketKey>();
		[global::ProtoBuf.ProtoMember(2, Name=@"userBucketKeys", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<GS2C_OSS_Get_Bucket_Key_Res.UserBucketKey> userBucketKeys
		{
			get { return _userBucketKeys; }
		}
	
		/// <summary>
		/// One key record. Every field has a default matching its initializer, so fields holding
		/// defaults are not transmitted.
		/// </summary>
		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserBucketKey")]
  		public class UserBucketKey
		{
			private int _keyType = (int)0;
			/// <summary>
			/// Optional integer defaulting to 0; a type of 0 is omitted and cannot be told apart
			/// from a missing value.
			/// </summary>
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"keyType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			[global::System.ComponentModel.DefaultValue(default(int))]
			public int keyType
			{
				get { return _keyType; }
				set { _keyType = value; }
			}
			private string _endpoint = string.Empty;
			/// <summary>
			/// This and the following strings start as "" to match DefaultValue(""), so an empty
			/// value is not written and reads back as "", never null.
			/// </summary>
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"endpoint", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string endpoint
			{
				get { return _endpoint; }
				set { _endpoint = value; }
			}
			private string _accessKeyId = string.Empty;
			[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"accessKeyId", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string accessKeyId
			{
				get { return _accessKeyId; }
				set { _accessKeyId = value; }
			}
			private string _accessKeySecret = string.Empty;
			[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"accessKeySecret", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string accessKeySecret
			{
				get { return _accessKeySecret; }
				set { _accessKeySecret = value; }
			}
			private string _securityToken = string.Empty;
			[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"securityToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string securityToken
			{
				get { return _securityToken; }
				set { _securityToken = value; }
			}
			private string _expiration = string.Empty;
			/// <summary>
			/// The expiration is kept as plain text. Nothing here parses it, so its format is
			/// whatever the sender supplies.
			/// </summary>
			[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"expiration", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string expiration
			{
				get { return _expiration; }
				set { _expiration = value; }
			}
		}
		
  }

}

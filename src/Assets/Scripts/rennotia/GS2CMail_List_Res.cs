/*
 * Reply returning a list of Mail_Proto entries, an error code and an optional total count,
 * declared as a protobuf-net contract.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Mail_List_Res")]
  public class GS2C_Mail_List_Res
  {
		
		private readonly System.Collections.Generic.List<Mail_Proto> _mail = new System.Collections.Generic.List<Mail_Proto>();
		/// <summary>
		/// The list sits at tag 1, ahead of errorCode at tag 2. Readers match fields by tag, so
		/// this order only affects how the bytes are laid out, not how they decode.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name=@"mail", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<Mail_Proto> mail
		{
			get { return _mail; }
		}
  		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		private int _totalMailNum = default(int);
		/// <summary>
		/// Optional with DefaultValue 0, so a total of 0 is omitted. Nothing here ties this value
		/// to the number of entries in the mail list.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"totalMailNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int totalMailNum
		{
			get { return _totalMailNum; }
			set { _totalMailNum = value; }
		}
  }

}

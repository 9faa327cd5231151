/*
 * Reply carrying an error code, the reward items handed out and the id of the mail they came from.
 * It reuses the shared RewardItem contract for the list elements.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Mail_Get_Item_Res")]
  public class GS2C_Mail_Get_Item_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		/// <summary>
		/// Getter-only list filled by appending decoded items, so it is an empty list, never null,
		/// when no items arrive.
		/// </summary>
		private readonly System.Collections.Generic.List<RewardItem> _items = new System.Collections.Generic.List<RewardItem>();
		[global::ProtoBuf.ProtoMember(2, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<RewardItem> items
		{
			get { return _items; }
		}
  			private long _mailId = default(long);
		/// <summary>
		/// Optional with DefaultValue 0, so a mail id of 0 is not written and reads back as 0 from
		/// the initializer.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"mailId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long mailId
		{
			get { return _mailId; }
			set { _mailId = value; }
		}
  }

}

/*
 * An item id and quantity pair, used as the list element in Mail_Proto and GS2C_Mail_Get_Item_Res.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RewardItem")]
  public class RewardItem
  {
		
		private int _itemId = default(int);
		/// <summary>
		/// Both fields are optional with default 0. An entry with id 0 and quantity 0 encodes as an
		/// empty sub-message, but it still decodes as one element of the list.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int itemId
		{
			get { return _itemId; }
			set { _itemId = value; }
		}
		private int _itemNum = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"itemNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int itemNum
		{
			get { return _itemNum; }
			set { _itemNum = value; }
		}
  }

}

/*
 * Carries a purchase-count reply as a protobuf-net contract: an error code, an overall purchase
 * count and a repeated list of nested PayGood entries, each pairing a good id with its own count.
 * Fields are matched on the wire by their tag numbers, not by property names or declaration order.
 * Renaming a property leaves the encoded bytes unchanged, but changing a tag breaks any peer still
 * using the old one.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Get_Player_Pay_Info_Res")]
  public class GS2C_Get_Player_Pay_Info_Res
  {
		
		private int _errorcode;
		/// <summary>
		/// Required, so protobuf-net writes it even when it is 0. With TwosComplement, a negative
		/// code such as -1 goes out as a ten-byte varint, while 300 takes two bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorcode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorcode
		{
			get { return _errorcode; }
			set { _errorcode = value; }
		}
		private int _totalBuyTimes = (int)0;
		/// <summary>
		/// Optional with DefaultValue 0, so a count of 0 is left off the wire. The reader then
		/// keeps the field initializer, which is also 0; keep the initializer and the DefaultValue
		/// equal or absent and zero values will disagree.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"totalBuyTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int totalBuyTimes
		{
			get { return _totalBuyTimes; }
			set { _totalBuyTimes = value; }
		}
		/// <summary>
		/// There is no setter, so protobuf-net appends each decoded PayGood to the list created
		/// here. The list is never null, and merging a second message into the same instance adds
		/// entries rather than replacing them.
		/// </summary>
		private readonly System.Collections.Generic.List<GS2C_Get_Player_Pay_Info_Res.PayGood> _payGoods = new System.Collections.Generic.List<GS2C_Get_Player_Pay_Info_Res.PayGood>();
		[global::ProtoBuf.ProtoMember(3, Name=@"payGoods", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<GS2C_Get_Player_Pay_Info_Res.PayGood> payGoods
		{
			get { return _payGoods; }
		}
	
		/// <summary>
		/// One list element: an optional id string and an optional purchase count, each omitted
		/// from the bytes when it holds its default.
		/// </summary>
		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PayGood")]
  		public class PayGood
		{
			/// <summary>
			/// Starts as an empty string, not null, matching DefaultValue(""). An empty id is
			/// therefore not written, and an absent one reads back as "".
			/// </summary>
			private string _goodRegId = string.Empty;
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"goodRegId", DataFormat = global::ProtoBuf.DataFormat.Default)]
			[global::System.ComponentModel.DefaultValue("")]
			public string goodRegId
			{
				get { return _goodRegId; }
				set { _goodRegId = value; }
			}
			private int _buyTimes = (int)0;
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"buyTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			[global::System.ComponentModel.DefaultValue(default(int))]
			public int buyTimes
			{
				get { return _buyTimes; }
				set { _buyTimes = value; }
			}
		}
		
  }

}

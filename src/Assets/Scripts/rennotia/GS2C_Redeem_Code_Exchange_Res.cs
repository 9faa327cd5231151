/*
 * Decodes a redemption reply as a required int code plus a repeated list of nested goods entries,
 * each pairing an id with a count. The list property has no setter, so protobuf-net fills it by
 * adding to the instance created at construction.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GS2C_Redeem_Code_Exchange_Res")]
	public class GS2C_Redeem_Code_Exchange_Res
	{
		private int _errorCode;
		/// <summary>
		/// The list is readonly and created up front, so it is never null. An empty list writes
		/// nothing, and each element is written as its own tag-2 entry.
		/// </summary>
		private readonly global::System.Collections.Generic.List<global::rennotia.GS2C_Redeem_Code_Exchange_Res.Exchange_Goods> _exchangeGoods = new global::System.Collections.Generic.List<global::rennotia.GS2C_Redeem_Code_Exchange_Res.Exchange_Goods>();

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, Name = @"exchangeGoods", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<global::rennotia.GS2C_Redeem_Code_Exchange_Res.Exchange_Goods> exchangeGoods
		{
			get { return _exchangeGoods; }
		}

		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="Exchange_Goods")]
		public class Exchange_Goods
		{
			/// <summary>
			/// Both entry fields are optional with a default of zero. An entry whose id and count
			/// are both zero therefore has an empty body, but it still appears in the list.
			/// </summary>
			private int _goodsId = default(int);
			private int _goodsNum = default(int);

			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"goodsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int goodsId
			{
				get { return _goodsId; }
				set { _goodsId = value; }
			}

			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"goodsNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int goodsNum
			{
				get { return _goodsNum; }
				set { _goodsNum = value; }
			}
		}
	}
}

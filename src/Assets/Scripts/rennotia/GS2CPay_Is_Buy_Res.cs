/*
 * Reply to a purchase check, holding an error code, a bought flag, a discount flag and a discount
 * price, declared as a protobuf-net contract.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Pay_Is_Buy_Res")]
  public class GS2C_Pay_Is_Buy_Res
  {
		
		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}
		private bool _isBuy = default(bool);
		/// <summary>
		/// Optional bool with default false, so false is not written. A missing flag and an
		/// explicit false both read as false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"isBuy", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool isBuy
		{
			get { return _isBuy; }
			set { _isBuy = value; }
		}
		private bool _isDiscount = default(bool);
		/// <summary>
		/// Also omitted when false. Nothing here ties it to whether discountPrice is filled in.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"isDiscount", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool isDiscount
		{
			get { return _isDiscount; }
			set { _isDiscount = value; }
		}
		private string _discountPrice = string.Empty;
		/// <summary>
		/// The price is kept as a string, not a number, so it must be parsed before any arithmetic.
		/// It reads back as "" when not sent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"discountPrice", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string discountPrice
		{
			get { return _discountPrice; }
			set { _discountPrice = value; }
		}
  }

}

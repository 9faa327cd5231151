/*
 * Holds the fields of a payment status message that protobuf-net reads and writes. The four
 * members tagged 1 to 4 are marked required, so the two ints are written even when they are zero.
 * The three counters tagged 5 to 7 are optional and default to zero. Each property only reads or
 * writes its backing field, so an instance does no checks and shares no state.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GS2C_Pay_Send_Status_Notify_Res")]
	public class GS2C_Pay_Send_Status_Notify_Res
	{
		private int _errorCode;
		private string _orderId;
		private int _payStatus;
		private string _goodRegId;
		/// <summary>
		/// The optional counters start at zero, which matches their DefaultValue. protobuf-net
		/// skips writing a value equal to that default, so a zero sent here and an absent field
		/// decode the same.
		/// </summary>
		private int _rechargeTimes = default(int);
		private int _rechargeTotalTimes = default(int);
		private int _virtualAmount = default(int);

		/// <summary>
		/// TwosComplement stores the int as a plain varint, so a negative code costs ten bytes on
		/// the wire while a small non-negative code takes one.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}

		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"payStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int payStatus
		{
			get { return _payStatus; }
			set { _payStatus = value; }
		}

		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"goodRegId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string goodRegId
		{
			get { return _goodRegId; }
			set { _goodRegId = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"rechargeTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int rechargeTimes
		{
			get { return _rechargeTimes; }
			set { _rechargeTimes = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"rechargeTotalTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int rechargeTotalTimes
		{
			get { return _rechargeTotalTimes; }
			set { _rechargeTotalTimes = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"virtualAmount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int virtualAmount
		{
			get { return _virtualAmount; }
			set { _virtualAmount = value; }
		}
	}
}

/*
 * Pairs a required int code under tag 1 with a required wealth object under tag 2, which
 * protobuf-net encodes as a nested message.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="Send_Player_Wealth")]
	public class Send_Player_Wealth
	{
		private int _reasonCode;
		/// <summary>
		/// Holds null until it is assigned or decoded.
		/// </summary>
		private global::rennotia.Role_Wealth _roleWealth;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"reasonCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int reasonCode
		{
			get { return _reasonCode; }
			set { _reasonCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"roleWealth", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::rennotia.Role_Wealth roleWealth
		{
			get { return _roleWealth; }
			set { _roleWealth = value; }
		}
	}
}

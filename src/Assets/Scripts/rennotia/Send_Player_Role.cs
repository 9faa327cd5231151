/*
 * Pairs a required int code under tag 1 with a required role object under tag 2, which
 * protobuf-net encodes as a nested message.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="Send_Player_Role")]
	public class Send_Player_Role
	{
		private int _reasonCode;
		/// <summary>
		/// Holds null until it is assigned or decoded.
		/// </summary>
		private global::rennotia.Player_Role _playerRole;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"reasonCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int reasonCode
		{
			get { return _reasonCode; }
			set { _reasonCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"playerRole", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::rennotia.Player_Role playerRole
		{
			get { return _playerRole; }
			set { _playerRole = value; }
		}
	}
}

/*
 * Models the login proof reply: a required int code, an optional byte array, an optional long
 * account id, a repeated list of nested server entries, and an optional player name, degree,
 * avatar and flag. protobuf-net maps each property by its tag. The list has no setter, so decoding
 * adds entries to the instance built at construction. Each nested server entry requires an id, a
 * name, an address string and two state ints, while its port is optional. The class has only
 * property accessors and does no checks of its own.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LS2C_Login_Proof_Res")]
	public class LS2C_Login_Proof_Res
	{
		private int _errorCode;
		/// <summary>
		/// Defaults to null and is not written while null, so a reply that omits tag 2 leaves this
		/// null.
		/// </summary>
		private byte[] _m2 = default(byte[]);
		/// <summary>
		/// A long in TwosComplement format is a plain varint. An id of 300 takes two bytes, while
		/// any negative id takes ten.
		/// </summary>
		private long _accountID = default(long);
		/// <summary>
		/// Never null. Each server is written as a separate tag-4 sub-message in list order, and
		/// decoding appends entries in the order they are received.
		/// </summary>
		private readonly global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Proof_Res.LoginGameServer> _allGameList = new global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Proof_Res.LoginGameServer>();
		private string _playerName = string.Empty;
		private int _playerDegree = default(int);
		private string _playerAvatar = string.Empty;
		/// <summary>
		/// Defaults to false, which is also its DefaultValue, so false is never sent and an absent
		/// tag reads as false.
		/// </summary>
		private bool _isNeedActivation = default(bool);

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"m2", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(byte[]))]
		public byte[] m2
		{
			get { return _m2; }
			set { _m2 = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"accountID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long accountID
		{
			get { return _accountID; }
			set { _accountID = value; }
		}

		[global::ProtoBuf.ProtoMember(4, Name = @"allGameList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Proof_Res.LoginGameServer> allGameList
		{
			get { return _allGameList; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"playerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string playerName
		{
			get { return _playerName; }
			set { _playerName = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"playerDegree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int playerDegree
		{
			get { return _playerDegree; }
			set { _playerDegree = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"playerAvatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string playerAvatar
		{
			get { return _playerAvatar; }
			set { _playerAvatar = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"isNeedActivation", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isNeedActivation
		{
			get { return _isNeedActivation; }
			set { _isNeedActivation = value; }
		}

		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LoginGameServer")]
		public class LoginGameServer
		{
			private int _id;
			/// <summary>
			/// The name and address strings have no initializer and stay null until they are set or
			/// decoded.
			/// </summary>
			private string _name;
			private string _ip;
			/// <summary>
			/// Port is the only optional field in the entry. A port of 0 is omitted on the wire and
			/// reads back as 0.
			/// </summary>
			private int _port = default(int);
			/// <summary>
			/// Both state ints are required, so protobuf-net writes them even when they are zero.
			/// </summary>
			private int _loginState;
			private int _recommendState;

			[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int id
			{
				get { return _id; }
				set { _id = value; }
			}

			[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string name
			{
				get { return _name; }
				set { _name = value; }
			}

			[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"ip", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string ip
			{
				get { return _ip; }
				set { _ip = value; }
			}

			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int port
			{
				get { return _port; }
				set { _port = value; }
			}

			[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"loginState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int loginState
			{
				get { return _loginState; }
				set { _loginState = value; }
			}

			[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"recommendState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int recommendState
			{
				get { return _recommendState; }
				set { _recommendState = value; }
			}
		}
	}
}

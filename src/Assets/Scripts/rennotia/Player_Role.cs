namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="Player_Role")]
	public class Player_Role
	{
		private long _roleId;
		private string _roleName = string.Empty;
		private int _roleLevel;
		private int _serverId;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long roleId
		{
			get { return _roleId; }
			set { _roleId = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"roleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string roleName
		{
			get { return _roleName; }
			set { _roleName = value; }
		}

		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"roleLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int roleLevel
		{
			get { return _roleLevel; }
			set { _roleLevel = value; }
		}

		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"serverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int serverId
		{
			get { return _serverId; }
			set { _serverId = value; }
		}
	}
}

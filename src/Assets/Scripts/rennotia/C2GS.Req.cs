namespace rennotia
{
	#region request
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Heartbeat_Req")]
	public class C2GS_Heartbeat_Req
	{
		public C2GS_Heartbeat_Req()
		{
		}

		private long _roleId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long roleId
		{
			get { return _roleId; }
			set { _roleId =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Check_Player_Name_Req")]
	public class C2GS_Check_Player_Name_Req
	{
		public C2GS_Check_Player_Name_Req()
		{
		}

		private string _roleName = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string roleName
		{
			get { return _roleName; }
			set { _roleName = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Create_Player_Req")]
	public class C2GS_Create_Player_Req
	{
		public C2GS_Create_Player_Req()
		{
		}

		private string _roleName = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string roleName
		{
			get { return _roleName; }
			set { _roleName = value; }
		}

		private string _roleAvatar = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"roleAvatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string roleAvatar
		{
			get { return _roleAvatar; }
			set { _roleAvatar = value; }
		}

		private int _roleSex = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"roleSex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int roleSex
		{
			get { return _roleSex; }
			set { _roleSex =  value; }
		}

		private string _deviceToken = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"deviceToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceToken
		{
			get { return _deviceToken; }
			set { _deviceToken = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Enter_Game_Req")]
	public class C2GS_Enter_Game_Req
	{
		public C2GS_Enter_Game_Req()
		{
		}

		private long _roleId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long roleId
		{
			get { return _roleId; }
			set { _roleId =  value; }
		}

		private int _gameId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}

		private string _deviceToken = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"deviceToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceToken
		{
			get { return _deviceToken; }
			set { _deviceToken = value; }
		}

		private readonly global::System.Collections.Generic.List<C2GS_Enter_Game_Req.node> _nodeList = new global::System.Collections.Generic.List<C2GS_Enter_Game_Req.node>();
		[global::ProtoBuf.ProtoMember(4, Name=@"nodeList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<C2GS_Enter_Game_Req.node> nodeList
		{
			get { return _nodeList; }
		}

		private int _deviceModel = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"deviceModel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int deviceModel
		{
			get { return _deviceModel; }
			set { _deviceModel =  value; }
		}

		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"node")]
		public class node
		{
			public node()
			{
			}

			private int _nodeId = default(int);
			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"nodeId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int nodeId
			{
				get { return _nodeId; }
				set { _nodeId =  value; }
			}

			private string _version = string.Empty;
			[global::System.ComponentModel.DefaultValue("")]
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string version
			{
				get { return _version; }
				set { _version = value; }
			}
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_OSS_Get_Bucket_Key_Req")]
	public class C2GS_OSS_Get_Bucket_Key_Req
	{
		public C2GS_OSS_Get_Bucket_Key_Req()
		{
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_OSS_Get_Bucket_Req")]
	public class C2GS_OSS_Get_Bucket_Req
	{
		public C2GS_OSS_Get_Bucket_Req()
		{
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_OSS_Put_Bucket_Req")]
	public class C2GS_OSS_Put_Bucket_Req
	{
		public C2GS_OSS_Put_Bucket_Req()
		{
		}

		private string _fname = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"fname", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string fname
		{
			get { return _fname; }
			set { _fname = value; }
		}

		private string _objKey = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"objKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string objKey
		{
			get { return _objKey; }
			set { _objKey = value; }
		}

		private long _gold = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long gold
		{
			get { return _gold; }
			set { _gold =  value; }
		}

		private string _saveTime = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"saveTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string saveTime
		{
			get { return _saveTime; }
			set { _saveTime = value; }
		}

		private int _type = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int type
		{
			get { return _type; }
			set { _type =  value; }
		}

		private int _bufIndex = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"bufIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int bufIndex
		{
			get { return _bufIndex; }
			set { _bufIndex =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_OSS_Del_Bucket_Req")]
	public class C2GS_OSS_Del_Bucket_Req
	{
		public C2GS_OSS_Del_Bucket_Req()
		{
		}

		private int _operateId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int operateId
		{
			get { return _operateId; }
			set { _operateId =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_OSS_Notify_End_Req")]
	public class C2GS_OSS_Notify_End_Req
	{
		public C2GS_OSS_Notify_End_Req()
		{
		}

		private int _operateId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int operateId
		{
			get { return _operateId; }
			set { _operateId =  value; }
		}

		private int _result = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int result
		{
			get { return _result; }
			set { _result =  value; }
		}

		private string _md5 = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"md5", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string md5
		{
			get { return _md5; }
			set { _md5 = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Pay_Add_Order_Req")]
	public class C2GS_Pay_Add_Order_Req
	{
		public C2GS_Pay_Add_Order_Req()
		{
		}

		private string _goodId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"goodId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string goodId
		{
			get { return _goodId; }
			set { _goodId = value; }
		}

		private int _goodNumber = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"goodNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int goodNumber
		{
			get { return _goodNumber; }
			set { _goodNumber =  value; }
		}

		private int _channel = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"channel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int channel
		{
			get { return _channel; }
			set { _channel =  value; }
		}

		private string _remark = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"remark", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string remark
		{
			get { return _remark; }
			set { _remark = value; }
		}

		private string _publishChannel = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"publishChannel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string publishChannel
		{
			get { return _publishChannel; }
			set { _publishChannel = value; }
		}

		private string _extra = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"extra", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string extra
		{
			get { return _extra; }
			set { _extra = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Get_Player_Pay_Info_Req")]
	public class C2GS_Get_Player_Pay_Info_Req
	{
		public C2GS_Get_Player_Pay_Info_Req()
		{
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Pay_Is_Buy_Req")]
	public class C2GS_Pay_Is_Buy_Req
	{
		public C2GS_Pay_Is_Buy_Req()
		{
		}

		private string _publishChannel = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"publishChannel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string publishChannel
		{
			get { return _publishChannel; }
			set { _publishChannel = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Md_Log_Req")]
	public class C2GS_Md_Log_Req
	{
		public C2GS_Md_Log_Req()
		{
		}

		private string _logType = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"logType", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string logType
		{
			get { return _logType; }
			set { _logType = value; }
		}

		private string _logBody = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"logBody", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string logBody
		{
			get { return _logBody; }
			set { _logBody = value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_Send_Req")]
	public class C2GS_Mail_Send_Req
	{
		public C2GS_Mail_Send_Req()
		{
		}

		private string _recvRoleName = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"recvRoleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string recvRoleName
		{
			get { return _recvRoleName; }
			set { _recvRoleName = value; }
		}

		private string _context = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"context", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string context
		{
			get { return _context; }
			set { _context = value; }
		}

		private int _mailType = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"mailType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int mailType
		{
			get { return _mailType; }
			set { _mailType =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_Delete_Req")]
	public class C2GS_Mail_Delete_Req
	{
		public C2GS_Mail_Delete_Req()
		{
		}

		private long _mailId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mailId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long mailId
		{
			get { return _mailId; }
			set { _mailId =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_List_Req")]
	public class C2GS_Mail_List_Req
	{
		public C2GS_Mail_List_Req()
		{
		}

		private int _from = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"from", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int @from
		{
			get { return _from; }
			set { _from =  value; }
		}

		private int _to = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"to", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int to
		{
			get { return _to; }
			set { _to =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_Read_Req")]
	public class C2GS_Mail_Read_Req
	{
		public C2GS_Mail_Read_Req()
		{
		}

		private long _mailId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mailId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long mailId
		{
			get { return _mailId; }
			set { _mailId =  value; }
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_Get_New_Num_Req")]
	public class C2GS_Mail_Get_New_Num_Req
	{
		public C2GS_Mail_Get_New_Num_Req()
		{
		}
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Mail_Get_Item_Req")]
	public class C2GS_Mail_Get_Item_Req
	{
		public C2GS_Mail_Get_Item_Req()
		{
		}

		private long _mailId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mailId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long mailId
		{
			get { return _mailId; }
			set { _mailId =  value; }
		}

		private int _doType = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"doType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int doType
		{
			get { return _doType; }
			set { _doType =  value; }
		}
	}
	#endregion
}

/*
 * Declares protobuf-net message contracts: request types whose names start with C2GS or C2LS, and
 * response types whose names start with GS2C. Each class holds only a parameterless constructor,
 * private backing fields and public properties. The ProtoMember attributes define the wire format,
 * so field numbers, not property names or declaration order, decide how bytes map to members.
 * Required members are written on every serialization. Optional members carry a DefaultValue equal
 * to their field initializer, so a member left at that value is omitted, and a reader that sees no
 * such field keeps the initializer. Callers fill an instance and pass it to a protobuf serializer,
 * or get one back filled by it.
 */
using System;
using System.Collections.Generic;

namespace rennotia
{
	#region enum
	

	#endregion
	

	#region request
	/// <summary>
	/// Two required members (orderId, payStatus) and six optional ones. The contract Name matters
	/// only when a schema is generated; renaming a property leaves the bytes unchanged, but
	/// renumbering a ProtoMember breaks peers that use the old numbers.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Pay_Notify_Status_Req")]
	
	public class C2GS_Pay_Notify_Status_Req
	{
		public C2GS_Pay_Notify_Status_Req()
		{
		}

		/// <summary>
		/// Required string with no initializer, so a new instance holds null until assigned. On the
		/// wire it is field 1, length-delimited: tag byte 0x0A ((1&lt;&lt;3)|2), then the UTF-8
		/// byte count, then the bytes.
		/// </summary>
		private string _orderId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}

		private int _payStatus;
		/// <summary>
		/// TwosComplement is a plain varint. Setting payStatus to 1 gives the bytes 0x10 0x01 (tag
		/// (2&lt;&lt;3)|0). A negative value is sign-extended and takes ten bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"payStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int payStatus
		{
			get { return _payStatus; }
			set { _payStatus =  value; }
		}

		/// <summary>
		/// The field initializer and DefaultValue must stay equal. If they differed, a writer would
		/// skip values equal to DefaultValue while a reader left the initializer in place, and the
		/// two sides would disagree. With both at 0, an unset virtualAmount sends nothing and reads
		/// back as 0.
		/// </summary>
		private int _virtualAmount = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"virtualAmount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int virtualAmount
		{
			get { return _virtualAmount; }
			set { _virtualAmount =  value; }
		}

		/// <summary>
		/// A long varint grows with magnitude: roleId 300 encodes as 0xAC 0x02 after tag 0x20, and
		/// the default 0 is not written at all.
		/// </summary>
		private long _roleId = default(long);
		[global::System.ComponentModel.DefaultValue(default(long))]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long roleId
		{
			get { return _roleId; }
			set { _roleId =  value; }
		}

		private int _amountUnit = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"amountUnit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int amountUnit
		{
			get { return _amountUnit; }
			set { _amountUnit =  value; }
		}

		/// <summary>
		/// In this message channelId is an int varint (field 6). In
		/// C2GS_Pay_Order_Confirm_Notify_Req it is a string (field 1), so values are not
		/// interchangeable between the two.
		/// </summary>
		private int _channelId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"channelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int channelId
		{
			get { return _channelId; }
			set { _channelId =  value; }
		}

		/// <summary>
		/// Initialized to string.Empty with DefaultValue(""), so an empty goodRegId is left out of
		/// the message and a reader that sees no field gets "" rather than null.
		/// </summary>
		private string _goodRegId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"goodRegId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string goodRegId
		{
			get { return _goodRegId; }
			set { _goodRegId = value; }
		}

		/// <summary>
		/// FixedSize stores the float as four little-endian bytes after tag 0x45 ((8&lt;&lt;3)|5).
		/// Any non-zero price therefore costs five bytes, while 0.0 matches the default and is
		/// omitted.
		/// </summary>
		private float _rmbPrice = default(float);
		[global::System.ComponentModel.DefaultValue(default(float))]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"rmbPrice", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float rmbPrice
		{
			get { return _rmbPrice; }
			set { _rmbPrice =  value; }
		}
	}
	
	
	/// <summary>
	/// Every member is optional, so an instance left at its initializers serializes to zero bytes.
	/// A receiver reading those zero bytes gets empty strings and payFlag 0.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Pay_Order_Confirm_Notify_Req")]
	
	public class C2GS_Pay_Order_Confirm_Notify_Req
	{
		public C2GS_Pay_Order_Confirm_Notify_Req()
		{
		}

		/// <summary>
		/// Backing field of the payFlag property (field 7), which is declared further down.
		/// Declaration order has no effect on the wire, because protobuf-net writes members by
		/// field number.
		/// </summary>
		private int _payFlag = default(int);
		/// <summary>
		/// A string here, unlike the int channelId in C2GS_Pay_Notify_Status_Req.
		/// </summary>
		private string _channelId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"channelId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string channelId
		{
			get { return _channelId; }
			set { _channelId = value; }
		}

		private string _productId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"productId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string productId
		{
			get { return _productId; }
			set { _productId = value; }
		}

		private string _gPackageName = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"gPackageName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string gPackageName
		{
			get { return _gPackageName; }
			set { _gPackageName = value; }
		}

		/// <summary>
		/// The optional strings gPurchaseToken, gSignature and appReceipt are independent of each
		/// other. Any subset may be empty and then omitted; nothing in this class requires one when
		/// another is set.
		/// </summary>
		private string _gPurchaseToken = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gPurchaseToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string gPurchaseToken
		{
			get { return _gPurchaseToken; }
			set { _gPurchaseToken = value; }
		}

		private string _gSignature = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"gSignature", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string gSignature
		{
			get { return _gSignature; }
			set { _gSignature = value; }
		}

		private string _appReceipt = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"appReceipt", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string appReceipt
		{
			get { return _appReceipt; }
			set { _appReceipt = value; }
		}

		/// <summary>
		/// Attributes for _payFlag, whose declaration sits at the top of the class. Default 0 is
		/// omitted on write.
		/// </summary>
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"payFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int payFlag
		{
			get { return _payFlag; }
			set { _payFlag =  value; }
		}
		/// <summary>
		/// Optional here with an empty default, whereas orderId in C2GS_Pay_Notify_Status_Req is
		/// required and starts as null.
		/// </summary>
		private string _orderId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"orderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string orderId
		{
			get { return _orderId; }
			set { _orderId = value; }
		}
	}
	
	/// <summary>
	/// One required long. Because it is required, roleId 0 is still sent, as 0x08 0x00, so the
	/// receiver can tell an explicit zero from a missing field.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Reconnection_Req")]
	public class C2GS_Reconnection_Req
	{
		public C2GS_Reconnection_Req()
		{
		}

		private long _roleId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long roleId
		{
			get { return _roleId; }
			set { _roleId =  value; }
		}
	}
	
	/// <summary>
	/// One required string. It is null until set.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_Redeem_Code_Exchange_Req")]
	
	public class C2GS_Redeem_Code_Exchange_Req
	{
		public C2GS_Redeem_Code_Exchange_Req()
		{
		}

		private string _redeemCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"redeemCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string redeemCode
		{
			get { return _redeemCode; }
			set { _redeemCode = value; }
		}
	}
	
	/// <summary>
	/// The widest request: required operateId, optional md5, three repeated PatchNode lists, two
	/// optional byte arrays, and the ints msgLen and flg. Nothing in this class ties msgLen to
	/// msgData, md5 to any bytes, or the lists to patchLzmaData; keeping them consistent is up to
	/// whoever fills the message.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2GS_UpdateGameData_Req")]
	
	public class C2GS_UpdateGameData_Req
	{
		public C2GS_UpdateGameData_Req()
		{
		}

		private int _operateId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"operateId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int operateId
		{
			get { return _operateId; }
			set { _operateId =  value; }
		}

		private string _md5 = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"md5", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string md5
		{
			get { return _md5; }
			set { _md5 = value; }
		}

		/// <summary>
		/// The list is readonly, created at construction and exposed by a getter only. Callers must
		/// add to the existing list instead of assigning a new one, and protobuf-net fills a
		/// get-only list by adding to the instance the getter returns. Each element is written as
		/// its own field-3 entry (tag 0x1A). An empty list writes nothing and reads back empty,
		/// never null.
		/// </summary>
		private readonly global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> _patchData = new global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode>();
		[global::ProtoBuf.ProtoMember(3, Name=@"patchData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> patchData
		{
			get { return _patchData; }
		}

		/// <summary>
		/// Same element type as patchData but field 4 (tag 0x22). Elements keep their order within
		/// each list, but the lists are separate and not merged.
		/// </summary>
		private readonly global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> _extData = new global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode>();
		[global::ProtoBuf.ProtoMember(4, Name=@"extData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> extData
		{
			get { return _extData; }
		}

		/// <summary>
		/// Field 5 (tag 0x2A). On deserialization into an instance that already holds elements, new
		/// elements are appended rather than replacing the old ones.
		/// </summary>
		private readonly global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> _removeData = new global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode>();
		[global::ProtoBuf.ProtoMember(5, Name=@"removeData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<C2GS_UpdateGameData_Req.PatchNode> removeData
		{
			get { return _removeData; }
		}

		/// <summary>
		/// A null array is the default and is omitted. The getter returns the stored array
		/// reference itself, so changing its bytes after assignment changes what gets serialized.
		/// </summary>
		private byte[] _msgData = null;
		[global::System.ComponentModel.DefaultValue(null)]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"msgData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public byte[] msgData
		{
			get { return _msgData; }
			set { _msgData = value; }
		}

		/// <summary>
		/// A separate varint. It is not computed from msgData.Length; when unset it stays 0 and is
		/// not sent.
		/// </summary>
		private int _msgLen = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"msgLen", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int msgLen
		{
			get { return _msgLen; }
			set { _msgLen =  value; }
		}

		/// <summary>
		/// Optional int; 0 is omitted.
		/// </summary>
		private int _flg = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"flg", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int flg
		{
			get { return _flg; }
			set { _flg =  value; }
		}

		/// <summary>
		/// Field 9, a length-delimited byte array independent of patchData. Both can be sent in the
		/// same message. A null value is omitted.
		/// </summary>
		private byte[] _patchLzmaData = null;
		[global::System.ComponentModel.DefaultValue(null)]
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"patchLzmaData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public byte[] patchLzmaData
		{
			get { return _patchLzmaData; }
			set { _patchLzmaData = value; }
		}

		/// <summary>
		/// Nested message used by all three lists. Its members are all optional, so a node with
		/// index 0, len 0 and null bytesPatch serializes to an empty body. It still occupies a list
		/// slot: in patchData it appears as 0x1A 0x00 and reads back as one default node.
		/// </summary>
		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PatchNode")]
		public class PatchNode
		{
			public PatchNode() {}

			private int _index = default(int);
			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int index
			{
				get { return _index; }
				set { _index =  value; }
			}

			/// <summary>
			/// Not derived from bytesPatch; a node may carry a len that differs from the array's
			/// length.
			/// </summary>
			private int _len = default(int);
			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"len", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int len
			{
				get { return _len; }
				set { _len =  value; }
			}

			/// <summary>
			/// A null bytesPatch is omitted from the node. Like msgData, the getter hands out the
			/// stored array reference.
			/// </summary>
			private byte[] _bytesPatch = null;
			[global::System.ComponentModel.DefaultValue(null)]
			[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"bytesPatch", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public byte[] bytesPatch
			{
				get { return _bytesPatch; }
				set { _bytesPatch = value; }
			}
		}
	}
	
	/// <summary>
	/// Four required strings, all null until set.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Account_Bind_Req")]
	
	public class C2LS_Account_Bind_Req
	{
		public C2LS_Account_Bind_Req()
		{
		}

		private string _accountName;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"accountName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string accountName
		{
			get { return _accountName; }
			set { _accountName = value; }
		}

		/// <summary>
		/// Stored and serialized as whatever string is assigned; this class does not transform it.
		/// </summary>
		private string _password;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"password", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string password
		{
			get { return _password; }
			set { _password = value; }
		}

		private string _deviceUniqueID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"deviceUniqueID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceUniqueID
		{
			get { return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		private string _cooperateID;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"cooperateID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string cooperateID
		{
			get { return _cooperateID; }
			set { _cooperateID = value; }
		}
	}
	
	/// <summary>
	/// Same members as C2LS_Account_Bind_Req minus password. deviceUniqueID and cooperateID
	/// therefore shift to fields 2 and 3, so the two messages cannot be decoded as each other.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Account_Unbind_Req")]
	
	public class C2LS_Account_Unbind_Req
	{
		public C2LS_Account_Unbind_Req()
		{
		}

		private string _accountName;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"accountName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string accountName
		{
			get { return _accountName; }
			set { _accountName = value; }
		}

		private string _deviceUniqueID;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"deviceUniqueID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceUniqueID
		{
			get { return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		private string _cooperateID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"cooperateID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string cooperateID
		{
			get { return _cooperateID; }
			set { _cooperateID = value; }
		}
	}
	
	
	/// <summary>
	/// Three required strings followed by three optional members.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Channel_And_Version_Req")]
	
	public class C2LS_Channel_And_Version_Req
	{
		public C2LS_Channel_And_Version_Req()
		{
		}

		private string _channelId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"channelId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string channelId
		{
			get { return _channelId; }
			set { _channelId = value; }
		}

		private string _versionNum;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"versionNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string versionNum
		{
			get { return _versionNum; }
			set { _versionNum = value; }
		}

		private string _deviceUniqueID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"deviceUniqueID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceUniqueID
		{
			get { return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		private string _sdkVersion = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sdkVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string sdkVersion
		{
			get { return _sdkVersion; }
			set { _sdkVersion = value; }
		}

		private string _system = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"system", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string system
		{
			get { return _system; }
			set { _system = value; }
		}

		/// <summary>
		/// Optional here, so gameId 0 is not sent. In C2LS_Confirm_Server_Req the same name is
		/// required and 0 is written explicitly.
		/// </summary>
		private int _gameId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}
	}
	
	
	/// <summary>
	/// Four required members and one optional one. The required accountID and serverID are written
	/// even when 0, e.g. accountID 0 gives 0x08 0x00.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Confirm_Server_Req")]
	
	public class C2LS_Confirm_Server_Req
	{
		public C2LS_Confirm_Server_Req()
		{
		}

		private long _accountID;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"accountID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long accountID
		{
			get { return _accountID; }
			set { _accountID =  value; }
		}

		private int _serverID;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"serverID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int serverID
		{
			get { return _serverID; }
			set { _serverID =  value; }
		}

		private string _distributeChannelID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"distributeChannelID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string distributeChannelID
		{
			get { return _distributeChannelID; }
			set { _distributeChannelID = value; }
		}

		/// <summary>
		/// Required, unlike gameId in the login and version requests, so a receiver of this message
		/// always finds field 4 present.
		/// </summary>
		private int _gameId;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}
		/// <summary>
		/// Optional; an empty activationCode is left out.
		/// </summary>
		private string _activationCode = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"activationCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string activationCode
		{
			get { return _activationCode; }
			set { _activationCode = value; }
		}
	}
	
	/// <summary>
	/// Four required strings with no initializers, all null on a new instance.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Create_Account_Req")]
	
	public class C2LS_Create_Account_Req
	{
		public C2LS_Create_Account_Req() {}
		private string _accountName;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"accountName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string accountName
		{
			get { return _accountName; }
			set { _accountName = value; }
		}

		private string _password;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"password", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string password
		{
			get { return _password; }
			set { _password = value; }
		}

		private string _signature;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"signature", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string signature
		{
			get { return _signature; }
			set { _signature = value; }
		}

		private string _imei;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"imei", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string imei
		{
			get { return _imei; }
			set { _imei = value; }
		}
	}
	
	
	/// <summary>
	/// Three required strings; pmtChannelId and gameId are optional and omitted at their defaults.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Login_Challenge_Req")]
	public class C2LS_Login_Challenge_Req
	{
		public C2LS_Login_Challenge_Req()
		{
		}

		private string _accountName;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"accountName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string accountName
		{
			get { return _accountName; }
			set { _accountName = value; }
		}

		private string _deviceUniqueID;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"deviceUniqueID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceUniqueID
		{
			get { return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		private string _cooperateID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"cooperateID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string cooperateID
		{
			get { return _cooperateID; }
			set { _cooperateID = value; }
		}

		private string _pmtChannelId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"pmtChannelId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string pmtChannelId
		{
			get { return _pmtChannelId; }
			set { _pmtChannelId = value; }
		}

		private int _gameId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}
	}
	
	/// <summary>
	/// No members, so it serializes to zero bytes and its body carries no data.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Login_Game_Notify_Req")]
	
	public class C2LS_Login_Game_Notify_Req
	{
		public C2LS_Login_Game_Notify_Req()
		{
		}
	}
	
	/// <summary>
	/// Two required byte arrays (fields 1 and 2) followed by three optional members.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Login_Proof_Req")]
	public class C2LS_Login_Proof_Req
	{
		public C2LS_Login_Proof_Req()
		{
		}

		private byte[] _a;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"a", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public byte[] a
		{
			get { return _a; }
			set { _a = value; }
		}

		private byte[] _m1;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"m1", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public byte[] m1
		{
			get { return _m1; }
			set { _m1 = value; }
		}

		private string _sdkVersion = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sdkVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string sdkVersion
		{
			get { return _sdkVersion; }
			set { _sdkVersion = value; }
		}

		private int _serverId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"serverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int serverId
		{
			get { return _serverId; }
			set { _serverId =  value; }
		}

		private int _gameId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}
	}
	
	/// <summary>
	/// Ten members, three required. Field 10 (gameId) uses tag 0x50 ((10&lt;&lt;3)|0), which still
	/// fits in one byte because tags up to field 15 do.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"C2LS_Verify_Session_Req")]
	
	public class C2LS_Verify_Session_Req
	{
		public C2LS_Verify_Session_Req()
		{
		}

		private string _channelId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"channelId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string channelId
		{
			get { return _channelId; }
			set { _channelId = value; }
		}

		private string _sessionId;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"sessionId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string sessionId
		{
			get { return _sessionId; }
			set { _sessionId = value; }
		}

		private string _deviceUniqueID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"deviceUniqueID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string deviceUniqueID
		{
			get { return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		private string _sdkVersion = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sdkVersion", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string sdkVersion
		{
			get { return _sdkVersion; }
			set { _sdkVersion = value; }
		}

		private string _system = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"system", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string system
		{
			get { return _system; }
			set { _system = value; }
		}

		private string _pmtChannelId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"pmtChannelId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string pmtChannelId
		{
			get { return _pmtChannelId; }
			set { _pmtChannelId = value; }
		}

		/// <summary>
		/// Optional varint; 0 is omitted, so a receiver cannot tell 0 from an absent field.
		/// </summary>
		private int _bindFlag = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"bindFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int bindFlag
		{
			get { return _bindFlag; }
			set { _bindFlag =  value; }
		}

		private int _serverId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"serverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int serverId
		{
			get { return _serverId; }
			set { _serverId =  value; }
		}

		private string _verifyId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"verifyId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string verifyId
		{
			get { return _verifyId; }
			set { _verifyId = value; }
		}

		/// <summary>
		/// Optional, with the same omit-at-zero behaviour as gameId in the other login requests.
		/// </summary>
		private int _gameId = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"gameId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int gameId
		{
			get { return _gameId; }
			set { _gameId =  value; }
		}
	}
	

	#endregion
	
	#region response
	/// <summary>
	/// Only a required errorCode, so even 0 is sent as 0x08 0x00.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Check_Player_Name_Res")]
	public class GS2C_Check_Player_Name_Res
	{
		public GS2C_Check_Player_Name_Res()
		{
		}

		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode =  value; }
		}
	}
	
	/// <summary>
	/// A required errorCode plus an optional nested Player_Role message.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Create_Player_Res")]
	
	public class GS2C_Create_Player_Res
	{
		public GS2C_Create_Player_Res()
		{
		}

		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode =  value; }
		}

		/// <summary>
		/// Null by default and omitted when null, so a reader gets null whenever the sender left it
		/// out. Check it before use.
		/// </summary>
		private Player_Role _playerRole = null;
		[global::System.ComponentModel.DefaultValue(null)]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"playerRole", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public Player_Role playerRole
		{
			get { return _playerRole; }
			set { _playerRole = value; }
		}
	}
	
	/// <summary>
	/// A required errorCode, an optional bool and an optional nested Player_Role.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_Enter_Game_Res")]
	public class GS2C_Enter_Game_Res
	{
		public GS2C_Enter_Game_Res()
		{
		}

		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode =  value; }
		}

		/// <summary>
		/// A bool is a varint 0 or 1. False matches the default and is omitted, so a reader gets
		/// false both when false was sent and when the field was absent.
		/// </summary>
		private bool _isFirst = default(bool);
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"isFirst", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isFirst
		{
			get { return _isFirst; }
			set { _isFirst = value; }
		}

		/// <summary>
		/// Field 3 here, unlike field 2 in GS2C_Create_Player_Res. Null when omitted.
		/// </summary>
		private Player_Role _playerRole = null;
		[global::System.ComponentModel.DefaultValue(null)]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"playerRole", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public Player_Role playerRole
		{
			get { return _playerRole; }
			set { _playerRole = value; }
		}
	}
	
	/// <summary>
	/// Carries only a required errorCode.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GS2C_GM_Ban_Player_Res")]
	public class GS2C_GM_Ban_Player_Res
	{
		public GS2C_GM_Ban_Player_Res()
		{
		}

		private int _errorCode;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode =  value; }
		}
	}
	

	#endregion
	
}

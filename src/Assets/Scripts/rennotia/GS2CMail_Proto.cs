/*
 * Describes one mail entry, used as the element of GS2C_Mail_List_Res and as the single payload of
 * GS2C_Mail_Recv_Res. It carries a required id and type, optional title and body strings, a
 * has-items flag, a send time, a required read flag, an avatar string and a list of RewardItem
 * entries. Optional fields holding their defaults are left out of the bytes, and a reader gets the
 * initializers back.
 */
namespace rennotia
{
	using ProtoBuf;
	using System.Collections.Generic;
	using System.ComponentModel;
	
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Mail_Proto")]
  public class Mail_Proto
  {
		
		private long _mailId;
		/// <summary>
		/// Required, so id 0 is still written. As a TwosComplement long, a negative id would cost
		/// ten bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"mailId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long mailId
		{
			get { return _mailId; }
			set { _mailId = value; }
		}
		private int _mailType;
		/// <summary>
		/// Required integer type code; its values are not interpreted anywhere in this code.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"mailType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int mailType
		{
			get { return _mailType; }
			set { _mailType = value; }
		}
		private string _title = string.Empty;
		/// <summary>
		/// Like the other optional strings here, it starts as "" to match DefaultValue(""), so an
		/// empty title is not sent and reads back as "" rather than null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string title
		{
			get { return _title; }
			set { _title = value; }
		}
		private string _context = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"context", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string context
		{
			get { return _context; }
			set { _context = value; }
		}
		private bool _isHaveItem = default(bool);
		/// <summary>
		/// Optional with default false, so false is never written. It is a separate flag from the
		/// items list, and nothing here keeps the two in agreement.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"isHaveItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool isHaveItem
		{
			get { return _isHaveItem; }
			set { _isHaveItem = value; }
		}
		private long _sendtime = default(long);
		/// <summary>
		/// Optional long defaulting to 0, so a time of 0 is omitted; the unit is not stated in this
		/// code.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"sendtime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long sendtime
		{
			get { return _sendtime; }
			set { _sendtime = value; }
		}
		private bool _isRead = default(bool);
		/// <summary>
		/// Required with no DefaultValue, so false is written explicitly, unlike isHaveItem, which
		/// is dropped when false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"isRead", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isRead
		{
			get { return _isRead; }
			set { _isRead = value; }
		}
		private string _admiralAvatar = string.Empty;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"admiralAvatar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string admiralAvatar
		{
			get { return _admiralAvatar; }
			set { _admiralAvatar = value; }
		}
		/// <summary>
		/// Getter-only list that decoding appends to; it is empty rather than null for a mail
		/// without items.
		/// </summary>
		private readonly System.Collections.Generic.List<RewardItem> _items = new System.Collections.Generic.List<RewardItem>();
		[global::ProtoBuf.ProtoMember(9, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public System.Collections.Generic.List<RewardItem> items
		{
			get { return _items; }
		}
  }

}

/*
 * Describes a login notification reply: a required int code followed by a repeated list of nested
 * bulletin entries. Each entry holds a title, content, two ints and a link string, all optional.
 * protobuf-net appends one entry to the list built at construction for each tag-2 element it
 * reads.
 */
namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="LS2C_Login_Game_Notify_Res")]
	public class LS2C_Login_Game_Notify_Res
	{
		private int _errorCode;
		/// <summary>
		/// Created once and readonly, so callers can read Count without a null check. Zero entries
		/// produce no tag-2 data.
		/// </summary>
		private readonly global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Game_Notify_Res.BulletinBoardInfo> _bulletins = new global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Game_Notify_Res.BulletinBoardInfo>();

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int errorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		[global::ProtoBuf.ProtoMember(2, Name = @"bulletins", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<global::rennotia.LS2C_Login_Game_Notify_Res.BulletinBoardInfo> bulletins
		{
			get { return _bulletins; }
		}

		[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="BulletinBoardInfo")]
		public class BulletinBoardInfo
		{
			/// <summary>
			/// The strings start empty and match their DefaultValue of "". Empty text is therefore
			/// not sent, and a missing field decodes as "" rather than null.
			/// </summary>
			private string _title = string.Empty;
			private string _content = string.Empty;
			private int _linkModelId = default(int);
			private int _type = default(int);
			private string _linkUrl = string.Empty;

			[global::System.ComponentModel.DefaultValue("")]
			[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string title
			{
				get { return _title; }
				set { _title = value; }
			}

			[global::System.ComponentModel.DefaultValue("")]
			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string content
			{
				get { return _content; }
				set { _content = value; }
			}

			/// <summary>
			/// Tags jump from 2 to 4 here. The numbers, not the property names, identify fields on
			/// the wire, so they must stay as they are to read the same messages.
			/// </summary>
			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"linkModelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int linkModelId
			{
				get { return _linkModelId; }
				set { _linkModelId = value; }
			}

			[global::System.ComponentModel.DefaultValue(default(int))]
			[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
			public int type
			{
				get { return _type; }
				set { _type = value; }
			}

			[global::System.ComponentModel.DefaultValue("")]
			[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"linkUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string linkUrl
			{
				get { return _linkUrl; }
				set { _linkUrl = value; }
			}
		}
	}
}

/*
 * Holds one friend entry, with ID, name, relation state and minute and update counters kept in
 * SecureString and SecureInt wrappers. Entries are built from fields, from pipe-delimited text or
 * its bytes, or from a binary stream. The field and text constructors make the name end with a
 * U+0008 marker.
 */
using java.io;
using java.net;
using bririlin.unity.util;
using StreamUtil = bririlin.unity.util.StreamUtil;
namespace system.friend.ui
{
	public class Friend
	{
		public SecureString friendId_;
		public SecureString name_;
		public SecureInt state_ = new SecureInt();
		public SecureInt minute_ = new SecureInt();
		public SecureInt updated_ = new SecureInt();
		/// <summary>
		/// STATE_APPLY is the state the parameterless constructor gives new entries.
		/// </summary>
		public static int STATE_APPLY = 1;
		public static int STATE_APPLY_WAIT = 2;
		public static int STATE_FRIEND = 3;
		public Friend()
		{
			friendId_ = null;
			name_ = SecureString.ValueOf(string.Empty);
			state_ = new SecureInt(STATE_APPLY);
			minute_ = new SecureInt(0);
			updated_ = new SecureInt(0);
		}
		
		public Friend(string friendId,string name,int state,int minute,int updated)
		{
			friendId_ = SecureString.ValueOf( friendId );
			name_ = SecureString.ValueOf( name );
			state_ = new SecureInt(state);
			minute_ = new SecureInt(minute);
			updated_ = new SecureInt(updated);
			
			//絵文字が有る場合は、終端に付けない
			if(!name_.EndsWith("\u0008") ){
				name_ = SecureString.ValueOf( name_.ToString() + "\u0008");
			}
		}
		public Friend(byte[] src) : this(java.lang.JString.New(src))
		{
		}
		/// <summary>
		/// Parses id|name|state|minute|updated, and missing trailing fields keep the defaults from
		/// this(). For example, "abc|Taro%20Y|3" gives id abc, name "Taro Y" plus the marker, state
		/// 3, and minute and updated 0.
		/// </summary>
		public Friend(string src) : this()
		{
			string[] tmp = bririlin.unity.util.StringUtil.Split(src, "|");
			if(0 < tmp.Length)
			{
				friendId_ = new SecureString(tmp[0]);
			}
			if(1 < tmp.Length)
			{
				name_ = new SecureString(java.net.URLDecoder.Decode(tmp[1]));
			}
			if(2 < tmp.Length)
			{
				state_ = new SecureInt((int)java.lang.JInteger.ValueOf(tmp[2]));
			}
			if(3 < tmp.Length)
			{
				minute_ = new SecureInt((int)java.lang.JInteger.ValueOf(tmp[3]));
			}
			if(4 < tmp.Length)
			{
				updated_ = new SecureInt((int)java.lang.JInteger.ValueOf(tmp[4]));
			}
			
			//絵文字が有る場合は、終端に付けない
			if(!name_.EndsWith("\u0008") ){
				name_ = new SecureString(name_.ToString() + "\u0008");
			}
		}
		
		/// <summary>
		/// Fields are written as id, state, minute, updated, name, and Deserialize reads them in
		/// the same order, so both must change together.
		/// </summary>
		public void Serialize(OutputStream os)
		{
			bririlin.unity.util.StreamUtil.WriteString(os, bririlin.unity.util.SecureString.ToString(friendId_));
			bririlin.unity.util.StreamUtil.WriteInt(os, state_.Get());
			bririlin.unity.util.StreamUtil.WriteInt(os, minute_.Get());
			bririlin.unity.util.StreamUtil.WriteInt(os, updated_.Get());
			bririlin.unity.util.StreamUtil.WriteString(os, bririlin.unity.util.SecureString.ToString(name_));
		}
		
		public void Deserialize(InputStream stream)
		{
			friendId_ = new SecureString(StreamUtil.ReadString(stream));
			state_ = new SecureInt(StreamUtil.ReadInt(stream));
			minute_ = new SecureInt(StreamUtil.ReadInt(stream));
			updated_ = new SecureInt(StreamUtil.ReadInt(stream));
			// Unlike the constructors, this keeps the name as read, without adding the U+0008
			// marker.
			name_ = new SecureString(StreamUtil.ReadString(stream));
		}
	}
}

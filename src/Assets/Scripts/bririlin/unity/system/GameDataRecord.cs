/*
 * Holds one game-data record: a user id, a friend id, a record number and an ordered list of
 * name/value entries. Each entry is either a value to be written ("set") or a name whose value is
 * requested ("get"). Callers queue entries with Add or AddList, and requested values are filled in
 * later through Acquire. Lookups prefer an acquired requested value over a set value of the same
 * name. Pack writes the entries in database form, while Serialize and Deserialize round-trip the
 * full state, including each entry's flags.
 */
using System;
using System.Collections.Generic;
using bririlin.unity.util;
using java.util;
using java.lang;
using System.Text;
using java.io;

namespace bririlin.unity.system{
/*============================================================================

 * Game Data Record.
 
 ============================================================================*/
public class GameDataRecord{
	/// <summary>
	/// One entry: toset_ marks a value to write, otherwise the entry is a request, and acquired_
	/// becomes true once Acquire has filled in the requested value.
	/// </summary>
	public class Data{
		internal SecureString name_;
		internal SecureByteArray value_;
		internal bool toset_;
		internal bool acquired_;
		public Data(){
		}
		public Data(string name, byte[] value, bool toset){
			name_ = SecureString.ValueOf(name);
			value_ = SecureByteArray.ValueOf(value);
			toset_ = toset;
		}
		
		public Data Clone(){
			Data clone = new Data(SecureString.ToString(name_), SecureByteArray.ToArray(value_), toset_);
			clone.acquired_ = acquired_;
			return clone;
		}
			
		/// <summary>
		/// Each field is written as a length-prefixed byte block, with -1 in place of the length
		/// for null, followed by the two flags; Deserialize reads them back in this same order.
		/// </summary>
		public void Serialize(OutputStream os){
			if(name_ == null) StreamUtil.WriteInt(os, -1);
			else StreamUtil.Write(os, name_.GetBytes(), true);
			if(value_ == null) StreamUtil.WriteInt(os, -1);
			else StreamUtil.Write(os, value_.ToArray(), true);
			StreamUtil.WriteBoolean(os, toset_);
			StreamUtil.WriteBoolean(os, acquired_);
		}
		
		public void Deserialize(InputStream stream){
			int l = StreamUtil.ReadInt(stream);
			if(l == -1) name_ = null;
			else name_ = new SecureString(StreamUtil.Read(stream, l));
			l = StreamUtil.ReadInt(stream);
			if(l == -1) value_ = null;
			else value_ = SecureByteArray.ValueOf(StreamUtil.Read(stream, l));
			toset_ = StreamUtil.ReadBoolean(stream);
			acquired_ = StreamUtil.ReadBoolean(stream);
		}
	}

	/// <summary>
	/// Ordered list of Data entries; a name may appear once as a request and once as a set value.
	/// </summary>
	internal Vector dataSet_;
	
	
	/// <summary>
	/// Starts true in the constructor and is changed only by Deserialize.
	/// </summary>
	internal bool exist_;
	/// <summary>
	/// Kept through Copy and Clone, but it is not written by Serialize, so Deserialize leaves the
	/// current value unchanged.
	/// </summary>
	internal bool isInsert_;
	/// <summary>
	/// Defaults to friend id -1 and record number 0.
	/// </summary>
	public GameDataRecord()
		: 
		this(-1, 0, true){
	}
	/// <summary>
	/// Takes the friend id from BririlinBase as a string and parses it, so a non-numeric id makes
	/// ParseInt fail here.
	/// </summary>
	public GameDataRecord(int number, bool insert = true)
		: 
		this(java.lang.JInteger.ParseInt(BririlinBase.GetInstance().GetFriendId()), number, insert){
	}
	internal SecureInt userId_ = new SecureInt();
	internal SecureInt friendId_ = new SecureInt();
	internal SecureInt number_ = new SecureInt();
	/// <summary>
	/// userId_ always starts at -1; only Copy, Clone and Deserialize give it another value.
	/// </summary>
	public GameDataRecord(int friendId, int number, bool insert = true){
		userId_ = new SecureInt(-1);
		friendId_ = new SecureInt(friendId);
		number_ = new SecureInt(number);
		dataSet_ = new Vector();
		exist_ = true;
		isInsert_ = insert;
	}
	public GameDataRecord(int number, string list, bool insert = true)
		: 
		this(java.lang.JInteger.ParseInt(BririlinBase.GetInstance().GetFriendId()), number, list, insert){
	}
	public GameDataRecord(int friendId, int number, string list, bool insert = true)
		: 
		this(friendId, number, insert){
		AddList(list);
	}
	/// <summary>
	/// Queues a request for name; a second request for the same name is ignored, so each name has
	/// at most one request entry.
	/// </summary>
	public void Add(string name){
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(data.toset_) continue;
			if(name.Equals(SecureString.ToString(data.name_))) return;
		}
		dataSet_.AddElement(new Data(name, null, false));
	}
	public void Add(string name, string value){
		Add(name, value != null ? java.lang.StringEx.GetBytes(value) : null);
	}
	public void Add(string name, long value){
		Add(name, java.lang.StringEx.GetBytes(java.lang.JString.ValueOf(value)));
	}
	/// <summary>
	/// Overwrites the value of an existing set entry with this name, which keeps one set entry per
	/// name, and appends a new entry otherwise.
	/// </summary>
	public void Add(string name, byte[] data){
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data_ = (Data)dataSet_.ElementAt(i);
			if(!data_.toset_) continue;
            if (name.Equals(SecureString.ToString(data_.name_)))
            {
                data_.value_ = SecureByteArray.ValueOf(data);
                return;
            }
		}
		dataSet_.AddElement(new Data(name, data, true));
	}
	/// <summary>
	/// Fills only a request already queued with Add(name); data for a name that was never requested
	/// is dropped without error.
	/// </summary>
	internal void Acquire(string name, byte[] data){
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data_ = (Data)dataSet_.ElementAt(i);
			if(data_.toset_) continue;
            if (name.Equals(SecureString.ToString(data_.name_)))
            {
                data_.value_ = SecureByteArray.ValueOf(data);
                data_.acquired_ = true;
                return;
            }
		}
	}
	/// <summary>
	/// Parses a comma-separated list where "name=value" queues a set value and a bare "name" queues
	/// a request. For example, "hp=10, mp" sets hp to "10" and requests mp. Names are trimmed, but
	/// a value keeps its spaces, and only the first '=' splits a pair.
	/// </summary>
	public void AddList(string list){
		string[] ary = StringUtil.Split(list, ",");
		for(int i = 0; i < ary.Length; i++){
			int pos = ary[i].IndexOf('=');
			if(pos != -1){
				string name = StringEx.SubstringJ(ary[i], 0, pos).Trim();
				string value = StringEx.SubstringJ(ary[i], pos+1);
				Add(name, value);
			}else{
				string name = ary[i].Trim();
				Add(name);
			}
		}
	}
	/// <summary>
	/// Uses the same two-pass order as GetData, so a request that has not been acquired yet does
	/// not count as present.
	/// </summary>
	public bool Contains(string name){
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(data.toset_) continue;
			if(!data.acquired_) continue;
			if(name.Equals(SecureString.ToString(data.name_))) return true;
		}
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(!data.toset_) continue;
			if(name.Equals(SecureString.ToString(data.name_))) return true;
		}
		return false;
	}
	/// <summary>
	/// Returns false when the name is missing; when the entry exists but its value is null, it
	/// returns true and leaves the default in place. Text that is not numeric makes the parse fail.
	/// </summary>
	public bool TryGetInteger(string name, out int to, int def = 0){
		to = def;
		byte[] value;
		if(!TryGetData(name, out value)) return false;
		if(value == null) return true;
		to = JInteger.ParseInt(System.Text.Encoding.UTF8.GetString(value));
		return true;
	}
	public bool TryGetValue(string name, out long to, long def = 0){
		to = def;
		byte[] value;
		if(!TryGetData(name, out value)) return false;
		if(value == null) return true;
		to = JLong.ParseLong(System.Text.Encoding.UTF8.GetString(value));
		return true;
	}
	public bool TryGetString(string name, out string to, string def = null){
		to = def;
		byte[] value;
		if(!TryGetData(name, out value)) return false;
		if(value == null) return true;
		to = System.Text.Encoding.UTF8.GetString(value);
		return true;
	}
	/// <summary>
	/// The first pass checks acquired requests and the second checks set entries, so a value
	/// fetched for a name wins over a value queued locally under that name.
	/// </summary>
	public bool TryGetData(string name, out byte[] to, byte[] def = null){
		to = def;
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(data.toset_) continue;
			if(!data.acquired_) continue;
            if (name.Equals(SecureString.ToString(data.name_)))
            {
                to = SecureByteArray.ToArray(data.value_);
                return true;
            }
		}
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(!data.toset_) continue;
            if (name.Equals(SecureString.ToString(data.name_)))
            {
                to = SecureByteArray.ToArray(data.value_);
                return true;
            }
		}
		return false;
	}
	/// <summary>
	/// Returns int.MinValue both when the name is missing and when its value is null, so callers
	/// cannot tell those two cases apart.
	/// </summary>
	public int GetInteger(string name){
		byte[] value = GetData(name);
		if(value == null) return int.MinValue;
		return java.lang.JInteger.ParseInt(System.Text.Encoding.UTF8.GetString(value));
	}
	public long GetValue(string name){
		byte[] value = GetData(name);
		if(value == null) return long.MinValue;
		return java.lang.JLong.ParseLong(System.Text.Encoding.UTF8.GetString(value));
	}
	public string GetString(string name){
		byte[] value = GetData(name);
		if(value == null) return null;
		return System.Text.Encoding.UTF8.GetString(value);
	}
	public byte[] GetData(string name){
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(data.toset_) continue;
			if(!data.acquired_) continue;
            if (name.Equals(SecureString.ToString(data.name_)))
            {
                return SecureByteArray.ToArray(data.value_);
            }
		}
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(!data.toset_) continue;
            if (name.Equals(SecureString.ToString(data.name_)))
            {
                return SecureByteArray.ToArray(data.value_);
            }
		}
		return null;
	}
	/// <summary>
	/// Each entry's value passes through ToDBValue for the "t_gamedata" table before it is written.
	/// The entry kind is not written, so request entries go out as a name with a length of -1 when
	/// they have no value.
	/// </summary>
	public void Pack(OutputStream os){
		BririlinBase bririlinBase = BririlinBase.GetInstance();
		StreamUtil.WriteInt(os, userId_.Get());
		StreamUtil.WriteInt(os, friendId_.Get());
		StreamUtil.WriteInt(os, number_.Get());
		StreamUtil.WriteInt(os, dataSet_.Size());
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			string name = SecureString.ToString(data.name_);
			byte[] value = bririlinBase.ToDBValue("t_gamedata", name, SecureByteArray.ToArray(data.value_));
			StreamUtil.WriteString(os, name);
			StreamUtil.WriteInt(os, value != null ? value.Length : -1);
			if(value != null){
				StreamUtil.Write(os, value);
			}
		}
	}
	/// <summary>
	/// Keeps only one kind of entry. When copying set entries, it also skips any name that contains
	/// '.'; for example, "a.b" is left out while "ab" is kept.
	/// </summary>
	public GameDataRecord Copy(bool to_set){
		GameDataRecord n = new GameDataRecord(friendId_.Get(), number_.Get(), isInsert_);
		n.userId_ = new SecureInt(userId_);
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(data.toset_ != to_set) continue;
			if(to_set && data.name_.IndexOf('.') != -1) continue;
			n.dataSet_.AddElement(data.Clone());
		}
		return n;
	}
	/// <summary>
	/// Copies every entry of both kinds; each entry is cloned, so changing the copy leaves this
	/// record untouched.
	/// </summary>
	public GameDataRecord Copy(){
		GameDataRecord n = new GameDataRecord(friendId_.Get(), number_.Get(), isInsert_);
		n.userId_ = new SecureInt(userId_);
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			n.dataSet_.AddElement(data.Clone());
		}
		return n;
	}
	/// <summary>
	/// Each entry is shown as "set" or "get", then its name and its value read as UTF-8, or "null".
	/// Any exception stops the listing and returns the text built so far.
	/// </summary>
	public override string ToString(){
		string str = "userId [" +userId_.Get()+ "] friendId [" +friendId_.Get()+ "] number [" +number_.Get()+ "]";
		try{
			if(dataSet_ != null){
				for(int i = 0; i < dataSet_.Size(); i++){
					Data data = (Data)dataSet_.ElementAt(i);
					str += "\n"+(data.toset_ ? "set" : "get")+":"+data.name_+":";
					if(data.value_ == null){
						str += "null";
					}else{
						str += System.Text.Encoding.UTF8.GetString(data.value_.ToArray());
					}
				}
			}
		}catch(System.Exception ){
			
		}
		return str;
	}
	/// <summary>
	/// Builds the same result as Copy(): the ids, the isInsert_ flag and a clone of every entry.
	/// </summary>
	public GameDataRecord Clone(){
		GameDataRecord data = new GameDataRecord(friendId_.Get(), number_.Get(), isInsert_);
		data.userId_ = new SecureInt(userId_);
		data.dataSet_ = new Vector();
		for(int i = 0; i < dataSet_.Size(); i++){
			Data _data = (Data)dataSet_.ElementAt(i);
			data.dataSet_.AddElement(_data.Clone());
		}
		return data;
	}
	public int GetUserId(){
		return userId_.Get();
	}
	public int GetFriendId(){
		return friendId_.Get();
	}
	public int GetNumber(){
		return number_.Get();
	}
	public bool Exist(){
		return exist_;
	}
	/// <summary>
	/// Returns each distinct name once, in first-seen order, whether it appears as a request, a set
	/// value or both.
	/// </summary>
	public string[] GetNames(){
		List<string> names = new List<string>();
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			if(names.Contains((string)data.name_)) continue;
			names.Add((string)data.name_);
		}
		return names.ToArray();
	}
	
	/// <summary>
	/// The field order here must match Deserialize: the three ids, exist_, the entry count, and
	/// then each entry.
	/// </summary>
	public void Serialize(OutputStream os){
		StreamUtil.WriteInt(os, userId_.Get());
		StreamUtil.WriteInt(os, friendId_.Get());
		StreamUtil.WriteInt(os, number_.Get());
		StreamUtil.WriteBoolean(os, exist_);
		StreamUtil.WriteInt(os, dataSet_.Size());
		for(int i = 0; i < dataSet_.Size(); i++){
			Data data = (Data)dataSet_.ElementAt(i);
			data.Serialize(os);
		}
	}
	
	/// <summary>
	/// Replaces the entry list outright instead of adding to it, so any entries held before are
	/// discarded.
	/// </summary>
	public void Deserialize(InputStream stream){
		userId_ = new SecureInt(StreamUtil.ReadInt(stream));
		friendId_ = new SecureInt(StreamUtil.ReadInt(stream));
		number_ = new SecureInt(StreamUtil.ReadInt(stream));
		exist_ = StreamUtil.ReadBoolean(stream);
		int size = StreamUtil.ReadInt(stream);
		dataSet_ = new Vector();
		for(int i = 0; i < size; i++){
			Data data = new Data();
			data.Deserialize(stream);
			dataSet_.AddElement(data);
		}
	}
	
	public override int GetHashCode(){
		return base.GetHashCode();
	}
}

}

/*
 * Keeps the player's friend-system save data and sends the friend server its requests as query
 * strings. A SecureProperty holds fixed slots of ints, strings and byte blobs. Load rebuilds it
 * from bytes and unpacks two blobs into friendHistory_ and newFriendList_, and Write packs those
 * lists back before serializing. RefreshFriendList fetches the server list and matches each entry
 * against the stored history. It adds any positive growth in reported minutes to the diff and
 * total counters, then saves, and GetPlayBonus turns the accumulated diff into a capped bonus
 * count. Search, apply, approve and refuse throw unless a friend name is stored, and the random
 * lookup returns null instead.
 */
using java.io;
using java.lang;
using java.net;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.native;

namespace system.friend.ui
{
/// <summary>
/// Abstract holder of one player's friend state; GetInstance returns the static instance_ field.
/// </summary>
public abstract class FriendData {
	/// <summary>
	/// Slot store indexed by the FRISAVEI_, FRISAVES_ and FRISAVEB_ constants below; Load replaces
	/// it wholesale.
	/// </summary>
	public bririlin.unity.util.SecureProperty friSave_;
	/// <summary>
	/// Last result of UpdateRandomFriend; null after a failed or empty lookup.
	/// </summary>
	private Friend randomFriend_ = null;
	/// <summary>
	/// Set true by RefreshFriendList when a listed friend or applicant has no history entry yet,
	/// and reset at the start of each refresh.
	/// </summary>
	private bool friendDataUpdated_ = false;
	public bool alreadyCheckPlayTimeBonus_ = false;
	public bool alreadyCheckNewFriendBonus_ = false;
	private long playTimeSec_;
    internal static FriendData instance_;

	public abstract void PlayBonus(int value);

    /// <summary>
    /// The default arrays are static, so they are already filled when this runs.
    /// </summary>
    internal FriendData() {
		friSave_ = new bririlin.unity.util.SecureProperty(defFriSaveP_, defFriSaveI_, defFriSaveL_, defFriSaveS_, defFriSaveB_);
	}

	public int FRIEND_MAX = 5;
	public string INTRODUCTION_APPLY_SUBJECT = global::system.BririlinText.LT("フレンド申請 お住まい夢物語");
	public string INTRODUCTION_APPLY_TEXT = global::system.BririlinText.LT("お住まい夢物語for Androidで\nフレンド申請したよ!\n承認してね。");
	public string INTRODUCTION_SUBJECT = global::system.BririlinText.LT("フレンド申請 お住まい夢物語");
	public string INTRODUCTION_TEXT = global::system.BririlinText.LT("お住まい夢物語for Androidをインストールして\nフレンドで\nID：「<0>」\nを探してね。\n\nDLはこっちだよ\n") + "http://friends.example/friend/?gm=" + bririlin.common.cfg.Config.PID + "&dl=store";
	/// <summary>
	/// Example: 130 accumulated minutes / 40 gives 3 bonus units, capped at PLAY_BONUS_MAX.
	/// </summary>
	public int PLAY_BONUS_INTERVAL_MINUTE = 40;
	public int PLAY_BONUS_MAX = 20;
	public int PLAY_NEW_FRIEND_BONUS = 7;
	public Vector friendList_ = new Vector();
	public Vector applyList_ = new Vector();
	public Vector newFriendList_ = new Vector();
	public bririlin.unity.util.SecureInt previousUpdateMinute_ = new bririlin.unity.util.SecureInt(-1);

	public static FriendData GetInstance() {
		return instance_;
	}

	public void Init() {
	}


	/// <summary>
	/// One record per friend ID that has been seen as an accepted friend, holding the last reported
	/// minutes and state; state -1 marks a friend no longer on the list.
	/// </summary>
	private Vector friendHistory_ = new Vector();
	private long playTimeBegin_ = -1L;
	public static int FRISAVEP_END                 =  0;
	public static bririlin.unity.util.SecureProperty[]    defFriSaveP_ = new bririlin.unity.util.SecureProperty[]{ };

	/// <summary>
	/// Indices into friSave_.ints; defFriSaveI_ holds one zero default for each of the six slots.
	/// </summary>
	public static int FRISAVEI_FLAG                =  0;
	public static int FRISAVEI_MINUTE_MY           =  1;
	public static int FRISAVEI_MINUTE_PREVIOUS     =  2;
	public static int FRISAVEI_MINUTE_DIFF         =  3;
	public static int FRISAVEI_MINUTE_TOTAL        =  4;
	public static int FRISAVEI_SAVE_VERSION        =  5;
	public static int FRISAVEI_END                 =  6;
	public static int[]                           defFriSaveI_ = new int[]{
		0,
		0,
		0,
		0,
		0,
		0,
	};

	public static int FRISAVE_FLAG_ABOUT_FRIEND    = 0x01;

	public static int FRISAVEL_END                 =  0;
	public static long[]                          defFriSaveL_ = new long[]{ };

	public static int FRISAVES_FRIEND_NAME         =  0;
	public static int FRISAVES_END                 =  1;
	public static string[]                        defFriSaveS_ = new string[]{
		""
	};

	/// <summary>
	/// Indices into friSave_.bins: packed friend history and packed new-friend list.
	/// </summary>
	public static int FRISAVEB_FRIEND_HISTORY      =  0;
	public static int FRISAVEB_NEW_FRIEND          =  1;
	public static int FRISAVEB_END                 =  2;
	public static byte[][]                        defFriSaveB_ = java.util.JTool.MakeArray<byte[][]>(new int[]{ FRISAVEB_END, 0 });

	/// <summary>
	/// Starts from a fresh default property, so slots the data lacks keep their defaults rather
	/// than old values.
	/// </summary>
	public void Load(byte[] data) {
		friSave_ = new bririlin.unity.util.SecureProperty(defFriSaveP_, defFriSaveI_, defFriSaveL_, defFriSaveS_, defFriSaveB_);
		friSave_.Load(data);
		this.UnpackFriendBinalyData();
		// Snapshots the loaded total, so total minus previous equals the minutes RefreshFriendList
		// has added since this load.
		friSave_.ints[FRISAVEI_MINUTE_PREVIOUS] = new bririlin.unity.util.SecureInt(friSave_.ints[FRISAVEI_MINUTE_TOTAL]);
	}

	public byte[] Write() {
		// Packing must come first, or the blobs would hold the lists as they were at the last load
		// or write.
		PackFriendBinalyData();
		return friSave_.ToByteArray();
	}

	/// <summary>
	/// NewGame and LoadGame both only reset the two bonus-check flags.
	/// </summary>
	public void NewGame(bool take) {
		this.InitializeData();
	}

	public void LoadGame(byte[] data) {
		this.InitializeData();
	}

	public byte[] WriteGame() {
		ByteArrayOutputStream os = null;
		try {
			os = new ByteArrayOutputStream();
			// Nothing is written to the stream, so this returns an empty array.
			return os.ToByteArray();
		} finally {
			if (os != null) os.Close();
			os = null;
		}
	}



	/// <summary>
	/// Each blob has the layout: int count, then that many records in list order, which is the
	/// layout UnpackFriendBinalyData reads back.
	/// </summary>
	private void PackFriendBinalyData() {
		ByteArrayOutputStream os = null;
		try {
			os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, friendHistory_.Size());
			for (var i = 0; i < friendHistory_.Size(); i++) {
				FriendPlayTimeData data = (FriendPlayTimeData)friendHistory_.ElementAt(i);
				data.Serialize(os);
			}
			friSave_.bins[FRISAVEB_FRIEND_HISTORY] = os.ToByteArray();
			// The first stream is closed here because the variable is reused; the finally block
			// closes the second one.
			os.Close();

			os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, newFriendList_.Size());
			for (var i = 0; i < newFriendList_.Size(); i++) {
				Friend data = (Friend)newFriendList_.ElementAt(i);
				data.Serialize(os);
			}
			friSave_.bins[FRISAVEB_NEW_FRIEND] = os.ToByteArray();
			os.Close();
		} finally {
			if (os != null) os.Close();
			os = null;
		}
	}

	private void UnpackFriendBinalyData() {
		ByteArrayInputStream istream = null;
		try {
			// A missing or empty history blob returns before either list is cleared, so both lists
			// keep their current contents.
			if (friSave_.bins[FRISAVEB_FRIEND_HISTORY] == null || friSave_.bins[FRISAVEB_FRIEND_HISTORY].Length == 0) return;

			friendHistory_.Clear();
			istream = new ByteArrayInputStream(friSave_.bins[FRISAVEB_FRIEND_HISTORY]);
			// A present blob with no readable bytes leaves the list empty instead of reading a
			// count.
			if (istream.Available() > 0) {
				int size = StreamUtil.ReadInt(istream);
				for (var i = 0; i < size; i++) {
					FriendPlayTimeData data = new FriendPlayTimeData();
					data.Deserialize(istream);
					friendHistory_.AddElement(data);
				}
			}
			istream.Close();

			newFriendList_.Clear();
			istream = new ByteArrayInputStream(friSave_.bins[FRISAVEB_NEW_FRIEND]);
			if (istream.Available() > 0) {
				int size = StreamUtil.ReadInt(istream);
				for (var i = 0; i < size; i++) {
					Friend data = new Friend();
					data.Deserialize(istream);
					newFriendList_.AddElement(data);
				}
			}
			istream.Close();
		} finally {
			
		}

	}

	public void CgiRegistFriend(string name, long minute) {
		var query   = bririlin.unity.system.BririlinBase.MakeQuery("name", name);
		// A minute of -1 sends an empty m value; any other value is sent as its decimal text.
		var mquery  = bririlin.unity.system.BririlinBase.MakeQuery("m", (minute != -1) ? JString.ValueOf(minute) : string.Empty);

		bririlin.unity.system.BririlinBase.Connect("friend/regist_friend.php" + query + mquery);
	}

	/// <summary>
	/// Rebuilds friendList_ and applyList_ from scratch and returns friendList_; an empty reply
	/// leaves both lists empty.
	/// </summary>
	public virtual Vector CgiGetFriendList() {
		friendList_.RemoveAllElements();
		applyList_.RemoveAllElements();

		try {
			var data = bririlin.unity.system.BririlinBase.Connect("friend/friend_get.php");
			if (data.Length == 0) return friendList_;

			// The reply is comma-separated records, each parsed by Friend(string); entries whose
			// state is neither apply nor friend are dropped.
			string[] friendList = bririlin.unity.util.StringUtil.Split(JString.New(data), ",");
			Friend friend;
			foreach (var line in friendList) {
				friend = new Friend(line);
				if (friend.state_.Get() == Friend.STATE_APPLY) {
					applyList_.AddElement(friend);
				} else if (friend.state_.Get() == Friend.STATE_FRIEND) {
					friendList_.AddElement(friend);
				}
			}
			return friendList_;
		} catch(System.Exception e) {
			// Clears both lists on any failure so callers never see a half-filled list, then
			// rethrows.
			friendList_.RemoveAllElements();
			applyList_.RemoveAllElements();
			throw e;
		}
	}

	public Friend CgiSearchFriend(string friendId) {
		if (!CheckRegistFriend()) throw new System.Exception();

        // The ID is trimmed here only, not in apply, approve or refuse.
        var query = bririlin.unity.system.BririlinBase.MakeQuery("friendid", friendId.Trim());
		var data = bririlin.unity.system.BririlinBase.Connect("friend/friend_search.php" + query);
		if (data.Length == 0) return null;
		Friend friend = new Friend(data);
		return friend;
	}

	public void CgiApplyFriend(string friendId) {
		if (!CheckRegistFriend()) throw new System.Exception();

		var query  = bririlin.unity.system.BririlinBase.MakeQuery("friendid", friendId);
		// Sends the local FRIEND_MAX as the max parameter.
		var mquery = bririlin.unity.system.BririlinBase.MakeQuery("max", JString.ValueOf(FRIEND_MAX));
		bririlin.unity.system.BririlinBase.Connect("friend/friend_apply.php" + query + mquery);
	}

	public void CgiApproveFriend(string friendId) {
		if (!CheckRegistFriend()) throw new System.Exception();

		var query  = bririlin.unity.system.BririlinBase.MakeQuery("friendid", friendId);
		var mquery = bririlin.unity.system.BririlinBase.MakeQuery("max", JString.ValueOf(FRIEND_MAX));
		bririlin.unity.system.BririlinBase.Connect("friend/friend_approve.php" + query + mquery);
	}

	public void CgiRefuseFriend(string friendId) {
		if (!CheckRegistFriend()) throw new System.Exception();

		var query = bririlin.unity.system.BririlinBase.MakeQuery("friendid", friendId);
		bririlin.unity.system.BririlinBase.Connect("friend/friend_refuse.php" + query);
	}

	public Friend CgiRandomFriend() {
		// Returns null rather than throwing when no name is registered.
		if (!CheckRegistFriend()) return null;

		var data = bririlin.unity.system.BririlinBase.Connect("friend/friend_random.php");
		if (data.Length == 0) return null;
		Friend friend = new Friend(data);

		return friend;
	}

	public string GetFriendName() {
		return bririlin.unity.util.SecureString.ToString(friSave_.strs[FRISAVES_FRIEND_NAME]);
	}

	public string GetFriendID() {
		// The ID comes from BririlinBase, not from friSave_; this local shadows the static
		// instance_ field.
		var instance_ = bririlin.unity.system.BririlinBase.GetInstance();
		if (instance_ == null) return string.Empty;
		return instance_.GetFriendId();
	}

	public void SetFriendName(string name) {
		friSave_.strs[FRISAVES_FRIEND_NAME] = bririlin.unity.util.SecureString.ValueOf(name);
	}

	/// <summary>
	/// Registered means a stored, non-empty friend name.
	/// </summary>
	public bool CheckRegistFriend() {
		return friSave_.strs[FRISAVES_FRIEND_NAME] != null && friSave_.strs[FRISAVES_FRIEND_NAME].Length() > 0;
	}

	public int GetPlayBonus() {
		if (PLAY_BONUS_MAX == 0 || PLAY_BONUS_INTERVAL_MINUTE == 0) return 0;

		// Integer division: a diff of 130 gives 3; a diff of 900 gives 22, which is capped to 20.
		// The diff counter itself is not reduced here.
		int playBonusValue = friSave_.ints[FRISAVEI_MINUTE_DIFF].Get() / PLAY_BONUS_INTERVAL_MINUTE;
		if (playBonusValue > PLAY_BONUS_MAX) playBonusValue = PLAY_BONUS_MAX;

		return playBonusValue;
	}

    public void RefreshFriendList() {
	    if (!CheckRegistFriend()) return;

		try {
			friendDataUpdated_ = false;
			this.CgiGetFriendList();

		    var diffTotal = 0;
		    // Applicants are matched too, so that their state is copied into an existing history
		    // entry and a new one raises the updated flag.
		    java.util.Vector targetList = new java.util.Vector();
			for( int i=0; i<friendList_.Size(); i++ )
				targetList.AddElement( friendList_.ElementAt( i ) );
            for( int i=0; i<applyList_.Size(); i++ )
				targetList.AddElement( applyList_.ElementAt( i ) );

			for (var i = 0; i < targetList.Size(); i++) {
				Friend friend = (Friend)targetList.ElementAt(i);
				var isUpdated = false;
				for (var j = 0; j < friendHistory_.Size(); j++) {
					var history = (FriendPlayTimeData)friendHistory_.ElementAt(j);
					if (friend.friendId_.Equals(history.friendId_)) {
						isUpdated = true;

						if (friend.state_.Get() == Friend.STATE_FRIEND) {
							// Only positive growth counts. With stored 100 and reported 130, +30
							// is added. With a reported 90, nothing is added, yet the stored value
							// drops to 90, so later growth counts from 90.
							var diff = friend.minute_.Get() - history.minute_.Get();
							if (diff > 0) diffTotal += diff;

							history.minute_ = new bririlin.unity.util.SecureInt(friend.minute_);
						}
						history.state_ = new bririlin.unity.util.SecureInt(friend.state_);
						break;
					}
				}

				if (!isUpdated) {
					// A new accepted friend adds all of its reported minutes and joins
					// newFriendList_. A new applicant gets no history entry but still sets the
					// updated flag.
					if (friend.state_.Get() == Friend.STATE_FRIEND) {
						FriendPlayTimeData history = new FriendPlayTimeData(SecureString.ToString(friend.friendId_), friend.minute_.Get(), friend.state_.Get());
						friendHistory_.AddElement(history);

						diffTotal += friend.minute_.Get();
						newFriendList_.AddElement(friend);
					}
					friendDataUpdated_ = true;
				}
			}

			// The same sum goes into both counters: diff feeds GetPlayBonus, and total is compared
			// with MINUTE_PREVIOUS.
			friSave_.ints[FRISAVEI_MINUTE_DIFF] = new bririlin.unity.util.SecureInt(friSave_.ints[FRISAVEI_MINUTE_DIFF].Get() + diffTotal);
			friSave_.ints[FRISAVEI_MINUTE_TOTAL] = new bririlin.unity.util.SecureInt(friSave_.ints[FRISAVEI_MINUTE_TOTAL].Get() + diffTotal);

			for (var i = 0; i < friendHistory_.Size(); i++) {
				FriendPlayTimeData history = (FriendPlayTimeData)friendHistory_.ElementAt(i);
				// Friends in history who are missing from the fresh list get state -1. The entry
				// is kept, so if the ID returns, its growth is measured from the old minutes.
				if (history.state_.Get() != Friend.STATE_FRIEND) continue;

				var isFriend = false;
				for (var j = 0; j < friendList_.Size(); j++) {
					Friend friend = (Friend)friendList_.ElementAt(j);
					if (history.friendId_.Equals(friend.friendId_)) {
						isFriend = true;
						break;
					}
				}

				if (!isFriend) {
					history.state_ = new bririlin.unity.util.SecureInt(-1);
				}
			}

			var instance_ = BririlinBase.GetInstance();
			instance_.Save();
		} catch (System.Exception e) {
			// Counters already added before the failure stay in memory; the updated flag is
			// cleared and the exception is rethrown.
			if (Config.PRINT) bririlin.unity.util.Log.Info(e);

			friendDataUpdated_ = false;
			throw e;
		}
	}

	public bool UpdateRandomFriend() {
		Friend randomFriend = null;
		// Errors are only logged; a failed lookup still replaces any earlier random friend with
		// null.
		try {
			randomFriend = this.CgiRandomFriend();
		} catch (System.Exception e) {
			if (Config.PRINT) bririlin.unity.util.Log.Info(e);
		}
		randomFriend_ = randomFriend;
		return randomFriend_ != null;
	}

	public bool ExistRandomFriend() {
		return randomFriend_ != null;
	}

	public Friend GetRandomFriend() {
		return randomFriend_;
	}

	/// <summary>
	/// Fills a rectangle in horizontal bands of 4 rows, moving each colour component one step per
	/// band and clamping it to 0..255 before drawing. There are h/4+1 steps. For h=20, red goes
	/// from sr toward dr in increments of (dr-sr)/6. The start colour is advanced by sy/4 bands.
	/// When sy is not a multiple of 4, the first band is sy%4 rows high, and the last band is
	/// clipped to the bottom edge.
	/// </summary>
	private static void DrawGradation(Graphics g, int dx, int dy, int sx, int sy, int w, int h, int sr, int sg, int sb, int dr, int dg, int db) {
		if (w <= 0 || h <= 0) return;
		int ix = dx;
		int iy = dy;
		int right  = dx + w;
		int bottom = dy + h;
		double r_ = (double)(dr - sr) / (double)(h / 4 + 1);
		double g_ = (double)(dg - sg) / (double)(h / 4 + 1);
		double b_ = (double)(db - sb) / (double)(h / 4 + 1);
		double r = sr + (sy / 4) * r_;
		double gg = sg + (sy / 4) * g_;
		double b = sb + (sy / 4) * b_;
		while (iy < bottom) {
			r  = (r  > 0xff) ? 0xff : r;
			r  = (r  < 0x00) ? 0x00 : r;
			gg = (gg > 0xff) ? 0xff : gg;
			gg = (gg < 0x00) ? 0x00 : gg;
			b  = (b  > 0xff) ? 0xff : b;
			b  = (b  < 0x00) ? 0x00 : b;
			g.SetColor(Graphics.GetColorOfRGB((int)r, (int)gg, (int)b));
			
			var mh = 0;
			if (iy == dy && sy % 4 != 0) {
				mh = sy % 4;
			} else if (iy + 4 > bottom) {
				mh = bottom - iy;
			} else {
				mh = 4;
			}
			g.FillRect(ix, iy, w, mh);
			iy += mh;
			r += r_;
			gg += g_;
			b += b_;
		}
	}

	public static void ActionSendMail(string subject, string text) {
		AppPlugin.LaunchMailer(subject, text);
	}

	public bool IsFriendDataUpdated() {
		return friendDataUpdated_;
	}

	public void InitializeData() {
		alreadyCheckPlayTimeBonus_ = false;
		alreadyCheckNewFriendBonus_ = false;
	}

	public static bool IsEffectiveRegistName(string name) {
		return IsEffectiveRegistName(name, -1);
	}

	/// <summary>
	/// A max of -1 means no length limit. The name must be non-null, not blank after trimming, and
	/// within max. It must also URL-encode in UTF-8 to a non-blank string; any encoding error
	/// counts as invalid.
	/// </summary>
	public static bool IsEffectiveRegistName(string name, int max) {
		if (name == null) return false;
		if (StringEx.Length(name) == 0) return false;
		if (StringEx.Length(name.Trim()) == 0) return false;
		if (max != -1 && StringEx.Length(name) > max) return false;
		try {
			var url_encoded_name = URLEncoder.Encode(name, "UTF-8");
			if (url_encoded_name == null) return false;
			if (StringEx.Length(url_encoded_name) == 0) return false;
			if (StringEx.Length(url_encoded_name.Trim()) == 0) return false;
		} catch (System.Exception) {
			return false;
		}
		return true;
	}

        public void UpdatePlayTime () {
	}
}

/// <summary>
/// Per-friend snapshot stored in the history blob: ID, last reported minutes, and state.
/// </summary>
public class FriendPlayTimeData {
	public SecureString friendId_;
	public SecureInt minute_ = new SecureInt();
	public SecureInt state_ = new SecureInt();

	public FriendPlayTimeData() {
	}

	public FriendPlayTimeData(string friendId, int minute, int state) {
		this.friendId_  = bririlin.unity.util.SecureString.ValueOf(friendId);
		this.minute_ = new SecureInt(minute);
		this.state_ = new SecureInt(state);
	}

	/// <summary>
	/// The field order must match Deserialize: string ID, int minutes, int state.
	/// </summary>
	public void Serialize(OutputStream os) {
		StreamUtil.WriteString(os, bririlin.unity.util.SecureString.ToString(friendId_));
		StreamUtil.WriteInt(os, minute_.Get());
		StreamUtil.WriteInt(os, state_.Get());
	}

	public void Deserialize(InputStream stream) {
		friendId_ = bririlin.unity.util.SecureString.ValueOf(StreamUtil.ReadString(stream));
		minute_ = new bririlin.unity.util.SecureInt(StreamUtil.ReadInt(stream));
		state_ = new bririlin.unity.util.SecureInt(StreamUtil.ReadInt(stream));
	}
}
}

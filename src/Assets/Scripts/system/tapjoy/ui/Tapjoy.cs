/*
 * Keeps a reward balance in PlayerPrefs under a single key and exposes an offer state through a
 * shared static instance set by the constructors. Init loads the stored balance only once.
 * AddBalance calls Init first, but SubBalance does not, so a subtraction before any addition works
 * on the in-memory value. Each balance change is written and saved to PlayerPrefs immediately.
 * ShowMovie and ShowOffers only set the state to Failed and return false.
 */
using UnityEngine;
using bririlin.unity.system.tapjoy.ui;

using bririlin.unity.util;
namespace system.tapjoy.ui
{
public abstract class Tapjoy : MonoBehaviour, ITapjoy {

	private const string PREFS_KEY = "_Tapjoy";
	protected static Tapjoy instance_ = null;

	private string key_;
	private string offerwallName_;
	private string movieName_;
	private TJPlacement offerwallPlacement_;
	private TJPlacement moviePlacement_;
	private bool contentIsReadyForPlacement_;
    private bool initialize_;
	private bool backupMute_;
	private int balance_ = 0;
	private bool movieOnly_ = false;
	private bool log_;
	private OfferState offerState_;

	/// <summary>
	/// This overload has no movie name, so movieOnly_ stays false.
	/// </summary>
	protected Tapjoy(string key, string offerwallName, bool log = true) {
		instance_ = this;
        instance_ = this;
        key_ = key;
		offerwallName_ = offerwallName;
		movieName_     = null;
		log_           = log;
		movieOnly_ = false;
		Print("[Tapjoy] Create(" + ((offerwallName_ != null) ? offerwallName_: "null") + "," + ((movieName_ != null) ? movieName_: "null") + ")" + "    movieOnly_:" + movieOnly_);
	}

	protected Tapjoy(string key, string offerwallName, string movieName, bool log = true) {
		instance_ = this;
        instance_ = this;
        key_ = key;
		offerwallName_ = offerwallName;
		movieName_     = movieName;
		log_           = log;
		// Movie-only mode applies when only a movie name is given.
		if (offerwallName_ == null && movieName_ != null) {
			movieOnly_ = true;
		}
		Print("[Tapjoy] Create(" + ((offerwallName_ != null) ? offerwallName_ : "null") + "," + ((movieName_ != null) ? movieName_ : "null") + ")" + "    movieOnly_:" + movieOnly_);
	}

	void Start() {
	}

	void OnApplicationQuit() {
	}

    public static Tapjoy GetInstance() {
		return instance_;
	}

	protected void Init() {
        // Guard flag so the stored balance is read only once, and later calls keep the in-memory
        // value.
        if (initialize_) return;

		Print("[Tapjoy] Init");

		initialize_ = true;

		balance_ = PlayerPrefs.GetInt(PREFS_KEY, 0);
		Print("[Tapjoy] Init_balance:" + balance_);
	}

	protected void Quit() {
		if (!initialize_) return;

		Print("[Tapjoy] Quit");
    }

    public void CallBalance() {
		Print("[Tapjoy] CallBalance");
    }

    public bool ShowMovie() {
		offerState_ = OfferState.Failed;
		return false;
    }

	public bool ShowOffers() {
		offerState_ = OfferState.Failed;
		return false;
	}

	public OfferState GetOfferState() {
		return offerState_;
	}

	public int GetBalance() {
		return balance_;
	}

    public void AddBalance(int add) {
		Init();
		balance_ += add;
		Print("[Tapjoy] AddBalance:" + balance_);

		PlayerPrefs.SetInt(PREFS_KEY, balance_);
		PlayerPrefs.Save();
	}

	public void SubBalance(int sub) {
		balance_ -= sub;
		// Clamps at zero: a balance of 3 minus 5 gives 0.
		if (balance_ <= 0) balance_ = 0;
		Print("[Tapjoy] SubBalance:" + balance_);

		PlayerPrefs.SetInt(PREFS_KEY, balance_);
		PlayerPrefs.Save();
	}

	

	/// <summary>
	/// Logging happens only when the constructor's log flag was true.
	/// </summary>
	protected void Print(string s) {
		if (log_) Log.Info(s);
	}

    public enum OfferState {
		None,
		Start,
		Failed,
		Disp,
		Closed,
	}
}
}

public class TJPlacement {
	public TJPlacement() {
	}
}

/*
 * A singleton service that plugs the billing, friend and lineup managers into the base lifecycle.
 * It initializes them and writes their data into the system and game save streams in a fixed
 * order. After a logged-in connection it registers market purchases. Once started, it runs one
 * background thread that refreshes billing items and then, if auto provision is on, applies them
 * on the UI thread. It also checks for listed installed packages and the device country.
 */
using java.io;
using java.lang;
using bririlin.unity.util;
using bririlin.unity.system;
using main;
using system.billing.ui;
using system.lineup;

namespace system
{
public class BririlinService : BririlinBase
{
 private static AppData apdat_;
 private static system.billing.MyBilling billing_;
 private static system.friend.MyFriend friend_;
 private static MyLineup lineup_;
 private static system.notification.MyNotify notify_;

 private JThread provideThread_;

 private bool autoProvision_ = true;

 private int lastFormId_ = -1;

 /// <summary>
 /// The constructor is private, so GetInstance is the way in; each construction refills the static
 /// manager fields.
 /// </summary>
 private BririlinService()
 {
  apdat_ = AppData.GetInstance();
  billing_ = system.billing.MyBilling.GetInstance();
  friend_ = system.friend.MyFriend.GetInstance();
  lineup_ = MyLineup.GetInstance();
  notify_ = system.notification.MyNotify.GetInstance();
 }

 /// <summary>
 /// These flags take bits 16 to 20, so FLAG_BILLING_IN is 131072.
 /// </summary>
 public static int FLAG_BILLING_LIST_ERR = 1 << 16;
 public static int FLAG_BILLING_IN = 1 << 17;
 public static int FLAG_BILLING_OUT = 1 << 18;
 public static int FLAG_BILLING_NOTES = 1 << 19;
 public static int FLAG_BILLING_CONFIRM = 1 << 20;

 public static BririlinService GetInstance()
 {
  // The cast only succeeds if this class filled the shared base slot.
  if(BririlinBase.instance_ == null) BririlinBase.instance_ = new BririlinService();

  return (BririlinService)BririlinBase.instance_;
 }

 protected override void OnInit()
 {
  //init mymanagers.
  billing_.Init();
  friend_.Init();
  lineup_.Init();
 }

 public override void OnStart()
 {
  global::form.FormManager fm = global::form.FormManager.GetInstance();
 }

 protected override void Connected(string cgi, byte[] send, bool split)
 {
  base.Connected(cgi, send, split);

  //call market check.
  if(login_)
  {
   // Failures in the market registration are swallowed, so they never break the base connect
   // handling.
   try
   {
    BillingManager bl = BillingManager.GetInstance();
    bl.ConnectRegistMarketPurchase();
   }
   catch(System.Exception)
   {}
  }
 }

 public override void Update()
 {
  base.Update();

  if(!start_) return;

  //restore purchases from the store and the market server once, then provide them.
  if(provideThread_ == null)
  {
   provideThread_ = new JThread(() =>
   {
    try
    {
     billing_.UpdateBillingItems(false);
    }
    catch(System.Exception)
    {}
    // The apply task is queued even when UpdateBillingItems threw.
    if(autoProvision_) bririlin.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(() => billing_.UpdateApplyTask(false));
   });
   provideThread_.Start();
  }
 }

 public override void Finish()
 {
  if(billing_ != null) billing_.Finish();
  base.Finish();
 }


 protected override void OnLoad(InputStream stream)
 {
  // Reads must follow OnWrite's order of billing, friend, then lineup, or each manager gets
  // another one's block.
  billing_.Load(StreamUtil.Read(stream, true));
  friend_.Load(StreamUtil.Read(stream, true));
  lineup_.Load(StreamUtil.Read(stream, true));
 }

 protected override void OnWrite(OutputStream os)
 {
  StreamUtil.Write(os, billing_.Write(), true);
  StreamUtil.Write(os, friend_.Write(), true);
  StreamUtil.Write(os, lineup_.Write(), true);
 }

 protected override void OnNewGame(bool take)
 {
  // Lineup has no per-game data, so a new game leaves it untouched.
  billing_.NewGame(take);
  friend_.NewGame(take);
 }

 protected override void OnLoadGame(InputStream stream)
 {
  billing_.LoadGame(StreamUtil.Read(stream, true));
  friend_.LoadGame(StreamUtil.Read(stream, true));
 }

 protected override void OnWriteGame(OutputStream os)
 {
  StreamUtil.Write(os, billing_.WriteGame(), true);
  StreamUtil.Write(os, friend_.WriteGame(), true);
 }

 public override void Save()
 {
  apdat_.SaveSystem();
 }

 public override void SaveAll()
 {
  // Both game saves are written only when a save is loaded; the system data is always saved last.
  if(apdat_.save_ != null)
  {
   apdat_.SaveGame(true);
   apdat_.SaveGame(false);
  }

  apdat_.SaveSystem();
 }

 private static string[] ILLEGAL_PACKAGES = {"com.chelpus.lackypatch", "com.android.vending.billing.InAppBillingService.LUCK", "cc.madkite.freedom"};
 private static string[] ILLEGAL_COUNTRIES = {"CN", "KP", "IR", "SY", "CU"};

 //purchase-cracking app installed.
 public bool IsIllegalPackage()
 {
  foreach(string pkg in ILLEGAL_PACKAGES)
  {
   if(bririlin.unity.native.BririlinPlugin.IsInstalledApplication(pkg)) return true;
  }
  return false;
 }

 //country without store billing.
 public bool IsIllegalCountry()
 {
  // This is true when the default locale's country code is one of the listed codes.
  return System.Array.IndexOf(ILLEGAL_COUNTRIES, java.util.JLocale.GetDefault().GetCountry()) != -1;
 }
}
}

/*
 * Connects the shared billing manager to the game for an ad-removal item and ticket packs.
 * GetInstance creates the single instance, which stores the app, form manager and game data in
 * static fields. Init hands the product table to the base class. Purchases go through
 * ExecuteApplyTask, which either applies, cancels or refuses them. Provisioning and Cancel then
 * change settings, saves and tickets before the base class completes the task.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.form;
using main;
using system.billing.ui;

namespace system.billing
{
public class MyBilling : system.billing.ui.BillingManager
{
 internal static IApplication app_;
 internal static global::form.FormManager fm_;
 internal static AppData apdat_;
 public static int ITEM_AD_OFF;

 private MyBilling()
 {
  app_ = IApplication.GetCurrentApp();
  fm_ = (global::form.FormManager)app_.GetFormManager();
  apdat_ = AppData.GetInstance();

  BASE64_PUBLIC_KEY = new SecureString("YOUR_BASE64_PUBLIC_KEY");
 }

 /// <summary>
 /// Cap on the saved ticket count; -1 disables the check in ExecuteApplyTask.
 /// </summary>
 public static int TICKET_MAX = 999;
 public static string TICKET_PRODUCT = "ticket";

 public static int SHOP_OWNER = 4;

 private string[][] GetBillingTable()
 {
  bool ja = Language.Japanese();

  // Each row has seven columns, and only the display name depends on the language; the table is
  // rebuilt on each call.
  return new string[][]
  {
   new string[]{"00", "0000", "ad_off_case0", ! ja ? "Remove ads"     : "広告OFF+横回転", "", "0", ""},
   new string[]{"10", "1100", "ticket_1_case0", ! ja ? "Ticket||Ticket" : "ﾁｹｯﾄ|枚|枚", "", "0", ""},
   new string[]{"20", "0100", "ticket_10_case0_00", ! ja ? "Tickets||Tickets" : "ﾁｹｯﾄ|枚|枚ｾｯﾄ", "", "0", ""},
   new string[]{"21", "0100", "ticket_10_case0_01", ! ja ? "Tickets||Tickets" : "ﾁｹｯﾄ|枚|枚ｾｯﾄ", "", "0", ""}
  };
 }

 public static MyBilling GetInstance()
 {
  if(BillingManager.instance_ == null)
   BillingManager.instance_ = new MyBilling();
  return (MyBilling)BillingManager.instance_;
 }

 public void Init()
 {
  Init(GetBillingTable());
 }

 public override bool ExecuteApplyTask(ApplyTask task)
 {
  // A gift with talk text first queues a talk form with that text, then is provisioned at once.
  if(task.IsGift() && task.talkText_ != null)
  {
   fm_.Push(global::form.SubForm.MakeTalkForm(task.talkCharaId_,
                                 SecureString.ToString(task.talkText_),
                                 ""));
   Provisioning(task);
   return true;
  }

  if(task.type_ == 0)
  {
   //for tickets, max check
   if(task.IsItem()
      && task.provisionType_.Equals(TICKET_PRODUCT)
      && TICKET_MAX != -1
      && apdat_.save_.ints[AppData.SAVEI_TICKET] + task.provisionValueI_.Get() > TICKET_MAX)
   {
    //max
    return false;
   }

   // Tasks with notice_ set are not provisioned here; other type 0 tasks are applied immediately.
   if(task.notice_)
   {
   }
   else
   {
    Provisioning(task);
   }
  }
  else if(task.type_ == 1)
  {
   Cancel(task);
  }

  // Types other than 0 and 1 are accepted without any action.
  return true;
 }

 public override void Provisioning(ApplyTask task)
 {
  string pt = SecureString.ToString(task.provisionType_);
  int pv = task.provisionValueI_.Get();

  if(pt.Equals("ad"))
  {
   FormBase cfrm = fm_.GetTopForm();
   // Sets touch value 720896 to -1 on the top form and saves system data; a failed save is
   // ignored.
   cfrm.SetTouchValue(720896, -1);
   try
   {
    apdat_.SaveSystem();
   }
   catch(System.Exception)
   {}

   if(task.notice_)
   {
    // With notice_ set, four message forms are pushed onto the current top form.
    fm_.Push(cfrm, global::form.SubForm.MakeEvent("0&" + BririlinText.LT("画面が広くなって<br>さらに<co=60,100,200>横回転</co>も<br>可能になりました!"), ""));
    fm_.Push(cfrm, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("無事に広告表示が解除されたようですね！"), ""));
    fm_.Push(cfrm, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("さらに、画面の回転に対応しました!!ﾒﾆｭｰ｢ｼｽﾃﾑ｣-｢設定変更｣から横回転のON/OFFが切り替えられます。"), ""));
    fm_.Push(cfrm, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("画面も変わって新しい気分で<br>経営を進めていきましょう!"), ""));
   }
  }
  else if(pt.Equals(TICKET_PRODUCT))
  {
   apdat_.AddTicket(pv);
  }

  base.Provisioning(task);
 }

 public override void Cancel(ApplyTask task)
 {
  string pt = SecureString.ToString(task.provisionType_);
  int pv = task.provisionValueI_.Get();

  if(pt.Equals("ad"))
  {
   int tmp = app_.GetOrientation();
   // In landscape the orientation index is advanced by one, wrapping after 3, e.g. 3 becomes 0,
   // before it is stored under the same touch value.
   if(app_.GetWidth() > app_.GetHeight()) tmp = (tmp + 1) % 4;

   FormBase cfrm = fm_.GetTopForm();
   cfrm.SetTouchValue(720896, tmp);
   try
   {
    apdat_.SaveSystem();
   }
   catch(System.Exception)
   {}
  }
  else if(pt.Equals(TICKET_PRODUCT))
  {}

  base.Cancel(task);
 }

 public override bool CheckPlayingGame()
 {
  if(base.CheckPlayingGame()) return true;

  // Besides the base check, the game counts as playing when form 0 is alive and is neither the
  // boot nor the title form.
  FormBase frm = fm_.GetForm(0);
  if(frm != null && frm.IsAlive())
  {
   int id = frm.GetId();
   if(id != AppData.FORMID_BOOT && id != AppData.FORMID_TITLE)
   {
    return true;
   }
  }

  return false;
 }
}
}

/*
 * Sets up and lays out three screen surfaces: a square game view, a game pad and an ad banner.
 * Setup runs once; it records whether the app started wide, registers with the canvas, loads view
 * and pad resources and adds the three surfaces. AdjustSurfaceLayout recomputes sizes from the
 * current app and screen size. It picks a pad mode, toggles fullscreen, then places the view, pad
 * and banner. Touch effects are dropped for any surface whose size changed. Draw paints the
 * surfaces, then draws and advances the shared touch effects.
 */
using bririlin.unity.ui;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.util;
using bririlin.unity.io;
using main;
using java.lang;
using system.surface;

namespace surface
{
public class SurfaceManager : bririlin.unity.surface.SurfaceManagerBase
{
 /// <summary>
 /// Single instance; Setup returns early once this is set, so repeated calls do not add the
 /// surfaces twice.
 /// </summary>
 internal static SurfaceManager instance_;
 public static GameView view_;
 public static GamePad gpad_;
 public static GameBanner gban_;
 /// <summary>
 /// True when the app started in landscape, or in portrait when IsSide is set; AdjustSurfaceLayout
 /// swaps width and height whenever the current shape disagrees with it.
 /// </summary>
 internal bool wide_;

 private SurfaceManager() {}

 public static void Setup()
 {
  if(instance_ != null)
  {
   return;
  }

  instance_ = new SurfaceManager();

  IApplication app = IApplication.GetCurrentApp();
  if(!app.IsSide()) instance_.wide_ = app.GetWidth() > app.GetHeight();
  else instance_.wide_ = app.GetWidth() < app.GetHeight();

  Canvas cv = Canvas.GetInstance();
  cv.SetSurfaceManager(instance_);

  // The resource archive must be closed whether or not loading fails, hence the finally block; a
  // read or load exception is swallowed and the surfaces are still added below.
  JarInflater ji = null;

  try
  {
   ji = new JarInflater(Storage.Read(
                                        3,
                                        false,
                                        "system.dat"));

   GameView.Load(ji);
   GamePad.Load(ji);
  }
  catch(System.Exception)
  {}
  finally
  {
   if(ji != null) ji.Close();
   ji = null;
  }

  // The static fields are assigned here, so view_, gpad_ and gban_ are null until Setup has run.
  instance_.surfaceList_.Add(view_ = GameView.GetInstance());
  instance_.surfaceList_.Add(gpad_ = GamePad.GetInstance());
  instance_.surfaceList_.Add(gban_ = GameBanner.GetInstance());
 }

 public override void AdjustSurfaceLayout()
 {
  AppData apdat = AppData.GetInstance();
  Canvas cv = Canvas.GetInstance();
  TouchEffectManager teffm = TouchEffectManager.GetInstance();
  form.FormManager fm = form.FormManager.GetInstance();

  // Nothing is laid out until at least one form exists; form 0 later decides whether the view
  // height cap applies.
  if(fm.GetFormsNum() == 0) return;

  FormBase frm = fm.GetForm(0);

  // Read before any size changes, so it reflects the previous layout: a zero pad height means the
  // last pass had no pad area.
  bool isTab = (gpad_.GetHeight() == 0);
  
  UpdateAdMobView();

  //get statusbarheight
  if(!cv.IsGetStatusBarHeight()) cv.GetStatusBarHeight();
  if(!cv.IsGetStatusBarPosition()) cv.GetStatusBarPosition();

  IApplication app = IApplication.GetCurrentApp();

  //get screen size
  int app_width = app.GetWidth();
  int app_height = app.GetHeight();
  int screen_width = cv.GetWidth2();
  int screen_height = cv.GetHeight2();
  int temp;
  // Swaps both the app and screen dimensions so later code always works in the orientation
  // recorded by wide_, e.g. a wide start now reporting 720x1280 is treated as 1280x720.
  if((!wide_ && (app.IsSide() ? app_width < app_height : app_width > app_height)) ||
     (wide_ && (app.IsSide() ? app_width > app_height : app_width < app_height)))
  {
   temp = app_width;
   app_width = app_height;
   app_height = temp;
   temp = screen_width;
   screen_width = screen_height;
   screen_height = temp;
  }

  // The ad height is reserved when AD_SIZE is 4 or the layout is portrait, and only if ads are
  // enabled.
  if(bririlin.common.cfg.Config.AD_SIZE == 4
     || app_height > app_width)
  {
   if(GameDefines.ADMOB_ENABLE)
   {
    app_height -= GameDefines.GetAdHeight();
    screen_height -= GameDefines.GetAdHeight();
   }
  }

  float scaleRatio = app.GetScaleRatio(false);
  // The pad scale is three quarters of the view scale: with scaleRatio 200, gpadbase is 480 and
  // gpadratio is 480*100/320 = 150.
  float gpadbase = 240 * scaleRatio / 100;
  float gpadratio = gpadbase * 100 / 320f;

  view_.SetScaleRatio(scaleRatio);
  gpad_.SetScaleRatio(gpadratio);

  //get surface size
  int old_view_w = view_.GetWidth();
  int old_view_h = view_.GetHeight();
  int old_pad_w = gpad_.GetWidth();
  int old_pad_h = gpad_.GetHeight();
  float vr = view_.GetScaleRatio();
  float sr = gpad_.GetScaleRatio();

  //calc game view size
  view_.SetSize((int)(240 * vr / 100 + 0.01f), (int)(240 * vr / 100 + 0.01f));

  //calc gamepad size
  gpad_.SetSize(view_.GetWidth(), screen_height);

  //calc gamepad height
  int padtall_heightmax  = (int)(GamePad.SIZE_FULL * sr / 100 + 0.01f);
  int padsquare_heightmax = (int)(GamePad.SIZE_PLAIN * sr / 100 + 0.01f);
  int padsquare_heightmin = (int)(GamePad.SIZE_PLAIN_MIN * sr / 100 + 0.01f);

  // Space left for the pad under the view picks the mode: below the minimum plain height the pad
  // overlaps the view, below the full height it is plain, otherwise the saved pad mode is used,
  // defaulting to full when no system save exists.
  int gamepad_h = app_height - view_.GetHeight();
  int gamepad_m = gpad_.GetMode();
  if(gamepad_h < padsquare_heightmin)
  {
   gamepad_m = GamePad.MODE_OVERLAP;
  }
  else
  {
   if(gamepad_h < padtall_heightmax)
   {
    gamepad_m = GamePad.MODE_PLAIN;
   }
   else
   {
    gamepad_m = apdat.sysSave_ == null ||
     apdat.sysSave_.ints == null ? GamePad.MODE_FULL
     : apdat.sysSave_.ints[AppData.SYSSAVEI_PADMODE];
   }
  }

  if(gamepad_m != gpad_.GetMode()) gpad_.SetMode(gamepad_m);

  int gph = 0;

  if(gamepad_m == GamePad.MODE_FULL) gph = padtall_heightmax;
  else if(gamepad_m == GamePad.MODE_PLAIN)
  {
   // Plain mode gives up the status bar height, then is capped at the plain maximum; overlap mode
   // keeps gph at 0.
   gamepad_h -= cv.GetStatusBarHeight();
   gph = gamepad_h >= padsquare_heightmax ? padsquare_heightmax : gamepad_h;
  }

  gpad_.SetHeight(gph);

  bool flag = false;

  //use fullscreen water mark
  if(gamepad_m == GamePad.MODE_OVERLAP) flag = true;

  //if pausing, use fullscreen because there is no space for surfaces
  if(fm.IsPause()) flag = true;


  // Fullscreen is used for overlap mode or while paused; when it changes and the pad had no
  // height, the thread pauses 100 ms before the screen size is read again.
  if(flag != cv.IsFullscreen())
  {
   cv.Fullscreen(flag);
   if(isTab)
   {
    try
    {
     JThread.Sleep(100);
    }
    catch(System.Exception)
    {}
   }
  }

  // Screen size is re-read because the fullscreen toggle can change it; the ad height is then
  // subtracted again under the same rule as above.
  screen_width = cv.GetWidth2();
  screen_height = cv.GetHeight2();

  if(bririlin.common.cfg.Config.AD_SIZE == 4
     || app_height > app_width)
  {
   if(GameDefines.ADMOB_ENABLE)
   {
    screen_height -= GameDefines.GetAdHeight();
   }
  }
  
  if(gamepad_m == GamePad.MODE_OVERLAP)
  {
   view_.SetSize(screen_width, screen_height);
   view_.SetLocation(0, 0);
  }
  else
  {
   // Outside the game form the view height is capped at 310 units scaled by vr; the view is
   // centred horizontally and sits directly above the pad area.
   int view_height_max = (int)(310 * vr / 100f + 0.01f);
   view_.SetHeight(screen_height - gph);
   if(frm.GetId() != AppData.FORMID_GAME && view_.GetHeight() > view_height_max)
   {
    view_.SetHeight(view_height_max);
   }
   view_.SetLocation((screen_width - view_.GetWidth()) / 2, screen_height - (view_.GetHeight() + gph));
  }

  //calc gamepad size and location
  gpad_.SetSize(screen_width, screen_height);
  gpad_.SetLocation((screen_width - gpad_.GetWidth()) / 2, 0);

  if(view_.GetY() < 0) view_.SetLocation(view_.GetX(), 0);

  // Touch effects hold positions relative to their surface, so effects on a surface whose size
  // changed are removed.
  if((old_pad_w != gpad_.GetWidth()) || (old_pad_h != gpad_.GetHeight()))
  {
   teffm.RemoveSurface(gpad_);
  }

  if((old_view_w != view_.GetWidth()) || (old_view_h != view_.GetHeight()))
  {
   teffm.RemoveSurface(view_);
  }

  // The banner sits just below the usable screen height, spanning the app width at the ad height.
  gban_.SetLocation(0, screen_height);
  gban_.SetSize(app_width, GameDefines.GetAdHeight());
 }

 public override void Draw(Graphics g)
 {
  Canvas cv = Canvas.GetInstance();
  TouchEffectManager teffm = TouchEffectManager.GetInstance();

  base.Draw(g);

  // Effects are drawn over the surfaces, then advanced; Frame removes any that have expired.
  teffm.Draw(g);
  teffm.Frame();
 }

 public override void DrawComponents(Graphics g)
 {
  // Components are drawn only when the pad's touch range is visible and the pad or view is being
  // touched.
  if(gpad_.visibleTouchRange_)
  {
   if(gpad_.IsTouch() || view_.IsTouch())
   {
    base.DrawComponents(g);
   }
  }
 }

 public void UpdateAdMobView()
 {}
}
}

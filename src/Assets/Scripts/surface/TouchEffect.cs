/*
 * Describes one short-lived visual feedback effect tied to a surface, animated by elapsed time in
 * 50 ms steps. Init resets every field so a pooled instance can be reused. Frame moves the
 * position with velocity and acceleration and reports expiry after 8 steps (400 ms). Draw renders
 * one of four effect kinds chosen by id_, each fading out and growing as steps pass. Its arg_ is
 * an image and rect pair, a Human, or a map chip triple.
 */
using main;
using game;
using data;
using bririlin.unity.surface;
using bririlin.unity.ui;
using java.lang;
using form;

namespace surface
{
public class TouchEffect
{
 public bririlin.unity.surface.SurfaceBase surface_;
 public float x_;
 public float y_;
 public float vx_;
 public float vy_;
 public float ax_;
 public float ay_;
 public long time_;
 /// <summary>
 /// Key of the touched component, or 0 when none was given; the manager matches effects against it
 /// for removal.
 /// </summary>
 public long key_;
 public int id_;
 public object arg_;

 /// <summary>
 /// Time of the last Frame call; the gap since then is the step size for the motion update.
 /// </summary>
 internal long lastFrameTime_;

 /// <summary>
 /// Never assigned, so it holds the default 0 and Draw treats id 0 as the button effect.
 /// </summary>
 public static int ID_BUTTON;

 public TouchEffect() {}
 public static int ID_BUILDTAB = 1;
 public static int ID_HUMAN = 2;
 public static int ID_MAPCHIP = 3;

 public void Init(bririlin.unity.surface.SurfaceBase surface,
                  int id,
                  float x,
                  float y,
                  bririlin.unity.surface.TouchComponent component)
 {
  Init(surface, id, x, y, component, null);
 }

 public void Init(bririlin.unity.surface.SurfaceBase surface,
                  int id,
                  float x,
                  float y,
                  bririlin.unity.surface.TouchComponent component,
                  object arg)
 {
  surface_ = surface;
  id_ = id;
  x_ = x;
  y_ = y;
  time_ = lastFrameTime_ = JSystem.CurrentTimeMillis();
  arg_ = arg;

  key_ = 0;
  if(component != null) key_ = component.GetKey();

  vx_ = vy_ = 0;
  ax_ = ay_ = 0;
 }

 public bool Frame()
 {
  int maxFrame = 8;
  // Elapsed milliseconds divided by 50; at 400 ms passFrame reaches 8 and the effect reports
  // itself finished.
  int passFrame = (int)(JSystem.CurrentTimeMillis() - time_) / 50;

  if(passFrame >= maxFrame) return true;

  double ovx = vx_, ovy = vy_;
  double ms = (JSystem.CurrentTimeMillis() - lastFrameTime_) / 1000.0;
  // Position moves with the old velocity, then velocity takes the acceleration over the same
  // interval.
  x_ += (float)(vx_ * ms);
  y_ += (float)(vy_ * ms);

  vx_ += (float)(ax_ * ms);
  vy_ += (float)(ay_ * ms);

  // A velocity that changes sign is set to zero, so acceleration can only brake a motion, not
  // reverse it: vx 100 with ax -300 over 0.5 s would reach -50 and becomes 0.
  if((ovx >= 0 && vx_ < 0) || (vx_ >= 0 && ovx < 0)) vx_ = 0;
  if((ovy >= 0 && vy_ < 0) || (vy_ >= 0 && ovy < 0)) vy_ = 0;

  lastFrameTime_ = JSystem.CurrentTimeMillis();

  return false;
 }

 public void Draw(Graphics g)
 {
  float sr = surface_.GetScaleRatio() / 100f;
  int passFrame = (int)(JSystem.CurrentTimeMillis() - time_) / 50;

  if(id_ == ID_BUTTON)
  {
   // arg_ holds an image and a float rect: drawn width and height, then source x, y, width and
   // height, each rounded to int.
   object[] data = (object[])arg_;
   Image imgView = (Image)data[0];
   float[] rect = (float[])data[1];

   // Fades from alpha 160 by 18 per step, e.g. 34 at step 7; the half-growth offset keeps the
   // enlarged image centred on its origin.
   int alpha = 160 - 18 * passFrame;
   if(alpha <= 0) return;

   float incX = 2.5f * passFrame * sr;
   float incY = 2.5f * passFrame * sr;
   float sx = surface_.GetX() + x_ * sr - incX / 2;
   float sy = surface_.GetY() + y_ * sr - incY / 2;
   float w = rect[0] * sr;
   float h = rect[1] * sr;

   g.SetRenderMode(1, alpha, 255 - alpha);
   g.DrawScaledImage(imgView, sx, sy, w + incX, h + incY,
                     (int)(rect[2] + 0.5f), (int)(rect[3] + 0.5f), (int)(rect[4] + 0.5f), (int)(rect[5] + 0.5f));
   g.SetRenderMode(0, 255, 0);
  }
  else if(id_ == ID_BUILDTAB)
  {
   AppData apdat = AppData.GetInstance();
   // Sprite data: index 1 picks the image, 2 to 5 are the source rect, 6 and 7 offset the drawing
   // position.
   int[] data = apdat.resCom_.seb[AppData.RESCOM_SEB_GRBAR].GetSprite(1, 0);

   int alpha = 180 - 20 * passFrame;
   if(alpha <= 0) return;

   float incX = 3 * passFrame * sr;
   float incY = 3 * passFrame * sr;
   float sx = surface_.GetX() + (x_ + data[6]) * sr - incX / 2;
   float sy = surface_.GetY() + (y_ + data[7]) * sr - incY / 2;
   float w = data[4] * sr;
   float h = data[5] * sr;

   g.SetRenderMode(1, alpha, 255 - alpha);
   g.DrawScaledImage(apdat.resCom_.img[data[1]], sx, sy, w + incX, h + incY,
                     data[2], data[3], data[4], data[5]);
   g.SetRenderMode(0, 255, 0);
  }
  else if(id_ == ID_HUMAN)
  {
   AppData apdat = AppData.GetInstance();
   Human human = (Human)arg_;

   // Skips humans that are hidden, no longer in the humans list or have nothing to paint.
   if(!human.Visible() || apdat.humans_.IndexOf(human) == -1 || human.paintNum_ <= 0) return;

   int[] info = null;
   // Uses the first paint entry whose type is 1 as the pose to redraw.
   for(int i = 0; i < human.paintNum_; i ++)
   {
    if(human.paintInfo_[i][AppData.GOBJP_TYPE] == 1)
    {
     info = human.paintInfo_[i];
     break;
    }
   }

   if(info == null) return;

   int alpha = 128 - 15 * passFrame;
   if(alpha <= 0) return;

   int[] bbrect = human.GetBoundingRect();
   if(bbrect == null) return;

   // The matrix and filter state are restored in finally so a failed draw does not leave later
   // drawing transformed.
   Matrix bak = g.GetMatrix(null);
   bool bakfil = g.IsLinearFilter();
   try
   {
    // The copy grows from 2x by 0.3 per step around the human's anchor x and half of bbrect[3]
    // above its anchor y. It then follows the game view's zoom, shifted by VIEW_Y times (1 -
    // zoom).
    float scale = 2 + passFrame * 0.3f;
    float viewScale = apdat.frmGame_.scale_ / 100f;

    Matrix gmtx = new Matrix();
    int cx = info[AppData.GOBJP_X];
    int cy = info[AppData.GOBJP_Y];
    gmtx.PostScale(sr, sr, 0, 0);
    gmtx.PostTranslate(surface_.GetX(), surface_.GetY());
    gmtx.PostScale(scale, scale, surface_.GetX() + (int)(cx * sr), surface_.GetY() + (int)((cy - bbrect[3] / 2) * sr));
    gmtx.PostScale(viewScale, viewScale, surface_.GetX(), surface_.GetY());
    gmtx.PostTranslate(0, GameForm.VIEW_Y * (1 - viewScale) * sr);
    g.SetMatrix(gmtx);
    g.SetRenderMode(1, alpha, 255 - alpha);
    g.LinearFilter(true);

    apdat.DrawHuman(g,
                    cx,
                    cy,
                    info[AppData.GOBJP_SEB],
                    info[AppData.GOBJP_FRAME],
                    human);

    g.SetRenderMode(0, 255, 0);
   }
   finally
   {
    g.LinearFilter(bakfil);
    g.SetMatrix(bak);
   }
  }
  else if(id_ == ID_MAPCHIP)
  {
   AppData apdat = AppData.GetInstance();
   // arg_ is column i, row j and a chip model index; the map is indexed row first, as
   // mapchips_[j][i].
   int[] info = (int[])arg_;

   int i = info[0];
   int j = info[1];
   ChipModel model = apdat.chipModels_[info[2]];

   int sx = apdat.GetIsometricX(i, j) + apdat.frmGame_.GetViewOffsetX();
   int sy = apdat.GetIsometricY(i, j) + apdat.frmGame_.GetViewOffsetY();
   // Pivot for the growth: a 1x1 model gives dx = sx + STEP_X and dy = sy + STEP_Y - height_;
   // larger footprints move it by half a step per extra cell.
   int dx = sx + Map.STEP_X + (-(model.GetWidthNum() - 1) + (model.GetHeightNum() - 1)) * Map.STEP_X / 2;
   int dy = sy + Map.STEP_Y + (-(model.GetWidthNum() - 1) - (model.GetHeightNum() - 1)) * Map.STEP_Y / 2 - model.height_;

   int alpha = 128 - 15 * passFrame;
   if(alpha <= 0) return;

   Matrix bak = g.GetMatrix(null);
   bool bakfil = g.IsLinearFilter();
   try
   {
    float scale = 1 + passFrame * 0.05f;
    float viewScale = apdat.frmGame_.scale_ / 100f;

    Matrix gmtx = new Matrix();
    gmtx.PostScale(sr, sr, 0, 0);
    gmtx.PostTranslate(surface_.GetX(), surface_.GetY());
    gmtx.PostScale(scale, scale, surface_.GetX() + (int)(dx * sr), surface_.GetY() + (int)(dy * sr));
    gmtx.PostScale(viewScale, viewScale, surface_.GetX(), surface_.GetY());
    gmtx.PostTranslate(0, GameForm.VIEW_Y * (1 - viewScale) * sr);
    g.SetMatrix(gmtx);
    g.SetRenderMode(1, alpha, 255 - alpha);
    g.LinearFilter(true);

    apdat.DrawChipModel(g,
                        model,
                        sx,
                        sy - apdat.map_.mapchips_[j][i].GetHeight(), false);

    MapChip mc = apdat.map_.mapchips_[j][i];
    // The selection marker is drawn at the chip's stored position, raised by the model height,
    // under the same fading matrix.
    apdat.resGame_.DrawSeb(g, mc.drawX_ + apdat.frmGame_.GetViewOffsetX(), mc.drawY_ + apdat.frmGame_.GetViewOffsetY() - model.height_, AppData.RESGAME_SEB_SELECT, 0);

    g.SetRenderMode(0, 255, 0);
   }
   finally
   {
    g.LinearFilter(bakfil);
    g.SetMatrix(bak);
   }
  }
 }
}
}

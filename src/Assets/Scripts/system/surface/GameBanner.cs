/*
 * Draws a banner strip that shows a randomly chosen picture from a packed banner archive while the
 * ad view is not running. It starts the ad view once the strip has existed for ten seconds. Draw
 * checks visibility and may start the ad. While no ad runs, it reloads a different picture every
 * twenty seconds. It registers the drawn picture as a touch component whose value is the picture
 * index, and OnTouchEvent branches on that index. The image is static and shared, and Unload
 * clears it together with current_.
 */
using bririlin.unity.ad;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using surface;
using System;

using java.io;
using java.lang;
using java.util;
using Font = bririlin.unity.ui.Font;
using Image = bririlin.unity.ui.Image;

namespace system.surface
{
public class GameBanner : SurfaceBase {
	internal static GameBanner instance_ = null;

	internal IApplication app_;
	internal Canvas canvas_;
	internal TouchEffectManager effMan_;
    internal static Image image_ = null;
	/// <summary>
	/// Index into FILENAMES of the shown picture, or -1 when none is loaded.
	/// </summary>
	internal int current_ = -1;
	internal long currentBeginTime_ = 0;
	internal long showBeginTime_ = 0;
	internal JRandom random_;
	internal bool useAdmob_ = true;
	internal string friendBanner_;

	private GameBanner() {
		this.app_ = IApplication.GetCurrentApp();
		this.canvas_ = Canvas.GetInstance();
		this.effMan_ = TouchEffectManager.GetInstance();
		this.random_ = new JRandom();
		this.current_ = -1;
		this.showBeginTime_ = JSystem.CurrentTimeMillis();
		this.useAdmob_ = true;
	}

	internal static string[] FILENAMES = new string[] {
		"friend_banner_00.png",
		"ad_off_banner_00.png",
		"park_banner_00.png",
		"park_banner_01.png",
		"park_banner_02.png",
		"park_banner_03.png",
		"park_banner_04.png"
	};

	public static GameBanner GetInstance() {
		if (instance_ == null) {
			instance_ = new GameBanner();
		}
		return instance_;
	}

	public override bool IsGameSurface() {
		return false;
	}

	protected override void OnTouchEvent(bririlin.unity.surface.TouchEvent evt) {
		var comp = evt.component;
		var type = evt.type;

		if (type == 5) {
			if (comp.value == 0) {
				var text = friendBanner_ + "\nhttp://friends.example/friend/?gm=" + bririlin.common.cfg.Config.PID + "&dl=store\n\n";
				var app = IApplication.GetCurrentApp();
			} else if (comp.value == 1) {
			} else {
				Canvas.OpenBrowser(GameDefines.URL_SITE);
			}
		}
	}

	public override void Draw(Graphics g) {
		var sm = canvas_.GetSurfaceManager();
		// Skips drawing while the surface manager reports a rotation.
		if (sm != null && sm.IsRotating()) {
			return;
		}

		if (Visible()) {
			var ad = canvas_.GetAdMobView();
			if (useAdmob_ && ad != null && !ad.IsStart() && JSystem.CurrentTimeMillis() - showBeginTime_ >= 10 * 1000) {
				ad.Start();
			}

			if (ad == null || !ad.IsStart()) {
				// Loads when no picture is present, or rotates to another one after 20 seconds,
				// but only while no ad is running.
				if (image_ == null || JSystem.CurrentTimeMillis() - currentBeginTime_ > 20 * 1000) {
					Load();
				}
			}

			g.SetColor(0, 0, 0);
			g.FillRect(GetX(), GetY(), GetWidth(), GetHeight());

			if (image_ != null) {
				// Scales the picture to the strip height and centres it horizontally. A 320x50
				// image in a 480x100 strip gets scale 2, width 640, and x = (480-640)/2 = -80.
				var scale = (float)GetHeight() / (float)image_.GetHeight();
				var width = image_.GetWidth() * scale;
				var height = image_.GetHeight() * scale;
				var x = (GetWidth() - width) / 2;
				float y = GetY();

				// Before the first touch on component 0 the picture is drawn normally; afterwards
				// it is drawn with the alternate render mode, which is then reset.
				if (CheckFirstTouch(0)) {
					g.DrawScaledImage(image_, x, y, width, height, 0, 0, image_.GetWidth(), image_.GetHeight());
				} else {
					g.SetRenderMode(1, 240, 15);
					g.DrawScaledImage(image_, x, y, width, height, 0, 0, image_.GetWidth(), image_.GetHeight());
					g.SetRenderMode();
				}

				// Touch coordinates are relative to the strip's origin, and the component value
				// carries current_.
				AddTouchComponent(0, (int)(x - GetX()), (int)(y - GetY()), (int)(width), (int)(height), current_, (TouchOption)null);
			}
		} else {
			this.Unload();
		}
    }

	public override void RotateClear() {
	}

	internal void Load() {
		JarInflater inflater = null;
		try {
			inflater = new JarInflater(Storage.Read(3, false, "banner.dat"));
			friendBanner_ = JString.New(inflater.GetData("friend_banner.txt"));

			var names = new java.util.Vector();
			for (int i = 0; i < FILENAMES.Length; i++) {
				// With no picture loaded, only index 0 is eligible.
				if (image_ == null && i != 0) continue;

				// Excludes the current picture so a reload changes it. If nothing else is
				// eligible, the Unload below leaves no picture, and the next Draw tries again at
				// once.
				if (i == current_) continue;
				if (inflater.GetSize(FILENAMES[i]) == -1) continue;
				
				// Index 1 is skipped while the boot or title form is open.
				if (i == 1) {
					var isOk = true;
					var appData = main.AppData.GetInstance();
					var fm = global::form.FormManager.GetInstance();
					for (var j = 0; j < fm.GetFormsNum(); j++) {
						var form = fm.GetForm(j);
						if ((object)form == (object)appData.frmBoot_ || (object)form == (object)appData.frmTitle_) {
							isOk = false;
						}
					}
					if (!isOk) continue;
				}
				names.AddElement(new JInteger(i));
			}

			Unload();
			if (names.Size() > 0) {
				// Abs of NextInt modulo the count picks 0..count-1; with 3 eligible names, a draw
				// of -7 gives abs(-1) = 1.
				int selected = JMath.Abs(random_.NextInt() % names.Size());
				current_ = ((JInteger)names.ElementAt(selected)).IntValue();
				image_ = Image.Load(inflater.GetData(FILENAMES[current_]), Image.Format.Default, Image.Filter.Default);
				currentBeginTime_ = JSystem.CurrentTimeMillis();
			}
		} catch (System.Exception) {
			Unload();
		} finally {
			if (inflater != null) inflater.Close();
			inflater = null;
		}
	}

	internal void Unload() {
		if (image_ != null)
			image_.Dispose();
		image_ = null;
		current_ = -1;
	}

	/// <summary>
	/// Hidden when the strip starts at or below the app height, or when the ad view has loaded.
	/// </summary>
	internal bool Visible() {
		if (app_.GetHeight() <= GetY()) return false;

		var ad = canvas_.GetAdMobView();
		if (ad != null && ad.IsLoad()) return false;

		return true;
	}
}
}

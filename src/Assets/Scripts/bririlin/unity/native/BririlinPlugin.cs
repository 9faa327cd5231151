/*
 * Connects game code to an Android Java plugin and to device queries, with editor and iOS
 * fallbacks for each call. Most public methods pass their work as a lambda to app_.RunOnUiThread
 * and cast the object it returns. Cached getters instead call their private underscore helper
 * directly when CheckUiThread reports the caller is already on that thread. Each helper calls Java
 * only when APPLI_TYPE is ANDROID and the build is not the editor; otherwise it returns a fixed
 * default or uses Unity's Screen, the file system or a Dialog. Init must run first, since it sets
 * app_ and the Java class handles the other methods use.
 */
using java.native;
using bririlin.common.cfg;
using bririlin.unity.native.util;
using bririlin.unity.panel;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using UnityEngine;
using SystemEnvironment = java.lang.JSystem;
using StringUtil = bririlin.unity.native.util.StringUtil;

namespace bririlin.unity.native
{
	public static class BririlinPlugin
	{
		/// <summary>
		/// Compared against Config.APPLI_TYPE. Every Java call in this class is guarded by this
		/// value together with a check that UNITY_EDITOR is false.
		/// </summary>
		private const int ANDROID = 2;

		private const int IOS = 3;

		/// <summary>
		/// Set by Init and used by nearly every method to marshal work to the UI thread. Calling
		/// anything else before Init leaves it null.
		/// </summary>
		private static IApplication app_;

		/// <summary>
		/// Java class handles are created only on an Android device. In the editor and on other
		/// platforms they stay null, so every use sits behind the same ANDROID-and-not-editor
		/// guard.
		/// </summary>
		private static AndroidJavaClass Config;

		private static AndroidJavaClass Utility;

		private static AndroidJavaClass VERSION;

		public static void Init(int language, bool log, string licenseKey)
		{
			// The application must be captured before RunOnUiThread can be used below.
			app_ = IApplication.GetCurrentApp();
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				Config = new AndroidJavaClass("bririlin.android.plugin.Config");
				Utility = new AndroidJavaClass("bririlin.android.plugin.Utility");
				VERSION = new AndroidJavaClass("android.os.Build$VERSION");

			}

			// The other plugins are initialised before the Java init is queued, so their setup
			// does not wait for the UI-thread call.
			JavaPlugin.Init();
			AdMobPlugin.Init();

			// The language, log flag and licence key are handed to the Java side on the UI thread.
			// Off Android this lambda does nothing.
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Config.CallStatic("init", language, log, licenseKey);
			});
		}

		public static void Finish()
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Config.CallStatic("finish");
			});
		}

		public static int LicenseCheck()
		{
			// Reports 0 off Android without asking any native code.
			return (int)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR ? Utility.CallStatic<int>("licenseCheck") : 0);
		}

		/// <summary>
		/// A null value means not fetched yet. Once set, even to the empty string used off Android,
		/// the value is reused for the life of the process.
		/// </summary>
		private static string signature_;

		public static string GetSignature()
		{
			if (signature_ == null)
			{
				// Already on the UI thread, the helper is called directly instead of going through
				// RunOnUiThread.
				if (app_.CheckUiThread())
				{
					signature_ = _getSignature();
				}
				else
				{
					signature_ = (string)app_.RunOnUiThread(() =>
						_getSignature());
				}
			}
			return signature_;
		}

		private static string _getSignature()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Utility.CallStatic<string>("getSignature");
			}

			return string.Empty;
		}

		/// <summary>
		/// The value -1 means not fetched. Off Android the helper returns 21, so later calls get
		/// 21.
		/// </summary>
		private static int sdk_ = -1;

		public static int GetSDK()
		{
			if (sdk_ == -1)
			{
				if (app_.CheckUiThread())
				{
					sdk_ = _getSDK();
				}
				else
				{
					sdk_ = (int)app_.RunOnUiThread(() =>
						_getSDK());
				}
			}

			return sdk_;
		}

		private static int _getSDK()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return VERSION.GetStatic<int>("SDK_INT");
			}

			return 21;
		}

		/// <summary>
		/// Keeps only the part before the first character that is neither a digit nor a dot.
		/// Scanning from the end, each bad character truncates the string at its index, so the
		/// earliest one wins. "8.1.0 beta" becomes "8.1.0", and "R8.1" is cut at index 0 to the
		/// empty string, which then falls back to "7.0".
		/// </summary>
		public static string GetReleaseNumber()
		{
			var release = GetRelease();
			for (int i = release.Length - 1; i >= 0; i--)
			{
				if (!('0' <= release[i] && release[i] <= '9') && release[i] != '.')
				{
					// Remove(i) drops everything from i to the end, not just the one character.
					release = release.Remove(i);
				}
			}
			if (release.Length == 0)
			{
				release = "7.0";
			}
			return release;
		}

		/// <summary>
		/// Null means not fetched. Off Android the helper supplies "5.0".
		/// </summary>
		private static string release_;

		public static string GetRelease()
		{
			if (release_ == null)
			{
				if (app_.CheckUiThread())
				{
					release_ = _getRelease();
				}
				else
				{
					release_ = (string)app_.RunOnUiThread(() =>
						_getRelease());
				}
			}

			return release_;
		}

		private static string _getRelease()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return VERSION.GetStatic<string>("RELEASE");
			}

			return "5.0";
		}

		/// <summary>
		/// Tri-state cache: -1 is unknown, 1 is tablet, 0 is not. A bool field could not tell
		/// "unknown" from "false".
		/// </summary>
		private static int isTablet_ = -1;

		public static bool IsTablet()
		{
			if (isTablet_ == -1)
			{
				if (app_.CheckUiThread())
				{
					isTablet_ = _isTablet() ? 1 : 0;
				}
				else
				{
					isTablet_ = (bool)app_.RunOnUiThread(() =>
						_isTablet()) ? 1 : 0;
				}
			}

			return isTablet_ == 1;
		}

		private static bool _isTablet()
		{
			// Short-circuit evaluation keeps the Java call from running when Utility is null. Off
			// Android this returns false.
			return (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID &&
			        !bririlin.common.cfg.Config.UNITY_EDITOR && Utility.CallStatic<bool>("isTablet"));
		}

		/// <summary>
		/// int.MaxValue marks the value as not fetched, so 0, a valid height off Android, can still
		/// be cached.
		/// </summary>
		private static int systemBarHeight_ = int.MaxValue;

		public static int GetSystemBarHeight()
		{
			if (systemBarHeight_ == int.MaxValue)
			{
				if (app_.CheckUiThread())
				{
					systemBarHeight_ = _getSystemBarHeight();
				}
				else
				{
					systemBarHeight_ = (int)app_.RunOnUiThread(() =>
						_getSystemBarHeight());
				}
			}
			return systemBarHeight_;
		}

		private static int _getSystemBarHeight()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				// The raw native height is scaled by GetResolutionScaleRatio taken as a
				// percentage, and the +0.01f guards the truncating cast against a result just
				// under a whole number. A raw 72 with ratio 50 gives 36.
				return (int)(Utility.CallStatic<int>("getSystemBarHeight") * app_.GetResolutionScaleRatio() / 100 + 0.01f);
			}

			return 0;
		}


		private static int statusBarHeight_ = int.MaxValue;
		/// <summary>
		/// This getter asks again on every call and overwrites the field. ResetResolution also
		/// resets the field to its sentinel.
		/// </summary>
		public static int GetStatusBarHeight()
		{
			if (app_.CheckUiThread())
			{
				statusBarHeight_ = _getStatusBarHeight();
			}
			else
			{
				statusBarHeight_ = (int)app_.RunOnUiThread(() =>
					_getStatusBarHeight());
			}
			return statusBarHeight_;
		}


		private static int _getStatusBarHeight()
		{
			// For Unity versions below 530 the status bar height is reported as 0 without asking
			// Android.
			if (GetUnityVarsion() < 530)
			{
				return 0;
			}

			int ret = 0;

			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				ret = (int)(Utility.CallStatic<int>("getStatusBarHeight") * app_.GetResolutionScaleRatio() / 100 + 0.01f);
			}

			// A negative native result is clamped to 0, so callers can add the height without
			// checks.
			if (ret < 0)
			{
				ret = 0;
			}

			return ret;
		}

		private static int unityVarsion_ = int.MaxValue;

		/// <summary>
		/// Builds an integer by concatenating the digits of Application.unityVersion, skipping dots
		/// and stopping at the first other character. "5.6.3f1" gives 563 and "5.3.0f4" gives 530.
		/// The result is computed once and then cached.
		/// </summary>
		public static int GetUnityVarsion()
		{
			if (unityVarsion_ == int.MaxValue)
			{
				string ver = string.Empty;
				string original = Application.unityVersion;

				for (int i = 0; i < original.Length; ++i)
				{
					if (original[i] == '.')
					{
						continue;
					}
					int num = 0;
					// Each character is parsed on its own, so num is a single digit from 0 to 9.
					// Appending it to the string builds the number digit by digit.
					if (int.TryParse(string.Empty + Application.unityVersion[i], out num))
					{
						ver += num;
					}
					else
					{
						break;
					}
				}

				unityVarsion_ = int.Parse(ver);
			}
			return unityVarsion_;
		}

		/// <summary>
		/// int.MaxValue means not fetched. Off Android the helper returns 0, which is then cached.
		/// </summary>
		private static int statusBarPosition_ = int.MaxValue;
		public static int GetStatusBarPosition()
		{
			if (statusBarPosition_ == int.MaxValue)
			{
				if (app_.CheckUiThread())
				{
					statusBarPosition_ = _getStatusBarPosition();
				}
				else
				{
					statusBarPosition_ = (int)app_.RunOnUiThread(() =>
						_getStatusBarPosition());
				}
			}
			return statusBarPosition_;
		}

		private static int _getStatusBarPosition()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Utility.CallStatic<int>("getStatusBarPosition");
			}

			return 0;
		}

		/// <summary>
		/// When Config.FULLSCREEN is set the call is ignored, which leaves the screen mode fixed.
		/// </summary>
		public static void Fullscreen(bool enable)
		{
			if (bririlin.common.cfg.Config.FULLSCREEN)
			{
				return;
			}

			app_.RunOnUiThread(() =>
			{
				// Unity's flag is set first, then the Android side is told the same state on a
				// device.
				Screen.fullScreen = enable;
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					Utility.CallStatic("fullscreen", enable);
				}
			});
		}

		public static bool IsFullscreen()
		{
			if (app_.CheckUiThread())
			{
				return _isFullscreen();
			}
			else
			{
				return (bool)app_.RunOnUiThread(() =>
					_isFullscreen());
			}
		}

		private static bool _isFullscreen()
		{
			return Screen.fullScreen;
		}

		public static int GetWidth()
		{
			if (app_.CheckUiThread())
			{
				return _getWidth();
			}
			else
			{
				return (int)app_.RunOnUiThread(() =>
					_getWidth());
			}
		}

		/// <summary>
		/// Holds the Screen.width seen on the last call made while no FepPanel was open. While a
		/// panel is current, that stored value is returned instead of the live one, and it is 0 if
		/// no such call has happened yet.
		/// </summary>
		private static int lastCanvasWidth_;

		private static int _getWidth()
		{
			// While a FepPanel is current, the size recorded before it opened is reported.
			if (FepPanel.Current != null)
			{
				return lastCanvasWidth_;
			}

			// Recorded before returning so a later call made while a FepPanel is open can reuse
			// it.
			lastCanvasWidth_ = Screen.width;

			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Screen.width;
			}

			return Screen.width;
		}

		public static int GetHeight()
		{
			if (app_.CheckUiThread())
			{
				return _getHeight();
			}
			else
			{
				return (int)app_.RunOnUiThread(() =>
					_getHeight());
			}

		}

		/// <summary>
		/// Height counterpart of lastCanvasWidth_, with the same FepPanel rule.
		/// </summary>
		private static int lastCanvasHeight_;

		private static int _getHeight()
		{
			if (FepPanel.Current != null)
			{
				return lastCanvasHeight_;
			}

			lastCanvasHeight_ = Screen.height;

			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Screen.height;
			}

			return Screen.height;
		}

		/// <summary>
		/// The value -1 means not fetched. In the editor the value is read again on every call,
		/// since the game view can be resized. On devices it is kept until ResetResolution sets -1
		/// again.
		/// </summary>
		private static int appWidth_ = -1;

		public static int GetAppWidth()
		{
			if (appWidth_ == -1 || bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				if (app_.CheckUiThread())
				{
					appWidth_ = _getAppWidth();
				}
				else
				{
					appWidth_ = (int)app_.RunOnUiThread(() =>
						_getAppWidth());
				}
			}

			return appWidth_;
		}

		private static int _getAppWidth()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				// Native app width is scaled by the resolution ratio percentage and truncated, as
				// for the system bar height.
				return (int)(Utility.CallStatic<int>("getAppWidth") * app_.GetResolutionScaleRatio() / 100 + 0.01f);
			}
			return Screen.width;
		}

		private static int appHeight_ = -1;

		public static int GetAppHeight()
		{
			if (appHeight_ == -1 || bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				if (app_.CheckUiThread())
				{
					appHeight_ = _getAppHeight();
				}
				else
				{
					appHeight_ = (int)app_.RunOnUiThread(() =>
						_getAppHeight());
				}
			}
			return appHeight_;
		}


		private static int _getAppHeight()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return (int)(Utility.CallStatic<int>("getAppHeight") * app_.GetResolutionScaleRatio() / 100 + 0.01f);
			}

			return Screen.height;
		}

		/// <summary>
		/// Swaps the cached app width and height when their orientation disagrees with the live
		/// Screen. A cached 1080x1920 with Screen at 1920x1080 becomes 1920x1080. Nothing changes
		/// if either value is still unfetched.
		/// </summary>
		internal static void UpdateAppSize()
		{
			if (appWidth_ == -1 || appHeight_ == -1)
			{
				return;
			}

			// The comparison < binds tighter than ==, so this tests whether both pairs are
			// portrait, or both are not.
			if (appWidth_ < appHeight_ == (Screen.width < Screen.height))
			{
				return;
			}

			int tmp = appWidth_;
			appWidth_ = appHeight_;
			appHeight_ = tmp;
		}


		/// <summary>
		/// Cache key for GetScaleRatio: the requested size plus the app size it was computed
		/// against. A change in any of the four values forces a new computation.
		/// </summary>
		private static int scaleRatioReqWidth_;

		private static int scaleRatioReqHeight_;

		private static int scaleRatioAppWidth_;

		private static int scaleRatioAppHeight_;

		/// <summary>
		/// Last computed ratio, a percentage of the requested size that fits the app area.
		/// </summary>
		private static float scaleRatio_;

		/// <summary>
		/// The requested width that maps to a ratio of 100, which is width * 100 / scaleRatio_.
		/// With width 640 and ratio 168.75 it is about 379.26.
		/// </summary>
		private static float scaleRatioBase_;

		public static float GetScaleRatio(int width, int height)
		{
			// Cache hit: the same requested size and the same app size as last time.
			if (scaleRatioReqWidth_ == width && scaleRatioReqHeight_ == height
				&& scaleRatioAppWidth_ == GetAppWidth() && scaleRatioAppHeight_ == GetAppHeight())
			{
				return scaleRatio_;
			}

			// While a FepPanel is open, the ratio is derived from the stored base instead of being
			// recomputed, and the cache is not updated. With base 379.26, width 320 gives 84.375.
			if (FepPanel.Current != null && scaleRatioBase_ > 0)
			{
				return width * 100 / scaleRatioBase_;
			}

			scaleRatioReqWidth_ = width;
			scaleRatioReqHeight_ = height;
			scaleRatioAppWidth_ = GetAppWidth();
			scaleRatioAppHeight_ = GetAppHeight();


			if (app_.CheckUiThread())
			{
				scaleRatio_ = _getScaleRatio(width, height);
			}
			else
			{
				scaleRatio_ = (float)app_.RunOnUiThread(() =>
					_getScaleRatio(width, height));
			}

			// The base is updated only after a full computation, so the FepPanel shortcut uses the
			// last size computed while no panel was open.
			scaleRatioBase_ = width * 100 / scaleRatio_;
			return scaleRatio_;

		}

		private static float _getScaleRatio(int width, int height)
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				// The Android plugin computes the ratio, then the resolution ratio percentage is
				// applied on top.
				return Utility.CallStatic<float>("getScaleRatio", width, height) * app_.GetResolutionScaleRatio() / 100;
			}
			else
			{
				// Picks the smaller of the two axis ratios so the requested area fits in both
				// directions. An app of 1080x1920 with a request of 640x960 gives 168.75 and 200,
				// and returns 168.75.
				float width100 = GetAppWidth() * 100.0f / width;
				float height100 = GetAppHeight() * 100.0f / height;
				if (width100 < height100)
				{
					return width100;
				}
				else
				{
					return height100;
				}
			}
		}

		private static string packageName_;

		public static string GetPackageName()
		{
			if (packageName_ == null)
			{
				if (app_.CheckUiThread())
				{
					packageName_ = _getPackageName();
				}
				else
				{
					packageName_ = (string)app_.RunOnUiThread(() =>
						_getPackageName());
				}
			}
			return packageName_;
		}

		/// <summary>
		/// Android asks the plugin and iOS returns empty. In the editor the bundleIdentifier
		/// property of UnityEditor.PlayerSettings is read by reflection, and if that type cannot be
		/// loaded the result is empty.
		/// </summary>
		private static string _getPackageName()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Utility.CallStatic<string>("getPackageName");
			}
			else if (bririlin.common.cfg.Config.APPLI_TYPE == IOS && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return string.Empty;
			}
			else
			{
				// The type is looked up by name, so player builds without the editor assembly get
				// null here and skip to the empty result.
				var type = System.Type.GetType("UnityEditor.PlayerSettings, UnityEditor.dll");
				if (type != null)
				{
					return (string)type.GetProperty("bundleIdentifier").GetValue(null, null);
				}
			}
			return string.Empty;

		}

		public static float Get_iOSVersionF()
		{
			return 0.0f;
		}

		public static string Get_iOSVersionS()
		{
			return "Unknown";
		}

		/// <summary>
		/// Shows a modal dialog and returns the chosen button as an int. The app is deactivated
		/// before the dialog appears.
		/// </summary>
		public static int ShowDialog(int type, string title, string msg, string buttons = null)
		{
			return (int)app_.RunOnUiThread(() =>
			{
				IApplication.GetCurrentApp().Deactivate();
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					return Utility.CallStatic<int>("showDialog", type, title, msg, buttons);
				int result;
				try
				{
					// The editor dialog returns strings, and its first element is parsed as the
					// result.
					result = int.Parse(Dialog.ShowUnityDialog("dialog", type, title, msg, buttons)[0]);
				}
				catch (System.NullReferenceException)
				{
					// On a NullReferenceException the dialog is shown again without the buttons
					// argument.
					result = int.Parse(Dialog.ShowUnityDialog("dialog", type, title, msg)[0]);
				}
				return result;
			});
		}

		/// <summary>
		/// Returns the edited text. On Android the plugin supplies it, on an iOS device the input
		/// comes back unchanged, and in the editor the first element of an "ime" dialog is
		/// returned.
		/// </summary>
		public static string ImeOnBlock(string text, int displayMode, int inputMode)
		{
			return (string)app_.RunOnUiThread(() =>
			{
				IApplication.GetCurrentApp().Deactivate();
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					return Utility.CallStatic<string>("imeOnBlock", text, displayMode, inputMode);
				else if (bririlin.common.cfg.Config.APPLI_TYPE == IOS && !bririlin.common.cfg.Config.UNITY_EDITOR)
					return text;
				return Dialog.ShowUnityDialog("ime", text)[0];
			});
		}

		/// <summary>
		/// sets the device clock time
		/// </summary>
		/// <param name="time">clock time in GMT (milli seconds)</param>
		/// <param name="precision">precision in minutes</param>
		public static bool SetClockTime(long time, int precision)
		{
			// Returns true only when the call was passed to Android. Elsewhere nothing is set and
			// false comes back.
			return (bool)app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					Utility.CallStatic("setClockTime", time, precision);
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Get the device clock time
		/// </summary>
		public static long GetClockTime()
		{
			if (app_.CheckUiThread())
			{
				return _getClockTime();
			}
			else
			{
				return (long)app_.RunOnUiThread(() =>
					_getClockTime());
			}
		}

		private static long _getClockTime()
		{

			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Utility.CallStatic<long>("getClockTime");
			}

			// Off Android the device clock is the process's current time in milliseconds.
			return SystemEnvironment.CurrentTimeMillis();

		}

		public static int[] GetBatteryInfo()
		{
			if (app_.CheckUiThread())
			{
				return _getBatteryInfo();
			}
			else
			{
				return (int[])app_.RunOnUiThread(() =>
					_getBatteryInfo());
			}
		}

		private static int[] _getBatteryInfo()
		{
			if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return Utility.CallStatic<int[]>("getBatteryInfo");
			}

			// Off Android two zero entries are returned, so callers that index [0] and [1] still
			// work.
			return new int[2];

		}

		/// <summary>
		/// Arguments saved by StartFepPanel so that GetFepPanelResult can rebuild the editor dialog
		/// later.
		/// </summary>
		private static string fepTitle_, fepText_;
		private static int fepMode_;
		private static string fepPositive_, fepNegative_;
		private static int fepMaxLength_;
		/// <summary>
		/// Blocking form of the input panel that returns the result directly. The Android reply is
		/// one string split by StringUtil.GetStrArray, an iOS device gets the input text twice, and
		/// the editor shows an "input" dialog.
		/// </summary>
		public static string[] ShowFepPanel(string title, string text, int mode, string positive, string negative, int maxLength = 0)
		{
			return (string[])app_.RunOnUiThread(() =>
			{
				IApplication.GetCurrentApp().Deactivate();
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					return StringUtil.GetStrArray(Utility.CallStatic<string>("showInputPanel",
										title, text, mode, positive, negative, maxLength));
				else if (bririlin.common.cfg.Config.APPLI_TYPE == IOS && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					return new string[] { text, text };
				}
				return Dialog.ShowUnityDialog("input", title, text, positive, negative);
			});
		}

		/// <summary>
		/// Non-blocking form. The call order is StartFepPanel, then poll IsFepPanelFinish, then
		/// GetFepPanelResult.
		/// </summary>
		public static void StartFepPanel(string title, string text, int mode, string positive, string negative, int maxLength = 0)
		{
			// Saved before the UI call so the editor path of GetFepPanelResult has them even
			// though nothing is shown here.
			fepTitle_ = title;
			fepText_ = text;
			fepMode_ = mode;
			fepPositive_ = positive;
			fepNegative_ = negative;
			fepMaxLength_ = maxLength;

			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("startInputPanel", title, text, mode, positive, negative, maxLength);
			});
		}

		public static bool IsFepPanelFinish()
		{
			// Off Android this reports finished at once, so polling callers go straight to
			// GetFepPanelResult.
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("isInputPanelFinish")
					: true);
		}


		public static string[] GetFepPanelResult()
		{
			// On Android this fetches the plugin's stored result. Elsewhere the editor dialog is
			// shown now, using the arguments saved by StartFepPanel.
			return (string[])app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? StringUtil.GetStrArray(Utility.CallStatic<string>("getInputPanelResult"))
					: Dialog.ShowUnityDialog("input", fepTitle_, fepText_, fepPositive_, fepNegative_));
		}

		public static void PutPreference(string key, byte[] data)
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("putPreference", key, data);
			});
		}

		public static byte[] GetPreference(string key)
		{
			return (byte[])app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					// Existence is checked first so that a missing key yields null instead of
					// whatever getPreference returns for it.
					if (!Utility.CallStatic<bool>("existPreference", key))
					{
						return null;
					}
					return Utility.CallStatic<byte[]>("getPreference", key);
				}
				// Preferences exist only on Android, so elsewhere every key reads as absent.
				return null;
			});
		}

		public static void RemovePreference(string key)
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("removePreference", key);
			});
		}

		public static string[] GetPreferenceKeys()
		{
			return (string[])app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? StringUtil.GetStrArray(Utility.CallStatic<string>("getPreferenceKeys"))
					: new string[0]);
		}

		/// <summary>
		/// Off Android the text goes to the Unity log instead of a toast.
		/// </summary>
		public static void ShowToast(string text, int duration = 0)
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("showToast", text, duration);
				else
					Debug.Log(text);
			});
		}

		/// <summary>
		/// Convenience overload that discards the saved file name.
		/// </summary>
		public static bool SaveToSd(string file, byte[] data)
		{
			string notused;
			return SaveToSd(file, data, out notused);
		}

		/// <summary>
		/// Returns true when a file name came back. The name is returned through save.
		/// </summary>
		public static bool SaveToSd(string file, byte[] data, out string save)
		{
			save = (string)app_.RunOnUiThread(() =>
			{

				java.util.JDate now = new java.util.JDate();
				java.util.JCalendar calendar = java.util.JCalendar.GetInstance();
				// Builds a yyyyMMdd-HHmmss stamp. The +1 turns the zero-based calendar month into
				// 1 to 12.
				string date = string.Format("{0:D4}{1:D2}{2:D2}-{3:D2}{4:D2}{5:D2}",
						calendar.Get(java.util.JCalendar.YEAR),
						calendar.Get(java.util.JCalendar.MONTH) + 1,
						calendar.Get(java.util.JCalendar.DATE),
						calendar.Get(java.util.JCalendar.HOUR_OF_DAY),
						calendar.Get(java.util.JCalendar.MINUTE),
						calendar.Get(java.util.JCalendar.SECOND)
				);

				// A name with no dot is treated as an extension alone: "png" becomes
				// "<stamp>.png".
				if (!file.Contains("."))
				{
					file = date + "." + file;
				}
				// Any "{date}" placeholder is replaced with the same stamp, so "shot_{date}.png"
				// gets a unique name.
				file = file.Replace("{date}", date);

				// The editor check comes before the platform check, so the editor always writes
				// under the app data path's "sd" folder. The folder is created on demand.
				if (bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					var app = app_;
					var path = app.GetDataPath() + "/sd";
					if (!System.IO.Directory.Exists(path))
					{
						System.IO.Directory.CreateDirectory(path);
					}
					System.IO.File.WriteAllBytes(path + "/" + file, data);
					Log.Info(path + "/" + file);
					return file;
				}
				else if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID)
				{
					// On Android the plugin saves the bytes and reports success. A false result
					// turns into a null name and a false return.
					var get_dir = Utility.CallStatic<bool>("saveToSd", file, data);
					if (get_dir)
					{
						return file;
					}
					return null;
				}
				return null;
			});

			return save != null;
		}

		/// <summary>
		/// Uses the same naming rules as SaveToSd. Only the editor writes anything, under
		/// "tmp/capture"; on devices save is null and the result is false.
		/// </summary>
		public static bool SaveToTmpCaptureDirectory(string file, byte[] data, out string save)
		{
			save = (string)app_.RunOnUiThread(() =>
			{

				java.util.JDate now = new java.util.JDate();
				java.util.JCalendar calendar = java.util.JCalendar.GetInstance();
				string date = string.Format("{0:D4}{1:D2}{2:D2}-{3:D2}{4:D2}{5:D2}",
						calendar.Get(java.util.JCalendar.YEAR),
						calendar.Get(java.util.JCalendar.MONTH) + 1,
						calendar.Get(java.util.JCalendar.DATE),
						calendar.Get(java.util.JCalendar.HOUR_OF_DAY),
						calendar.Get(java.util.JCalendar.MINUTE),
						calendar.Get(java.util.JCalendar.SECOND)
				);

				if (!file.Contains("."))
				{
					file = date + "." + file;
				}
				file = file.Replace("{date}", date);

				if (bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					var app = app_;
					var path = app.GetDataPath() + "/tmp/capture";
					if (!System.IO.Directory.Exists(path))
					{
						System.IO.Directory.CreateDirectory(path);
					}
					System.IO.File.WriteAllBytes(path + "/" + file, data);
					Log.Info(path + "/" + file);
					return file;
				}
				return null;
			});

			return save != null;
		}

		/// <summary>
		/// Removes the editor capture folder and everything in it. On devices it does nothing.
		/// </summary>
		public static void DeleteTmpCaptureDirectory()
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					var app = app_;
					var path = app.GetDataPath() + "/tmp/capture";
					if (System.IO.Directory.Exists(path))
					{
						System.IO.Directory.Delete(path, true);
					}
				}
			});
		}

		/// <summary>
		/// True in the editor, the plugin's answer on Android, and false on other platforms.
		/// </summary>
		public static bool CloseBririlinClub()
		{
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("closeBririlinClub")
					: bririlin.common.cfg.Config.UNITY_EDITOR
						? true
					: false);
		}

		public static void Vibrator(params long[] pattern)
		{
			app_.RunOnUiThread(() =>
			{
				if (!bririlin.common.cfg.Config.UNITY_EDITOR && bririlin.common.cfg.Config.APPLI_TYPE == ANDROID)
					Utility.CallStatic("vibrator", (object)pattern);
			});
		}

		/// <summary>
		/// Reports depth-24 support. On Android it queries the GLES20 extension string, and
		/// elsewhere it returns true.
		/// </summary>
		internal static bool SupportsDepth24()
		{
			return (bool)app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					return true;
				}
				else if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID)
				{
					var c = new AndroidJavaClass("android.opengl.GLES20");
					var n = c.CallStatic<string>("glGetString", c.GetStatic<int>("GL_EXTENSIONS"));
					// A case-insensitive substring match on the extension list.
					if (n.IndexOf("GL_OES_depth24", System.StringComparison.CurrentCultureIgnoreCase) != -1)
					{
						return true;
					}
					return false;
				}
				else if (bririlin.common.cfg.Config.APPLI_TYPE == IOS)
				{
					return true;
				}
				else
				{
					return true;
				}
			});
		}

		// Check app is installed or not
		public static bool IsInstalledApplication(string packageName)
		{
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("isInstalledApplication", packageName)
					: false);
		}

		//Launch Bonus coin flow
		/// <returns>The result fields of the bonus flow.</returns>
		/// <param name="data">Base64 encoded String type data.</param>
		/// <param name="requestCode">Request code.</param>
		public static string[] LaunchBonusFlow(string data, int requestCode)
		{
			// Off Android this returns a fixed three-element result whose first field is "-2". On
			// Android the plugin's string reply is split into fields.
			return (string[])app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.UNITY_EDITOR || bririlin.common.cfg.Config.APPLI_TYPE != ANDROID
					? new string[] { "-2", string.Empty, null }
					: StringUtil.GetStrArray(AsyncThread.CallStatic(Utility, "launchBonusFlowAsync", data, requestCode)));
		}

		/// <param name="data">Data.</param>
		/// <param name="type">Type.</param>
		/// <param name="number">Number.</param>
		public static void LaunchLobi(string data, int type, int number)
		{
			// Opens the target activity if one can handle the intent; otherwise, and in the editor
			// or on other platforms, it opens BririlinClub.SITE_URL in the browser.
			app_.RunOnUiThread(() =>
			{
				if (!bririlin.common.cfg.Config.UNITY_EDITOR && bririlin.common.cfg.Config.APPLI_TYPE == ANDROID)
				{
					AndroidJavaObject lobiIntent = CreateLobiIntent(data, type, number);
					AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

					// An empty result from queryIntentActivities means no installed app resolves
					// the intent, so the browser is used instead.
					if (packageManager.Call<AndroidJavaObject>("queryIntentActivities", lobiIntent, 0).Call<bool>("isEmpty"))
					{

						bririlin.unity.ui.Canvas.OpenBrowser(BririlinClub.SITE_URL);
					}
					else
					{
						currentActivity.Call("startActivity", lobiIntent);
					}
				}
				else
				{
					bririlin.unity.ui.Canvas.OpenBrowser(BririlinClub.SITE_URL);
				}
			});

		}

		/// <returns>The access lobi chat intent.</returns>
		/// <param name="data">Data.</param>
		/// <param name="type">Type.</param>
		/// <param name="number">Number.</param>
		private static AndroidJavaObject CreateLobiIntent(string data, int type, int number)
		{
			return (AndroidJavaObject)app_.RunOnUiThread(() =>
			{
				if (!bririlin.common.cfg.Config.UNITY_EDITOR && bririlin.common.cfg.Config.APPLI_TYPE == ANDROID)
				{
					AndroidJavaClass jcIntent = new AndroidJavaClass("android.content.Intent");
					AndroidJavaClass jcIntentCompat = new AndroidJavaClass("android.support.v4.content.IntentCompat");

					AndroidJavaObject lobiIntent;
					// Type 0 and type 1 choose specific intent actions, and any other value uses
					// ACTION_MAIN.
					if (type == 0)
					{
						lobiIntent = new AndroidJavaObject("android.content.Intent", "net.welmelia.android.LOBI_CHAT");
					}
					else if (type == 1)
					{
						lobiIntent = new AndroidJavaObject("android.content.Intent", "net.welmelia.android.LOBI_RANKING");
					}
					else
					{
						lobiIntent = new AndroidJavaObject("android.content.Intent", jcIntent.GetStatic<string>("ACTION_MAIN"));
					}


					lobiIntent.Call<AndroidJavaObject>("setClassName", "net.welmelia.android.kairoclub", "net.welmelia.android.kairoclub.LobiMain");
					// NEW_TASK with CLEAR_TASK starts the target in a fresh task.
					lobiIntent.Call<AndroidJavaObject>("setFlags",
						jcIntent.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK") | jcIntentCompat.GetStatic<int>("FLAG_ACTIVITY_CLEAR_TASK"));

					// A format version of 100 is sent with the data so the receiver can read it.
					lobiIntent.Call<AndroidJavaObject>("putExtra", "net.welmelia.android.LobiDataVersion", 100);
					lobiIntent.Call<AndroidJavaObject>("putExtra", "net.welmelia.android.LobiData", data);

					return lobiIntent;
				}
				else
				{
					return null;
				}
			});
		}

		/// <summary>
		/// Get Referrer data
		/// </summary>
		/// <param name="key">if specified, get value of that key. <br/>
		/// In default, all parameter is returned, including key </param>
		/// <returns></returns>
		public static string GetInstallReferrer(string key = null)
		{
			return (string)app_.RunOnUiThread(() =>
			{
				string ret = null;
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					ret = Utility.CallStatic<string>("getInstallReferrer");
				}
				// Parses the referrer as "k=v&k=v" pairs. Keys are trimmed but values are not. For
				// "a=1&b=2" with key "b", the first pair "a" is skipped, p moves past '&', and "2"
				// is returned.
				if (ret != null && key != null)
				{
					for (int p = 0; p < ret.Length; )
					{
						int t = ret.IndexOf('=', p);
						if (t == -1)
						{
							break;
						}
						string k = ret.Substring(p, t - p).Trim();
						p = t + 1;

						t = ret.IndexOf('&', p);
						// The last pair has no trailing '&', so its value runs to the end of the
						// string.
						if (t == -1)
						{
							t = ret.Length;
						}
						string v = ret.Substring(p, t - p);

						if (k == key)
						{
							return v;
						}

						p = t + 1;
					}
					// Returns null when the key is absent, but the whole string when no key is
					// given.
					return null;
				}
				return ret;
			});
		}

		/// <summary>
		/// The methods from here to CheckNotification do nothing, or return constants, on every
		/// platform.
		/// </summary>
		public static void startInputPanel(string title, string text, int maxLength) { }

		public static bool isEndInputPanel()
		{
			return true;
		}

		public static string getResultInputPanel()
		{
			return null;
		}

		public static void jumpStore(string ID) { }

		public static void jumpStoreWelmelia() { }

		public static void jumpNotificationSettings() { }

		public static bool CheckNotification()
		{
			return !bririlin.common.cfg.Config.UNITY_EDITOR || true;
		}

		/// <param name="delay">Delay (milisecound).</param>
		/// <param name="text">Text.</param>
		/// <param name="option">Option.</param>
		public static void SendNotification(long delay, string text, string option = "")
		{
			app_.RunOnUiThread(() =>
			{
				// The delay is turned into an absolute time in milliseconds before it is sent to
				// Android.
				long time = SystemEnvironment.CurrentTimeMillis() + delay;
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("sendNotification", time, text, option);
			});
		}

		internal static void CancelNotifications(bool notify = true, bool ararm = true)
		{
			// With both flags false there is nothing to cancel, so no UI-thread call is made.
			if (!notify && !ararm)
			{
				return;
			}
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("cancelNotifications", notify, ararm);
			});
		}

		internal static string GetGCMRegistrationId()
		{
			return (string)app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					return Utility.CallStatic<string>("getGCMRegistrationId");
				return null;
			});
		}

		internal static bool CheckPlayServices()
		{
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("checkPlayServices")
					: false);
		}

		internal static string[] GetNotificationData()
		{
			return (string[])app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<string[]>("getNotificationData")
					: new string[0]);
		}

		public static void RemoveNotificationData()
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("removeNotificationData");
			});
		}

		internal static void SetNotificationFilter(int filterLevel)
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("setNotificationFilter", filterLevel);
			});
		}

		internal static int GetNotificationFilter()
		{
			return (int)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<int>("getNotificationFilter", null)
					: 0);
		}

		internal static void SetNotificationBackground(bool enable)
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
					Utility.CallStatic("setNotificationBackground", enable);
			});
		}

		/// <summary>
		/// Clears the app size caches so the next GetAppWidth and GetAppHeight read fresh values.
		/// It also resets the status bar height field.
		/// </summary>
		internal static void ResetResolution()
		{
			appHeight_ = -1;
			appWidth_ = -1;
			statusBarHeight_ = int.MaxValue;
		}

		public static int IsPB()
		{
			return 0;
		}


		/// <summary>
		/// Request the permission
		/// </summary>
		/// <param name="permissionName">Permission name</param>
		public static void RequestPermission(string permissionName)
		{
			// A null or empty name is ignored without a native call.
			if (permissionName == null || permissionName.Length == 0)
			{
				return;
			}
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					Utility.CallStatic("requestPermission", permissionName);
				}
			});
		}

		/// <summary>
		/// Checks the permission
		/// </summary>
		/// <returns>true if permission granted, false if not</returns>
		/// <param name="permissionName">Permission name</param>
		public static bool CheckPermissionConfirmAfter(string permissionName)
		{
			// A null or empty name counts as not granted.
			if (permissionName == null || permissionName.Length == 0)
			{
				return false;
			}
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("checkPermissionConfirmAfter", permissionName)
					: false);
			
		}

		/// <summary>
		/// Start activity to launch permission setting
		/// </summary>
		public static void LaunchSetting()
		{
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					Utility.CallStatic("launchSetting");
				}
			});
		}

		/// <summary>
		/// On Android the plugin opens the panel and the result is polled later. Elsewhere the
		/// editor dialog runs here, and its result is stored in langPanelResult_ for
		/// GetLanguagePanelResult.
		/// </summary>
		public static void StartLanguagePanel(string[] languages, int index, string customPackLocation, int mode = 0)
		{
			app_.RunOnUiThread(() =>
			{
				IApplication.GetCurrentApp().Deactivate();
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					Utility.CallStatic("startLanguagePanel", languages, index, customPackLocation, mode);
				}
				else
				{
					// The language list is joined with commas into one string for the dialog.
					var result = Dialog.ShowUnityDialog("lang", string.Join(",", languages), index, customPackLocation, mode);
					langPanelResult_ = result;
				}
			});
		}
		/// <summary>
		/// Result of the last editor language dialog. It stays null until StartLanguagePanel has
		/// run off Android.
		/// </summary>
		static string[] langPanelResult_;

		public static bool IsLanguagePanelFinish()
		{
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("isLanguagePanelFinish")
						: true);
		}

		public static string[] GetLanguagePanelResult()
		{
			return (string[])app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? StringUtil.GetStrArray(Utility.CallStatic<string>("getLanguagePanelResult"))
						: langPanelResult_);
		}

		public static bool FileExists(string path)
		{
			return (bool)app_.RunOnUiThread(() =>
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<bool>("fileExists", path)
						: System.IO.File.Exists(path));
		}

		/// <summary>
		/// Returns null when the file is missing. It checks through FileExists first, then reads
		/// with the plugin on Android or with System.IO elsewhere.
		/// </summary>
		public static byte[] ReadFile(string path)
		{
			return (byte[])app_.RunOnUiThread(() =>
			{
				if (!FileExists(path))
				{
					return null;
				}
				return bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR
					? Utility.CallStatic<byte[]>("readFile", path)
						: System.IO.File.ReadAllBytes(path);
			});
		}

		public static bool IsWeakDrawDevice()
		{
			return false;
		}

		public static bool IsWeakDrawDevice(string[] devNG)
		{
			return false;
		}

		public static bool IsTapjoyRestriction()
		{
			return false;
		}

		/// <summary>
		/// Renders text natively and rebuilds it as an Image. The byte stream holds width, then
		/// height, then width*height ARGB ints in row order. Off Android the result is null.
		/// </summary>
		internal static Image GetFontImage(string text, int color, int size)
		{
			return (Image)app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					java.io.ByteArrayInputStream input = new java.io.ByteArrayInputStream(Utility.CallStatic<byte[]>("getFontImge",
							text, color, size, -1)
					);
					int w = bririlin.unity.util.StreamUtil.ReadInt(input);
					int h = bririlin.unity.util.StreamUtil.ReadInt(input);
					Image image = Image.CreateImage(w, h, Image.Format.ARGB32);
					// Pixels are read row by row, so y runs in the outer loop to match the stream
					// order.
					for (int y = 0; y < h; ++y)
					{
						for (int x = 0; x < w; ++x)
						{
							int argb = StreamUtil.ReadInt(input);
							image.SetARGBPixel(x, y, argb);
						}
					}
					input.Close();
					return image;
				}

				return null;
			});
		}

		// This function is unsupported on IOS.
		/// <param name="ver">Ver.</param>
		/// <param name="pid">Pid.</param>
		public static void SafetyNetAttest(int ver, int pid)
		{
			// A non-zero native result is raised as a SafetyNetException carrying that code as its
			// ErrorCode.
			app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					int ret = Utility.CallStatic<int>("safetyNetAttest", ver, pid);
					if (ret != 0)
					{
						throw new bririlin.unity.util.SafetyNetException((bririlin.unity.util.SafetyNetException.ErrorCode)ret);
					}
				}
			});
		}

		/// <summary>
		/// True off Android and in the editor. On a device it is true when the user serial number
		/// is 0, which includes devices below SDK 17, where GetSerialNumberForUser returns 0.
		/// </summary>
		public static bool IsOwner()
		{
			return !(
				bririlin.common.cfg.Config.APPLI_TYPE == ANDROID) ||
				bririlin.common.cfg.Config.UNITY_EDITOR ||
				GetSerialNumberForUser() == 0;
		}

		/// <summary>
		/// Get the mostly likely unique value per a User.
		/// @return user serial number
		/// </summary>
		public static long GetSerialNumberForUser()
		{
			return (long)app_.RunOnUiThread(() =>
			{
				if (bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR)
				{
					// Below SDK 17 the serial number is not queried and 0 is returned.
					if (GetSDK() >= 17)
					{
						// Each Java handle is disposed by its using block as the nesting unwinds.
						using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
						{
							using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
							{
								using (AndroidJavaObject obj_context = obj_Activity.Call<AndroidJavaObject>("getApplicationContext"))
								{
									using (
									   AndroidJavaObject obj_userManager = obj_context.Call<AndroidJavaObject>("getSystemService", obj_context.GetStatic<string>("USER_SERVICE"))
									)
									{
										using (AndroidJavaClass cls_Process = new AndroidJavaClass("android.os.Process"))
										{
											using (AndroidJavaObject obj_MyUserHandle = cls_Process.CallStatic<AndroidJavaObject>("myUserHandle"))
											{
												return obj_userManager.Call<long>("getSerialNumberForUser", obj_MyUserHandle);
											}
										}
									}
								}
							}
						}
					}
					return 0L; // Bypass for Android 4.x environment
				}
				return 0L;

			});
		}


		/// <summary>
		/// Returns "Editor" in the editor, the Build.MODEL string on Android devices, and "Android"
		/// as the default on other platforms.
		/// </summary>
		public static string GetModel()
		{
			if (bririlin.common.cfg.Config.UNITY_EDITOR)
			{
				return "Editor";
			}
			else
			{
				var ret = "Android";
				if ((bririlin.common.cfg.Config.APPLI_TYPE == ANDROID && !bririlin.common.cfg.Config.UNITY_EDITOR))
				{
					IApplication app = IApplication.GetCurrentApp();
					ret = (string)app.RunOnUiThread(() =>
					{
						AndroidJavaClass jcBuild = new AndroidJavaClass("android.os.Build");
						return jcBuild.GetStatic<string>("MODEL");
					});
				}
				return ret;
			}
		}

		public static void QuestionDialog_PushNotify() { }
	}
}

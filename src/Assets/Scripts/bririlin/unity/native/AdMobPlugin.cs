/*
 * Wraps the Android-side banner and interstitial ad classes through Unity's JNI bridge. Init must
 * run first: it stores the current app and resolves both Java classes, and every later method uses
 * that app. Each native call runs only when APPLI_TYPE is 2 and not in the editor, and goes
 * through RunOnUiThread, whose result is cast back to the expected type. Banner views and
 * interstitials are returned to callers as AndroidJavaObject handles, which the other methods then
 * take as arguments.
 */
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace bririlin.unity.native
{
	public class AdMobPlugin {
		/// <summary>
		/// Set only by Init; every other method dereferences it, so calling them before Init fails.
		/// </summary>
		private static IApplication app_;
		
		private static AndroidJavaClass AdMobView;
		private static AndroidJavaClass Interstitial;
		
		/// <summary>
		/// Holds the size from the most recent CreateAdMobView call. It is written inside the
		/// UI-thread delegate, so it is updated even when no native view is created.
		/// </summary>
		internal static int AdSize;
		internal static bool weakOmit_;
		
		public static void SetWeakOmit(bool flag) {
			weakOmit_ = flag;
		}
		
        public static void Init() {
			app_ = IApplication.GetCurrentApp();
			
        	if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
				// With ads disabled both handles stay null, so CreateAdMobView and
				// LoadInterstitialAd return null instead of calling Java.
				if (!Config.ADMOB_ENABLE) {
					AdMobView = null;
					Interstitial = null;
				}
				else {
	            	AdMobView = new AndroidJavaClass("bririlin.android.plugin.ad.AdMobView");
	            	Interstitial = new AndroidJavaClass("bririlin.android.plugin.ad.Interstitial");
				}
            }	
		}

        public static AndroidJavaObject CreateAdMobView(int adSize, string adUnitId) {
			if (Config.PRINT)
				Log.Info("AdMobPlugin CreateAdMobView(" + adUnitId + ")", null);
			
        	return (AndroidJavaObject)app_.RunOnUiThread(delegate() {
				AdSize = adSize;
	
	        	if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
					if (AdMobView != null) {
		            	return AdMobView.CallStatic<AndroidJavaObject>("createMonkeyADView", adSize, adUnitId, Config.FULLSCREEN);
					}
					else return null;
	            }
	            else return null;
			}, true);
        }
		
		public static void RemoveAdMobView(AndroidJavaObject obj) {
			app_.RunOnUiThread(delegate() {
	           	if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
					if (AdMobView != null)
						AdMobView.CallStatic("removeAdMobView");
					if (obj != null)
	            		obj.Dispose();
					obj = null;
	            }				
			}, true);
		}
		
		public static void Start(AndroidJavaObject obj) {
			app_.RunOnUiThread(delegate() {
	           	if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) 
	            	obj.Call("start");				
			}, true);
		}
		
		public static bool IsStart(AndroidJavaObject obj) {
			// When already on the UI thread the check runs directly instead of being dispatched
			// through RunOnUiThread.
			if (app_.CheckUiThread()) {
				return _isStart(obj);
			}
			else return (bool)app_.RunOnUiThread(delegate() {
				return _isStart(obj);
			}, true);
		}
		
		private static bool _isStart(AndroidJavaObject obj) {
			// Short-circuits to false off-device without touching obj.
			return Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR && obj.Call<bool>("isStart");
		}
		
		public static bool IsLoad(AndroidJavaObject obj) {
			if (app_.CheckUiThread()) {
				return _isLoad(obj);
			}
			else return (bool)app_.RunOnUiThread(delegate() {
				return _isLoad(obj);
			}, true);			
		}

		private static bool _isLoad(AndroidJavaObject obj) {
			return Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR && obj.Call<bool>("isLoad");			
		}
		
		internal static AndroidJavaObject LoadInterstitialAd(string adUnitId) {
			if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
				return (AndroidJavaObject)app_.RunOnUiThread(delegate() {
					try {
		           		if (Interstitial != null) {
		               		return Interstitial.CallStatic<AndroidJavaObject>("startInterstitialAd", adUnitId);			
						}
		           		else return null;
					}
					catch (System.Exception) {
						return null;
					}
				}, true);
			}			
			else return null;
		}
		
		internal static int GetInterstitialAdState(AndroidJavaObject obj) {
			if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
				return (int)app_.RunOnUiThread(delegate() {
					// -1 stands for "no interstitial"; any other value is passed through from Java
					// uninterpreted.
					return obj == null ? -1 : obj.Call<int>("getState");
				}, true);
			}			
			return -1;
		}
		
		internal static void ShowInterstitialAd(AndroidJavaObject obj) {
			if (Config.APPLI_TYPE == 2 && !Config.UNITY_EDITOR) {
				app_.RunOnUiThread(delegate() {
					if (obj != null)
	            		obj.Call("show");
				}, true);
			}
		}
	}

}

/*
 * Supplies the device locale, default time zone, UTC offsets and memory figures. When
 * Config.APPLI_TYPE is 2 and Config.UNITY_EDITOR is false, it reads them from Java classes through
 * Unity's JNI bridge; otherwise it uses fixed defaults, a built-in offset table or the Unity
 * profiler. Every public query wraps its work in a lambda, hands it to
 * IApplication.GetCurrentApp().RunOnUiThread, and casts the returned object to its declared result
 * type. Inside the lambda each query first calls Init lazily, which caches three AndroidJavaClass
 * handles and sets init_. The offset table is shared static state, filled once on the first lookup
 * that takes the non-Java path and only read after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using bririlin.unity.ui;

namespace java.native
{
	/// <summary>
	/// All state lives in static fields shared by every caller for the life of the process. The
	/// class has no method that releases the cached Java handles or clears the offset table.
	/// </summary>
	public static class JavaPlugin
	{
		/// <summary>
		/// Handle to java.util.Locale, used only for the static getDefault call. It stays null
		/// unless Init ran while the configuration test held, so it may be dereferenced only under
		/// that same test.
		/// </summary>
		private static AndroidJavaClass Locale;
		/// <summary>
		/// Handle to java.util.TimeZone, used for the static getDefault and getTimeZone calls. Like
		/// the other handles, it is non-null only on the Java path.
		/// </summary>
		private static AndroidJavaClass TimeZone;
		/// <summary>
		/// Handle to java.lang.Runtime, used only to reach the Runtime object through getRuntime.
		/// It is null outside the Java path.
		/// </summary>
		private static AndroidJavaClass Runtime;
		/// <summary>
		/// Maps a time zone ID to its raw UTC offset in milliseconds, for the non-Java path of
		/// GetUtcOffset. It starts empty, and an empty table is the signal that it has not been
		/// built yet. Lookups use the default string comparer, which is case-sensitive, so
		/// "asia/tokyo" misses and yields 0.
		/// </summary>
		private static System.Collections.Generic.Dictionary<System.String, System.Int32> utcOffsetTable_ = new System.Collections.Generic.Dictionary<System.String, System.Int32>();
		/// <summary>
		/// Init sets this on both of its paths. After the first query has initialised, later
		/// queries skip the Init call.
		/// </summary>
		private static Boolean init_ = false;
		
		/// <summary>
		/// Creates the Java class handles only when the configuration test holds; otherwise it
		/// leaves them null but still marks the class initialised. It is public and has no guard of
		/// its own, so calling it again replaces the cached handles with newly created ones.
		/// </summary>
		public static void Init()
		{
			// Keep this condition identical to the one repeated in every query. Those queries
			// dereference the handles created here under that same test, and a mismatch would let
			// them reach a null handle.
			if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
			{
				// Each AndroidJavaClass looks its Java class up by fully qualified name. Keeping
				// one handle per class lets later queries call static methods without creating a
				// new handle each time.
				Locale = new AndroidJavaClass("java.util.Locale");
				TimeZone = new AndroidJavaClass("java.util.TimeZone");
				Runtime = new AndroidJavaClass("java.lang.Runtime");
			}
			// Set after the branch, so the editor and other builds also count as initialised, with
			// null handles.
			init_ = true;
		}

		/// <summary>
		/// Returns a new two-element array with the language at index 0 and the country at index 1,
		/// and callers must index it by position. On the Java path both values come from
		/// Locale.getDefault(), for example {"en", "US"} on a device set to US English. Otherwise
		/// the result is always {"ja", "JP"}.
		/// </summary>
		public static System.String[] GetDefaultLocale()
		{
			
			// The current application is fetched on every call. RunOnUiThread hands back the
			// lambda's result as an object, which is then cast to the method's result type.
			IApplication uiApp = IApplication.GetCurrentApp();
			// The cast to string[] matches the array built at the end of the lambda. A lambda that
			// returned any other type would make this cast throw InvalidCastException.
			return (System.String[])uiApp.RunOnUiThread(new IApplication.UIMethod(() =>
		    {
		        // Initialisation runs inside the lambda, so the Java handles are created by
		        // whichever thread executes it, not necessarily the caller's.
		        if(!init_)
		            Init();

		        // These defaults are returned unchanged whenever the Java path is skipped.
		        System.String language = "ja";
		        System.String country = "JP";
		        if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
		        {
		            // The using block disposes the AndroidJavaObject when it ends, releasing its
		            // JNI reference. The two strings read inside are managed strings, so they stay
		            // valid after disposal.
		            using (AndroidJavaObject locale = Locale.CallStatic<AndroidJavaObject>("getDefault"))
		            {
                        // Java's getLanguage returns a lowercase language code. getCountry returns
                        // an uppercase country code, or an empty string when the default locale
                        // has no country.
                        language = locale.Call<System.String>("getLanguage");
                        country = locale.Call<System.String>("getCountry");
		            }
		        }
		        // A fresh array is built on every call, so a caller that changes its copy does not
		        // affect later results.
		        return new System.String[] { language, country };
		    }), true);
        }

		/// <summary>
		/// Returns the ID of the device's default time zone, read from
		/// TimeZone.getDefault().getID() on the Java path, for example "Europe/London". Otherwise
		/// it returns "Asia/Tokyo". That fallback is a key in the offset table, so
		/// GetUtcOffset(GetDefaultTimeZone()) off the Java path gives 32400000 ms, which is 9
		/// hours.
		/// </summary>
		public static System.String GetDefaultTimeZone()
		{
			IApplication uiApp = IApplication.GetCurrentApp();
			// The object returned by RunOnUiThread is cast to string, so both branches of the
			// lambda must return a string.
			return (System.String)uiApp.RunOnUiThread(new IApplication.UIMethod(() =>
		    {
				if(!init_)
		            Init();

		        // Must match Init's test, because TimeZone is non-null only when this holds.
		        if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
		        {
		            // The TimeZone object is disposed right after its ID is read. Only the managed
		            // string leaves the block.
		            using (AndroidJavaObject tz = TimeZone.CallStatic<AndroidJavaObject>("getDefault"))
		            {
		                return tz.Call<System.String>("getID");
		            }
		        }
		        else
		        {
		            // This fixed ID is used off the Java path, and it pairs with the Asia/Tokyo
		            // entry in the offset table.
		            return "Asia/Tokyo";
		        }
		    }), true);
		}

		/// <summary>
		/// Returns the standard UTC offset in milliseconds for a zone ID, ignoring daylight saving
		/// on both paths. On the Java path it uses TimeZone.getTimeZone(id).getRawOffset(); Java
		/// substitutes the GMT zone for an ID it does not recognise, so an unknown ID gives 0. Off
		/// the Java path it reads the built-in table, where an unknown ID also gives 0. A result of
		/// 0 therefore cannot tell a UTC zone from an unknown ID. Example: "America/New_York" gives
		/// -18000000, which is -5 hours.
		/// </summary>
		public static System.Int32 GetUtcOffset(System.String timezone)
		{
			IApplication uiApp = IApplication.GetCurrentApp();
			// The result is unboxed to Int32, which works only because both branches of the lambda
			// return an Int32.
			return (System.Int32)uiApp.RunOnUiThread(new IApplication.UIMethod(() =>
			{
				if(!init_)
		            Init();

				// Same test as Init. TimeZone is dereferenced only when it holds.
				if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
				{
					// The ID is passed to Java as a string argument. A new TimeZone object is
					// created for each lookup and disposed at the end of the block.
					using (AndroidJavaObject tz = TimeZone.CallStatic<AndroidJavaObject>("getTimeZone", timezone))
					{
						// getRawOffset returns the zone's standard offset in milliseconds,
						// whatever the current date.
						return tz.Call<System.Int32>("getRawOffset");
					}
				}
				else
				{
					// The table is built lazily on the first lookup that takes this path, so the
					// Java path never pays for filling it. Because of the empty check,
					// CreateUtcOffsetTable is called at most once, provided it has succeeded once,
					// since every Add raises the count.
					if(utcOffsetTable_.Count == 0)
						CreateUtcOffsetTable();

					// If the ID is not found, TryGetValue sets offset to 0, so an unknown ID falls
					// through to a 0 result. A null ID makes TryGetValue throw
					// ArgumentNullException.
					System.Int32 offset = 0;
					utcOffsetTable_.TryGetValue(timezone, out offset);
					// Example: "Asia/Kolkata" finds 19800000, which is 5.5 × 3600000, so the
					// result is five and a half hours.
					return offset;
				}
			}), true);
		}
		

		/// <summary>
		/// On the Java path it returns Runtime.getRuntime().freeMemory(), the unused bytes inside
		/// the Java heap currently allocated, not free device RAM. Otherwise it returns the Mono
		/// heap's reserved size minus its used size, also in bytes.
		/// </summary>
		public static System.Int64 FreeMemory()
		{
			IApplication uiApp = IApplication.GetCurrentApp();
			return (System.Int64)uiApp.RunOnUiThread(new IApplication.UIMethod(() =>
		    {
		        if(!init_)
		            Init();

		        if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
		        {
		            // getRuntime returns the process's Runtime object. Its wrapper is disposed
		            // once the value has been read.
		            using (AndroidJavaObject runtime = Runtime.CallStatic<AndroidJavaObject>("getRuntime"))
		            {
		                return runtime.Call<System.Int64>("freeMemory");
		            }
		        }
		        else
		        {
		            // Only the managed Mono heap is measured, not native allocations. Example: a
		            // 16 MB reserved heap with 10 MB in use gives 6291456 bytes (6 × 1048576).
		            return (System.Int64)(UnityEngine.Profiler.GetMonoHeapSize() - UnityEngine.Profiler.GetMonoUsedSize());
		        }
		    }), true);
		}

		/// <summary>
		/// On the Java path it returns Runtime.totalMemory(), the current size of the Java heap in
		/// bytes. Otherwise it returns the reserved Mono heap size. On either path, TotalMemory() -
		/// FreeMemory() is the heap in use: off the Java path that is heap - (heap - used) = used.
		/// </summary>
		public static System.Int64 TotalMemory()
		{
			IApplication uiApp = IApplication.GetCurrentApp();
			return (System.Int64)uiApp.RunOnUiThread(new IApplication.UIMethod(() =>
		    {
		        if(!init_)
		            Init();

		        // Same test as Init, which guards the Runtime handle.
		        if (bririlin.common.cfg.Config.APPLI_TYPE == 2 && (!bririlin.common.cfg.Config.UNITY_EDITOR))
		        {
		            using (AndroidJavaObject runtime = Runtime.CallStatic<AndroidJavaObject>("getRuntime"))
		            {
		                return runtime.Call<System.Int64>("totalMemory");
		            }
		        }
		        else
		        {
		            // This is the same reserved size that FreeMemory subtracts from, so the two
		            // values line up.
		            return (System.Int64)UnityEngine.Profiler.GetMonoHeapSize();
		        }
		    }), true);
		}

		/// <summary>
		/// Fills the offset table with each zone ID and its standard offset in milliseconds (hours
		/// × 3600000). Dictionary.Add throws ArgumentException on a repeated key, so each ID may
		/// appear only once, and calling this on a filled table would throw at the first entry. The
		/// entries run from -12 to +14 hours in ascending offset, though lookups do not depend on
		/// that order.
		/// </summary>
		private static void CreateUtcOffsetTable()
		{
			// -43200000 is -12 × 3600000, the lowest offset in the table. The Etc/GMT+N IDs follow
			// the tz database's inverted sign, so Etc/GMT+12 is twelve hours behind UTC.
			utcOffsetTable_.Add("Etc/GMT+12", -43200000);
			utcOffsetTable_.Add("Etc/GMT+11", -39600000);
			utcOffsetTable_.Add("Pacific/Midway", -39600000);
			utcOffsetTable_.Add("Pacific/Niue", -39600000);
			utcOffsetTable_.Add("Pacific/Pago_Pago", -39600000);
			utcOffsetTable_.Add("Pacific/Samoa", -39600000);
			utcOffsetTable_.Add("US/Samoa", -39600000);
			utcOffsetTable_.Add("America/Adak", -36000000);
			utcOffsetTable_.Add("America/Atka", -36000000);
			utcOffsetTable_.Add("Etc/GMT+10", -36000000);
			utcOffsetTable_.Add("HST", -36000000);
			utcOffsetTable_.Add("Pacific/Honolulu", -36000000);
			utcOffsetTable_.Add("Pacific/Johnston", -36000000);
			utcOffsetTable_.Add("Pacific/Rarotonga", -36000000);
			utcOffsetTable_.Add("Pacific/Tahiti", -36000000);
			utcOffsetTable_.Add("SystemV/HST10", -36000000);
			utcOffsetTable_.Add("US/Aleutian", -36000000);
			utcOffsetTable_.Add("US/Hawaii", -36000000);
			utcOffsetTable_.Add("Pacific/Marquesas", -34200000);
			utcOffsetTable_.Add("AST", -32400000);
			utcOffsetTable_.Add("America/Anchorage", -32400000);
			utcOffsetTable_.Add("America/Juneau", -32400000);
			utcOffsetTable_.Add("America/Nome", -32400000);
			utcOffsetTable_.Add("America/Sitka", -32400000);
			utcOffsetTable_.Add("America/Yakutat", -32400000);
			utcOffsetTable_.Add("Etc/GMT+9", -32400000);
			utcOffsetTable_.Add("Pacific/Gambier", -32400000);
			utcOffsetTable_.Add("SystemV/YST9", -32400000);
			utcOffsetTable_.Add("SystemV/YST9YDT", -32400000);
			utcOffsetTable_.Add("US/Alaska", -32400000);
			utcOffsetTable_.Add("America/Dawson", -28800000);
			utcOffsetTable_.Add("America/Ensenada", -28800000);
			utcOffsetTable_.Add("America/Los_Angeles", -28800000);
			utcOffsetTable_.Add("America/Metlakatla", -28800000);
			utcOffsetTable_.Add("America/Santa_Isabel", -28800000);
			utcOffsetTable_.Add("America/Tijuana", -28800000);
			utcOffsetTable_.Add("America/Vancouver", -28800000);
			utcOffsetTable_.Add("America/Whitehorse", -28800000);
			utcOffsetTable_.Add("Canada/Pacific", -28800000);
			utcOffsetTable_.Add("Canada/Yukon", -28800000);
			utcOffsetTable_.Add("Etc/GMT+8", -28800000);
			utcOffsetTable_.Add("Mexico/BajaNorte", -28800000);
			utcOffsetTable_.Add("PST", -28800000);
			utcOffsetTable_.Add("PST8PDT", -28800000);
			utcOffsetTable_.Add("Pacific/Pitcairn", -28800000);
			utcOffsetTable_.Add("SystemV/PST8", -28800000);
			utcOffsetTable_.Add("SystemV/PST8PDT", -28800000);
			utcOffsetTable_.Add("US/Pacific", -28800000);
			utcOffsetTable_.Add("US/Pacific-New", -28800000);
			utcOffsetTable_.Add("America/Boise", -25200000);
			utcOffsetTable_.Add("America/Cambridge_Bay", -25200000);
			utcOffsetTable_.Add("America/Chihuahua", -25200000);
			utcOffsetTable_.Add("America/Creston", -25200000);
			utcOffsetTable_.Add("America/Dawson_Creek", -25200000);
			utcOffsetTable_.Add("America/Denver", -25200000);
			utcOffsetTable_.Add("America/Edmonton", -25200000);
			utcOffsetTable_.Add("America/Hermosillo", -25200000);
			utcOffsetTable_.Add("America/Inuvik", -25200000);
			utcOffsetTable_.Add("America/Mazatlan", -25200000);
			utcOffsetTable_.Add("America/Ojinaga", -25200000);
			utcOffsetTable_.Add("America/Phoenix", -25200000);
			utcOffsetTable_.Add("America/Shiprock", -25200000);
			utcOffsetTable_.Add("America/Yellowknife", -25200000);
			utcOffsetTable_.Add("Canada/Mountain", -25200000);
			utcOffsetTable_.Add("Etc/GMT+7", -25200000);
			utcOffsetTable_.Add("MST", -25200000);
			utcOffsetTable_.Add("MST7MDT", -25200000);
			utcOffsetTable_.Add("Mexico/BajaSur", -25200000);
			utcOffsetTable_.Add("Navajo", -25200000);
			utcOffsetTable_.Add("PNT", -25200000);
			utcOffsetTable_.Add("SystemV/MST7", -25200000);
			utcOffsetTable_.Add("SystemV/MST7MDT", -25200000);
			utcOffsetTable_.Add("US/Arizona", -25200000);
			utcOffsetTable_.Add("US/Mountain", -25200000);
			utcOffsetTable_.Add("America/Bahia_Banderas", -21600000);
			utcOffsetTable_.Add("America/Belize", -21600000);
			utcOffsetTable_.Add("America/Chicago", -21600000);
			utcOffsetTable_.Add("America/Costa_Rica", -21600000);
			utcOffsetTable_.Add("America/El_Salvador", -21600000);
			utcOffsetTable_.Add("America/Guatemala", -21600000);
			utcOffsetTable_.Add("America/Indiana/Knox", -21600000);
			utcOffsetTable_.Add("America/Indiana/Tell_City", -21600000);
			utcOffsetTable_.Add("America/Knox_IN", -21600000);
			utcOffsetTable_.Add("America/Managua", -21600000);
			utcOffsetTable_.Add("America/Matamoros", -21600000);
			utcOffsetTable_.Add("America/Menominee", -21600000);
			utcOffsetTable_.Add("America/Merida", -21600000);
			utcOffsetTable_.Add("America/Mexico_City", -21600000);
			utcOffsetTable_.Add("America/Monterrey", -21600000);
			utcOffsetTable_.Add("America/North_Dakota/Beulah", -21600000);
			utcOffsetTable_.Add("America/North_Dakota/Center", -21600000);
			utcOffsetTable_.Add("America/North_Dakota/New_Salem", -21600000);
			utcOffsetTable_.Add("America/Rainy_River", -21600000);
			utcOffsetTable_.Add("America/Rankin_Inlet", -21600000);
			utcOffsetTable_.Add("America/Regina", -21600000);
			utcOffsetTable_.Add("America/Resolute", -21600000);
			utcOffsetTable_.Add("America/Swift_Current", -21600000);
			utcOffsetTable_.Add("America/Tegucigalpa", -21600000);
			utcOffsetTable_.Add("America/Winnipeg", -21600000);
			utcOffsetTable_.Add("CST", -21600000);
			utcOffsetTable_.Add("CST6CDT", -21600000);
			utcOffsetTable_.Add("Canada/Central", -21600000);
			utcOffsetTable_.Add("Canada/East-Saskatchewan", -21600000);
			utcOffsetTable_.Add("Canada/Saskatchewan", -21600000);
			utcOffsetTable_.Add("Etc/GMT+6", -21600000);
			utcOffsetTable_.Add("Mexico/General", -21600000);
			utcOffsetTable_.Add("Pacific/Galapagos", -21600000);
			utcOffsetTable_.Add("SystemV/CST6", -21600000);
			utcOffsetTable_.Add("SystemV/CST6CDT", -21600000);
			utcOffsetTable_.Add("US/Central", -21600000);
			utcOffsetTable_.Add("US/Indiana-Starke", -21600000);
			utcOffsetTable_.Add("America/Atikokan", -18000000);
			utcOffsetTable_.Add("America/Bogota", -18000000);
			utcOffsetTable_.Add("America/Cancun", -18000000);
			utcOffsetTable_.Add("America/Cayman", -18000000);
			utcOffsetTable_.Add("America/Coral_Harbour", -18000000);
			utcOffsetTable_.Add("America/Detroit", -18000000);
			utcOffsetTable_.Add("America/Eirunepe", -18000000);
			utcOffsetTable_.Add("America/Fort_Wayne", -18000000);
			utcOffsetTable_.Add("America/Guayaquil", -18000000);
			utcOffsetTable_.Add("America/Havana", -18000000);
			utcOffsetTable_.Add("America/Indiana/Indianapolis", -18000000);
			utcOffsetTable_.Add("America/Indiana/Marengo", -18000000);
			utcOffsetTable_.Add("America/Indiana/Petersburg", -18000000);
			utcOffsetTable_.Add("America/Indiana/Vevay", -18000000);
			utcOffsetTable_.Add("America/Indiana/Vincennes", -18000000);
			utcOffsetTable_.Add("America/Indiana/Winamac", -18000000);
			utcOffsetTable_.Add("America/Indianapolis", -18000000);
			utcOffsetTable_.Add("America/Iqaluit", -18000000);
			utcOffsetTable_.Add("America/Jamaica", -18000000);
			utcOffsetTable_.Add("America/Kentucky/Louisville", -18000000);
			utcOffsetTable_.Add("America/Kentucky/Monticello", -18000000);
			utcOffsetTable_.Add("America/Lima", -18000000);
			utcOffsetTable_.Add("America/Louisville", -18000000);
			utcOffsetTable_.Add("America/Montreal", -18000000);
			utcOffsetTable_.Add("America/Nassau", -18000000);
			utcOffsetTable_.Add("America/New_York", -18000000);
			utcOffsetTable_.Add("America/Nipigon", -18000000);
			utcOffsetTable_.Add("America/Panama", -18000000);
			utcOffsetTable_.Add("America/Pangnirtung", -18000000);
			utcOffsetTable_.Add("America/Port-au-Prince", -18000000);
			utcOffsetTable_.Add("America/Porto_Acre", -18000000);
			utcOffsetTable_.Add("America/Rio_Branco", -18000000);
			utcOffsetTable_.Add("America/Thunder_Bay", -18000000);
			utcOffsetTable_.Add("America/Toronto", -18000000);
			utcOffsetTable_.Add("Brazil/Acre", -18000000);
			utcOffsetTable_.Add("Canada/Eastern", -18000000);
			utcOffsetTable_.Add("Chile/EasterIsland", -18000000);
			utcOffsetTable_.Add("Cuba", -18000000);
			utcOffsetTable_.Add("EST", -18000000);
			utcOffsetTable_.Add("EST5EDT", -18000000);
			utcOffsetTable_.Add("Etc/GMT+5", -18000000);
			utcOffsetTable_.Add("IET", -18000000);
			utcOffsetTable_.Add("Jamaica", -18000000);
			utcOffsetTable_.Add("Pacific/Easter", -18000000);
			utcOffsetTable_.Add("SystemV/EST5", -18000000);
			utcOffsetTable_.Add("SystemV/EST5EDT", -18000000);
			utcOffsetTable_.Add("US/East-Indiana", -18000000);
			utcOffsetTable_.Add("US/Eastern", -18000000);
			utcOffsetTable_.Add("US/Michigan", -18000000);
			// -16200000 is -4.5 hours. Offsets that are not whole hours are stored as exact
			// milliseconds, so no rounding is involved.
			utcOffsetTable_.Add("America/Caracas", -16200000);
			utcOffsetTable_.Add("America/Anguilla", -14400000);
			utcOffsetTable_.Add("America/Antigua", -14400000);
			utcOffsetTable_.Add("America/Aruba", -14400000);
			utcOffsetTable_.Add("America/Asuncion", -14400000);
			utcOffsetTable_.Add("America/Barbados", -14400000);
			utcOffsetTable_.Add("America/Blanc-Sablon", -14400000);
			utcOffsetTable_.Add("America/Boa_Vista", -14400000);
			utcOffsetTable_.Add("America/Campo_Grande", -14400000);
			utcOffsetTable_.Add("America/Cuiaba", -14400000);
			utcOffsetTable_.Add("America/Curacao", -14400000);
			utcOffsetTable_.Add("America/Dominica", -14400000);
			utcOffsetTable_.Add("America/Glace_Bay", -14400000);
			utcOffsetTable_.Add("America/Goose_Bay", -14400000);
			utcOffsetTable_.Add("America/Grand_Turk", -14400000);
			utcOffsetTable_.Add("America/Grenada", -14400000);
			utcOffsetTable_.Add("America/Guadeloupe", -14400000);
			utcOffsetTable_.Add("America/Guyana", -14400000);
			utcOffsetTable_.Add("America/Halifax", -14400000);
			utcOffsetTable_.Add("America/Kralendijk", -14400000);
			utcOffsetTable_.Add("America/La_Paz", -14400000);
			utcOffsetTable_.Add("America/Lower_Princes", -14400000);
			utcOffsetTable_.Add("America/Manaus", -14400000);
			utcOffsetTable_.Add("America/Marigot", -14400000);
			utcOffsetTable_.Add("America/Martinique", -14400000);
			utcOffsetTable_.Add("America/Moncton", -14400000);
			utcOffsetTable_.Add("America/Montserrat", -14400000);
			utcOffsetTable_.Add("America/Port_of_Spain", -14400000);
			utcOffsetTable_.Add("America/Porto_Velho", -14400000);
			utcOffsetTable_.Add("America/Puerto_Rico", -14400000);
			utcOffsetTable_.Add("America/Santo_Domingo", -14400000);
			utcOffsetTable_.Add("America/St_Barthelemy", -14400000);
			utcOffsetTable_.Add("America/St_Kitts", -14400000);
			utcOffsetTable_.Add("America/St_Lucia", -14400000);
			utcOffsetTable_.Add("America/St_Thomas", -14400000);
			utcOffsetTable_.Add("America/St_Vincent", -14400000);
			utcOffsetTable_.Add("America/Thule", -14400000);
			utcOffsetTable_.Add("America/Tortola", -14400000);
			utcOffsetTable_.Add("America/Virgin", -14400000);
			utcOffsetTable_.Add("Atlantic/Bermuda", -14400000);
			utcOffsetTable_.Add("Brazil/West", -14400000);
			utcOffsetTable_.Add("Canada/Atlantic", -14400000);
			utcOffsetTable_.Add("Etc/GMT+4", -14400000);
			utcOffsetTable_.Add("PRT", -14400000);
			utcOffsetTable_.Add("SystemV/AST4", -14400000);
			utcOffsetTable_.Add("SystemV/AST4ADT", -14400000);
			// -12600000 is -3.5 hours, shared by three IDs for the same zone.
			utcOffsetTable_.Add("America/St_Johns", -12600000);
			utcOffsetTable_.Add("CNT", -12600000);
			utcOffsetTable_.Add("Canada/Newfoundland", -12600000);
			utcOffsetTable_.Add("AGT", -10800000);
			utcOffsetTable_.Add("America/Araguaina", -10800000);
			utcOffsetTable_.Add("America/Argentina/Buenos_Aires", -10800000);
			utcOffsetTable_.Add("America/Argentina/Catamarca", -10800000);
			utcOffsetTable_.Add("America/Argentina/ComodRivadavia", -10800000);
			utcOffsetTable_.Add("America/Argentina/Cordoba", -10800000);
			utcOffsetTable_.Add("America/Argentina/Jujuy", -10800000);
			utcOffsetTable_.Add("America/Argentina/La_Rioja", -10800000);
			utcOffsetTable_.Add("America/Argentina/Mendoza", -10800000);
			utcOffsetTable_.Add("America/Argentina/Rio_Gallegos", -10800000);
			utcOffsetTable_.Add("America/Argentina/Salta", -10800000);
			utcOffsetTable_.Add("America/Argentina/San_Juan", -10800000);
			utcOffsetTable_.Add("America/Argentina/San_Luis", -10800000);
			utcOffsetTable_.Add("America/Argentina/Tucuman", -10800000);
			utcOffsetTable_.Add("America/Argentina/Ushuaia", -10800000);
			utcOffsetTable_.Add("America/Bahia", -10800000);
			utcOffsetTable_.Add("America/Belem", -10800000);
			utcOffsetTable_.Add("America/Buenos_Aires", -10800000);
			utcOffsetTable_.Add("America/Catamarca", -10800000);
			utcOffsetTable_.Add("America/Cayenne", -10800000);
			utcOffsetTable_.Add("America/Cordoba", -10800000);
			utcOffsetTable_.Add("America/Fortaleza", -10800000);
			utcOffsetTable_.Add("America/Godthab", -10800000);
			utcOffsetTable_.Add("America/Jujuy", -10800000);
			utcOffsetTable_.Add("America/Maceio", -10800000);
			utcOffsetTable_.Add("America/Mendoza", -10800000);
			utcOffsetTable_.Add("America/Miquelon", -10800000);
			utcOffsetTable_.Add("America/Montevideo", -10800000);
			utcOffsetTable_.Add("America/Paramaribo", -10800000);
			utcOffsetTable_.Add("America/Recife", -10800000);
			utcOffsetTable_.Add("America/Rosario", -10800000);
			utcOffsetTable_.Add("America/Santarem", -10800000);
			utcOffsetTable_.Add("America/Santiago", -10800000);
			utcOffsetTable_.Add("America/Sao_Paulo", -10800000);
			utcOffsetTable_.Add("Antarctica/Palmer", -10800000);
			utcOffsetTable_.Add("Antarctica/Rothera", -10800000);
			utcOffsetTable_.Add("Atlantic/Stanley", -10800000);
			utcOffsetTable_.Add("BET", -10800000);
			utcOffsetTable_.Add("Brazil/East", -10800000);
			utcOffsetTable_.Add("Chile/Continental", -10800000);
			utcOffsetTable_.Add("Etc/GMT+3", -10800000);
			utcOffsetTable_.Add("America/Noronha", -7200000);
			utcOffsetTable_.Add("Atlantic/South_Georgia", -7200000);
			utcOffsetTable_.Add("Brazil/DeNoronha", -7200000);
			utcOffsetTable_.Add("Etc/GMT+2", -7200000);
			utcOffsetTable_.Add("America/Scoresbysund", -3600000);
			utcOffsetTable_.Add("Atlantic/Azores", -3600000);
			utcOffsetTable_.Add("Atlantic/Cape_Verde", -3600000);
			utcOffsetTable_.Add("Etc/GMT+1", -3600000);
			// These zones map to 0, the same value a lookup returns for an ID that is not in the
			// table.
			utcOffsetTable_.Add("Africa/Abidjan", 0);
			utcOffsetTable_.Add("Africa/Accra", 0);
			utcOffsetTable_.Add("Africa/Bamako", 0);
			utcOffsetTable_.Add("Africa/Banjul", 0);
			utcOffsetTable_.Add("Africa/Bissau", 0);
			utcOffsetTable_.Add("Africa/Casablanca", 0);
			utcOffsetTable_.Add("Africa/Conakry", 0);
			utcOffsetTable_.Add("Africa/Dakar", 0);
			utcOffsetTable_.Add("Africa/El_Aaiun", 0);
			utcOffsetTable_.Add("Africa/Freetown", 0);
			utcOffsetTable_.Add("Africa/Lome", 0);
			utcOffsetTable_.Add("Africa/Monrovia", 0);
			utcOffsetTable_.Add("Africa/Nouakchott", 0);
			utcOffsetTable_.Add("Africa/Ouagadougou", 0);
			utcOffsetTable_.Add("Africa/Sao_Tome", 0);
			utcOffsetTable_.Add("Africa/Timbuktu", 0);
			utcOffsetTable_.Add("America/Danmarkshavn", 0);
			utcOffsetTable_.Add("Antarctica/Troll", 0);
			utcOffsetTable_.Add("Atlantic/Canary", 0);
			utcOffsetTable_.Add("Atlantic/Faeroe", 0);
			utcOffsetTable_.Add("Atlantic/Faroe", 0);
			utcOffsetTable_.Add("Atlantic/Madeira", 0);
			utcOffsetTable_.Add("Atlantic/Reykjavik", 0);
			utcOffsetTable_.Add("Atlantic/St_Helena", 0);
			utcOffsetTable_.Add("Eire", 0);
			utcOffsetTable_.Add("Etc/GMT", 0);
			utcOffsetTable_.Add("Etc/GMT+0", 0);
			utcOffsetTable_.Add("Etc/GMT-0", 0);
			utcOffsetTable_.Add("Etc/GMT0", 0);
			utcOffsetTable_.Add("Etc/Greenwich", 0);
			utcOffsetTable_.Add("Etc/UCT", 0);
			utcOffsetTable_.Add("Etc/UTC", 0);
			utcOffsetTable_.Add("Etc/Universal", 0);
			utcOffsetTable_.Add("Etc/Zulu", 0);
			utcOffsetTable_.Add("Europe/Belfast", 0);
			utcOffsetTable_.Add("Europe/Dublin", 0);
			utcOffsetTable_.Add("Europe/Guernsey", 0);
			utcOffsetTable_.Add("Europe/Isle_of_Man", 0);
			utcOffsetTable_.Add("Europe/Jersey", 0);
			utcOffsetTable_.Add("Europe/Lisbon", 0);
			utcOffsetTable_.Add("Europe/London", 0);
			utcOffsetTable_.Add("GB", 0);
			utcOffsetTable_.Add("GB-Eire", 0);
			utcOffsetTable_.Add("GMT", 0);
			utcOffsetTable_.Add("GMT0", 0);
			utcOffsetTable_.Add("Greenwich", 0);
			utcOffsetTable_.Add("Iceland", 0);
			utcOffsetTable_.Add("Portugal", 0);
			utcOffsetTable_.Add("UCT", 0);
			utcOffsetTable_.Add("UTC", 0);
			utcOffsetTable_.Add("Universal", 0);
			utcOffsetTable_.Add("WET", 0);
			utcOffsetTable_.Add("Zulu", 0);
			// 3600000 is one hour. Etc/GMT-1 appears in this group because of the tz database's
			// inverted sign.
			utcOffsetTable_.Add("Africa/Algiers", 3600000);
			utcOffsetTable_.Add("Africa/Bangui", 3600000);
			utcOffsetTable_.Add("Africa/Brazzaville", 3600000);
			utcOffsetTable_.Add("Africa/Ceuta", 3600000);
			utcOffsetTable_.Add("Africa/Douala", 3600000);
			utcOffsetTable_.Add("Africa/Kinshasa", 3600000);
			utcOffsetTable_.Add("Africa/Lagos", 3600000);
			utcOffsetTable_.Add("Africa/Libreville", 3600000);
			utcOffsetTable_.Add("Africa/Luanda", 3600000);
			utcOffsetTable_.Add("Africa/Malabo", 3600000);
			utcOffsetTable_.Add("Africa/Ndjamena", 3600000);
			utcOffsetTable_.Add("Africa/Niamey", 3600000);
			utcOffsetTable_.Add("Africa/Porto-Novo", 3600000);
			utcOffsetTable_.Add("Africa/Tunis", 3600000);
			utcOffsetTable_.Add("Africa/Windhoek", 3600000);
			utcOffsetTable_.Add("Arctic/Longyearbyen", 3600000);
			utcOffsetTable_.Add("Atlantic/Jan_Mayen", 3600000);
			utcOffsetTable_.Add("CET", 3600000);
			utcOffsetTable_.Add("ECT", 3600000);
			utcOffsetTable_.Add("Etc/GMT-1", 3600000);
			utcOffsetTable_.Add("Europe/Amsterdam", 3600000);
			utcOffsetTable_.Add("Europe/Andorra", 3600000);
			utcOffsetTable_.Add("Europe/Belgrade", 3600000);
			utcOffsetTable_.Add("Europe/Berlin", 3600000);
			utcOffsetTable_.Add("Europe/Bratislava", 3600000);
			utcOffsetTable_.Add("Europe/Brussels", 3600000);
			utcOffsetTable_.Add("Europe/Budapest", 3600000);
			utcOffsetTable_.Add("Europe/Busingen", 3600000);
			utcOffsetTable_.Add("Europe/Copenhagen", 3600000);
			utcOffsetTable_.Add("Europe/Gibraltar", 3600000);
			utcOffsetTable_.Add("Europe/Ljubljana", 3600000);
			utcOffsetTable_.Add("Europe/Luxembourg", 3600000);
			utcOffsetTable_.Add("Europe/Madrid", 3600000);
			utcOffsetTable_.Add("Europe/Malta", 3600000);
			utcOffsetTable_.Add("Europe/Monaco", 3600000);
			utcOffsetTable_.Add("Europe/Oslo", 3600000);
			utcOffsetTable_.Add("Europe/Paris", 3600000);
			utcOffsetTable_.Add("Europe/Podgorica", 3600000);
			utcOffsetTable_.Add("Europe/Prague", 3600000);
			utcOffsetTable_.Add("Europe/Rome", 3600000);
			utcOffsetTable_.Add("Europe/San_Marino", 3600000);
			utcOffsetTable_.Add("Europe/Sarajevo", 3600000);
			utcOffsetTable_.Add("Europe/Skopje", 3600000);
			utcOffsetTable_.Add("Europe/Stockholm", 3600000);
			utcOffsetTable_.Add("Europe/Tirane", 3600000);
			utcOffsetTable_.Add("Europe/Vaduz", 3600000);
			utcOffsetTable_.Add("Europe/Vatican", 3600000);
			utcOffsetTable_.Add("Europe/Vienna", 3600000);
			utcOffsetTable_.Add("Europe/Warsaw", 3600000);
			utcOffsetTable_.Add("Europe/Zagreb", 3600000);
			utcOffsetTable_.Add("Europe/Zurich", 3600000);
			utcOffsetTable_.Add("MET", 3600000);
			utcOffsetTable_.Add("Poland", 3600000);
			utcOffsetTable_.Add("ART", 7200000);
			utcOffsetTable_.Add("Africa/Blantyre", 7200000);
			utcOffsetTable_.Add("Africa/Bujumbura", 7200000);
			utcOffsetTable_.Add("Africa/Cairo", 7200000);
			utcOffsetTable_.Add("Africa/Gaborone", 7200000);
			utcOffsetTable_.Add("Africa/Harare", 7200000);
			utcOffsetTable_.Add("Africa/Johannesburg", 7200000);
			utcOffsetTable_.Add("Africa/Kigali", 7200000);
			utcOffsetTable_.Add("Africa/Lubumbashi", 7200000);
			utcOffsetTable_.Add("Africa/Lusaka", 7200000);
			utcOffsetTable_.Add("Africa/Maputo", 7200000);
			utcOffsetTable_.Add("Africa/Maseru", 7200000);
			utcOffsetTable_.Add("Africa/Mbabane", 7200000);
			utcOffsetTable_.Add("Africa/Tripoli", 7200000);
			utcOffsetTable_.Add("Asia/Amman", 7200000);
			utcOffsetTable_.Add("Asia/Beirut", 7200000);
			utcOffsetTable_.Add("Asia/Damascus", 7200000);
			utcOffsetTable_.Add("Asia/Gaza", 7200000);
			utcOffsetTable_.Add("Asia/Hebron", 7200000);
			utcOffsetTable_.Add("Asia/Istanbul", 7200000);
			utcOffsetTable_.Add("Asia/Jerusalem", 7200000);
			utcOffsetTable_.Add("Asia/Nicosia", 7200000);
			utcOffsetTable_.Add("Asia/Tel_Aviv", 7200000);
			utcOffsetTable_.Add("CAT", 7200000);
			utcOffsetTable_.Add("EET", 7200000);
			utcOffsetTable_.Add("Egypt", 7200000);
			utcOffsetTable_.Add("Etc/GMT-2", 7200000);
			utcOffsetTable_.Add("Europe/Athens", 7200000);
			utcOffsetTable_.Add("Europe/Bucharest", 7200000);
			utcOffsetTable_.Add("Europe/Chisinau", 7200000);
			utcOffsetTable_.Add("Europe/Helsinki", 7200000);
			utcOffsetTable_.Add("Europe/Istanbul", 7200000);
			utcOffsetTable_.Add("Europe/Kaliningrad", 7200000);
			utcOffsetTable_.Add("Europe/Kiev", 7200000);
			utcOffsetTable_.Add("Europe/Mariehamn", 7200000);
			utcOffsetTable_.Add("Europe/Nicosia", 7200000);
			utcOffsetTable_.Add("Europe/Riga", 7200000);
			utcOffsetTable_.Add("Europe/Sofia", 7200000);
			utcOffsetTable_.Add("Europe/Tallinn", 7200000);
			utcOffsetTable_.Add("Europe/Tiraspol", 7200000);
			utcOffsetTable_.Add("Europe/Uzhgorod", 7200000);
			utcOffsetTable_.Add("Europe/Vilnius", 7200000);
			utcOffsetTable_.Add("Europe/Zaporozhye", 7200000);
			utcOffsetTable_.Add("Israel", 7200000);
			utcOffsetTable_.Add("Libya", 7200000);
			utcOffsetTable_.Add("Turkey", 7200000);
			utcOffsetTable_.Add("Africa/Addis_Ababa", 10800000);
			utcOffsetTable_.Add("Africa/Asmara", 10800000);
			utcOffsetTable_.Add("Africa/Asmera", 10800000);
			utcOffsetTable_.Add("Africa/Dar_es_Salaam", 10800000);
			utcOffsetTable_.Add("Africa/Djibouti", 10800000);
			utcOffsetTable_.Add("Africa/Juba", 10800000);
			utcOffsetTable_.Add("Africa/Kampala", 10800000);
			utcOffsetTable_.Add("Africa/Khartoum", 10800000);
			utcOffsetTable_.Add("Africa/Mogadishu", 10800000);
			utcOffsetTable_.Add("Africa/Nairobi", 10800000);
			utcOffsetTable_.Add("Antarctica/Syowa", 10800000);
			utcOffsetTable_.Add("Asia/Aden", 10800000);
			utcOffsetTable_.Add("Asia/Baghdad", 10800000);
			utcOffsetTable_.Add("Asia/Bahrain", 10800000);
			utcOffsetTable_.Add("Asia/Kuwait", 10800000);
			utcOffsetTable_.Add("Asia/Qatar", 10800000);
			utcOffsetTable_.Add("Asia/Riyadh", 10800000);
			utcOffsetTable_.Add("EAT", 10800000);
			utcOffsetTable_.Add("Etc/GMT-3", 10800000);
			utcOffsetTable_.Add("Europe/Minsk", 10800000);
			utcOffsetTable_.Add("Europe/Moscow", 10800000);
			utcOffsetTable_.Add("Europe/Simferopol", 10800000);
			utcOffsetTable_.Add("Europe/Volgograd", 10800000);
			utcOffsetTable_.Add("Indian/Antananarivo", 10800000);
			utcOffsetTable_.Add("Indian/Comoro", 10800000);
			utcOffsetTable_.Add("Indian/Mayotte", 10800000);
			utcOffsetTable_.Add("W-SU", 10800000);
			utcOffsetTable_.Add("Asia/Riyadh87", 11220000);
			utcOffsetTable_.Add("Asia/Riyadh88", 11220000);
			utcOffsetTable_.Add("Asia/Riyadh89", 11220000);
			utcOffsetTable_.Add("Mideast/Riyadh87", 11220000);
			utcOffsetTable_.Add("Mideast/Riyadh88", 11220000);
			utcOffsetTable_.Add("Mideast/Riyadh89", 11220000);
			utcOffsetTable_.Add("Asia/Tehran", 12600000);
			utcOffsetTable_.Add("Iran", 12600000);
			utcOffsetTable_.Add("Asia/Baku", 14400000);
			utcOffsetTable_.Add("Asia/Dubai", 14400000);
			utcOffsetTable_.Add("Asia/Muscat", 14400000);
			utcOffsetTable_.Add("Asia/Tbilisi", 14400000);
			utcOffsetTable_.Add("Asia/Yerevan", 14400000);
			utcOffsetTable_.Add("Etc/GMT-4", 14400000);
			utcOffsetTable_.Add("Europe/Samara", 14400000);
			utcOffsetTable_.Add("Indian/Mahe", 14400000);
			utcOffsetTable_.Add("Indian/Mauritius", 14400000);
			utcOffsetTable_.Add("Indian/Reunion", 14400000);
			utcOffsetTable_.Add("NET", 14400000);
			utcOffsetTable_.Add("Asia/Kabul", 16200000);
			utcOffsetTable_.Add("Antarctica/Mawson", 18000000);
			utcOffsetTable_.Add("Asia/Aqtau", 18000000);
			utcOffsetTable_.Add("Asia/Aqtobe", 18000000);
			utcOffsetTable_.Add("Asia/Ashgabat", 18000000);
			utcOffsetTable_.Add("Asia/Ashkhabad", 18000000);
			utcOffsetTable_.Add("Asia/Dushanbe", 18000000);
			utcOffsetTable_.Add("Asia/Karachi", 18000000);
			utcOffsetTable_.Add("Asia/Oral", 18000000);
			utcOffsetTable_.Add("Asia/Samarkand", 18000000);
			utcOffsetTable_.Add("Asia/Tashkent", 18000000);
			utcOffsetTable_.Add("Asia/Yekaterinburg", 18000000);
			utcOffsetTable_.Add("Etc/GMT-5", 18000000);
			utcOffsetTable_.Add("Indian/Kerguelen", 18000000);
			utcOffsetTable_.Add("Indian/Maldives", 18000000);
			utcOffsetTable_.Add("PLT", 18000000);
			// 19800000 is 5.5 × 3600000. Both the old Asia/Calcutta ID and Asia/Kolkata are
			// listed, so either spelling resolves.
			utcOffsetTable_.Add("Asia/Calcutta", 19800000);
			utcOffsetTable_.Add("Asia/Colombo", 19800000);
			utcOffsetTable_.Add("Asia/Kolkata", 19800000);
			utcOffsetTable_.Add("IST", 19800000);
			// 20700000 is 5.75 hours, one of the quarter-hour offsets in the table.
			utcOffsetTable_.Add("Asia/Kathmandu", 20700000);
			utcOffsetTable_.Add("Asia/Katmandu", 20700000);
			utcOffsetTable_.Add("Antarctica/Vostok", 21600000);
			utcOffsetTable_.Add("Asia/Almaty", 21600000);
			utcOffsetTable_.Add("Asia/Bishkek", 21600000);
			utcOffsetTable_.Add("Asia/Dacca", 21600000);
			utcOffsetTable_.Add("Asia/Dhaka", 21600000);
			utcOffsetTable_.Add("Asia/Kashgar", 21600000);
			utcOffsetTable_.Add("Asia/Novosibirsk", 21600000);
			utcOffsetTable_.Add("Asia/Omsk", 21600000);
			utcOffsetTable_.Add("Asia/Qyzylorda", 21600000);
			utcOffsetTable_.Add("Asia/Thimbu", 21600000);
			utcOffsetTable_.Add("Asia/Thimphu", 21600000);
			utcOffsetTable_.Add("Asia/Urumqi", 21600000);
			utcOffsetTable_.Add("BST", 21600000);
			utcOffsetTable_.Add("Etc/GMT-6", 21600000);
			utcOffsetTable_.Add("Indian/Chagos", 21600000);
			utcOffsetTable_.Add("Asia/Rangoon", 23400000);
			utcOffsetTable_.Add("Indian/Cocos", 23400000);
			utcOffsetTable_.Add("Antarctica/Davis", 25200000);
			utcOffsetTable_.Add("Asia/Bangkok", 25200000);
			utcOffsetTable_.Add("Asia/Ho_Chi_Minh", 25200000);
			utcOffsetTable_.Add("Asia/Hovd", 25200000);
			utcOffsetTable_.Add("Asia/Jakarta", 25200000);
			utcOffsetTable_.Add("Asia/Krasnoyarsk", 25200000);
			utcOffsetTable_.Add("Asia/Novokuznetsk", 25200000);
			utcOffsetTable_.Add("Asia/Phnom_Penh", 25200000);
			utcOffsetTable_.Add("Asia/Pontianak", 25200000);
			utcOffsetTable_.Add("Asia/Saigon", 25200000);
			utcOffsetTable_.Add("Asia/Vientiane", 25200000);
			utcOffsetTable_.Add("Etc/GMT-7", 25200000);
			utcOffsetTable_.Add("Indian/Christmas", 25200000);
			utcOffsetTable_.Add("VST", 25200000);
			utcOffsetTable_.Add("Antarctica/Casey", 28800000);
			utcOffsetTable_.Add("Asia/Brunei", 28800000);
			utcOffsetTable_.Add("Asia/Chita", 28800000);
			utcOffsetTable_.Add("Asia/Choibalsan", 28800000);
			utcOffsetTable_.Add("Asia/Chongqing", 28800000);
			utcOffsetTable_.Add("Asia/Chungking", 28800000);
			utcOffsetTable_.Add("Asia/Harbin", 28800000);
			utcOffsetTable_.Add("Asia/Hong_Kong", 28800000);
			utcOffsetTable_.Add("Asia/Irkutsk", 28800000);
			utcOffsetTable_.Add("Asia/Kuala_Lumpur", 28800000);
			utcOffsetTable_.Add("Asia/Kuching", 28800000);
			utcOffsetTable_.Add("Asia/Macao", 28800000);
			utcOffsetTable_.Add("Asia/Macau", 28800000);
			utcOffsetTable_.Add("Asia/Makassar", 28800000);
			utcOffsetTable_.Add("Asia/Manila", 28800000);
			utcOffsetTable_.Add("Asia/Shanghai", 28800000);
			utcOffsetTable_.Add("Asia/Singapore", 28800000);
			utcOffsetTable_.Add("Asia/Taipei", 28800000);
			utcOffsetTable_.Add("Asia/Ujung_Pandang", 28800000);
			utcOffsetTable_.Add("Asia/Ulaanbaatar", 28800000);
			utcOffsetTable_.Add("Asia/Ulan_Bator", 28800000);
			utcOffsetTable_.Add("Australia/Perth", 28800000);
			utcOffsetTable_.Add("Australia/West", 28800000);
			utcOffsetTable_.Add("CTT", 28800000);
			utcOffsetTable_.Add("Etc/GMT-8", 28800000);
			utcOffsetTable_.Add("Hongkong", 28800000);
			utcOffsetTable_.Add("PRC", 28800000);
			utcOffsetTable_.Add("Singapore", 28800000);
			utcOffsetTable_.Add("Australia/Eucla", 31500000);
			utcOffsetTable_.Add("Asia/Dili", 32400000);
			utcOffsetTable_.Add("Asia/Jayapura", 32400000);
			utcOffsetTable_.Add("Asia/Khandyga", 32400000);
			utcOffsetTable_.Add("Asia/Pyongyang", 32400000);
			utcOffsetTable_.Add("Asia/Seoul", 32400000);
			// 32400000 is 9 × 3600000. This entry is what GetDefaultTimeZone's fallback ID
			// resolves to off the Java path.
			utcOffsetTable_.Add("Asia/Tokyo", 32400000);
			utcOffsetTable_.Add("Asia/Yakutsk", 32400000);
			utcOffsetTable_.Add("Etc/GMT-9", 32400000);
			utcOffsetTable_.Add("JST", 32400000);
			utcOffsetTable_.Add("Japan", 32400000);
			utcOffsetTable_.Add("Pacific/Palau", 32400000);
			utcOffsetTable_.Add("ROK", 32400000);
			utcOffsetTable_.Add("ACT", 34200000);
			utcOffsetTable_.Add("Australia/Adelaide", 34200000);
			utcOffsetTable_.Add("Australia/Broken_Hill", 34200000);
			utcOffsetTable_.Add("Australia/Darwin", 34200000);
			utcOffsetTable_.Add("Australia/North", 34200000);
			utcOffsetTable_.Add("Australia/South", 34200000);
			utcOffsetTable_.Add("Australia/Yancowinna", 34200000);
			utcOffsetTable_.Add("AET", 36000000);
			utcOffsetTable_.Add("Antarctica/DumontDUrville", 36000000);
			utcOffsetTable_.Add("Asia/Magadan", 36000000);
			utcOffsetTable_.Add("Asia/Sakhalin", 36000000);
			utcOffsetTable_.Add("Asia/Ust-Nera", 36000000);
			utcOffsetTable_.Add("Asia/Vladivostok", 36000000);
			utcOffsetTable_.Add("Australia/ACT", 36000000);
			utcOffsetTable_.Add("Australia/Brisbane", 36000000);
			utcOffsetTable_.Add("Australia/Canberra", 36000000);
			utcOffsetTable_.Add("Australia/Currie", 36000000);
			utcOffsetTable_.Add("Australia/Hobart", 36000000);
			utcOffsetTable_.Add("Australia/Lindeman", 36000000);
			utcOffsetTable_.Add("Australia/Melbourne", 36000000);
			utcOffsetTable_.Add("Australia/NSW", 36000000);
			utcOffsetTable_.Add("Australia/Queensland", 36000000);
			utcOffsetTable_.Add("Australia/Sydney", 36000000);
			utcOffsetTable_.Add("Australia/Tasmania", 36000000);
			utcOffsetTable_.Add("Australia/Victoria", 36000000);
			utcOffsetTable_.Add("Etc/GMT-10", 36000000);
			utcOffsetTable_.Add("Pacific/Chuuk", 36000000);
			utcOffsetTable_.Add("Pacific/Guam", 36000000);
			utcOffsetTable_.Add("Pacific/Port_Moresby", 36000000);
			utcOffsetTable_.Add("Pacific/Saipan", 36000000);
			utcOffsetTable_.Add("Pacific/Truk", 36000000);
			utcOffsetTable_.Add("Pacific/Yap", 36000000);
			// 37800000 is 10.5 hours, listed under both the short and the long ID.
			utcOffsetTable_.Add("Australia/LHI", 37800000);
			utcOffsetTable_.Add("Australia/Lord_Howe", 37800000);
			utcOffsetTable_.Add("Antarctica/Macquarie", 39600000);
			utcOffsetTable_.Add("Asia/Srednekolymsk", 39600000);
			utcOffsetTable_.Add("Etc/GMT-11", 39600000);
			utcOffsetTable_.Add("Pacific/Bougainville", 39600000);
			utcOffsetTable_.Add("Pacific/Efate", 39600000);
			utcOffsetTable_.Add("Pacific/Guadalcanal", 39600000);
			utcOffsetTable_.Add("Pacific/Kosrae", 39600000);
			utcOffsetTable_.Add("Pacific/Noumea", 39600000);
			utcOffsetTable_.Add("Pacific/Pohnpei", 39600000);
			utcOffsetTable_.Add("Pacific/Ponape", 39600000);
			utcOffsetTable_.Add("SST", 39600000);
			utcOffsetTable_.Add("Pacific/Norfolk", 41400000);
			utcOffsetTable_.Add("Antarctica/McMurdo", 43200000);
			utcOffsetTable_.Add("Antarctica/South_Pole", 43200000);
			utcOffsetTable_.Add("Asia/Anadyr", 43200000);
			utcOffsetTable_.Add("Asia/Kamchatka", 43200000);
			utcOffsetTable_.Add("Etc/GMT-12", 43200000);
			utcOffsetTable_.Add("Kwajalein", 43200000);
			utcOffsetTable_.Add("NST", 43200000);
			utcOffsetTable_.Add("NZ", 43200000);
			utcOffsetTable_.Add("Pacific/Auckland", 43200000);
			utcOffsetTable_.Add("Pacific/Fiji", 43200000);
			utcOffsetTable_.Add("Pacific/Funafuti", 43200000);
			utcOffsetTable_.Add("Pacific/Kwajalein", 43200000);
			utcOffsetTable_.Add("Pacific/Majuro", 43200000);
			utcOffsetTable_.Add("Pacific/Nauru", 43200000);
			utcOffsetTable_.Add("Pacific/Tarawa", 43200000);
			utcOffsetTable_.Add("Pacific/Wake", 43200000);
			utcOffsetTable_.Add("Pacific/Wallis", 43200000);
			// 45900000 is 12.75 hours, another quarter-hour offset.
			utcOffsetTable_.Add("NZ-CHAT", 45900000);
			utcOffsetTable_.Add("Pacific/Chatham", 45900000);
			utcOffsetTable_.Add("Etc/GMT-13", 46800000);
			utcOffsetTable_.Add("MIT", 46800000);
			utcOffsetTable_.Add("Pacific/Apia", 46800000);
			utcOffsetTable_.Add("Pacific/Enderbury", 46800000);
			utcOffsetTable_.Add("Pacific/Fakaofo", 46800000);
			utcOffsetTable_.Add("Pacific/Tongatapu", 46800000);
			// 50400000 is 14 × 3600000, the highest offset in the table. The full range of
			// ±50400000 fits easily in Int32.
			utcOffsetTable_.Add("Etc/GMT-14", 50400000);
			utcOffsetTable_.Add("Pacific/Kiritimati", 50400000);
		}
	}
}

/*
 * Writes debug text to the Unity console and counts draw calls by name. Print, Println, Info and
 * Error write only when Config.PRINT is set. Both Error overloads also pass their text to a
 * listener, whichever way Config.PRINT is set. Draw-call counting runs between StartLogDrawCall
 * and EndLogDrawCall, and the AddLogDrawCall overloads turn an image or material into a name key.
 */
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using System;
using System.Collections.Generic;

namespace bririlin.unity.util
{
	public class Log
	{
		/// <summary>
		/// Receives every Error message. It is null until SetListener is called, and Error skips it
		/// while null.
		/// </summary>
		protected static LogListener listener_;

		/// <summary>
		/// Maps each draw-call name to its count. It is shared by all the AddLogDrawCall overloads
		/// and emptied by StartLogDrawCall.
		/// </summary>
		private static Dictionary<string, int> drawCallLog_ = new Dictionary<string, int>();

		internal static bool IsLoggingDrawCall;

		private Log()
		{
		}

		public static void Print(string text)
		{
			if (Config.PRINT)
			{
				Log.DebugLog(text);
			}
		}

		public static void Println(string text)
		{
			if (Config.PRINT)
			{
				Log.DebugLog(text);
			}
		}

		public static string Info(string text, Exception t = null)
		{
			// Puts the short exception name in front of the text, so the console gets the message
			// line first and then the full exception.
			text = Log.GetThrowableLog(text, t);
			if (Config.PRINT)
			{
				if (text != null)
				{
					Log.DebugLog(text);
				}
				if (t != null)
				{
					global::UnityEngine.Debug.Log(t);
				}
			}
			// Returns the prefixed message, or an empty string when both text and exception are
			// null.
			return (text != null) ? text : string.Empty;
		}

		public static string Info(Exception t)
		{
			if (Config.PRINT && t != null)
			{
				global::UnityEngine.Debug.Log(t);
			}
			return string.Empty;
		}

		public static string Error(string text, Exception t = null)
		{
			text = Log.GetThrowableLog(text, t);
			if (Config.PRINT)
			{
				if (text != null)
				{
					Log.DebugLog(text);
				}
				if (t != null)
				{
					global::UnityEngine.Debug.Log(t);
				}
			}
			// The listener is called whether or not Config.PRINT is set, so errors reach it even
			// when console output is off.
			if (Log.listener_ != null)
			{
				Log.listener_.OnRecvLog(text);
			}
			return (text != null) ? text : string.Empty;
		}

		public static string Error(Exception t)
		{
			if (Config.PRINT && t != null)
			{
				global::UnityEngine.Debug.Log(t);
			}
			if (Log.listener_ != null)
			{
				Log.listener_.OnRecvLog(t.ToString());
			}
			return string.Empty;
		}

		private static void DebugLog(string text)
		{
			global::UnityEngine.Debug.Log(text);
		}

		public static void SetListener(LogListener listener)
		{
			Log.listener_ = listener;
		}

		protected static string GetThrowableName(Exception t)
		{
			if (t == null)
			{
				return string.Empty;
			}
			Type type = t.GetType();
			string text = type.Name;
			string result;
			// Removes an "Exception" suffix and then an "Error" suffix. For example,
			// InvalidOperationException gives "InvalidOperation", and FooErrorException gives
			// "FooError" and then "Foo". If any step throws, the plain type name is returned.
			try
			{
				int num = text.LastIndexOf('.');
				if (num != -1)
				{
					text = text.Substring(num + 1);
				}
				if (text.EndsWith("Exception"))
				{
					text = text.Substring(0, StringEx.Length(text) - StringEx.Length("Exception"));
				}
				if (text.EndsWith("Error"))
				{
					text = text.Substring(0, StringEx.Length(text) - StringEx.Length("Error"));
				}
				result = text;
			}
			catch (Exception)
			{
				result = type.Name;
			}
			return result;
		}

		protected static string GetThrowableLog(string text, Exception t)
		{
			if (t != null)
			{
				string throwableName = Log.GetThrowableName(t);
				if (text == null)
				{
					text = throwableName;
				}
				else
				{
					// With text "bad id" and an ArgumentException, this gives "Argument:bad id".
					text = throwableName + ":" + text;
				}
			}
			return text;
		}

		public static void StartLogDrawCall()
		{
			// Clears the counts from the last run, because EndLogDrawCall returns this same
			// dictionary instead of a copy.
			Log.drawCallLog_.Clear();
			Log.IsLoggingDrawCall = true;
		}

		internal static Dictionary<string, int> EndLogDrawCall()
		{
			Log.IsLoggingDrawCall = false;
			// The caller gets the live dictionary, which the next StartLogDrawCall empties.
			return Log.drawCallLog_;
		}

		internal static void AddLogDrawCall(Image image, int count = 1)
		{
			// A null image is counted under "null", and an image with a null or empty name is
			// counted under "unknown".
			string text = "null";
			if (image != null)
			{
				text = image.GetName();
			}
			if (text == null || text.Length <= 0)
			{
				text = "unknown";
			}
			Log.AddLogDrawCall(text, count);
		}

		internal static void AddLogDrawCall(bririlin.unity.graphics.Material material, int count = 1)
		{
			string text = "null";
			if (material != null)
			{
				// The key is the render queue, the shader name and then the image name if there is
				// one, for example "2000 Sprite : icon".
				text = material.RenderQueue + " " + material.GetShader().name;
				if (material.GetImage() != null)
				{
					string name = material.GetImage().GetName();
					text += " : ";
					if (name == null || name.Length <= 0)
					{
						text += "unknown";
					}
					else
					{
						text += name;
					}
				}
			}
			Log.AddLogDrawCall(text, count);
		}

		internal static void AddLogDrawCall(string name, int count = 1)
		{
			if (name == null)
			{
				return;
			}
			// Calls with the same name add up: two calls with count 1 leave the entry at 2.
			if (Log.drawCallLog_.ContainsKey(name))
			{
				Log.drawCallLog_[name] += count;
			}
			else
			{
				Log.drawCallLog_[name] = count;
			}
		}
	}
}

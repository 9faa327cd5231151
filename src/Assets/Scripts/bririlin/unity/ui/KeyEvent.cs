/*
 * Holds one key action, ACTION_DOWN or ACTION_UP, together with a Unity KeyCode. Home, back and
 * focus map to Home, Escape and LeftWindows, and GetRepeatCount always returns 0.
 */
using UnityEngine;

namespace bririlin.unity.ui
{
	public class KeyEvent
	{
		public const KeyCode KEYCODE_HOME = KeyCode.Home;

		public const KeyCode KEYCODE_BACK = KeyCode.Escape;

		public const KeyCode KEYCODE_FOCUS = KeyCode.LeftWindows;


		public const int ACTION_DOWN = 0;

		public const int ACTION_UP = 1;


		private int action_;

		private KeyCode keyCode_;

		public KeyEvent(int action, KeyCode keyCode)
		{
			action_ = action;
			keyCode_ = keyCode;
			return;
		}

		public int GetAction()
		{
			return action_;
		}

		public KeyCode GetKeyCode()
		{
			return keyCode_;
		}

		public int GetRepeatCount()
		{
			return 0;
		}
	}
}

// Stand-in for the Unity engine: input, as the host feeds it each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Only the keys the game reads; values as Unity's.
	public enum KeyCode
	{
		Escape = 27,
		Home = 278,
		LeftShift = 304,
		LeftControl = 306,
		LeftWindows = 311,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Answers what the host fed it: SetKey, SetMouseButton, mousePosition and SetTouches before each PlayerLoop.RunFrame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys_ = new HashSet<KeyCode>();
		static readonly bool[] buttons_ = new bool[3], buttonsDown_ = new bool[3];
		static Touch[] touches_ = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => touches_.Length;

		public static Touch GetTouch(int index) => touches_[index];
		public static bool GetKey(KeyCode key) => keys_.Contains(key);
		public static bool GetMouseButton(int button) => buttons_[button];
		public static bool GetMouseButtonDown(int button) => buttonsDown_[button];

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys_.Add(key);
			else
				keys_.Remove(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			buttonsDown_[button] |= down && !buttons_[button];
			buttons_[button] = down;
		}

		public static void SetTouches(params Touch[] touches)
		{
			touches_ = touches;
		}

		internal static void EndFrame()
		{
			Array.Clear(buttonsDown_);
		}
	}
}

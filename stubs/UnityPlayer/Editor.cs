// Stand-in for the Unity editor's side of the game's dialogs: the editor window types that
// bririlin.unity.native.util.Dialog looks up, and (UnityDialogs.exe beside this file) the editor's dialog program,
// which answers with the replies the player's script queued by `dialog` lines.
using System;
using UnityEngine;

namespace UnityEditor
{
	public class EditorWindow
	{
		public Rect position => new Rect(0, 0, Screen.width, Screen.height);

		public static EditorWindow GetWindow(Type type) => (EditorWindow)Activator.CreateInstance(type);
	}

	public class GameView : EditorWindow
	{
	}

	// The project's settings, read for the package name: the trial's, whose last letter TitleForm and GameForm drop for the full version's.
	public static class PlayerSettings
	{
		public static string bundleIdentifier => "net.welmelia.android.onsenl";
	}
}

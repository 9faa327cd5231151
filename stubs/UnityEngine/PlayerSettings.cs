// Stand-in for the Unity editor's PlayerSettings (UnityEditor.dll): the game reads its package name from it when run in the editor.
namespace UnityEditor
{
	public static class PlayerSettings
	{
		// The trial's package: the full version's name is this without its last letter (TitleForm, GameForm).
		public static string bundleIdentifier { get; } = "net.welmelia.android.onsenl";
	}
}

// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout): nothing is drawn and no input reaches it,
// so scroll views keep their position and buttons report no click.
namespace UnityEngine
{
	/// A layout size hint; with nothing laid out it is not read.
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}

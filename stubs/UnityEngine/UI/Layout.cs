// Stand-in for the engine's LayoutElement (the sizes a layout group reads, kept as values; -1 = not set) and LayoutUtility.
namespace UnityEngine.UI
{
	public class LayoutElement : EventSystems.UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	public static class LayoutUtility
	{
		/// A LayoutElement's set preferred width wins over the text's own.
		public static float GetPreferredWidth(RectTransform rect)
		{
			foreach (LayoutElement e in rect.GetComponents<LayoutElement>()) if (e.enabled && e.preferredWidth >= 0f) return e.preferredWidth;
			float w = 0f;
			foreach (Text t in rect.GetComponents<Text>()) if (t.enabled) w = Mathf.Max(w, t.preferredWidth);
			return w;
		}
	}
}

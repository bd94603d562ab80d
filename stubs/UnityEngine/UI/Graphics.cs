// Stand-in for the engine's UI graphics (Graphic, Text, Image) and its text measuring: values are kept, nothing is drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public int fontSize;
		public bool richText;
		public Vector2 generationExtents;
	}

	/// Measures text with fixed glyph advances: a wide (CJK) character takes the font size,
	/// a space 0.3 of it, any other character 0.55; rich-text tags take no room.
	public class TextGenerator
	{
		static float Advance(char c, int size) { return c >= 0x1100 ? size : c == ' ' ? size * 0.3f : size * 0.55f; }
		static string[] Lines(string text, TextGenerationSettings s)
		{
			if (s.richText) text = Regex.Replace(text ?? "", "</?(b|i|size|color)(=[^>]*)?>", "");
			return (text ?? "").Split('\n');
		}
		public float GetPreferredWidth(string text, TextGenerationSettings settings)
		{
			float max = 0f;
			foreach (string line in Lines(text, settings))
			{
				float w = 0f;
				foreach (char c in line) w += Advance(c, settings.fontSize);
				max = Math.Max(max, w);
			}
			return max;
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public bool supportRichText { get; set; } = true;

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = fontSize, richText = supportRichText, generationExtents = extents };
		}
		/// The width of the longest line, unwrapped.
		public float preferredWidth { get { return new TextGenerator().GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)); } }
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite, m_OverrideSprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		/// Shown in place of sprite while set.
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
	}
}

/*
 * BBCode parser for forum posts and diary entries. A document is a flat list of nodes: plain text
 * between tags becomes a node with an empty tag, and each tag pair becomes a node whose content is
 * its inner text with every nested tag pair replaced by the literal "[bbcodechild]"; the nested
 * nodes are kept in innerObject in that order. A tag without its closing tag stays literal text.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class BBCodeDocument
{
	public const string ChildMarker = "[bbcodechild]";

	/// <summary>
	/// The top-level nodes in document order.
	/// </summary>
	public List<BBCodeObject> childNodes = new List<BBCodeObject>();

	public BBCodeDocument(string bbcode)
	{
		string s = bbcode ?? string.Empty;
		StringBuilder text = new StringBuilder();
		int i = 0;
		while (i < s.Length)
		{
			BBCodeObject node = BBCodeObject.Parse(s, ref i);
			if (node == null)
			{
				text.Append(s[i++]);
				continue;
			}
			AddText(text);
			childNodes.Add(node);
		}
		AddText(text);
	}

	void AddText(StringBuilder text)
	{
		if (text.Length > 0)
		{
			childNodes.Add(new BBCodeObject(string.Empty, text.ToString(), new List<BBCodeObject>()));
			text.Length = 0;
		}
	}
}

public class BBCodeObject
{
	/// <summary>
	/// Lower-case tag name ("b", "img", "attach", "p"...); empty for plain text.
	/// </summary>
	public string tag;
	/// <summary>
	/// Inner text; each nested tag pair stands as "[bbcodechild]".
	/// </summary>
	public string content;
	/// <summary>
	/// The nested nodes, in the order of their markers in content.
	/// </summary>
	public List<BBCodeObject> innerObject;

	public BBCodeObject(string tag, string content, List<BBCodeObject> innerObject)
	{
		this.tag = tag;
		this.content = content;
		this.innerObject = innerObject;
	}

	/// <summary>
	/// Reads the tag pair that opens at s[pos] and moves pos past its closing tag. Returns null and
	/// leaves pos as it was when no tag pair starts there. "[url=...]" names the tag "url".
	/// </summary>
	public static BBCodeObject Parse(string s, ref int pos)
	{
		if (s[pos] != '[')
			return null;
		int close = s.IndexOf(']', pos + 1);
		if (close < 0)
			return null;
		string head = s.Substring(pos + 1, close - pos - 1);
		int nameEnd = head.IndexOfAny(new char[] { '=', ' ' });
		string name = (nameEnd < 0 ? head : head.Substring(0, nameEnd)).ToLowerInvariant();
		if (name.Length == 0 || name.IndexOfAny(new char[] { '/', '[' }) >= 0)
			return null;

		string closing = "[/" + name + "]";
		if (s.IndexOf(closing, close + 1, StringComparison.OrdinalIgnoreCase) < 0)
			return null;

		StringBuilder content = new StringBuilder();
		List<BBCodeObject> inner = new List<BBCodeObject>();
		int i = close + 1;
		while (i < s.Length)
		{
			if (string.Compare(s, i, closing, 0, closing.Length, StringComparison.OrdinalIgnoreCase) == 0)
			{
				pos = i + closing.Length;
				return new BBCodeObject(name, content.ToString(), inner);
			}
			BBCodeObject child = Parse(s, ref i);
			if (child == null)
			{
				content.Append(s[i++]);
			}
			else
			{
				content.Append(BBCodeDocument.ChildMarker);
				inner.Add(child);
			}
		}
		// A nested tag used up the closing tag this one would have had.
		return null;
	}
}

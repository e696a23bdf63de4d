// Stand-in for NGUI's UIAtlas and UIFont: an atlas's sprite list and a font's text measure, each with its replacement; written for this project's build.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		// The size of the stand-in sprite that UISprite.GetAtlasSprite gives for a name the atlas lacks.
		internal const float DefaultSize = 32f;

		internal string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);

		internal Sprite() { }
		internal Sprite(string name, Rect outer) { this.name = name ?? ""; this.outer = outer; }

		internal static Sprite Placeholder(string name) { return new Sprite(name, new Rect(0f, 0f, DefaultSize, DefaultSize)); }
	}

	// The atlas's sprites (empty unless filled in code: the stand-in has no atlas data).
	internal List<Sprite> spriteList = new List<Sprite>();
	float mPixelSize = 1f;
	UIAtlas mReplacement;

	public float pixelSize
	{
		get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; }
		set { if (mReplacement != null) mReplacement.pixelSize = value; else mPixelSize = value; }
	}

	// Another atlas that stands in for this one; a link back to this one is broken, so there is no loop.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			UIAtlas rep = value == this ? null : value;
			for (UIAtlas a = rep; a != null; a = a.mReplacement)
				if (a.mReplacement == this) { a.mReplacement = null; break; }
			mReplacement = rep;
		}
	}

	internal Sprite GetSprite(string spriteName)
	{
		if (mReplacement != null) return mReplacement.GetSprite(spriteName);
		if (string.IsNullOrEmpty(spriteName)) return null;
		foreach (Sprite sp in spriteList) if (sp != null && sp.name == spriteName) return sp;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// Every character advances half the font size; each line is one font size high.
	internal const float Advance = 0.5f;

	UIFont mReplacement;

	// Another font that stands in for this one; a link back to this one is broken, so there is no loop.
	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			UIFont rep = value == this ? null : value;
			for (UIFont f = rep; f != null; f = f.mReplacement)
				if (f.mReplacement == this) { f.mReplacement = null; break; }
			mReplacement = rep;
		}
	}

	// The printed size in units of the font size (multiply by the label's scale for pixels):
	// x = Advance * characters of the longest line, y = lines. Colour codes don't print when encoding is on.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (mReplacement != null) return mReplacement.CalculatePrintedSize(text, encoding, symbolStyle);
		return Measure(text, encoding);
	}

	internal static Vector2 Measure(string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = StripColors(text);
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.TrimEnd('\r').Length);
		return new Vector2(longest * Advance, lines.Length);
	}

	// Removes NGUI's colour codes: [RRGGBB] and [-].
	internal static string StripColors(string text)
	{
		var sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; i++)
			if (!System.Uri.IsHexDigit(s[i])) return false;
		return true;
	}
}

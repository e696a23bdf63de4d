/*
 * Types out a label's text. Added to a UILabel whose text is already set, it takes that text,
 * empties the label and shows the text again a few characters at a time; when all of it shows,
 * the effect removes itself. NGUI colour codes ([rrggbb], [-]) appear whole, never half typed.
 * With maxHeight above zero (in the label's pixels, like lineWidth), only the last lines that fit
 * that height are shown, so a long text scrolls up as it is typed. A new effect added to the same
 * label stops the one before, and the effect gives up, leaving the label alone, as soon as
 * something else writes the label.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class LabelTypewriterEffect : MonoBehaviour
{
	public float maxHeight = 0.0f;
	
	private const float CHARS_PER_SECOND = 30.0f;
	
	private UILabel mLabel;
	private string mFullText = string.Empty;
	private string mShownText = string.Empty;
	private int mOffset = 0;				// characters of mFullText shown
	private float mCharsToShow = 0.0f;
	private int mCharsShown = 0;			// visible characters shown (colour codes not counted)
	
	void Awake()
	{
		mLabel = GetComponent<UILabel>();
		if (mLabel == null)
		{
			enabled = false;
			Destroy(this);
			return;
		}
		
		string text = mLabel.text;
		
		// The last effect added wins: the ones before stop at once. When the label still shows what
		// one of them typed so far, its whole text is typed anew.
		foreach (LabelTypewriterEffect other in GetComponents<LabelTypewriterEffect>())
		{
			if (other != this)
			{
				if (other.enabled && other.mLabel != null && text == other.mShownText)
				{
					text = other.mFullText;
				}
				other.enabled = false;
				Destroy(other);
			}
		}
		
		mFullText = (text != null) ? text : string.Empty;
		SkipCodes();
		ShowText(mFullText.Substring(0, mOffset));
	}
	
	void Update()
	{
		if (mLabel == null)
		{
			return;
		}
		
		// Someone else wrote the label: that text stays.
		if (mLabel.text != mShownText)
		{
			enabled = false;
			Destroy(this);
			return;
		}
		
		mCharsToShow += CHARS_PER_SECOND * Time.deltaTime;
		
		while (mOffset < mFullText.Length && mCharsShown < (int)mCharsToShow)
		{
			++mOffset;
			++mCharsShown;
			SkipCodes();
		}
		
		ShowText(mFullText.Substring(0, mOffset));
		
		if (mOffset >= mFullText.Length)
		{
			enabled = false;
			Destroy(this);
		}
	}
	
	// Moves mOffset past the colour codes that start at it.
	private void SkipCodes()
	{
		int length = CodeLength(mOffset);
		while (length > 0)
		{
			mOffset += length;
			length = CodeLength(mOffset);
		}
	}
	
	// Length of the colour code at index ([rrggbb] or [-]), 0 if there is none.
	private int CodeLength(int index)
	{
		if (index >= mFullText.Length || mFullText[index] != '[')
		{
			return 0;
		}
		
		if (index + 2 < mFullText.Length && mFullText[index + 1] == '-' && mFullText[index + 2] == ']')
		{
			return 3;
		}
		
		if (index + 7 < mFullText.Length && mFullText[index + 7] == ']')
		{
			for (int i = index + 1; i < index + 7; i++)
			{
				if (!System.Uri.IsHexDigit(mFullText[i]))
				{
					return 0;
				}
			}
			return 8;
		}
		
		return 0;
	}
	
	private void ShowText(string text)
	{
		if (maxHeight > 0.0f)
		{
			text = FitHeight(text);
		}
		
		mShownText = text;
		mLabel.text = text;
	}
	
	// The last lines of text (wrapped at the label's lineWidth) that fit maxHeight; at least one.
	private string FitHeight(string text)
	{
		UIFont font = mLabel.font;
		if (font == null || text.Length == 0)
		{
			return text;
		}
		
		if (Measure(font, text).y * transform.localScale.y <= maxHeight)
		{
			return text;
		}
		
		List<string> lines = WrapLines(font, text);
		string fitted = string.Join("\n", lines.ToArray());
		
		while (lines.Count > 1 && Measure(font, fitted).y * transform.localScale.y > maxHeight)
		{
			lines.RemoveAt(0);
			fitted = string.Join("\n", lines.ToArray());
		}
		
		return fitted;
	}
	
	private List<string> WrapLines(UIFont font, string text)
	{
		List<string> lines = new List<string>();
		float scaleX = transform.localScale.x;
		
		foreach (string paragraph in text.Split('\n'))
		{
			if (mLabel.lineWidth <= 0)
			{
				lines.Add(paragraph);
				continue;
			}
			
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = (line.Length == 0) ? word : line + " " + word;
				
				if (line.Length > 0 && Measure(font, candidate).x * scaleX > mLabel.lineWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = candidate;
				}
			}
			lines.Add(line);
		}
		
		return lines;
	}
	
	private Vector2 Measure(UIFont font, string text)
	{
		return font.CalculatePrintedSize(text, mLabel.supportEncoding, mLabel.symbolStyle);
	}
}

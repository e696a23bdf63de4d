/*
 * Shows a modal text box. Setting Text splits it into lines, and Show builds one UILabel per line
 * under the prefab's TextRoot, scaling and stacking them before opening the box with scale and
 * alpha tweens and turning on a dimmer. Awake instantiates the prefab and hooks the Frame child's
 * click to close the box. A "[size:N]" tag in a line sets the scale for that line and every
 * following line until another tag appears.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Text Box")]
public class UITextBox : MonoBehaviour
{
	public GameObject prefabTextBox;
	public UIFont prefabFont;

	private static UITextBox instance = null;
	
	/// <summary>
	/// Finds the first UITextBox in the scene and caches it, but logs and returns null when there
	/// is none.
	/// </summary>
	public static UITextBox Instance
	{
		get
		{
			if (null == instance)
			{
				instance = FindObjectOfType(typeof(UITextBox)) as UITextBox;
				if (null == instance)
				{
					Debug.Log("Failed to get UITextBox.Instance");
				}
			}
			return instance;
		}
	}
	
	GameObject mGOSceneScript;
	GameObject mTextBoxRoot;
	GameObject mTextRoot;
	/// <summary>
	/// Set to one above the first widget under Frame so the labels draw over it.
	/// </summary>
	int mTextDepth;

    UIDimmer mUIDimmer = new UIDimmer();

	List<string> mListLines = new List<string>();
	string mOriginalText = string.Empty;

	/// <summary>
	/// Splits only on '\n', so "a\n\nb" gives three lines with an empty middle one.
	/// </summary>
	public string Text
	{
		set 
		{
			mOriginalText = value;
			string[] lines = mOriginalText.Split('\n');
            mListLines.Clear();
			foreach (string line in lines)
            {
				mListLines.Add(line);
            }
		}
		get
		{
			return mOriginalText;
		}
	}

	void Awake()
	{
		if(mTextBoxRoot == null && prefabTextBox != null)
		{
			mTextBoxRoot = NGUITools.AddChild(gameObject, prefabTextBox);
			mTextBoxRoot.transform.localPosition = new Vector3(0, 0, -50);
			
			Transform trTextRoot = MwUtil.FindChildRecursive(mTextBoxRoot.transform, "TextRoot");
			if (trTextRoot != null)
			{
				mTextRoot = trTextRoot.gameObject;
			}
			
			Transform trClose = MwUtil.FindChildRecursive(mTextBoxRoot.transform, "Frame");
			if (trClose != null)
			{
				UIEventListener.Get(trClose.gameObject).onClick += OnButtonClose;
				UIWidget[] widgets = trClose.GetComponentsInChildren<UIWidget>(true);
				if (widgets.Length > 0)
				{
					mTextDepth = widgets[0].depth + 1;
				}
			}
		}
	}

    void Start()
    {
        mUIDimmer.Init(-25.0f);
        mUIDimmer.SetActive(false);
    }
	
	void OnButtonClose(GameObject go)
	{
		NGUITools.SetActive(mTextBoxRoot, false);
        mUIDimmer.SetActive(false);
    }
	
	/// <summary>
	/// Destroys the previous labels first, so each call rebuilds the text from mListLines.
	/// </summary>
	public void Show()
	{
		MwUtil.DestroyAllChildren(mTextRoot.transform, false);
		
		float posY = 0;
		int oldSize = 0;
		int size = 1;
		foreach (var line in mListLines)
		{
			UILabel label = NGUITools.AddWidget<UILabel>(mTextRoot);
			label.font = prefabFont;
			
			string concatString = string.Empty;

            string patternToFindSize = @"\[size:[0-9]+\]";
            Match m = Regex.Match(line, patternToFindSize, RegexOptions.IgnoreCase);
			if (m.Success)
            {
                string win = m.Value;
                // Splitting "[size:24]" on '[', ']' and ':' gives "", "size", "24" and "", so
                // index 2 holds the number.
                string[] split = win.Split(new Char[] {'[', ']', ':'});
				
				int parseSize;
				if(int.TryParse(split[2], out parseSize))
				{
					// If parsing fails, for example on a number too large for int, the previous
					// size stays.
					size = parseSize;
				}
				
                // Removes every tag in the line, though only the first tag sets the size.
                concatString = Regex.Replace(line, patternToFindSize, string.Empty, RegexOptions.IgnoreCase);
            }
			else
			{
				concatString = line;
			}
			
			label.text = concatString;
			Vector3 v1 = Vector3.one;
			v1.x = v1.y = size;
			label.transform.localScale = v1;
			
			Vector3 v4 = label.transform.localPosition;
			// Each label sits one previous-line size below the last. With sizes 20, 30 and 30, the
			// labels land at y = 0, -20 and -50.
			v4.y = posY - oldSize;
			label.transform.localPosition = v4;
			label.depth = mTextDepth;
			
			oldSize = size;
			posY = v4.y;
		}
		
		if (mTextBoxRoot != null)
		{
			NGUITools.SetActive(mTextBoxRoot, true);
			
			float duration = 0.3f;
			
			
			// Over 0.3 s, this tween grows the height from 0.1 to 1 while the next one raises
			// alpha from 0 to 1.
			iTween.ValueTo(mTextBoxRoot, iTween.Hash("from", 0.1f, "to", 1.0f, "time", duration, "onupdate", (Action<float>)((y) =>
			{
				mTextBoxRoot.transform.localScale = new Vector3(mTextBoxRoot.transform.localScale.x, y, mTextBoxRoot.transform.localScale.z);
			}),
            "easetype", iTween.EaseType.easeOutQuint
			));
			
			iTween.ValueTo(mTextBoxRoot, iTween.Hash("from", 0.0f, "to", 1.0f, "time", duration, "onupdate", (Action<float>)((x) =>
			{
				mTextBoxRoot.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
            "easetype", iTween.EaseType.easeOutQuint
			));
            mUIDimmer.SetActive(true);
		}
	}
}

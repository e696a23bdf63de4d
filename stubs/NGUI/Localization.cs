// Stand-in for NGUI's Localization: one per game, giving the current language's text for a key; written for this project's build.
using System.Collections.Generic;
using UnityEngine;

// A language is the text resource of its name (Resources.Load(language)), in NGUI's "key = value" lines
// ("//" starts a comment line; "\n" in a value is a line break). With no such resource there are no texts
// and Get gives the key back.
public class Localization : MonoBehaviour
{
	static Localization sInstance;

	[System.NonSerialized] Dictionary<string, string> mTexts = new Dictionary<string, string>();
	string mLanguage;

	// The one in the scene, else one made on a new object kept across scene loads.
	public static Localization instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (sInstance == null)
				{
					var go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					sInstance = go.AddComponent<Localization>();
				}
			}
			return sInstance;
		}
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			mTexts.Clear();
			if (!string.IsNullOrEmpty(value) && Resources.Load(value) is TextAsset asset) Read(asset.text);
			Broadcast("OnLocalize");
		}
	}

	public string Get(string key)
	{
		if (key == null) return null;
		return mTexts.TryGetValue(key, out string text) ? text : key;
	}

	// A second one in a scene removes itself (only the component: its object may hold other parts).
	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (sInstance != this) Destroy(this);
	}

	void OnDestroy() { if (sInstance == this) sInstance = null; }

	void Read(string text)
	{
		if (text == null) return;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.TrimStart().StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			mTexts[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	// Tells the active objects below every UI root that the language changed.
	void Broadcast(string message)
	{
		foreach (UIRoot root in UIRoot.list.ToArray())
			if (root != null) Send(root.transform, message);
	}

	void Send(Transform t, string message)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Messages.Send(t.gameObject, message, this, SendMessageOptions.DontRequireReceiver);
		foreach (Transform child in t.children.ToArray()) Send(child, message);
	}
}

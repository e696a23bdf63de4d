using System;
using UnityEngine;

// Builds what a scene or prefab would hold, by path of names, and drives frames and clicks.
public static class SceneKit
{
	// The object at "Root/Child/Leaf", made where missing; components of the given types are added to the leaf.
	public static GameObject Make(string path, params Type[] components)
	{
		GameObject current = null;
		foreach (string part in path.Split('/'))
		{
			Transform found = current == null ? GameObject.Find("/" + part)?.transform : current.transform.Find(part);
			GameObject next = found != null ? found.gameObject : new GameObject(part);
			if (found == null && current != null) next.transform.parent = current.transform;
			current = next;
		}
		foreach (Type t in components) if (current.GetComponent(t) == null) current.AddComponent(t);
		return current;
	}

	public static T Add<T>(string path) where T : Component
	{
		GameObject go = Make(path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A prefab registered with Resources under resourcePath, its children given by relative paths.
	public static GameObject Prefab(string resourcePath, params string[] children)
	{
		GameObject root = EngineHost.NewPrefab(resourcePath.Substring(resourcePath.LastIndexOf('/') + 1));
		foreach (string child in children)
		{
			Transform t = root.transform;
			foreach (string part in child.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
				{
					next = EngineHost.NewPrefab(part).transform;
					next.parent = t;
				}
				t = next;
			}
		}
		EngineHost.RegisterResource(resourcePath, root);
		return root;
	}

	public static void Click(GameObject button) { button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
	public static void Click(string path) { Click(Find(path)); }

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) throw new InvalidOperationException("No active object " + path);
		return go;
	}

	public static void Frames(int count) { for (int i = 0; i < count; i++) EngineHost.Step(); }
	public static void Seconds(float seconds) { EngineHost.Run(seconds); }

	// Answers the message box on screen: OK (true) or Cancel (false).
	public static void Answer(bool ok)
	{
		Click(Find("UIMessageBoxContainer/MessageBox/" + (ok ? "ButtonOK" : "ButtonCancel")));
		Frames(1);
	}
}

// Stand-in for NGUI's NGUITools, NGUIDebug and NGUIMath: the helper calls the game makes (children, widgets, colliders, sounds, colours); written for this project's build.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static GameObject sSoundObject;

	// As NGUI 2 on nested active states: activating sets the object active, and its children too (by the same
	// rule) only when none of them is active; deactivating sets the object alone inactive.
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) SetActive(t.GetChild(i).gameObject, true);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParentKeepLocal(parent.transform);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// An instance of the prefab under parent, placed as the prefab is, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform, p = prefab.transform;
			t.SetParentKeepLocal(parent.transform);
			t.localPosition = p.localPosition;
			t.localRotation = p.localRotation;
			t.localScale = p.localScale;
			go.layer = parent.layer;
		}
		return go;
	}

	// A new child object with a T widget drawn above the widgets already under go.
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go);
		string name = typeof(T).Name;
		child.name = name.StartsWith("UI") ? name.Substring(2) : name;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		Transform t = child.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(100f, 100f, 1f);
		return widget;
	}

	internal static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	// A box collider (added, or the one there) fitting the widgets of go's tree, flat in z.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		Collider col = go.GetComponent<Collider>();
		BoxCollider box = col as BoxCollider;
		if (box == null)
		{
			if (col != null) Object.Destroy(col);
			box = go.AddComponent<BoxCollider>();
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Plays the clip once on the shared source: the audio listener's object, else one object kept for NGUI's sounds.
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		GameObject host = null;
		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		if (listener != null && listener.enabled) host = listener.gameObject;
		else
		{
			if (sSoundObject == null)
			{
				sSoundObject = new GameObject("NGUI Sound");
				Object.DontDestroyOnLoad(sSoundObject);
			}
			host = sSoundObject;
		}
		AudioSource source = host.GetComponent<AudioSource>();
		if (source == null) source = host.AddComponent<AudioSource>();
		source.PlayOneShot(clip);
		return source;
	}

	// "RRGGBB" in hex, as NGUI's colour codes take it.
	public static string EncodeColor(Color c)
	{
		return Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2");
	}

	static int Byte(float v) { return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255); }
}

public class NGUIDebug : MonoBehaviour
{
	public static void Log(string text) { Debug.Log(text); }
}

// Widget geometry shared by the stand-ins (NGUI 2 sizes a widget by its transform's scale).
internal static class NGUIMath
{
	// The widget's rectangle in its own space: relativeSize placed by the pivot.
	internal static void WidgetRect(UIWidget w, out Vector2 min, out Vector2 max)
	{
		Vector2 size = w.relativeSize;
		int p = (int)w.pivot, col = p % 3, row = p / 3;
		float x0 = col == 0 ? 0f : col == 1 ? -0.5f * size.x : -size.x;
		float y1 = row == 0 ? 0f : row == 1 ? 0.5f * size.y : size.y;
		min = new Vector2(x0, y1 - size.y);
		max = new Vector2(x0 + size.x, y1);
	}

	// The bounds of the active widgets of content's tree, in relativeTo's space; empty at its origin when there are none.
	internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		TryWidgetBounds(relativeTo, content, out Bounds b);
		return b;
	}

	internal static bool TryWidgetBounds(Transform relativeTo, Transform content, out Bounds bounds)
	{
		bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			WidgetRect(w, out Vector2 min, out Vector2 max);
			Transform wt = w.transform;
			foreach (Vector3 corner in new[] { new Vector3(min.x, min.y, 0f), new Vector3(min.x, max.y, 0f), new Vector3(max.x, max.y, 0f), new Vector3(max.x, min.y, 0f) })
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(corner));
				if (!any) { bounds = new Bounds(p, Vector3.zero); any = true; }
				else bounds.Encapsulate(p);
			}
		}
		return any;
	}

	internal static UIRoot FindRoot(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null) return root;
		}
		return null;
	}

	// UI units per screen pixel under t's root (1 without a root).
	internal static float PixelAdjustment(Transform t)
	{
		UIRoot root = FindRoot(t);
		return root != null ? root.activeHeight / (float)Mathf.Max(1, Screen.height) : 1f;
	}

	// How far to move a rectangle so it sits inside an area, or, when it is the larger, so it covers the area.
	internal static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x), ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
	{
		bool fits = max - min <= areaMax - areaMin;
		if (fits ? min < areaMin : min > areaMin) return areaMin - min;
		if (fits ? max > areaMax : max < areaMax) return areaMax - max;
		return 0f;
	}
}

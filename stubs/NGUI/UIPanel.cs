// Stand-in for NGUI's UIPanel and UIPanelAlpha: a panel's clip region, and one alpha passed to the widgets below; written for this project's build.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Centre x, y and size z, w in the panel's space (nothing is clipped: no drawing happens).
	Vector4 mClipRange;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// Each widget below (its own object's too) shows its own alpha times this alpha. A widget's own alpha is
// what it had when first seen, or what it was given since (by anything but this component).
public class UIPanelAlpha : MonoBehaviour
{
	float mAlpha = 1f;
	[System.NonSerialized] Dictionary<UIWidget, (float own, float shown)> mWidgets = new Dictionary<UIWidget, (float, float)>();

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = Mathf.Clamp01(value);
			if (gameObject != null) Apply();
		}
	}

	void LateUpdate() { Apply(); }

	void Apply()
	{
		var now = new Dictionary<UIWidget, (float own, float shown)>();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			float current = w.alpha;
			float own = mWidgets != null && mWidgets.TryGetValue(w, out var seen) && seen.shown == current ? seen.own : current;
			w.alpha = own * mAlpha;
			now[w] = (own, w.alpha);
		}
		mWidgets = now;
	}
}

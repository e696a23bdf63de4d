// Stand-in for NGUI's IgnoreTimeScale, UIDraggablePanel, UIDragPanelContents, SpringPanel, UITweener and TweenColor: real-time steps, a scrolled list kept within its clip region, and the spring that moves it; written for this project's build.
using UnityEngine;

// Steps by the real clock, so paused time (timeScale 0) doesn't stop the UI.
public class IgnoreTimeScale : MonoBehaviour
{
	[System.NonSerialized] float mLastRealTime = -1f;

	void OnEnable() { mLastRealTime = Time.realtimeSinceStartup; }

	// Real seconds since the last call (0 on the first), at most one.
	internal float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastRealTime < 0f ? 0f : Mathf.Clamp(now - mLastRealTime, 0f, 1f);
		mLastRealTime = now;
		return delta;
	}
}

// Holds a tween's timing; the stand-in does not animate.
public class UITweener : IgnoreTimeScale
{
	internal float duration = 1f;
}

// Holds the colours of a colour tween; the stand-in does not animate.
public class TweenColor : UITweener
{
	internal Color from = Color.white;
	internal Color to = Color.white;
}

// The contents are the widgets below the panel, measured in the panel's space; the visible area is the
// panel's clip range (the screen, in UI units, where the range has no size). Moving the contents moves the
// panel's transform and shifts the clip range back, so the visible area stays where it is.
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : IgnoreTimeScale
{
	internal Vector3 scale = Vector3.one;
	internal bool restrictWithinPanel = true;
	internal bool springBack = true;
	internal Vector2 relativePositionOnReset = Vector2.zero;

	void Awake() { Panel(); }

	UIPanel Panel()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) panel = gameObject.AddComponent<UIPanel>();
		return panel;
	}

	Vector4 VisibleArea()
	{
		Vector4 cr = Panel().clipRange;
		float adj = NGUIMath.PixelAdjustment(transform);
		if (cr.z <= 0f) cr.z = Screen.width * adj;
		if (cr.w <= 0f) cr.w = Screen.height * adj;
		return cr;
	}

	// Brings the contents' top left (relativePositionOnReset 0, 0) into the visible area's top left.
	public void ResetPosition()
	{
		StopSpring();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		if (b.size.x <= 0f || b.size.y <= 0f) return;
		Vector4 area = VisibleArea();
		float hx = area.z * 0.5f, hy = area.w * 0.5f;
		float cx = Mathf.Lerp(b.min.x + hx, b.max.x - hx, relativePositionOnReset.x);
		float cy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, relativePositionOnReset.y);
		MoveRelative(new Vector3(scale.x != 0f ? area.x - cx : 0f, scale.y != 0f ? area.y - cy : 0f, 0f));
	}

	// Moves the contents back within the visible area (by spring unless instant); true when they were out.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		Vector4 area = VisibleArea();
		Vector2 offset = NGUIMath.ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y),
			new Vector2(area.x - area.z * 0.5f, area.y - area.w * 0.5f), new Vector2(area.x + area.z * 0.5f, area.y + area.w * 0.5f));
		if (scale.x == 0f) offset.x = 0f;
		if (scale.y == 0f) offset.y = 0f;
		if (offset.magnitude <= 0.001f) return false;
		Vector3 move = new Vector3(offset.x, offset.y, 0f);
		if (!instant && springBack) SpringPanel.Begin(gameObject, transform.localPosition + move, 13f);
		else MoveRelative(move);
		return true;
	}

	internal void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = Panel();
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	// A press stops the spring; the release brings the contents back within bounds.
	internal void Press(bool pressed)
	{
		if (pressed) StopSpring();
		else if (restrictWithinPanel) RestrictWithinBounds(false);
	}

	// delta in screen pixels.
	internal void Drag(Vector2 delta)
	{
		float adj = NGUIMath.PixelAdjustment(transform);
		MoveRelative(new Vector3(delta.x * adj * scale.x, delta.y * adj * scale.y, 0f));
	}

	void StopSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
}

// Passes presses and drags of its object to the draggable panel (its own, else the nearest one above it).
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	UIDraggablePanel Target()
	{
		if (draggablePanel == null)
			for (Transform t = transform; t != null && draggablePanel == null; t = t.parent)
				draggablePanel = t.GetComponent<UIDraggablePanel>();
		return draggablePanel;
	}

	void OnPress(bool pressed)
	{
		UIDraggablePanel panel = Target();
		if (enabled && panel != null) panel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		UIDraggablePanel panel = Target();
		if (enabled && panel != null) panel.Drag(delta);
	}
}

// Moves its object's localPosition toward target each frame by 1 - e^(-strength * dt) of the way, keeping
// its panel's clip range in place; it snaps to the target and switches off once within 0.5% of the start distance.
public class SpringPanel : IgnoreTimeScale
{
	internal Vector3 target;
	internal float strength = 10f;
	[System.NonSerialized] float mThreshold;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}

	void Update()
	{
		float dt = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 before = t.localPosition;
		if (mThreshold == 0f) mThreshold = Mathf.Max((target - before).magnitude * 0.005f, 0.0001f);
		Vector3 after = before + (target - before) * (1f - System.MathF.Exp(-strength * dt));
		bool done = (target - after).magnitude <= mThreshold;
		if (done) after = target;
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipRange = cr;
		}
		if (done)
		{
			mThreshold = 0f;
			enabled = false;
		}
	}
}

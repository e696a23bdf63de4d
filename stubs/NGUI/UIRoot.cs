// Stand-in for NGUI's UIRoot, UICamera, UIStretch and UIAnchor: the UI's root and scale, the input statics, and screen-fitted layout; written for this project's build.
using System.Collections.Generic;
using UnityEngine;

// A root scales itself to 2 / activeHeight, so one unit below it is one virtual pixel (with NGUI's UI camera of orthographic size 1).
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public bool automatic = true;
	public int manualHeight = 720;

	public int activeHeight { get { return automatic ? Mathf.Max(2, Screen.height) : manualHeight; } }

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		ApplyScale();
	}

	void OnDisable() { list.Remove(this); }

	void Update() { ApplyScale(); }

	void ApplyScale()
	{
		int height = activeHeight;
		if (height <= 0) return;
		float size = 2f / height;
		Transform t = transform;
		if (t.localScale != new Vector3(size, size, size)) t.localScale = new Vector3(size, size, size);
	}
}

// Only the statics the game reads; the stand-in makes no input events (tests send OnClick/OnPress/OnDrag themselves).
public class UICamera : MonoBehaviour
{
	// NGUI's order is None, Always, BasedOnDelta; only the name the game uses is declared.
	public enum ClickNotification { None = 0 }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public ClickNotification clickNotification = (ClickNotification)1;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
}

// Scales its object to the screen (the camera's pixel size, in its root's units) each frame.
public class UIStretch : MonoBehaviour
{
	// NGUI's order is None, Horizontal, Vertical, Both; only the name the game uses is declared.
	public enum Style { Both = 3 }
	const int Horizontal = 1, Vertical = 2;

	public Camera uiCamera;
	public Style style = (Style)0;
	internal Vector2 relativeSize = new Vector2(1f, 1f);

	void Update()
	{
		int s = (int)style;
		if (s == 0) return;
		float w = uiCamera != null ? uiCamera.pixelWidth : Screen.width;
		float h = uiCamera != null ? uiCamera.pixelHeight : Screen.height;
		UIRoot root = NGUIMath.FindRoot(transform);
		if (root != null && h > 1f)
		{
			float adj = root.activeHeight / h;
			w *= adj;
			h *= adj;
		}
		Vector3 scale = transform.localScale;
		if (s == Horizontal || s == (int)Style.Both) scale.x = relativeSize.x * w;
		if (s == Vertical || s == (int)Style.Both) scale.y = relativeSize.y * h;
		transform.localScale = scale;
	}
}

// Keeps its object at a side of the screen (plus relativeOffset, in screen sizes) each frame, placed in
// its root's space with the screen's centre at the root's origin; without a root it only holds its values.
public class UIAnchor : MonoBehaviour
{
	// NGUI's order is BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center; only the name the game uses is declared.
	public enum Side { TopRight = 4 }
	internal const Side SideCenter = (Side)8;

	public Camera uiCamera;
	public Side side = SideCenter;
	public Vector2 relativeOffset = Vector2.zero;

	void Update()
	{
		UIRoot root = NGUIMath.FindRoot(transform);
		if (root == null) return;
		float w = uiCamera != null ? uiCamera.pixelWidth : Screen.width;
		float h = uiCamera != null ? uiCamera.pixelHeight : Screen.height;
		if (h < 1f) return;
		int s = (int)side;
		float fx = s <= 2 ? 0f : s >= 4 && s <= 6 ? 1f : 0.5f;
		float fy = s == 0 || s == 6 || s == 7 ? 0f : s >= 2 && s <= 4 ? 1f : 0.5f;
		float adj = root.activeHeight / h;
		Transform rt = root.transform;
		Vector3 local = rt.InverseTransformPoint(transform.position);
		local.x = Mathf.Round((fx - 0.5f + relativeOffset.x) * w) * adj;
		local.y = Mathf.Round((fy - 0.5f + relativeOffset.y) * h) * adj;
		Vector3 world = rt.TransformPoint(local);
		if (transform.position != world) transform.position = world;
	}
}

// Stand-in for NGUI's UITable and UIGrid: they lay their active children out in a column or a grid; written for this project's build.
using System.Collections.Generic;
using UnityEngine;

// Stacks the active children downward from its origin, each child's widgets just below the previous one's
// (left edges at x = padding.x, padding.y above and below each). Repositions at Start and after repositionNow,
// in LateUpdate; a Reposition before Start waits for Start.
public class UITable : MonoBehaviour
{
	public bool repositionNow;
	internal Vector2 padding = Vector2.zero;
	internal bool hideInactive = true;
	[System.NonSerialized] bool mStarted;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		float y = 0f;
		foreach (Transform child in Layout.Children(transform, hideInactive))
		{
			Vector3 p = child.localPosition;
			float left = 0f, top = 0f, height = 0f;
			if (NGUIMath.TryWidgetBounds(transform, child, out Bounds b))
			{
				left = b.min.x - p.x;
				top = b.max.y - p.y;
				height = b.size.y;
			}
			child.localPosition = new Vector3(padding.x - left, -y - padding.y - top, p.z);
			y += height + padding.y * 2f;
		}
	}
}

// Places the active children on cells of cellWidth x cellHeight from its origin: along a row (or a column
// when vertical), starting a new line after maxPerLine when that is above 0. Repositions at Start and after
// repositionNow, in Update.
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	internal float cellWidth = 200f;
	internal float cellHeight = 200f;
	internal int maxPerLine = 0;
	internal bool vertical = false;
	internal bool hideInactive = true;
	[System.NonSerialized] bool mStarted;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	internal void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		int along = 0, line = 0;
		foreach (Transform child in Layout.Children(transform, hideInactive))
		{
			float z = child.localPosition.z;
			child.localPosition = vertical
				? new Vector3(cellWidth * line, -cellHeight * along, z)
				: new Vector3(cellWidth * along, -cellHeight * line, z);
			if (maxPerLine > 0 && ++along >= maxPerLine)
			{
				along = 0;
				line++;
			}
			else if (maxPerLine <= 0) along++;
		}
	}
}

internal static class Layout
{
	internal static List<Transform> Children(Transform parent, bool activeOnly)
	{
		var list = new List<Transform>();
		foreach (Transform child in parent.children)
			if (!activeOnly || child.gameObject.activeSelf) list.Add(child);
		return list;
	}
}

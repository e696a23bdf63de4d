/*
 * Lays out up to four child walls named left, right, top and bottom around a width-by-height area
 * in local x and z, each spanning depth along y. A wall child that is missing is skipped. Each
 * wall found is moved, scaled and then has its box collider adjusted.
 */
using UnityEngine;

public class StageRegion : MonoBehaviour
{
	public float width = 1000f;
	public float height = 1000f;
	public float depth = 1000f;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void UpdateRegion()
	{
		Transform left = transform.Find("left");
		if (left)
		{
			{	// position
				Vector3 pos = left.localPosition;
				// Left sits at x = 0 and is centred on the height edge; with the default 1000 it
				// lands at (0, 500, 500).
				pos.Set(0f, depth/2f, height/2f);
				left.localPosition = pos;
			}

			{	// scale
				Vector3 scale = left.localScale;
				scale.Set(1f, depth, height);
				left.localScale = scale;
			}

			FixColliderCenter(left);
		}

		Transform right = transform.Find("right");
		if (right)
		{
			{	// position
				Vector3 pos = right.localPosition;
				// Right mirrors left at x = width, so the walls are width apart.
				pos.Set(width, depth/2f, height/2f);
				right.localPosition = pos;
			}

			{	// scale
				Vector3 scale = right.localScale;
				scale.Set(1f, depth, height);
				right.localScale = scale;
			}

			FixColliderCenter(right);
		}
		
		Transform top = transform.Find("top");
		if (top)
		{
			{	// position
				Vector3 pos = top.localPosition;
				// Top and bottom close the far z edge (z = height) and the near one (z = 0),
				// spanning the full width.
				pos.Set(width/2f, depth/2f, height);
				top.localPosition = pos;
			}

			{	// scale
				Vector3 scale = top.localScale;
				scale.Set(width, depth, 1f);
				top.localScale = scale;
			}

			FixColliderCenter(top);
		}
		
		Transform bottom = transform.Find("bottom");
		if (bottom)
		{
			{	// position
				Vector3 pos = bottom.localPosition;
				pos.Set(width/2f, depth/2f, 0f);
				bottom.localPosition = pos;
			}

			{	// scale
				Vector3 scale = bottom.localScale;
				scale.Set(width, depth, 1f);
				bottom.localScale = scale;
			}

			FixColliderCenter(bottom);
		}
	}

	private void FixColliderCenter(Transform obj)
	{
		BoxCollider collider = obj.GetComponent<BoxCollider>();
		if (collider)
		{
			Vector3 center = collider.center;
			// Only y of the local centre changes, so the box shifts by half its own local y size;
			// x and z stay as they were.
			center.y = -0.5f;
			collider.center = center;
		}
	}
}

/*
 * Applies one alpha value to every widget under this object and switches input and visibility as
 * the alpha fades. Colliders are off while the widgets are partly transparent, children can be
 * deactivated when fully transparent, and both are restored once the widgets are opaque again.
 * Update detects alpha changes, and UpdateAlpha steps through a three-state level.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple script that allows to set alpha on all child widgets uniformly.
/// </summary>

[AddComponentMenu("MW Scripts/UI/Panel Alpha Extended")]
public class UIPanelAlphaEx : MonoBehaviour
{
	/// <summary>
	/// Alpha set on all child widgets.
	/// </summary>

	public float alpha = 1f;

    /// <summary>
    /// if deactive when alpha becomes to 0
    /// </summary>

    public bool                  deactivateWhenTransparent = true;

    /// <summary>
    /// Cached in RefreshWidgetsInChildren, including inactive children, so it must be called again
    /// after children are added or removed.
    /// </summary>
    List<Collider>	mColliders = new List<Collider>();
	List<UIWidget>	mWidgets = new List<UIWidget>();

    float           mLastAlpha = 1f;
    
    /// <summary>
    /// Fade state: 0 is hidden (alpha under 0.01), 1 is partly transparent with colliders off, and
    /// 2 is opaque with colliders on.
    /// </summary>
    int             mLevel = 2;

	void Start ()
    {
		RefreshWidgetsInChildren();
	}

	/// <summary>
	/// Rebuild the child widgets.
	/// </summary>

	public void RefreshWidgetsInChildren ()
    {
		// Cache all widgets
		Collider[]  colliders = GetComponentsInChildren<Collider>(true);
        UIWidget[]  widgets = GetComponentsInChildren<UIWidget>(true);

		// With no widgets the component disables itself, so Update stops running.
		if (widgets.Length == 0)
        {
			Debug.LogError("Expected to find widgets to work with", this);
			enabled = false;
			return;
		}

        mColliders.Clear();
		for (int i = 0, imax = colliders.Length; i < imax; ++i)
        {
			mColliders.Add(colliders[i]);
		}

		mWidgets.Clear();
		for (int i = 0, imax = widgets.Length; i < imax; ++i)
        {
			mWidgets.Add(widgets[i]);
		}

        mLastAlpha = Mathf.Clamp01(alpha);
        // The starting level follows the clamped alpha, so the first UpdateAlpha begins from the
        // matching state.
        mLevel = mLastAlpha < 0.01f ? 0 : 2;
		UpdateAlpha();
	}

	void Update ()
    {
		// Keep the alpha clamped within 0-1 range
		alpha = Mathf.Clamp01(alpha);

		// Update the alpha if it has changed
		if (mLastAlpha != alpha)
        {
            mLastAlpha = alpha;
            UpdateAlpha();
        }
    }

    // Set alpha on all widgets uniformly
    void UpdateAlpha ()
    {
        foreach(UIWidget widget in mWidgets)
        {
            if(widget != null)
                widget.alpha = alpha;
        }

        // One call can pass through two levels. From 0 it reactivates the children and drops to 1,
        // and the level 1 check below then moves on. For example, alpha going from 0 to 1 steps 0,
        // 1, 2 and re-enables colliders; alpha going from 1 to 0 steps 2, 1, 0 and deactivates
        // children.
        if(mLevel == 0)
        {
            Transform tr = transform;
            for(int i = 0, imaxi = tr.childCount; i < imaxi; i++)
            {
                NGUITools.SetActive(tr.GetChild(i).gameObject, true);
            }
            foreach(Collider collider in mColliders)
            {
                if(collider != null)
                    collider.enabled = false;
            }
            mLevel = 1;
        }
        else if(mLevel == 2 && alpha < 0.99f)
        {
            // Without the include-inactive flag, only TweenColor components on active children are
            // found and disabled.
            TweenColor[] tweens = GetComponentsInChildren<TweenColor>();
            for(int i = 0, imaxi = tweens.Length; i < imaxi; i++)
            {
                tweens[i].enabled = false;
            }
            foreach(Collider collider in mColliders)
            {
                if(collider != null)
                    collider.enabled = false;
            }
            mLevel = 1;
        }

        if(mLevel == 1)
        {
            if(alpha < 0.01f)
            {
                if(deactivateWhenTransparent)
                {
                    Transform tr = transform;
                    for(int i = 0, imaxi = tr.childCount; i < imaxi; i++)
                    {
                        NGUITools.SetActive(tr.GetChild(i).gameObject, false);
                    }
                }
                mLevel = 0;
            }
            else if(alpha > 0.99f)
            {
                foreach(Collider collider in mColliders)
                {
                    if(collider != null)
                        collider.enabled = true;
                }
                mLevel = 2;
            }
        }
    }
}

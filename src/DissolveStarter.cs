/*
 * The death dissolve of a unit. StartDissolve, called by MwHealth when the unit's health runs out,
 * drives the "_SliceAmount" of the materials of all the unit's renderers from 0 to 1 over
 * DISSOLVE_TIME, so the wreck melts away while it waits to be removed. The unit is the nearest
 * object up the hierarchy that holds MwHealth (this object when none does). When the object is
 * enabled again (respawn), the unit shows whole.
 */
using UnityEngine;

public class DissolveStarter : MonoBehaviour
{
	private const float DISSOLVE_TIME = 1.5f;
	private const string SLICE_PROPERTY = "_SliceAmount";
	
	private Renderer[] mRenderers = null;
	private float mAmount = 0.0f;
	private bool mIsDissolving = false;
	
	public void StartDissolve()
	{
		Transform unit = transform;
		for (Transform t = transform; t != null; t = t.parent)
		{
			if (t.GetComponent<MwHealth>() != null)
			{
				unit = t;
				break;
			}
		}
		
		mRenderers = unit.GetComponentsInChildren<Renderer>();
		mAmount = 0.0f;
		mIsDissolving = true;
		
		SetSliceAmount(mAmount);
	}
	
	void OnEnable()
	{
		// back from a death (respawn): whole again.
		if (mRenderers != null && mAmount > 0.0f)
		{
			mIsDissolving = false;
			mAmount = 0.0f;
			SetSliceAmount(mAmount);
		}
	}
	
	void Update()
	{
		if (!mIsDissolving)
		{
			return;
		}
		
		mAmount = Mathf.Clamp01(mAmount + Time.deltaTime / DISSOLVE_TIME);
		SetSliceAmount(mAmount);
		
		if (mAmount >= 1.0f)
		{
			mIsDissolving = false;
		}
	}
	
	private void SetSliceAmount(float amount)
	{
		if (mRenderers == null)
		{
			return;
		}
		
		foreach (Renderer rend in mRenderers)
		{
			if (rend != null)
			{
				rend.material.SetFloat(SLICE_PROPERTY, amount);
			}
		}
	}
}

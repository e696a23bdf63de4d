/*
 * Fades its object's renderer while the object stands between the camera and the player.
 * ClearSight calls BeTransparent every frame the object blocks the view: the alpha of the
 * material's _Color then sinks to TARGET_ALPHA. From the first frame without a call it climbs back,
 * and once opaque again the colour is set back to white and the component leaves the object, so
 * the next blocking adds a fresh one.
 */
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
	private const float TARGET_ALPHA = 0.3f;
	private const float FADE_OUT_TIME = 0.2f;		// seconds from opaque to TARGET_ALPHA
	private const float FADE_IN_TIME = 0.5f;		// seconds from TARGET_ALPHA back to opaque
	
	private float mAlpha = 1.0f;
	private bool mIsBlocking = false;
	
	public void BeTransparent()
	{
		mIsBlocking = true;
	}
	
	// After every Update of the frame, so a call made this frame by ClearSight is always seen.
	void LateUpdate()
	{
		Renderer rend = renderer;
		if (rend == null)
		{
			Destroy(this);
			return;
		}
		
		float step = (1.0f - TARGET_ALPHA) * Time.deltaTime;
		
		if (mIsBlocking)
		{
			mAlpha = MwUtil.Approach(TARGET_ALPHA, mAlpha, step / FADE_OUT_TIME);
		}
		else
		{
			mAlpha = MwUtil.Approach(1.0f, mAlpha, step / FADE_IN_TIME);
		}
		
		mIsBlocking = false;
		
		rend.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, mAlpha));
		
		if (mAlpha >= 1.0f)
		{
			// opaque again: nothing more to do until ClearSight hits the object again.
			Destroy(this);
		}
	}
}

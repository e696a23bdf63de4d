/*
 * Sweeps a highlight strip across the widget's width by resizing, moving and re-windowing a
 * UITexture each frame, and pulses a flash sprite during part of each pass. In loop mode a pass
 * restarts after every idleTime. Otherwise a pass runs only after DoIt and stops once the flash
 * has finished.
 */
using UnityEngine;

[AddComponentMenu("UI Scripts/Glass Effect")]
public class UIGlassEffect : MonoBehaviour {
	public UITexture glassTexture;
	public UISprite flashSprite;
	public float textureWidth = 100.0f;	// in pixel
	public float slideTime = 0.3f;		// time to slide whole texture
	public float idleTime = 5.0f;
	public float flashTime = 0.3f;
	
	public bool isLoop = true;

	// NGUI component
	private UIWidget baseWidget;

	// params
	private float width;
	private float leftAnchor = 0.0f;	// in pixel
	private float rightAnchor = 0.0f;	// in pixel
	private float slidePos = 0.0f;		// in pixel

	private float accumTime = 0.0f;

	private bool mIsWorking = true;

	// Use this for initialization
	void Start () {
		baseWidget = GetComponent<UIWidget>();

		if (null != glassTexture)
		{
			NGUITools.SetActive(glassTexture.gameObject, true);
			// A zero uv width hides the texture until Update sizes it.
			glassTexture.uvRect = new Rect(0.0f, 0.0f, 0.0f, 1.0f);
		}
		if (null != flashSprite)
		{
			NGUITools.SetActive(flashSprite.gameObject, true);
			flashSprite.alpha = 0.0f;
		}

		if (!isLoop)
		{
			mIsWorking = false;
		}
	}

	/// <summary>
	/// Ignored in loop mode, or while a pass is running, unless forced; otherwise it resets the
	/// sweep state and starts one pass.
	/// </summary>
	public void DoIt(bool force = false)
	{
		if ((isLoop || mIsWorking) && !force)
		{
			return;
		}

		accumTime = 0.0f;
		leftAnchor = 0.0f;
		rightAnchor = 0.0f;
		slidePos = 0.0f;
		mIsWorking = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (!mIsWorking)
		{
			return;
		}

		if (null != glassTexture)
		{
			accumTime += Time.deltaTime;

			if (isLoop)
			{
				if (accumTime > idleTime)
				{
					accumTime = 0.0f;
					
					leftAnchor = 0.0f;
					rightAnchor = 0.0f;
					slidePos = 0.0f;
				}
			}
			else
			{
				// A single pass ends once the flash, which starts at 70% of slideTime, has lasted
				// flashTime.
				float flashStart = slideTime * 0.7f;
				if (accumTime > flashStart + flashTime)
				{
					mIsWorking = false;
					return;
				}
			}

			float width = baseWidget.transform.localScale.x;

			// The strip covers textureWidth plus width in slideTime. With width 200 and the
			// defaults, that is 300 px in 0.3 s, or 1000 px per second scaled by the frame time.
			float moveDistPerSec = Time.deltaTime * (textureWidth + width) / slideTime;
			slidePos += moveDistPerSec;

			rightAnchor = slidePos;

			// The right edge leads. Once the strip is one texture wide, the left edge follows at
			// the same speed. Both edges clamp at width, so the strip shrinks away at the far
			// side.
			if (slidePos >= textureWidth)
			{
				leftAnchor += moveDistPerSec;
			}

			if (leftAnchor >= width)
			{
				leftAnchor = width;
			}
			if (rightAnchor >= width)
			{
				rightAnchor = width;
			}

			// NGUI
			glassTexture.transform.localScale = new Vector2(rightAnchor - leftAnchor, baseWidget.transform.localScale.y);
			glassTexture.transform.localPosition = new Vector3(width * -0.5f + leftAnchor, 0.0f, glassTexture.transform.localPosition.z);

			Rect uvRect = glassTexture.uvRect;
			uvRect.width = glassTexture.transform.localScale.x / textureWidth;
			// While the left edge is still at 0, the uv window is taken from the texture's right
			// end; after that it starts at 0.
			uvRect.x = leftAnchor > 0.0f ? 0.0f : 1.0f - uvRect.width;
			glassTexture.uvRect = uvRect;

			// flash
			if (null != flashSprite)
			{
				float flashStart = slideTime * 0.7f;
				// The flash ramps alpha up to 0.8 over the first half of flashTime and back to 0
				// over the second half. With the defaults it starts at 0.21 s, peaks at 0.36 s and
				// ends at 0.51 s.
				if (accumTime > flashStart && accumTime <= flashStart + flashTime)
				{
					if (accumTime < flashStart + (flashTime * 0.5f))
					{
						flashSprite.alpha = MwUtil.RemapVal(accumTime, flashStart, flashStart + (flashTime * 0.5f), 0.0f, 0.8f);
					}
					else
					{
						flashSprite.alpha = MwUtil.RemapVal(accumTime, flashStart + (flashTime * 0.5f), flashStart + flashTime, 0.8f, 0.0f);
					}
				}
				else
				{
					flashSprite.alpha = 0.0f;
				}
			}
		}
	}
}

/*
 * Pulses the first child label of a button by moving its alpha back and forth between 0.5 and 1.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/Flicker Button Label")]
public class UIButtonFlickerLabel : MonoBehaviour
{
	private UILabel	mLabel;
	private UIPanelAlpha mPA;
	private float sign = -1f;
	
	void Start()
	{
		UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>(true);
		if( labels.Length > 0 ) 
		{
			mLabel = labels[0];
			mPA = mLabel.gameObject.AddComponent<UIPanelAlpha>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( mLabel != null && mPA != null )
		{
			// sign flips at each bound, and the value is clamped there, so the alpha never leaves
			// the range 0.5 to 1.
			mPA.alpha += sign * Time.deltaTime;
			
			if( mPA.alpha >= 1f ) 
			{
				mPA.alpha = 1f;
				sign = -1f;		
			}
			else if( mPA.alpha < 0.5f ) 
			{
				mPA.alpha = 0.5f; 
				sign = 1f;		
			}
		}
	}
}

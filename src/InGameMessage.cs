/*
 * Shows a single pop-up message placed relative to the screen. Start sizes the frame sprite from
 * the current screen size and puts the label in the frame's top-left corner. ShowText slides the
 * object down 20 units while an iTween value tween drives the panel alpha from 0 to 1 through
 * ChangePanelAlpha. After the same half second, StartTypeWrite puts the stored text on the label
 * with a typewriter effect. HideText runs the reverse slide and fade, either when it is called or
 * on a timer that ShowText sets. Instance finds the object in the scene and caches it.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/In Game Message")]
public class InGameMessage : MonoBehaviour
{
	private UIPanelAlpha mPanelAlpha;
	private UISlicedSprite mFrame;
	private UILabel mText;
	
	private string mStrText;
	
	public float WIDTH_RATIO = 0.5f;		// frame width ratio by screen width
	public float HEIGHT_RATIO = 0.2f;		// frame height ratio by screen height
	public float HEIGHT_FROM_CENTER = 0.3f;	// frame position y ratio by screen height
	public float FRAME_BORDER = 0.01f;
	#region variables
	static private InGameMessage instance = null;

	#endregion
	#region go functions
    void Start()
    {
		mPanelAlpha = this.gameObject.GetComponent<UIPanelAlpha>();
		GameObject GoFrame = MwUtil.FindChildRecursive(this.gameObject.transform, "MessageFrame").gameObject;
		this.mFrame = GoFrame.GetComponent<UISlicedSprite>();
		GameObject GoText = MwUtil.FindChildRecursive(this.gameObject.transform, "MessageText").gameObject;
		this.mText = GoText.GetComponent<UILabel>();
		
		// Example at 1024x768 with the default ratios: the frame is 512 wide and 153.6 high,
		// centred 230.4 above the middle, with borders of 10.24 and 7.68. The label therefore sits
		// at (-245.76, 69.12) from the frame centre and wraps at a line width of 491.
		float frame_width = Screen.width * WIDTH_RATIO;
		float frame_border_x = Screen.width * FRAME_BORDER;
		float frame_border_y = Screen.height * FRAME_BORDER;
		
		// set size and position (halved)
		this.mFrame.transform.localPosition = new Vector3(0f, Screen.height * HEIGHT_FROM_CENTER);
		this.mFrame.transform.localScale = new Vector3(frame_width, Screen.height * HEIGHT_RATIO);
		
		// The label starts at the frame centre and keeps its own z, then moves by half the frame
		// size less the border to the frame's inner top-left corner.
		this.mText.transform.localPosition = new Vector3(this.mFrame.transform.localPosition.x, this.mFrame.transform.localPosition.y, this.mText.transform.localPosition.z);
		this.mText.transform.localPosition += new Vector3(this.mFrame.transform.localScale.x * -0.5f + frame_border_x, this.mFrame.transform.localScale.y * 0.5f - frame_border_y, 0);
		
		// line width settings
		this.mText.lineWidth = (int)(frame_width - frame_border_x * 2);
    }	
	
	void Update()
	{
		// safety check, not null
		if( this.gameObject == null || this.mText == null ) return;
	}

	#endregion
	#region public functions
	public void ShowText( string text, float time = 0.0f )
	{
		if( this.gameObject == null || this.mText == null ) return;
		
		// The label is cleared so nothing shows during the slide-in; StartTypeWrite fills it later
		// from mStrText.
		mText.text = string.Empty;
		// Turns a literal backslash-n sequence into a real line break.
		mStrText = text.Replace("\\n", "\n");
		
		float time_motion = 0.5f;
		
		Vector3 tar_pos = Vector3.zero;		
		Vector3 src_pos = tar_pos;		
		src_pos.y += 20.0f;		
		this.gameObject.transform.localPosition = src_pos;
		
		iTween.MoveTo(this.gameObject, iTween.Hash("position", tar_pos, "islocal", true, "time", time_motion, "easetype", iTween.EaseType.easeOutQuint ));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", time_motion, "onupdate", "ChangePanelAlpha", "easetype", iTween.EaseType.easeOutQuint ));
		// Invoke finds the method by name, so this string must match the private method.
		Invoke("StartTypeWrite", time_motion);
		
		// automatically hide the message if time is not zero
		CancelInvoke("HideText");
		if( time != 0.0f ) Invoke("HideText", time + time_motion);
	}	
	
	public void HideText()
	{
		if( this.gameObject == null ) return;
		
		float time = 0.5f;
		
		Vector3 src_pos = Vector3.zero;		
		Vector3 tar_pos = src_pos;
		tar_pos.y -= 20.0f;
		// Snaps to the resting position first, so the slide-out always runs from 0 to -20.
		this.gameObject.transform.localPosition = src_pos;
		
		iTween.MoveTo(this.gameObject, iTween.Hash("position", tar_pos, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutQuint ));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", time, "onupdate", "ChangePanelAlpha", "easetype", iTween.EaseType.easeOutQuint ));
	}
	#endregion
	#region event callback functions	
	
	private void StartTypeWrite()
	{
		if( this.gameObject == null || this.mText == null ) return;
		this.mText.text = this.mStrText;
		// A new LabelTypewriterEffect is added on every call, and the returned reference is not
		// kept.
		LabelTypewriterEffect typewriter = this.mText.gameObject.AddComponent<LabelTypewriterEffect>();
	}
	
	private void ChangePanelAlpha( float alpha )
	{
		// iTween calls this on each tween step with the current value between 0 and 1.
		if( this.mPanelAlpha != null ) this.mPanelAlpha.alpha = alpha;
	}
	#endregion
	#region properties
	static public InGameMessage Instance
	{
		get
		{
			// The scene lookup repeats only while nothing is cached, so a scene without the
			// component logs and returns null on every access.
			if ( null == instance )	
			{
				instance = FindObjectOfType( typeof ( InGameMessage ) )as InGameMessage;
				
				if (null == instance)
					Debug.Log("Failed to get InGameMessage.Instance");
			}
			
			return instance;
		}
	}
	#endregion
}

/*
 * A floating HUD label that shows the gold, experience and score gained at a world position,
 * follows that position on screen, then fades out and destroys itself. Its values are set right
 * after creation and read in Start, which builds the text. LateUpdate converts TargetPosition to
 * UI-local coordinates each frame, and WaitAndRemove runs the fade.
 */
using UnityEngine;

[AddComponentMenu("")]
public class RewardIndicator : MonoBehaviour {
	public int Gold {
		get;
		set;
	}
	public int Exp {
		get;
		set;
	}
	public int Score {
		get;
		set;
	}
	public Vector3 TargetPosition {
		get;
		set;
	}
	
	Camera mMainCamera = null;
	UILabel mLine1 = null;
	UILabel mLine2 = null;
	UILabel mLineScore = null;
	void Awake() {
		TargetPosition = Vector3.zero;
		
		// Labels are matched by child name, including inactive children; a missing Label1, Label2
		// or LabelScore leaves that field null.
		UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);
		foreach(var i in labels) {
			if(i.name == "Label1") {
				mLine1 = i;
			}
			else if(i.name == "Label2") {
				mLine2	= i;
			}
            else if (i.name == "LabelScore")
            {
                mLineScore = i;
            }
		}
	}
	
	// Use this for initialization
	void Start () {
		mMainCamera = Camera.main;
		
		string gold = string.Empty;
		string exp = string.Empty;
		if(Gold > 0) {
			gold = "+" + Gold.ToString() + "G";
		}
		
		if(Exp > 0) {
			exp = "+" + Exp.ToString() + "P";
		}

        if (Score > 0)
        {
            mLineScore.text = "+" +  Score.ToString();
        }


		Color gc = new Color(1.0f, 1.0f, 0.376f);
		Color ec = new Color(0.768f, 1.0f, 1.0f);

		// line1에는 gold, line2에 exp
		if(Gold > 0 && Exp > 0) {
			mLine1.text = gold;
			mLine1.color = gc;
			mLine2.text = exp;
			mLine2.color = ec;	
		}
		// line2에는 gold
		else if(Gold > 0) {
			mLine2.text = gold;
			mLine2.color = gc;
		}
		//line2에는 exp;
		else if(Exp > 0) {
			mLine2.text = exp;
			mLine2.color = ec;
		}
		WaitAndRemove(3.0f);
	}
	
	void LateUpdate() {

		if(mMainCamera != null) {

			Vector3 screenPos = mMainCamera.WorldToScreenPoint(TargetPosition);
			
			// Points behind the camera are parked far off screen instead of being mirrored onto
			// it.
			if(screenPos.z > 0.0f) {
				Vector3 findPos = screenPos;
				// Moves the origin to the screen center and scales pixels into UI units for
				// localPosition.
				findPos.x -= mMainCamera.pixelWidth/2.0f;
				findPos.y -= mMainCamera.pixelHeight/2.0f;
				findPos.z = 0;
				
				findPos.x = MwUtil.RemapVal(findPos.x, 0, mMainCamera.pixelWidth,0, UITools.Instance.ScreenWidth);
				findPos.y = MwUtil.RemapVal(findPos.y, 0, mMainCamera.pixelHeight,0, UITools.Instance.ScreenHeight);
				transform.localPosition = findPos;	
			}
			else {
				transform.localPosition = new Vector3(-10000.0f, -10000.0f, 0);
			}
		}
	}
	
	/// <summary>
	/// Disabling the indicator also stops its tween and destroys it.
	/// </summary>
	void OnDisable() {
		iTween.Stop(gameObject);
		Destroy(gameObject);
	}

    /// <summary>
    /// Fades the panel alpha from 1 to 0 over 0.5 s after waitTime, so with 3 s the indicator is
    /// gone 3.5 s after Start.
    /// </summary>
    void WaitAndRemove(float waitTime) 
	{
		float fadingTime = 0.5f;
		iTween.ValueTo(this.gameObject, iTween.Hash(
									"from",  		1.0f,
									"to",			0.0f,
                                    "time",          fadingTime,
                                    "delay",         waitTime,
									"onupdate", 	(System.Action<float>)((x) => { gameObject.GetComponent<UIPanelAlphaEx>().alpha = x; } ),
									"oncomplete", 	(System.Action<float>)((x) => {		            		
				                                                                Destroy(this.gameObject);            		
				                                                        	} ),								            
            										"easetype",  	iTween.EaseType.linear));
								
	}
}

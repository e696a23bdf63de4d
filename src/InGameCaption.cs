using UnityEngine;

/// <summary>
/// In game caption class.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/UI/In Game Caption")]
public class InGameCaption : MonoBehaviour {
    /// <summary>
    /// The instance.
    /// </summary>
    static InGameCaption instance = null;


    /// <summary>
    /// The panel alpha.
    /// </summary>
    private UIPanelAlpha mPanelAlpha = null;


    /// <summary>
    /// The ui label.
    /// </summary>
    private UILabel mText = null;


    /// <summary>
    /// Distance to the bottom.
    /// 
    ///    ::::::::: <---- Center of Display
    /// 
    ///    ::::::::: <---| |-> DIST_TO_BOTTOM (percent)
    /// 
    ///  __|_______|__ <---- Bottom of Display 
    /// 
    /// </summary>
    public float DIST_TO_BOTTOM = 0.2f;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        mPanelAlpha = gameObject.GetComponent<UIPanelAlpha>();
        GameObject go = MwUtil.FindChildRecursive(gameObject.transform, "CaptionText").gameObject;
        mText = go.GetComponent<UILabel>();

        float dist = (UITools.Instance.ScreenHeight * (0.5f - DIST_TO_BOTTOM));
        mText.transform.localPosition = new Vector3(0.0f, -dist);
        mText.lineWidth = UITools.Instance.ScreenWidth; // Set to the screen width.
    }


    /// <summary>
    /// Updates this instance.
    /// </summary>
    void Update()
    {
        if (gameObject == null) return;
        if (mText == null) return;
    }
	
    
    /// <summary>
    /// Shows the text.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="time">Time.</param>
    public void ShowText(string text, float time = 0.0f) {
        if (gameObject == null) return;
        if (mText == null) return;
        mText.text = text.Replace("\\n", "\n");

        const float drawTime = 0.5f;
        iTween.ValueTo(gameObject,
                       iTween.Hash(
                           "from", 0.0f,
                           "to", 1.0f,
                           "time", drawTime,
                           "onupdate", "ChangePanelAlpha",
                           "easetype", iTween.EaseType.easeOutQuint
                           )
                       );
        if (time != 0.0f) {
            CancelInvoke("HideText");
            Invoke("HideText", (time + drawTime));
        }
    }
    
    
    /// <summary>
    /// Hides the text.
    /// </summary>
    public void HideText() {
        if (gameObject == null) return;

        // Note: doesn't do as the anonymous delegate because this method is called by Invoke().

        // Do fade-out animation.
        const float drawTime = 0.5f;
        iTween.ValueTo(gameObject,
                       iTween.Hash(
                           "from", 1.0f,
                           "to", 0.0f,
                           "time", drawTime,
                           "onupdate", "ChangePanelAlpha",
                           "easetype", iTween.EaseType.easeOutQuint
                           )
                       );
    }
    
    
    /// <summary>
    /// Start the type write.
    /// </summary>
    void StartTypeWrite() {
        if (gameObject == null) return;
        if (mText == null) return;
    }

    
    /// <summary>
    /// Change the panel alpha.
    /// </summary>
    /// <param name="alpha">Alpha.</param>
    void ChangePanelAlpha(float alpha) {
        if (mPanelAlpha != null) {
            mPanelAlpha.alpha = alpha;
        }
    }


    /// <summary>
    /// Get the instance.
    /// </summary>
    public static InGameCaption Instance {
        get {
            if(null == instance) {
                instance = (InGameCaption)FindObjectOfType(typeof(InGameCaption));
                if(null == instance) {
                    Debug.Log("Failed to get InGameCaption.Instance");
                }
            } 
            return instance;
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In game dialog object class.
/// </summary>
[AddComponentMenu("")]
public class InGameDialogObj : MonoBehaviour
{
    #region Class Members


    /// <summary>
    /// The panel alpha.
    /// </summary>
    private UIPanelAlphaEx mPanelAlpha = null;

    
    /// <summary>
    /// The UILabel.
    /// </summary>
    private UILabel mText = null;


    /// <summary>
    /// The UITexture.
    /// </summary>
    private UITexture mPortrait = null;


    /// <summary>
    /// The frame game object.
    /// </summary>
    private GameObject mGOFrame = null;


    /// <summary>
    /// The flag of showing.
    /// </summary>
    private bool mIsShow = false;


    /// <summary>
    /// The dialog counter.
    /// </summary>
    private static int sDialogCounter = 0;


    /// <summary>
    /// The container of crating portraits.
    /// </summary>
    private static HashSet<Object> sPortraitSet = new HashSet<Object>();


    /// <summary>
    /// The m string text.
    /// </summary>
    private string mStrText;


    /// <summary>
    /// Time to float value.
    /// </summary>
    private float mTimeToFloat;


    /// <summary>
    /// Inside height of the frame.
    /// </summary>
    private float mInsideHeight;


    /// <summary>
    /// The portrait type.
    /// </summary>
    public InGameDialog.PORTRAIT_TYPE portraitType;


    /// <summary>
    /// Gets the index.
    /// </summary>
    public int Index {
        get;
        set;
    }


    /// <summary>
    /// Gets a value indicating whether this instance is hiding.
    /// </summary>
    /// <value><c>true</c> if this instance is hiding; otherwise, <c>false</c>.</value>
    public bool IsHiding {
        get;
        private set;
    }


    /// <summary>
    /// The m accumulate time.
    /// </summary>
    float mAccumTime = 0.0f;


    /// <summary>
    /// The m accumulate time for TV Effect.
    /// </summary>
    float mAccumTimeForTVEffect = 0.0f;


    /// <summary>
    /// For TV Effect
    /// </summary>
    bool mIsTVEffLimitedDevice = false;


    /// <summary>
    /// Max of TV Effect time.
    /// </summary>
    static readonly float MAX_EFF_TIME = 3.0f;


    #endregion


    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake() {
        sDialogCounter++;

        // Get components.
        mPanelAlpha = gameObject.GetComponent<UIPanelAlphaEx>();
        mGOFrame = MwUtil.FindChildRecursive(gameObject.transform, "DialogFrame").gameObject;
        GameObject go = MwUtil.FindChildRecursive(gameObject.transform, "DialogText").gameObject;
        mText = go.GetComponent<UILabel>();
        GameObject gopor = MwUtil.FindChildRecursive(gameObject.transform, "DialogPortrait").gameObject;
        mPortrait = gopor.GetComponent<UITexture>();


        // Settings of components.
        const float inSideDist = 8.0f;

        // for portrait.
        mPortrait.pivot = UIWidget.Pivot.TopLeft;
        mPortrait.transform.localPosition = new Vector3(
            mGOFrame.transform.localPosition.x,
            mGOFrame.transform.localPosition.y,
            mPortrait.transform.localPosition.z
            );
        mPortrait.transform.localPosition += new Vector3(
            (mGOFrame.transform.localScale.x / -2.0f) + inSideDist,
            (mGOFrame.transform.localScale.y / 2.0f) - inSideDist
            );
        mPortrait.MakePixelPerfect();
        mInsideHeight = mGOFrame.transform.localScale.y - (inSideDist * 2.0f);
        if (mInsideHeight < mPortrait.transform.localScale.y) {
            // when dialog's height is taller than the UITexture.
            float portScale = mInsideHeight / mPortrait.transform.localScale.y;
            mPortrait.transform.localScale = new Vector3(
                mPortrait.transform.localScale.x * portScale,
                mPortrait.transform.localScale.y * portScale
                );
        }


        // for description.
        mText.transform.localPosition = new Vector3(
            mGOFrame.transform.localPosition.x,
            mGOFrame.transform.localPosition.y,
            mText.transform.localPosition.z
            );
        mText.transform.localPosition += new Vector3(
            (mGOFrame.transform.localScale.x / -2.0f) + (inSideDist * 2) + mPortrait.transform.localScale.x,
            (mGOFrame.transform.localScale.y / 2.0f) - inSideDist
            );
        mText.lineWidth = (int)(mGOFrame.transform.localScale.x - (inSideDist * 3) - mPortrait.transform.localScale.x); // Set to the inside width of the frame.

        
        // Setting for the hiding flags.
        IsHiding = false;


        // for TV Effcet.
        mIsTVEffLimitedDevice = SystemInfo.graphicsDeviceName.Contains("Mali-");
    }


    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy() {
        if (--sDialogCounter < 1) {
            foreach (var portrait in sPortraitSet) {
                Resources.UnloadAsset(portrait);
            }
        }
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (mPortrait.material != null) {
            // for TV Effect.
            mAccumTime += Time.deltaTime;
            mAccumTimeForTVEffect += Time.deltaTime;

            // Counter reset for memory.
            if (mIsTVEffLimitedDevice && mAccumTimeForTVEffect > MAX_EFF_TIME) {
                mAccumTimeForTVEffect = 0.0f;
            }

            // Set material variables.
            mPortrait.material.SetFloat("_phase", mAccumTime);
            mPortrait.material.SetFloat("_noiseIntensity", 1.0f);
            mPortrait.material.SetFloat("_scanlinesIntensity", 0.5f);
            mPortrait.material.SetFloat("_scanlinesCount", 100.0f);
            mPortrait.material.SetFloat("_scanlinesDifference", mAccumTimeForTVEffect * 360.0f);
            mPortrait.material.SetFloat("_distortion", -0.37f);
            mPortrait.material.SetFloat("_cubicDistortion", 0.5f);
            mPortrait.material.SetFloat("_scale", 1.0f);
            mPortrait.material.SetFloat("_alpha", mPanelAlpha.alpha);
        }
    }


    /// <summary>
    /// Shows prepared text.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="time">Time.</param>
    /// <param name="timeToFloat">Time to float.</param>
    /// <param name="pt">Portrait type.</param>
    public void ShowText(string text, float time, float timeToFloat, InGameDialog.PORTRAIT_TYPE pt = InGameDialog.PORTRAIT_TYPE.OPERATOR) {
        if (mText == null) {
            return;
        }

        UIWidget uiw = mGOFrame.GetComponent<UIWidget>();
        switch(pt) {
            case InGameDialog.PORTRAIT_TYPE.OPERATOR:
            case InGameDialog.PORTRAIT_TYPE.PLAYER:
            case InGameDialog.PORTRAIT_TYPE.WINGMAN:
                uiw.color = new Color(0.067f, 0.200f, 0.294f); // deep blue
                break;

            case InGameDialog.PORTRAIT_TYPE.ENEMY1:
            case InGameDialog.PORTRAIT_TYPE.ENEMY2:
            case InGameDialog.PORTRAIT_TYPE.ENEMYBOSS1:
            case InGameDialog.PORTRAIT_TYPE.ENEMYBOSS2:
            default:
                uiw.color = new Color(0.890f, 0.388f, 0.325f); // red
                break;
        }

        portraitType = pt;


        // for the rolling-up.
        if (mIsShow) {
            this.CancelInvoke("StartTypeWrite");
            this.CancelInvoke("HideText");
        }


        // for the desc.
        mText.text = string.Empty;
        mStrText = text.Replace("\\n", "\n");


        // for the birth-rolling up.
        if (mIsShow == false) {
            var tforTex = Resources.Load("GUI/Images/" + GetSpriteNameByEnum(pt), typeof(Texture2D));
            mPortrait.mainTexture = tforTex as Texture2D;
            sPortraitSet.Add(tforTex);

            mTimeToFloat = timeToFloat;
            var posOriginal = gameObject.transform.localPosition;
            var posBelow = posOriginal;
            posBelow.y += 20.0f;
            gameObject.transform.localPosition = posBelow;
            iTween.MoveTo(gameObject, iTween.Hash("position", posOriginal, "islocal", true, "time", mTimeToFloat, "easetype", iTween.EaseType.easeOutQuint));

            iTween.ValueTo(
                gameObject,
                iTween.Hash(
                    "from",
                    0.0f,
                    "to",
                    1.0f,
                    "time",
                    mTimeToFloat,
                    "onupdate",
                    (System.Action<float>)((x) => {
                            mPanelAlpha.alpha = x;
                    }),
                    "easetype",
                    iTween.EaseType.easeOutQuint
                    )
                );
        }


        // Start type write.
        Invoke("StartTypeWrite", mTimeToFloat);


        // Hide text if the time is valid.
        if (time != 0.0f) {
            Invoke("HideText", (time + mTimeToFloat));
        }


        mIsShow = true;
    }


    /// <summary>
    /// Hides the text.
    /// </summary>
    public void HideText() {
        if (mIsShow == false) {
            return;
        }

        mIsShow = false;
        IsHiding = true;

        // Note: doesn't do as the anonymous delegate because this method is called by Invoke().
        var posOriginal = gameObject.transform.localPosition;
        var posAbove = posOriginal;
        posOriginal.y -= 20.0f;
        iTween.MoveTo(gameObject, iTween.Hash("position", posOriginal, "islocal", true, "time", mTimeToFloat, "easetype", iTween.EaseType.easeOutQuint));
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from",
                1.0f,
                "to",
                0.0f,
                "time",
                mTimeToFloat,
                "onupdate",
                (System.Action<float>)((x) => {
                        mPanelAlpha.alpha = x;
                }),
                "oncomplete",
                (System.Action<float>)((x) => {
                        Object.Destroy(gameObject);
                }),
                "easetype",
                iTween.EaseType.easeOutQuint
                )
            );
    }


    /// <summary>
    /// Start the type write.
    /// </summary>
    void StartTypeWrite() {
        if (mText == null) {
            return;
        }

        var label = mText.gameObject.GetComponent<LabelTypewriterEffect>();
        if (label != null) {
            Object.DestroyImmediate(label);
            label = null;
        }

        mText.text = mStrText;
        label = mText.gameObject.AddComponent<LabelTypewriterEffect>();
        label.maxHeight = mInsideHeight;
    }


    /// <summary>
    /// Gets the name of the sprite by enum.
    /// </summary>
    /// <returns>The sprite name.</returns>
    /// <param name="pt">Portrait type.</param>
    private string GetSpriteNameByEnum(InGameDialog.PORTRAIT_TYPE pt) {
        string ret = string.Empty;

        switch (pt) {
            case InGameDialog.PORTRAIT_TYPE.OPERATOR:
            default:
                ret = "dlg_operator";
                break;

            case InGameDialog.PORTRAIT_TYPE.PLAYER:
                ret = "dlg_player";
                break;

            case InGameDialog.PORTRAIT_TYPE.WINGMAN:
                ret = "dlg_wingman";
                break;

            case InGameDialog.PORTRAIT_TYPE.ENEMY1:
                ret = "dlg_enemy1";
                break;

            case InGameDialog.PORTRAIT_TYPE.ENEMY2:
                ret = "dlg_enemy2";
                break;

            case InGameDialog.PORTRAIT_TYPE.ENEMYBOSS1:
                ret = "dlg_enemyboss1";
                break;

            case InGameDialog.PORTRAIT_TYPE.ENEMYBOSS2:
                ret = "dlg_enemyboss2";
                break;
        }

        return (ResourceSelector.GetResNameByScaleFactor(ret));
    }
}

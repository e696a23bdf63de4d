/*
 * Animates score gains on the HUD. AddScore projects a world point to the screen and spawns a
 * ScoreBall under HUDPanel that flies, grows and spins toward this object's position. The ball
 * then stretches, fades out and destroys itself, and the score is added on arrival, or immediately
 * if the point is behind the camera. Each gain restarts a highlight timer that Update uses to
 * flicker the panel alpha while shown. Show and Hide fade the score in and out. Start has to run
 * before AddScore, since it locates HUDPanel and loads the template.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Score")]
public class UIScore : MonoBehaviour {
	
	/// <summary>
	/// Found lazily with FindObjectOfType and cached. If none exists, it logs a message and returns
	/// null.
	/// </summary>
	static UIScore instance;
    public static UIScore Instance
    {
        get {
            if (null == instance) {
                instance = FindObjectOfType(typeof(UIScore)) as UIScore;
                if (null == instance ) {
                    Debug.Log("Failed to get UIScore.Instance");
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// The throw lasts 1 s with 10 full turns. The ball then stretches to three times its width
    /// while fading over 0.5 s.
    /// </summary>
    private static readonly float START_SCALE = 0.2f;
    private static readonly float END_SCALE = 1.0f;
    private static readonly float THROW_TIME = 1;
    private static readonly float ROTATE_COUNT = 10;
    private static readonly float HIDE_TIME = 0.5f;
    private static readonly float HIDE_WIDTH_SCALE = 3;

    GameObject mGOHUDPanel;
    GameObject mGOResScoreBall;

    public UILabel scoreLabel;
    /// <summary>
    /// This object's local position, recorded in Start and used as the ball's local destination
    /// inside the HUD panel.
    /// </summary>
    Vector3 mScorePos;
    float mHighlightTimer;
    public float HighlightTime { get; set; }
    bool mIsShow;

    /// <summary>
    /// About 1/30 s. Each full step toggles the panel between visible and hidden.
    /// </summary>
    const float FLICKER_TIME = 0.033333335f;
    int mCount4Flicker;
    float mTime4Flicker;

    UIPanelAlphaEx mPanelAlpha;

    public void AddScore(int val, Vector3 startPos)
    {
        Camera cam = Camera.main;

        // A positive z means the point lies in front of the camera.
        Vector3 ptScreen = cam.WorldToScreenPoint(startPos);

        if (ptScreen.z > 0) {

            // Moves the origin from the bottom-left pixel to the screen centre. RemapVal is then
            // applied with the camera's pixel size and the UITools screen size.
            ptScreen.x -= cam.pixelWidth / 2f;
            ptScreen.y -= cam.pixelHeight / 2f;
            ptScreen.z = 0;

            ptScreen.x = MwUtil.RemapVal(ptScreen.x, 0, cam.pixelWidth, 0, UITools.Instance.ScreenWidth);
            ptScreen.y = MwUtil.RemapVal(ptScreen.y, 0, cam.pixelHeight, 0, UITools.Instance.ScreenHeight);

            GameObject goScoreBall = NGUITools.AddChild(mGOHUDPanel, mGOResScoreBall);
            goScoreBall.transform.localPosition = ptScreen;

            iTween.MoveTo(goScoreBall, iTween.Hash(
                "position", mScorePos,
                "islocal", true,
                "time",THROW_TIME,
                "oncomplete", (System.Action<float>)((x) => {
                    // On arrival, the score is added and the highlight restarts. The flicker
                    // counters are reset so that the flicker begins on a visible frame, since
                    // count 0 gives alpha 1.
                    mScore += val;
                    scoreLabel.text = mScore.ToString();
                    mHighlightTimer = HighlightTime;
                    mTime4Flicker = 0;
                    mCount4Flicker = 0;
                    }),
                "easetype", iTween.EaseType.easeOutQuint));

            // Scale and spin are applied to the TransformProxy child, so they run alongside the
            // position tween on the root without interfering.
            Transform transform = MwUtil.FindChildRecursive(goScoreBall.transform, "TransformProxy");

            transform.localScale = new Vector3(START_SCALE, START_SCALE, 1);

            iTween.ScaleTo(transform.gameObject, iTween.Hash(
                "scale", new Vector3(END_SCALE, END_SCALE, 1),
                "islocal", true,
                "time", THROW_TIME,
                "easetype", iTween.EaseType.easeOutQuint));

            iTween.RotateAdd(transform.gameObject, iTween.Hash(
                "amount", new Vector3(0, 0, 360 * ROTATE_COUNT),
                "islocal", true,
                "time", THROW_TIME,
                "easetype", iTween.EaseType.easeOutQuint));

            // Delayed by THROW_TIME so the stretch starts only once the throw has finished.
            iTween.ScaleTo(transform.gameObject, iTween.Hash(
                "scale", new Vector3(HIDE_WIDTH_SCALE, END_SCALE, 1),
                "islocal", true,
                "delay", THROW_TIME,
                "time", HIDE_TIME,
                "easetype", iTween.EaseType.easeOutQuint));

            // Fades the ball's UIPanelAlphaEx from 1 to 0 after the throw and destroys the ball
            // when the fade completes.
            iTween.ValueTo(goScoreBall, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "delay",THROW_TIME,
                "time", HIDE_TIME,
                "onupdate", (System.Action<float>)((x) => {
                        goScoreBall.GetComponent<UIPanelAlphaEx>().alpha = x;
                    }),
                "oncomplete", (System.Action<float>)((x) => {
                        Destroy(goScoreBall);
                    }),
                "easetype", iTween.EaseType.easeOutQuint));
        }
        else {
            // When the point is behind the camera, no ball is spawned and the score changes at
            // once. The flicker counters are not reset on this path.
            mScore += val;
            scoreLabel.text = mScore.ToString();
            mHighlightTimer = HighlightTime;
        }
    }

    int mScore;

	// Use this for initialization
	void Start () {
        mScore = 0;
        mHighlightTimer = 0;
        // HighlightTime is assigned here, so any value set before Start runs is replaced by 2
        // seconds.
        HighlightTime = 2;

        mScoreRoot = MwUtil.FindChildRecursive(transform, "ScoreRoot").gameObject;
        mPanelAlpha = GetComponentsInChildren<UIPanelAlphaEx>(true)[0];

        Transform cameraSpaceUI = null;

        // Keeps the last UIRoot whose child camera is orthographic, and looks for HUDPanel under
        // it.
        List<UIRoot> roots = UIRoot.list;
        foreach (var root in roots) {
            Camera cam = root.gameObject.GetComponentInChildren<Camera>();
            if (cam.orthographic) {
                cameraSpaceUI = root.transform;
            }
        }

        // If HUDPanel is not found, mGOHUDPanel stays null.
        Transform trHud = MwUtil.FindChildRecursive(cameraSpaceUI.transform, "HUDPanel");
        if (trHud != null) {
            mGOHUDPanel = trHud.gameObject;
        }

        mGOResScoreBall = Resources.Load("GUI/Templates/ScoreBall") as GameObject;
        mScorePos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

        // Runs only while shown. The timer counts down, and while it is positive the flicker step
        // advances. The while loop drops whole steps, so a long frame advances the count by one
        // only: dt 0.1 removes three steps and adds 1. An odd count hides the panel.
        if (mIsShow && scoreLabel != null) {
            scoreLabel.text = mScore.ToString();

            float dt = Time.deltaTime;

            mHighlightTimer -= dt;
            if (mHighlightTimer > 0) {
                mTime4Flicker += dt;
                if (mTime4Flicker >= FLICKER_TIME) {
                    while (mTime4Flicker >= FLICKER_TIME)
                        mTime4Flicker -= FLICKER_TIME;
                    ++mCount4Flicker;
                }

                mPanelAlpha.alpha = mCount4Flicker % 2 == 0 ? 1 : 0;
            }
            else if (mHighlightTimer + dt > 0) {
                mPanelAlpha.alpha = 1;
            }

        }
	}

    GameObject mScoreRoot;

    /// <summary>
    /// Scales from 4 down to 1 while fading in over 0.3 s. There is no guard here, so repeated
    /// calls start new tweens.
    /// </summary>
    public void Show()
    {
        mIsShow = true;

        NGUITools.SetActive(mScoreRoot, true);

        float time = 0.3f;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 4f,
            "to", 1f,
            "time", time,
            "onupdate", (System.Action<float>)((s) => {
                    gameObject.transform.localScale = new Vector3(s, s, gameObject.transform.localScale.z);
                }),
            "easetype", iTween.EaseType.easeOutQuint));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", time,
            "onupdate", (System.Action<float>)((x) => {mPanelAlpha.alpha = x;}),
            "easetype", iTween.EaseType.easeOutQuint));
    }

    /// <summary>
    /// Ignored if already hidden. The root is deactivated only after the fade-out completes.
    /// </summary>
    public void Hide()
    {
        if (!mIsShow)
            return;

        mIsShow = false;

        float time = 0.3f;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", time,
            "onupdate", (System.Action<float>)((x) => {mPanelAlpha.alpha = x;}),
            "oncomplete", (System.Action<float>)((x) => {NGUITools.SetActive(mScoreRoot, false);}),
            "easetype", iTween.EaseType.easeOutQuint));
    }
}

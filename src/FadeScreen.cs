using UnityEngine;

/// <summary>
/// Fade screen class.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/UI/Fade Screen")]
public class FadeScreen : MonoBehaviour
{
    /// <summary>
    /// The fade object.
    /// </summary>
    private static GameObject mFadeObject = null;


    /// <summary>
    /// The black texture.
    /// </summary>
    private static Texture2D mFadeTexture = null;


    /// <summary>
    /// The UITexture.
    /// </summary>
    private static UITexture mUITexture = null;


    /// <summary>
    /// The box collider.
    /// </summary>
    private static BoxCollider mBoxCollider = null;


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Create a fade object.
        mFadeObject = new GameObject("CL Screen Fade");

        // Make a black image.
        mFadeTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        mFadeTexture.SetPixel(0, 0, Color.black);
        mFadeTexture.filterMode = FilterMode.Point;
        mFadeTexture.Apply();

        // Set a black image to the fade object.
        mUITexture = mFadeObject.AddComponent<UITexture>();
        mUITexture.shader = Shader.Find("Unlit/Transparent Colored");
        mUITexture.mainTexture = mFadeTexture;

        // Default opacity is full.
        mUITexture.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Set UIStretch which width and height are fit to an UIRoot.
        UIStretch uiStretch = mFadeObject.AddComponent<UIStretch>();
        uiStretch.style = UIStretch.Style.Both;
    }


	/// <summary>
	/// Start this instance.
	/// </summary>
    private void Start()
    {
        if (UIRoot.list.Count == 1) {
            mFadeObject.transform.parent = UIRoot.list[0].gameObject.transform;
        } else if (UIRoot.list.Count > 1) {
            // The representative UI root.
            foreach (UIRoot uiroot in UIRoot.list) {
                Camera tmpcam = uiroot.gameObject.GetComponentInChildren<Camera>();
                if (tmpcam.orthographic == false) {
                    mFadeObject.transform.parent = uiroot.gameObject.transform;
                    break;
                }
            }
        }

        // Set into invisible plane.
        mFadeObject.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
    }


    /// <summary>
    /// Gets the Z position of the fade object.
    /// </summary>
    /// <returns>The Z position.</returns>
    public static float GetZPos()
    {
        float ret = 0.0f;

        if (mFadeObject != null) {
            ret = mFadeObject.transform.localPosition.z;
        }

        return ret;
    }


    /// <summary>
    /// Fades the screen.
    /// </summary>
    /// <param name="start">Start value.</param>
    /// <param name="end">End value</param>
    /// <param name="time">Fade time.</param>
    public static void FadeTo(float start, float end, float time)
    {
        if (mBoxCollider == null) {
            // Add a collider.
            mBoxCollider = NGUITools.AddWidgetCollider(mUITexture.gameObject);
        }

        NGUITools.SetActive(mFadeObject, true);

        iTween.ValueTo(
            mFadeObject,
            iTween.Hash(
                "from",
                start,
                "to",
                end,
                "time",
                time,
                "onupdate",
                (System.Action<float>)((x) => {
                        mUITexture.color = new Color(1.0f, 1.0f, 1.0f, x);
                    }),
                "oncomplete",
                (System.Action<float>)((x) => {
                        if (end < 1.0f) {
                            // Remove the collider.
                            GameObject.Destroy(mBoxCollider);
                            mBoxCollider = null;
                            NGUITools.SetActive(mFadeObject, false); // set invisible.
                        }
                    }),
                "easetype",
                iTween.EaseType.linear
                )
            );
    }
	
    
    /// <summary>
    /// Fade-in.
    /// </summary>
    /// <param name="time">Fade time.</param>
    public static void FadeIn(float time)
    {
        FadeTo(1.0f, 0.0f, time);
    }
	
    
    /// <summary>
    /// Fade-out.
    /// </summary>
    /// <param name="time">Fade time.</param>
    public static void FadeOut(float time)
    {
        FadeTo(0.0f, 1.0f, time);
    }
}

using UnityEngine;

/// <summary>
/// Block Input class.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/UI/Block Input")]
public class BlockInput : MonoBehaviour
{
    /// <summary>
    /// The BlockInput object.
    /// </summary>
    private static GameObject mBlockObject = null;

    /// <summary>
    /// The box collider.
    /// </summary>
    private static BoxCollider mBoxCollider = null;

    /// <summary>
    /// The black texture.
    /// </summary>
    private static Texture2D mTex = null;


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Create a blocker.
        mBlockObject = new GameObject("Input Blocker");

        // Make a black image.
        mTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        mTex.SetPixel(0, 0, Color.black);
        mTex.filterMode = FilterMode.Point;
        mTex.Apply();

        // Set a black image to the blocker.
        UITexture uitex = mBlockObject.AddComponent<UITexture>();
        uitex.shader = Shader.Find("Unlit/Transparent Colored");
        uitex.mainTexture = mTex;

        // Default opacity is zero.
        uitex.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }


	/// <summary>
	/// Start this instance.
	/// </summary>
    private void Start()
    {
        // Set some components.
        UIStretch uiStretch = mBlockObject.AddComponent<UIStretch>();
        uiStretch.style = UIStretch.Style.Both;

        if (UIRoot.list.Count == 1) {
            mBlockObject.transform.parent = UIRoot.list[0].gameObject.transform;
            uiStretch.uiCamera = UIRoot.list[0].gameObject.GetComponentInChildren<Camera>();
        } else if (UIRoot.list.Count > 1) {
            // The representative UI root.
            foreach (UIRoot uiroot in UIRoot.list) {
                Camera tmpcam = uiroot.gameObject.GetComponentInChildren<Camera>();
                if (tmpcam.orthographic) {
                    mBlockObject.transform.parent = uiroot.gameObject.transform;
                    uiStretch.uiCamera = tmpcam;
                    break;
                }
            }
        }

        mBlockObject.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
    }


    /// <summary>
    /// Eanble input blocker.
    /// </summary>
    public static void Enable()
    {
        NGUITools.SetActive(mBlockObject, true);
        if (mBoxCollider == null) {
            // Add a collider.
            mBoxCollider = NGUITools.AddWidgetCollider(mBlockObject);
        }
    }


    /// <summary>
    /// Disable input blocker.
    /// </summary>
    public static void Disable()
    {
        if (mBoxCollider != null) {
            // Remove the collider.
            GameObject.Destroy(mBoxCollider);
            mBoxCollider = null;
        }
        NGUITools.SetActive(mBlockObject, false);
    }
}

using UnityEngine;

/// <summary>
/// Flicker widget.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/UI/Flicker Widget")]
public class FlickerWidget : MonoBehaviour
{
    /// <summary>
    /// Cycle time.
    /// </summary>
    public float cycleTime = 0.2f;


    /// <summary>
    /// Max alpha value.
    /// </summary>
    public float maxAlpha = 1.0f;


    /// <summary>
    /// Min alpha value.
    /// </summary>
    public float minAlpha = 0.5f;


    /// <summary>
    /// Alpha distance.
    /// </summary>
    float alphaDist;


    /// <summary>
    /// +/- sign.
    /// </summary>
    float sign = -1.0f;


    /// <summary>
    /// The UIPanelAlphaEx.
    /// </summary>
    UIPanelAlphaEx mPA;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
        if (widgets.Length > 0) {
            mPA = gameObject.GetComponent<UIPanelAlphaEx>();
            if (mPA == null) {
                mPA = gameObject.AddComponent<UIPanelAlphaEx>();
            }
        }

        alphaDist = maxAlpha - minAlpha;
    }


	/// <summary>
    /// Update this instance.
	/// </summary>
    void Update()
    {
        if (mPA != null) {
            mPA.alpha += (sign * alphaDist * Time.deltaTime / (cycleTime / 2.0f));
            if (mPA.alpha >= maxAlpha) {
                mPA.alpha = maxAlpha;
                sign = -1.0f;
            } else if (mPA.alpha < minAlpha) {
                mPA.alpha = minAlpha;
                sign = 1.0f;
            }
        }
    }
}

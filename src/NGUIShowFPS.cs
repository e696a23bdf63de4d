/*
 * At startup, builds an NGUI label anchored to the top-right of the UI camera, then refreshes it
 * about once a second with the average frame time and frame rate.
 */
using UnityEngine;

public class NGUIShowFPS : MonoBehaviour
{
    float updateInterval = 1f;
    float lastInterval;
    int frames;
    UILabel lblFPS;

    void Start()
    {
        Camera orthoCamera = null;
        // The loop stops at the first camera under a UIRoot that is orthographic.
        foreach (UIRoot uiroot in UIRoot.list)
        {
            orthoCamera = uiroot.gameObject.GetComponentInChildren<Camera>();
            if (orthoCamera != null && orthoCamera.orthographic)
                break;
        }

        if (orthoCamera != null)
        {
            // panel
            GameObject goPanel = NGUITools.AddChild(this.gameObject);
            UIPanel thePanel = goPanel.AddComponent<UIPanel>();
            thePanel.transform.localPosition = new Vector3(0, 0, -100f);

            // label
            lblFPS = NGUITools.AddWidget<UILabel>(thePanel.gameObject);
            lblFPS.pivot = UIWidget.Pivot.TopRight;

            // Loads the fonts so FindObjectsOfTypeAll can see them; if none is named Play24, the
            // label keeps no font.
            Resources.LoadAll("GUI/Fonts", typeof(UIFont));
            UIFont[] allFonts = Resources.FindObjectsOfTypeAll(typeof(UIFont)) as UIFont[];
            foreach (UIFont fnt in allFonts)
            {
                if (fnt.name == "Play24")
                {
                    lblFPS.font = fnt;
                    lblFPS.transform.localScale = new Vector3(18, 18, 1);
                    break;
                }
            }

            UIAnchor ThisAnchor = lblFPS.gameObject.AddComponent<UIAnchor>();
            ThisAnchor.uiCamera = orthoCamera;
            ThisAnchor.side = UIAnchor.Side.TopRight;
        }
    }

    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        // lastInterval starts at 0, so the first reading averages over all the time since startup.
        if (timeNow > lastInterval + updateInterval)
        {
            // Example: 62 frames over 1.04 seconds gives 59.62 FPS and 16.8 ms. Max keeps the
            // division finite when fps is 0.
            float fps = frames / (timeNow - lastInterval);
            float ms = 1000.0f / Mathf.Max(fps, 0.001f);
            if (lblFPS != null)
                lblFPS.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS";
            frames = 0;
            lastInterval = timeNow;
        }
    }
}

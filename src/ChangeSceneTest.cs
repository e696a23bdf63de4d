using UnityEngine;

/// <summary>
/// Change scene test.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/Test/Change Scene Test")]
public class ChangeSceneTest : MonoBehaviour {
    /// <summary>
    /// The object for async loading.
    /// </summary>
    private AsyncOperation mAsync = null;


    /// <summary>
    /// The flag.
    /// </summary>
    private bool mIsLoading = false;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (mIsLoading) {
            UILabel label = null;
            GameObject labelobj = GameObject.Find("LabelDebug");
            if (labelobj != null) {
                label = labelobj.GetComponent<UILabel>();
            }

            if (mAsync.isDone) {
                mIsLoading = false;
                if (label != null) {
                    label.text = "LOADING... 100%";
                }
            } else {
                if (label != null) {
                    label.text = "LOADING... " + ((int)(mAsync.progress * 100.0f)).ToString();
                }
            }
        }
    }


    /// <summary>
    /// On click.
    /// </summary>
    private void OnClick()
    {
        if (Application.loadedLevelName == "uitest") {
            mIsLoading = true;
            mAsync = Application.LoadLevelAsync("uitest2");
        } else if (Application.loadedLevelName == "uitest2") {
            mIsLoading = true;
            mAsync = Application.LoadLevelAsync("uitest");
        }
    }
}

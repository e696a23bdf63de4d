/*
 * Builds a loading overlay from a prefab, keeps it hidden, and exposes it through a lazily found
 * singleton. Awake creates the prefab and caches its gauge, caption, image, spinner and
 * loading-label parts by child name. Start then points every anchor under it at the first
 * orthographic NGUI camera. Show and Hide toggle the overlay, guarded by IsShow; Show picks
 * picture-and-gauge mode or spinner mode from the image name, while Progress resizes the gauge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Loading Screen")]
public class UILoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance on its first lookup and null until then.
	/// </summary>
	private static UILoadingScreen instance = null;
 
	public GameObject prefabLoadingScreen = null;
	
	private GameObject mLoadingScreenRoot = null;
	private UISprite mUIGauge = null;
	private UILabel mUIText = null;
	private UITexture mUITexture = null;
	private GameObject mGOLoadingCircle = null;
	private UILabel mUILoadingText = null;
	/// <summary>
	/// The image's anchor offset as set in the prefab, captured in Awake so Show can restore it
	/// each time a picture is loaded.
	/// </summary>
	private Vector2 mImageAnchorOffest = Vector2.zero;
	private Material mCreatedMaterial = null;
	
	public bool IsShow {
		get;
		private set;
	}
	
	public string Text {
		get {
			if (mUIText != null) {
				return mUIText.text;
			}
			return string.Empty;
		}
		
		set {
			if (mUIText != null) {
				mUIText.text = value;
			}
		}
	}
	
	void Awake()
	{
		IsShow = false;
		
		// Runs only when a prefab is assigned; otherwise every cached part stays null and Text,
		// Progress and OnDestroy do nothing.
		if (mLoadingScreenRoot == null && prefabLoadingScreen != null) {
			mLoadingScreenRoot = NGUITools.AddChild(gameObject, prefabLoadingScreen);
			
			Transform goNGUIGauge = MwUtil.FindChildRecursive(mLoadingScreenRoot.transform, "LoadingGauge");
			if (goNGUIGauge != null) {
				mUIGauge = goNGUIGauge.GetComponent<UISprite>();
			}
			
			Transform goUIText = MwUtil.FindChildRecursive(mLoadingScreenRoot.transform, "Label");
			if (goUIText != null) {
				mUIText = goUIText.GetComponent<UILabel>();
			}
			
			Transform goUITexture = MwUtil.FindChildRecursive(mLoadingScreenRoot.transform, "Image");
			if (goUITexture != null) {
				mUITexture = goUITexture.GetComponent<UITexture>();
				UIAnchor anchor = goUITexture.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					mImageAnchorOffest = anchor.relativeOffset;
				}
			}
			
			Transform goLoadingCircle = MwUtil.FindChildRecursive(mLoadingScreenRoot.transform, "LoadingCircle");
			if (goLoadingCircle != null) {
				mGOLoadingCircle = goLoadingCircle.gameObject;
			}
			
			Transform goUILoadingText = MwUtil.FindChildRecursive(mLoadingScreenRoot.transform, "LoadingText");
			if (goUILoadingText != null) {
				mUILoadingText = goUILoadingText.GetComponent<UILabel>();
			}

			// Sets the gauge to its minimum width before the root is hidden, so the bar starts
			// nearly empty the first time it appears.
			Progress(0.01f);
			
			NGUITools.SetActive(mLoadingScreenRoot, false);
		}
	}
	
	void Start () 
	{
		if (mLoadingScreenRoot != null) {
			Camera foundCamera = null;
		
			List<UIRoot> allRoots = UIRoot.list;
			foreach (UIRoot root in allRoots) {
				Camera cam = root.gameObject.GetComponentInChildren<Camera>();
				if (cam != null && cam.orthographic) {
					foundCamera = cam;
					break;
				}
			}
			
			if (foundCamera != null) {
				// Passing true includes inactive children, which is needed because Awake left the
				// root inactive.
				UIAnchor[] uiAnchors = mLoadingScreenRoot.GetComponentsInChildren<UIAnchor>(true);
				foreach (UIAnchor uiAnchor in uiAnchors) {
					uiAnchor.uiCamera = foundCamera;
				}
			}
		}
	}
	
	void OnDestroy() 
	{
		if (mUITexture != null) {
			// Only the texture assigned by the most recent Show with an image is unloaded.
			Resources.UnloadAsset(mUITexture.mainTexture);
		}
	}

    public static UILoadingScreen Instance
	{
		get {
			if (null == instance) {
				// Logs and returns null when no such component exists in the scene; later calls
				// search again.
				instance = FindObjectOfType(typeof(UILoadingScreen)) as UILoadingScreen;
				if (null == instance) {
					Debug.Log("Failed to get UILoadingScreen.Instance");
				}
			}
	
			return instance;
		}
	}
    
    public void Show(string imageName="", string text="")
	{
        // A second Show while the overlay is visible is ignored, so a new image or text needs Hide
        // first.
        if (IsShow) {
            return;
        }
        
        IsShow = true;
		
		NGUITools.SetActive(mLoadingScreenRoot, true);
		
		mLoadingScreenRoot.transform.localPosition = new Vector3(0, 0, FadeScreen.GetZPos()-1);
		
		Text = text;
		
		// When the prefab has no Image child, neither branch runs, and the gauge, spinner and
		// loading label keep their previous state.
		if (mUITexture != null) {
			if (!string.IsNullOrEmpty(imageName)) {
				NGUITools.SetActive(mUITexture.gameObject, true);
				if (mCreatedMaterial != null) {
					Destroy(mCreatedMaterial);
				}
				mCreatedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				mUITexture.material = mCreatedMaterial;
				mUITexture.mainTexture = Resources.Load("GUI/Images/" + imageName, typeof(Texture2D)) as Texture2D;
				mUITexture.MakePixelPerfect();
				
				UIAnchor anchor = mUITexture.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					anchor.relativeOffset = mImageAnchorOffest;
				}
				
				if (mUIGauge != null) {
					NGUITools.SetActive(mUIGauge.gameObject, true);
				}
				
				if (mGOLoadingCircle != null) {
					NGUITools.SetActive(mGOLoadingCircle, false);
				}
				
				if (mUILoadingText != null) {
					NGUITools.SetActive(mUILoadingText.gameObject, false);
				}
			}
			else {
				NGUITools.SetActive(mUITexture.gameObject, false);
				
				if (mUIGauge != null) {
					NGUITools.SetActive(mUIGauge.gameObject, false);
				}
				
				if (mGOLoadingCircle != null) {
					NGUITools.SetActive(mGOLoadingCircle, true);
				}
				
				if (mUILoadingText != null) {
					NGUITools.SetActive(mUILoadingText.gameObject, true);
				}
			}
		}
	}
	
	public void Hide()
	{
        if (!IsShow) {
            return;
        }
		
        IsShow = false;
        
		NGUITools.SetActive(mLoadingScreenRoot, false);
	}

    public void Progress(float progress)
    {
        if (mUIGauge != null) {
			// Clamps the value to at least 0.01 so the bar never vanishes. For example, 0.5 on a
			// 960 by 640 screen gives a bar 480 wide and 16 high.
			progress = Mathf.Max(progress, 0.01f);
            mUIGauge.transform.localScale = new Vector3(progress*UITools.Instance.ScreenWidth, UITools.Instance.ScreenHeight/40, 1);
        }
    }
}

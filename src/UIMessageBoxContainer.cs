/*
 * The game's one message box, behind the UIMessageBox facade. Get finds the container in the scene
 * or makes one, under the UI root of the orthographic UI camera when there is one. Show puts a box
 * with a title, a body and one button (OK) or two (OK and Cancel, when cancelText is given) on
 * screen; okText defaults to "OK". While a box is up, Show returns false and leaves it as it is, so
 * callers hide the old box first. A button closes the box and then calls back: OK with true to the
 * ok callback, Cancel with false to the cancel callback, or to the ok callback when there is none.
 * Hide closes the box without calling back. The box is made of plain objects, built the first time
 * (objects of these names already under the container are used as they are):
 *   UIMessageBoxContainer (UIPanel)
 *     MessageBox
 *       Blocker (a collider behind the box: nothing under it takes touches)
 *       Frame (UITexture), Title (UILabel), Body (UILabel)
 *       ButtonOK, ButtonCancel (BoxCollider, UIEventListener; children Background (UITexture)
 *         and Label (UILabel))
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MW Scripts/UI/Message Box Container")]
public class UIMessageBoxContainer : MonoBehaviour
{
	public delegate void Callback(bool response);
	
	#region variables
	static private UIMessageBoxContainer instance = null;
	
	private const float BOX_WIDTH = 520.0f;
	private const float BOX_HEIGHT = 300.0f;
	private const float BUTTON_WIDTH = 180.0f;
	private const float BUTTON_HEIGHT = 56.0f;
	private const float BUTTON_POS_Y = -100.0f;
	private const float BUTTON_GAP_X = 120.0f;			// x of each button when there are two
	private const float TITLE_SIZE = 28.0f;
	private const float TEXT_SIZE = 22.0f;
	private const int DEPTH = 100;
	
	private GameObject mBox;
	private UILabel mTitle;
	private UILabel mBody;
	private GameObject mButtonOK;
	private GameObject mButtonCancel;
	private UILabel mOKLabel;
	private UILabel mCancelLabel;
	
	private Callback mOkCallback;
	private Callback mCancelCallback;
	private bool mIsShow = false;
	#endregion
	#region go functions
	void Awake()
	{
		instance = this;
		Build();
		mBox.SetActive(false);
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	#endregion
	#region public functions
	static public UIMessageBoxContainer Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(UIMessageBoxContainer)) as UIMessageBoxContainer;
			
			if (instance == null)
			{
				GameObject go = new GameObject("UIMessageBoxContainer");
				Transform root = FindUIRoot();
				if (root != null)
				{
					go.layer = root.gameObject.layer;
					MwUtil.AttachKeepLocal(root, go.transform);
				}
				// in front of the rest of the UI
				go.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);
				
				instance = go.AddComponent<UIMessageBoxContainer>();
			}
		}
		
		return instance;
	}
	
	public bool Show(string title, string body, string okText, string cancelText, Callback okCallback, Callback cancelCallback)
	{
		if (mIsShow)
		{
			return false;
		}
		
		Build();
		
		mOkCallback = okCallback;
		mCancelCallback = cancelCallback;
		
		bool hasTitle = !string.IsNullOrEmpty(title);
		mTitle.text = hasTitle ? title : string.Empty;
		mTitle.gameObject.SetActive(hasTitle);
		
		mBody.text = (body != null) ? body : string.Empty;
		
		mOKLabel.text = string.IsNullOrEmpty(okText) ? "OK" : okText;
		
		bool hasCancel = !string.IsNullOrEmpty(cancelText);
		if (hasCancel)
		{
			mCancelLabel.text = cancelText;
			mButtonOK.transform.localPosition = new Vector3(-BUTTON_GAP_X, BUTTON_POS_Y, 0.0f);
			mButtonCancel.transform.localPosition = new Vector3(BUTTON_GAP_X, BUTTON_POS_Y, 0.0f);
		}
		else
		{
			mButtonOK.transform.localPosition = new Vector3(0.0f, BUTTON_POS_Y, 0.0f);
		}
		mButtonCancel.SetActive(hasCancel);
		
		mIsShow = true;
		mBox.SetActive(true);
		
		return true;
	}
	
	// Closes the box (the callbacks are dropped); true: no box is on screen any more.
	public bool Hide()
	{
		mIsShow = false;
		mOkCallback = null;
		mCancelCallback = null;
		
		if (mBox != null)
		{
			mBox.SetActive(false);
		}
		
		return true;
	}
	#endregion
	#region private & protected functions
	private static Transform FindUIRoot()
	{
		List<UIRoot> roots = UIRoot.list;
		if (roots == null || roots.Count == 0)
		{
			return null;
		}
		
		// The representative UI root: the one of the orthographic camera.
		foreach (UIRoot root in roots)
		{
			if (root == null)
			{
				continue;
			}
			
			Camera cam = root.gameObject.GetComponentInChildren<Camera>();
			if (cam != null && cam.orthographic)
			{
				return root.transform;
			}
		}
		
		return (roots[0] != null) ? roots[0].transform : null;
	}
	
	private static UIFont FindFont()
	{
		Resources.LoadAll("GUI/Fonts", typeof(UIFont));
		UIFont[] allFonts = Resources.FindObjectsOfTypeAll(typeof(UIFont)) as UIFont[];
		UIFont found = null;
		
		if (allFonts != null)
		{
			foreach (UIFont fnt in allFonts)
			{
				if (fnt.name == "Play24")
				{
					return fnt;
				}
				if (found == null)
				{
					found = fnt;
				}
			}
		}
		
		return found;
	}
	
	// Finds the box's objects, making the missing ones.
	private void Build()
	{
		if (mBox != null)
		{
			return;
		}
		
		if (GetComponent<UIPanel>() == null)
		{
			gameObject.AddComponent<UIPanel>();
		}
		
		UIFont font = FindFont();
		Texture2D white = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		white.SetPixel(0, 0, Color.white);
		white.filterMode = FilterMode.Point;
		white.Apply();
		
		mBox = Child(transform, "MessageBox");
		
		GameObject blocker = Child(mBox.transform, "Blocker");
		BoxCollider blockerCollider = blocker.GetComponent<BoxCollider>();
		if (blockerCollider == null)
		{
			blockerCollider = blocker.AddComponent<BoxCollider>();
			blockerCollider.size = new Vector3(10000.0f, 10000.0f, 1.0f);
			blockerCollider.center = new Vector3(0.0f, 0.0f, 10.0f);
		}
		
		GameObject frame = Child(mBox.transform, "Frame");
		MakeTexture(frame, white, new Color(0.05f, 0.08f, 0.1f, 0.9f), BOX_WIDTH, BOX_HEIGHT, DEPTH);
		
		mTitle = MakeLabel(Child(mBox.transform, "Title"), font, TITLE_SIZE, new Vector3(0.0f, 110.0f, -1.0f));
		mBody = MakeLabel(Child(mBox.transform, "Body"), font, TEXT_SIZE, new Vector3(0.0f, 20.0f, -1.0f));
		mBody.lineWidth = (int)(BOX_WIDTH - 60.0f);
		
		mButtonOK = MakeButton("ButtonOK", font, white, out mOKLabel);
		UIEventListener.Get(mButtonOK).onClick = OnButtonOK;
		
		mButtonCancel = MakeButton("ButtonCancel", font, white, out mCancelLabel);
		UIEventListener.Get(mButtonCancel).onClick = OnButtonCancel;
	}
	
	private GameObject Child(Transform parent, string childName)
	{
		Transform found = parent.Find(childName);
		if (found != null)
		{
			return found.gameObject;
		}
		
		GameObject go = new GameObject(childName);
		go.layer = parent.gameObject.layer;
		MwUtil.AttachKeepLocal(parent, go.transform);
		return go;
	}
	
	private UILabel MakeLabel(GameObject go, UIFont font, float size, Vector3 pos)
	{
		UILabel label = go.GetComponent<UILabel>();
		if (label == null)
		{
			label = go.AddComponent<UILabel>();
			label.font = font;
			label.depth = DEPTH + 2;
			go.transform.localPosition = pos;
			go.transform.localScale = new Vector3(size, size, 1.0f);
		}
		return label;
	}
	
	private void MakeTexture(GameObject go, Texture2D tex, Color color, float width, float height, int depth)
	{
		if (go.GetComponent<UITexture>() != null)
		{
			return;
		}
		
		UITexture uitex = go.AddComponent<UITexture>();
		uitex.shader = Shader.Find("Unlit/Transparent Colored");
		uitex.mainTexture = tex;
		uitex.color = color;
		uitex.depth = depth;
		go.transform.localScale = new Vector3(width, height, 1.0f);
	}
	
	private GameObject MakeButton(string buttonName, UIFont font, Texture2D tex, out UILabel label)
	{
		GameObject button = Child(mBox.transform, buttonName);
		
		BoxCollider col = button.GetComponent<BoxCollider>();
		if (col == null)
		{
			col = button.AddComponent<BoxCollider>();
			col.size = new Vector3(BUTTON_WIDTH, BUTTON_HEIGHT, 1.0f);
			col.center = new Vector3(0.0f, 0.0f, -2.0f);
		}
		
		GameObject background = Child(button.transform, "Background");
		MakeTexture(background, tex, new Color(0.25f, 0.35f, 0.45f, 1.0f), BUTTON_WIDTH, BUTTON_HEIGHT, DEPTH + 1);
		
		label = MakeLabel(Child(button.transform, "Label"), font, TEXT_SIZE, new Vector3(0.0f, 0.0f, -1.0f));
		return button;
	}
	#endregion
	#region callback functions of go(s) created
	private void OnButtonOK(GameObject go)
	{
		if (!mIsShow)
		{
			return;
		}
		
		// Closed before the call back, so the callback may show the next box.
		Callback callback = mOkCallback;
		Hide();
		
		if (callback != null)
		{
			callback(true);
		}
	}
	
	private void OnButtonCancel(GameObject go)
	{
		if (!mIsShow)
		{
			return;
		}
		
		Callback callback = (mCancelCallback != null) ? mCancelCallback : mOkCallback;
		Hide();
		
		if (callback != null)
		{
			callback(false);
		}
	}
	#endregion
	#region properties
	// True while a box is on screen (no container is made to answer).
	static public bool IsShow
	{
		get
		{
			return instance != null && instance.mIsShow;
		}
	}
	#endregion
}

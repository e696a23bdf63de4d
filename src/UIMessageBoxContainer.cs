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
 *       Title (UILabel), Body (UILabel)
 *       ButtonOK, ButtonCancel (collider, UIEventListener; child Label (UILabel))
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/UI/Message Box Container")]
public class UIMessageBoxContainer : MonoBehaviour
{
	public delegate void Callback(bool response);
	
	#region variables
	static private UIMessageBoxContainer instance = null;
	
	private GameObject mBox;
	private UILabel mTitle;
	private UILabel mBody;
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
	// The UI root of the orthographic UI camera, else the first one.
	private static Transform FindUIRoot()
	{
		foreach (UIRoot root in UIRoot.list)
		{
			Camera cam = root.gameObject.GetComponentInChildren<Camera>();
			if (cam != null && cam.orthographic)
			{
				return root.transform;
			}
		}
		
		return (UIRoot.list.Count > 0) ? UIRoot.list[0].transform : null;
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
		
		mBox = Child(transform, "MessageBox");
		mTitle = Label(Child(mBox.transform, "Title"));
		mBody = Label(Child(mBox.transform, "Body"));
		MakeButton("ButtonOK", OnButtonOK, out mOKLabel);
		mButtonCancel = MakeButton("ButtonCancel", OnButtonCancel, out mCancelLabel);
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
	
	private UILabel Label(GameObject go)
	{
		UILabel label = go.GetComponent<UILabel>();
		return (label != null) ? label : go.AddComponent<UILabel>();
	}
	
	private GameObject MakeButton(string buttonName, UIEventListener.VoidDelegate onClick, out UILabel label)
	{
		GameObject button = Child(mBox.transform, buttonName);
		label = Label(Child(button.transform, "Label"));
		if (button.GetComponent<Collider>() == null)
		{
			NGUITools.AddWidgetCollider(button);
		}
		UIEventListener.Get(button).onClick = onClick;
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

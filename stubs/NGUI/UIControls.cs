// Stand-in for NGUI's input receivers (UIEventListener, UIButtonMessage, UIButtonColor, UIButton, UICheckbox, UISlider): they act on the OnClick/OnPress/OnDrag messages their object receives; written for this project's build.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	[System.NonSerialized] public object parameter;
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	// The object's listener, added when it has none.
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Sends functionName to target (its own object when target is null), with its own object as the argument.
public class UIButtonMessage : MonoBehaviour
{
	// NGUI's order is OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick; only the names the game uses are declared.
	public enum Trigger { OnClick = 0, OnPress = 3, OnRelease = 4 }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Knows the colour of its target widget (on tweenTarget, its own object by default) as first seen.
public class UIButtonColor : MonoBehaviour
{
	internal GameObject tweenTarget;
	[System.NonSerialized] Color mDefaultColor = Color.white;
	[System.NonSerialized] bool mInitDone;

	void Start() { Init(); }

	internal void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	internal void ShowColor(bool normal, Color other)
	{
		Init();
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w != null) w.color = normal ? mDefaultColor : other;
	}
}

// Enabled means its collider is on (as in NGUI; without a collider the value is held here). A change shows
// the target widget in its own colour or the disabled colour.
public class UIButton : UIButtonColor
{
	internal Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	bool mEnabled = true;

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			bool was = isEnabled;
			mEnabled = value;
			Collider col = collider;
			if (col != null) col.enabled = value;
			if (was != value) ShowColor(value, disabledColor);
		}
	}
}

// A click toggles isChecked. A change calls onStateChange and sends functionName to eventReceiver with the new state.
// As in NGUI, values set before Start are kept quietly; Start then reports the state once (eventReceiver
// defaults to the checkbox's own object then), and the box starts checked unless told otherwise.
// Boxes sharing a radioButtonRoot form a group: once started, checking one unchecks the others under that
// root, and a checked box of a group can't be unchecked by itself.
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;
	public Transform radioButtonRoot;
	bool mChecked = true;
	[System.NonSerialized] bool mStarted;

	public bool isChecked { get { return mChecked; } set { if (radioButtonRoot == null || value || !mStarted) Set(value); } }

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mStarted = true;
		Notify();
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (mChecked == state) return;
		if (mStarted && state && radioButtonRoot != null)
			foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (other != this && other.radioButtonRoot == radioButtonRoot) other.Set(false);
		mChecked = state;
		if (mStarted) Notify();
	}

	void Notify()
	{
		if (onStateChange != null) onStateChange(mChecked);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}
}

// sliderValue (0..1) scales the foreground's width from its full size (its scale when first used). A change
// sends functionName to eventReceiver with the new value; as in NGUI, Start reports the value once.
public class UISlider : IgnoreTimeScale
{
	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float mValue = 1f;
	[System.NonSerialized] Transform mSizedForeground;
	[System.NonSerialized] Vector3 mFullSize;

	public float sliderValue { get { return mValue; } set { Set(value, false); } }

	void Start() { Set(mValue, true); }

	void Set(float input, bool force)
	{
		if (foreground != null && mSizedForeground != foreground)
		{
			mSizedForeground = foreground;
			mFullSize = foreground.localScale;
		}
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		if (!force && val == mValue) return;
		mValue = val;
		if (foreground != null) foreground.localScale = new Vector3(mFullSize.x * val, mFullSize.y, mFullSize.z);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
	}
}

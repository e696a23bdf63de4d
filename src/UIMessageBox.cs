/*
 * Static facade over UIMessageBoxContainer. Each Show overload fills in the title, button texts
 * and callbacks it does not take, then forwards to the container; it returns false when no
 * container is found. Hide returns true when there is no container to hide. EmptyOkCallback hands
 * out one cached delegate that ignores the response.
 */
using UnityEngine;


[AddComponentMenu("MW Scripts/UI/Message Box")]
public class UIMessageBox : MonoBehaviour
{
	#region variables
	static private UIMessageBox instance = null;
	private static UIMessageBoxContainer.Callback mEmptyCallback;
	#endregion
	#region go functions

	public new static bool Hide()
	{
		UIMessageBoxContainer container = UIMessageBoxContainer.Get();
		if (container)
			return container.Hide();
		return true;
	}
	
	public static bool Show(string body,
		string okText,
		UIMessageBoxContainer.Callback okCallback)
	{
		UIMessageBoxContainer container = UIMessageBoxContainer.Get();
		if (container)
			return container.Show("", body, okText, 
				null, okCallback, null);
		return false;
	}

	public static bool Show(string body,
		UIMessageBoxContainer.Callback okCallback)
	{
		UIMessageBoxContainer container = UIMessageBoxContainer.Get();
		if (container)
			return container.Show("", body, null, 
				null, okCallback, null);
		return false;
	}

	public static bool Show(string title, 
		string body,
		string okText,
		UIMessageBoxContainer.Callback okCallback)
	{
		UIMessageBoxContainer container = UIMessageBoxContainer.Get();
		if (container)
			return container.Show(title, body, okText, 
				null, okCallback, null);
		return false;
	}

	public static bool Show(string title, 
		string body,
		string okText,
		string cancelText,
		UIMessageBoxContainer.Callback okCallback)
	{
		UIMessageBoxContainer container = UIMessageBoxContainer.Get();
		if (container)
			return container.Show(title, body, okText, 
				cancelText, okCallback, null);
		return false;
	}
	#endregion
	#region public functions
	#endregion
	#region private & protected functions
	#endregion
	#region event callback functions	
	#endregion
	#region callback functions of go(s) created
	#endregion
	#region properties	
	static public bool IsShow { get { return UIMessageBoxContainer.IsShow; } }

	static public UIMessageBoxContainer.Callback EmptyOkCallback
	{
		get
		{
			return EmptyCallback;
		}
	}

	private static UIMessageBoxContainer.Callback EmptyCallback
	{
		get
		{
			// Created on first use and then reused, so every caller gets the same delegate
			// instance.
			if (mEmptyCallback == null)
			{
				mEmptyCallback = new UIMessageBoxContainer.Callback(EmptyResponse);
			}

			return mEmptyCallback;
		}
	}

	private static void EmptyResponse(bool response)
	{
	}
	#endregion
}

/*
 * Reports UI screen dimensions from the first root in UIRoot.list, falling back to Screen values
 * when the list is empty. A single shared instance comes from the nested class's static field.
 */
using UnityEngine;

public class UITools
{
	UITools()
	{
		Init();
	}

	void Init()
	{
	}

	public bool IsManualHeight
	{
		get
		{
	        if (UIRoot.list.Count == 0) 
				return false;
		    return !UIRoot.list[0].automatic;
		}
	}
	
	public int ScreenWidth
	{
		get
		{
			if (UIRoot.list.Count == 0) 
				return Screen.width;
			if (!UIRoot.list[0].automatic)
			{
				// Scales the width to the manual height while keeping the aspect ratio, so 720 on
				// 1920x1080 gives 1280.
				return (int)Mathf.Ceil((float)UIRoot.list[0].manualHeight * Screen.width / Screen.height);
			}
			return Screen.width;
		}
	}
	
	public int ScreenHeight
	{
		get
		{
	        if (UIRoot.list.Count == 0) 
				return Screen.height;
			return UIRoot.list[0].activeHeight; 
		}
	}

    private class Nested
    {
        static Nested()
        {
        }

        internal static readonly UITools instance = new UITools();
    }
	
	public static UITools Instance
	{
		get
		{
			return Nested.instance;
		}
	}
}

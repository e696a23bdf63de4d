/*
 * Animates the "_Color" of each configured renderer between a start color and an end color,
 * optionally waiting and reversing in a loop. Each ColorGimic keeps its own state machine:
 * OnStartGimic and OnEndGimic set the direction, and Update advances every entry once per frame.
 */
using UnityEngine;
[System.Serializable]
public class ColorGimic {
	public enum GimicState
	{
		NONE,START,END
		,PENDING_START,PENDING_END
	}
	public GameObject node;
	public Color startColor;
	public Color endColor;
	public float time;
	public float waitTime = 0;
	public bool loop = false;
	
	/// <summary>
	/// Runtime-only fields hidden from the Inspector; they hold the current color and the elapsed
	/// or remaining time.
	/// </summary>
	[HideInInspector]
	public Color tempColor;
	[HideInInspector]
	public float tempTime = 0;
	
	[HideInInspector]
	public GimicState state = GimicState.NONE;
	
}

public class StartGimic : MonoBehaviour {

	public bool autoStart = false;
	public ColorGimic[] gimicArray;
	// Use this for initialization
	void Start () {

		// Resets every entry to idle so no animation runs until OnStartGimic is called, here when
		// autoStart is set.
		foreach(ColorGimic elem in gimicArray)
			{
			elem.tempTime=0;
			elem.state = ColorGimic.GimicState.NONE;
			}
		if(autoStart)
		OnStartGimic ();
	}
	
/// <summary>
/// Restarts every entry from startColor toward endColor.
/// </summary>
public void OnStartGimic()
	{
		foreach(ColorGimic elem in gimicArray)
		{
			elem.tempTime=0;
			elem.tempColor=elem.startColor;
			elem.state = ColorGimic.GimicState.START;
		}
	}
	
/// <summary>
/// Sends every entry back toward startColor. tempColor is not reset here, so an entry whose color
/// already equals startColor finishes on the next frame.
/// </summary>
public void OnEndGimic()
	{
		foreach(ColorGimic elem in gimicArray)
		{
			elem.tempTime=0;
			elem.state = ColorGimic.GimicState.END;
		}
	}
	
	void ToStart(ColorGimic g)
	{
		
	}
	
	void ToEnd(ColorGimic g)
	{
		
	}
	void Update ()
	{

		foreach(ColorGimic elem in gimicArray)
		{

			if(elem.node==null)
				continue;
			
			if(elem.state==ColorGimic.GimicState.START)
			{
				// The step ends only when the lerped color matches endColor exactly. Color.Lerp
				// clamps its factor to 0-1, so this holds once the remapped time reaches 1. After
				// that the entry either waits waitTime and reverses, or goes idle.
				if(elem.tempColor==elem.endColor)
				{
					if(elem.loop)
					{
						elem.tempTime=elem.waitTime;
						elem.state = ColorGimic.GimicState.PENDING_END;
					}
					else
					{
						elem.state = ColorGimic.GimicState.NONE;
						elem.tempTime=0;
					}
					continue;
				}
				float t = MwUtil.RemapVal(elem.tempTime,0,elem.time,0, 1);
				elem.tempColor = Color.Lerp(elem.startColor,elem.endColor,t);
				// Writes the current color to the node renderer's material on every frame of the
				// transition.
				elem.node.renderer.material.SetColor("_Color", elem.tempColor);
				elem.tempTime+=Time.deltaTime;
			}
			if(elem.state==ColorGimic.GimicState.END)
			{
				if(elem.tempColor==elem.startColor)
				{
					if(elem.loop)
					{
						elem.tempTime=elem.waitTime;
						elem.state = ColorGimic.GimicState.PENDING_START;
					}
					else
					{
						elem.state = ColorGimic.GimicState.NONE;
						elem.tempTime=0;
					}
					continue;
				}
				float t = MwUtil.RemapVal(elem.tempTime,0,elem.time,0, 1);
				elem.tempColor = Color.Lerp(elem.endColor,elem.startColor,t);
				elem.node.renderer.material.SetColor("_Color", elem.tempColor);
				elem.tempTime+=Time.deltaTime;
			}
			// Counts the wait down by the frame time; with waitTime 1.5, it switches direction on
			// the first frame where the remaining time is 0 or less.
			if(elem.state==ColorGimic.GimicState.PENDING_END)
			{
				if(elem.tempTime<=0)
				{
					elem.tempTime=0;
					elem.state = ColorGimic.GimicState.END;
				}
				elem.tempTime -= Time.deltaTime;
			}
			
			if(elem.state==ColorGimic.GimicState.PENDING_START)
			{
				if(elem.tempTime<=0)
				{
					elem.tempTime=0;
					elem.state = ColorGimic.GimicState.START;
				}
				elem.tempTime -= Time.deltaTime;
			}
		}
		
	}
}

///////////////////////////////////////////////////////////////////////////////
/// MwShowFps.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;


/// <summary>
/// Counts frames and, once more than a second of real time has passed, writes milliseconds per
/// frame and frames per second to a GUIText and restarts the count. The GUIText is created on first
/// use, hidden and not saved, near the upper right of the screen. Disabling the component destroys
/// it. For example, 45 frames over 1.5 s gives 30.00FPS and 33.3ms.
/// </summary>
[ExecuteInEditMode]
public class MwShowFps : MonoBehaviour
{
	double updateInterval = 1.0f;

	GUIText gui;
	
	double	lastInterval;
	int		frames = 0;
	
			
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void OnDisable()
	{
		if (gui)
		{
			DestroyImmediate(gui.gameObject);
		}
	}
	
	void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		
		if( timeNow > lastInterval + updateInterval )
		{
			if (!gui)
			{
				GameObject go = new GameObject("FPS Display");
				go.AddComponent(typeof(GUIText));
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = new Vector3(0.75f, 0.91f, 0);
				
				this.gui = go.guiText;
				
				this.gui.pixelOffset = new Vector2(5f , 55f);
			}
			
			float fps = (float)( frames / (timeNow - lastInterval) );
			float ms = 1000.0f/Mathf.Max(fps, 0.00001f);
			
			gui.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS" ;
			frames = 0;
			lastInterval = timeNow;
		}
	}
}

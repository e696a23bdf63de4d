/*
 * Crossfades between "activate" and "deactivate" clips on the object's Animation component over
 * 0.4 seconds, stopping all other clips. state remembers the last request, so repeating it does
 * not restart the clip.
 */
using UnityEngine;

public class HighPartAnimation : MonoBehaviour
{
	private HighPartState state;
	private enum HighPartState
	{
		NONE,
		ACTIVATE,
		DEACTIVATE
	}
	
	// Use this for initialization
	void Start()
	{
		state = HighPartState.NONE;
	}
	
	public void OnActivate()
	{
		// With no Animation component nothing plays and state stays unchanged.
		if (animation && (state != HighPartState.ACTIVATE))
		{
			animation.CrossFade("activate", 0.4f, PlayMode.StopAll);
			state = HighPartState.ACTIVATE;
		}
	}
	
	public void OnDeactivate()
	{
		if (animation && (state != HighPartState.DEACTIVATE))
		{
            animation.CrossFade("deactivate", 0.4f, PlayMode.StopAll);
			state = HighPartState.DEACTIVATE;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}

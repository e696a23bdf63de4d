/*
 * Tags a collider with its shooter so that shooter's own beams pass through it.
 */
using UnityEngine;

public class BeamShield : MonoBehaviour
{
	[HideInInspector]
    public int shooterInstanceID;

	void Start ()
	{
	}
	
	void Update ()
	{
	
	}
}

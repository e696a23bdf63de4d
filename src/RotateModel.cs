/*
 * Spins the object about one of its local axes every frame.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/Misc./Rotate Model")]
public class RotateModel: MonoBehaviour
{
	public float degreePerFrame = 0f;
	public float degreePerSecond = 30f;
    public Vector3 axis = Vector3.forward;
	
	// Use this for initialization
	void Start ()
	{
	}
	
    void Update()
    {
        Quaternion rot = gameObject.transform.localRotation;
        Quaternion delta;
		// A nonzero degreePerFrame takes precedence and ties the speed to the frame rate.
		// Otherwise degreePerSecond is scaled by frame time; for example, 30 at 60 fps turns 0.5
		// degrees a frame.
		if (degreePerFrame == 0f)
        	delta = Quaternion.AngleAxis(degreePerSecond * Time.deltaTime, axis);
		else
        	delta = Quaternion.AngleAxis(degreePerFrame, axis);
        // Multiplying on the right applies the turn about the object's own axis.
        gameObject.transform.localRotation = rot * delta;
    }
}

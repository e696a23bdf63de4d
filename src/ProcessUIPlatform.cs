/*
 * Empty component whose Start does nothing, so adding it has no effect.
 */
using UnityEngine;


[AddComponentMenu("MW Scripts/UI/Process UI Platform")]
public class ProcessUIPlatform : MonoBehaviour
{
	
	void Start()
	{
	}
}

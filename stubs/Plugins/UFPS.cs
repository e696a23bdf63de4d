// Stand-in for the UFPS (VisionPunk) explosion component: only its type is used, to recognise
// explosion prefabs; written for this project's build.
using UnityEngine;

public class vp_Explosion : MonoBehaviour
{
	internal vp_Explosion() { }
}

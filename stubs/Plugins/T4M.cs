// Stand-in for the T4M terrain tool's object script: keeps the far view distance it is given (nothing
// is culled); written for this project's build.
using UnityEngine;

public class T4MObjSC : MonoBehaviour
{
	internal T4MObjSC() { }

	public float FarView;
}

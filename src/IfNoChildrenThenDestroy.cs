/*
 * Destroys its own object on the first frame it has no child transforms left.
 */
using UnityEngine;

public class IfNoChildrenThenDestroy : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
		if(transform.childCount == 0)
			Destroy(gameObject);
	}
}

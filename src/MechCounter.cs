/*
 * Keeps a static count of live mechs, adding one on Start and removing one on OnDestroy. Objects
 * whose MwEntityInfo team is 0 are skipped, while objects without MwEntityInfo always count.
 */
using UnityEngine;

public class MechCounter : MonoBehaviour {
	public static int liveMechCount=0;
	
	// Use this for initialization
	void Start () {
		MwEntityInfo info=GetComponent<MwEntityInfo>();
		if(info)
		{
			if(info.team!=0)
			{
				liveMechCount++;
			}
		}
		else
		{
			liveMechCount++;
		}
	}
	
	void OnDestroy () {
		MwEntityInfo info=GetComponent<MwEntityInfo>();
		if(info)
		{
			if(info.team!=0)
			{
				liveMechCount--;
			}
		}
		else
		{
			liveMechCount--;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

//==========================================================
//	MwRegion.cs
//==========================================================
using UnityEngine;

/// <summary>
/// Flashes the material's white _TintColor to full alpha when OnPlayerHit arrives. Update then
/// fades alpha to zero at three units per second through MwUtil.Approach, so a flash lasts about a
/// third of a second.
/// </summary>
public class MwRegion : MonoBehaviour {
	Color color = new Color(1,1,1,0);
	// Use this for initialization
	void Start () {
	
	}
	
	void OnPlayerHit()
	{
		color.a = 1f;
		renderer.material.SetColor("_TintColor", color);
		
		Debug.Log("Receive OnPlayerHit");
	}
	
	// Update is called once per frame
	void Update () {
		color.a = MwUtil.Approach(0f, color.a,3f*Time.deltaTime);
		renderer.material.SetColor("_TintColor", color);		
	}
}

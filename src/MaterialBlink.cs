/*
 * Pulses the material's _TintColor between opaque black and opaque white, completing one cycle
 * every two seconds through PingPong.
 */
using UnityEngine;

public class MaterialBlink : MonoBehaviour {

	Material material;
	Color color = new Color(0,0,0,1);
	
	void Start () {
		
		material = renderer.material;
	
	}

	void Update () {
		
		float p = Mathf.PingPong(Time.time, 1);
		color.r = p;
		color.g = p;
		color.b = p;

		
		material.SetColor("_TintColor", color);
	
	}
}

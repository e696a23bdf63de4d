/*
 * Pulses the renderer material's _TintColor between black and targetColor every frame, keeping
 * alpha at 1.
 */
using UnityEngine;

public class MaterialBlink2 : MonoBehaviour {
	public Color targetColor;
	float t=0;
	public float speed=1.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Color col=new Color(0,0,0,1);
		// The absolute sine runs 0 to 1, giving one full pulse every pi/speed seconds.
		float a=Mathf.Abs(Mathf.Sin(t));
		float r;
		float g;
		float b;
		r=a*targetColor.r;
		g=a*targetColor.g;
		b=a*targetColor.b;
		col.r=r;
		col.g=g;
		col.b=b;
		t+=Time.deltaTime*speed;
		renderer.material.SetColor("_TintColor", col);
	}
}

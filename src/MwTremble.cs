//==========================================================
//	MwTremble.cs
//==========================================================
using UnityEngine;

/// <summary>
/// Each frame advances the landing, damage and foot Tremble channels by the frame's time. It stores
/// the sum of their returned vectors in result, which is hidden from the Inspector.
/// </summary>
public class MwTremble : MonoBehaviour {
	[HideInInspector]
	public Vector3 result;

	public Tremble landingTremble = new Tremble();
	public Tremble damageTremble = new Tremble();
	public Tremble footTremble = new Tremble();

	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
		result = landingTremble.Update(Time.deltaTime) + damageTremble.Update(Time.deltaTime) + footTremble.Update(Time.deltaTime);
	}
}

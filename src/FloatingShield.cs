/*
 * Grows a shield from 0.1 to 0.5 scale, then bobs it up and down until it expires. The collider
 * switches on just after spawn. Once life plus a random 0 to 3 seconds has passed, Update deals
 * 100 damage with shooter -1 through MwHealth, so the shield ends through that component's usual
 * damage path.
 */
using UnityEngine;

public class FloatingShield : MonoBehaviour
{

	private BoxCollider boxCollider;
	private float spawnTime;
	private float rnd;
	MwHealth health;
	float life = 5;
	bool shootPhase = true;

	void Start()
	{

		health = GetComponent<MwHealth>();

		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		boxCollider = transform.Find("Mesh").GetComponent<BoxCollider>();
		boxCollider.enabled = false;

		spawnTime = Time.time;
		shootPhase = true;
		rnd = UnityEngine.Random.Range(0f, 3f);

	}
	
	void Update()
	{
		if (Time.time > spawnTime + 0.01f)
			boxCollider.enabled = true;

		if (Time.time > spawnTime + life + rnd)
			health.OnDamage(100f, Vector3.zero, -1);

		if (shootPhase)
		{
			float s = 0.5f;
			float r = 6f * Time.deltaTime;
			float w = transform.localScale.x;
			w = MwUtil.Approach(s, w, r);
			float h = transform.localScale.y;
			h = MwUtil.Approach(s, h, r);
			float t = transform.localScale.z;
			t = MwUtil.Approach(s, t, r);

			transform.localScale = new Vector3(w, h, t);
			// The growth phase ends once the x scale equals 0.5 exactly, after which the bobbing
			// branch takes over.
			if (w == s) shootPhase = false;
		}
		else
		{
			// Vertical velocity sweeps between -1.5 and 1.5; PingPong runs over a length of 3 at
			// 2.5 times game time, offset by rnd so that shields bob out of step.
			Vector3 v = new Vector3(0, -1.5f + Mathf.PingPong(rnd + Time.time * 2.5f, 3), 0);
			rigidbody.velocity = v;
		}

	}
}

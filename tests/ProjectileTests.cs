using UnityEngine;
using Xunit;

public class ProjectileTests : MechTest
{
	// A unit with a box collider on the entity-collision layer and 50 AP.
	static MwHealth Target(Vector3 pos, bool body = false)
	{
		var go = new GameObject("Target");
		go.SetActive(false);
		go.layer = 22;
		go.transform.position = pos;
		go.AddComponent<BoxCollider>();
		if (body) go.AddComponent<Rigidbody>().useGravity = false;
		MwHealth hp = go.AddComponent<MwHealth>();
		hp.maxHealth = 50f;
		go.SetActive(true);
		return hp;
	}

	// A projectile prefab of the given kind, spawned from the "Projectiles" pool as the weapons do.
	static T Shoot<T>(Vector3 from, Vector3 dir, float power = 10f, float speed = 30f, float dist = 100f, Transform target = null) where T : simpleProjectile
	{
		GameObject prefab = EngineHost.NewPrefab(typeof(T).Name);
		prefab.AddComponent<T>();
		Transform t = PoolManager.Pools["Projectiles"].Spawn(prefab.transform, from, Quaternion.LookRotation(dir));
		T p = t.GetComponent<T>();
		p.shooterInstanceID = 1;
		p.power = power;
		p.speed = speed;
		p.dist = dist;
		p.target = target;
		return p;
	}

	[Fact]
	public void ABulletFliesHitsTheUnitInItsPathDealsItsPowerPlaysItsEffectAndGoesBackToThePool()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(0f, 1f, 20f));
		simpleProjectile bullet = Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward);

		SceneKit.Seconds(0.3f);
		Assert.True(bullet.gameObject.activeSelf);
		Assert.Equal(50f, hp.curHealth);

		SceneKit.Seconds(0.5f);
		Assert.Equal(40f, hp.curHealth);
		Assert.False(bullet.gameObject.activeSelf);
		Assert.Equal(0, PoolManager.Pools["Projectiles"].Count);
		Assert.Equal(1, PoolManager.Pools["Effect"].Count);
		Assert.Equal("HitFx(Clone)", PoolManager.Pools["Effect"][0].name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABulletPastItsRangeAndOneCrossingItsShootersColliderHitNothing()
	{
		LoadStage();
		MwHealth far = Target(new Vector3(0f, 1f, 20f));
		simpleProjectile shortShot = Shoot<simpleProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, dist: 10f);
		SceneKit.Seconds(1f);
		Assert.False(shortShot.gameObject.activeSelf);
		Assert.Equal(50f, far.curHealth);

		MwHealth own = Target(new Vector3(5f, 1f, 20f));
		simpleProjectile ownShot = Shoot<simpleProjectile>(new Vector3(5f, 1f, 0f), Vector3.forward);
		ownShot.shooterInstanceID = own.transform.GetInstanceID();
		SceneKit.Seconds(1f);
		Assert.Equal(50f, own.curHealth);
		Assert.Equal(0, PoolManager.Pools["Effect"].Count);
	}

	[Fact]
	public void AMissileHomesOnItsTarget()
	{
		LoadStage();
		MwHealth hp = Target(new Vector3(8f, 1f, 30f));
		MissileProjectile m = Shoot<MissileProjectile>(new Vector3(0f, 1f, 0f), Vector3.forward, target: hp.transform);
		m.maxNoise = 0f;
		SceneKit.Seconds(3f);
		Assert.Equal(40f, hp.curHealth);
	}

	[Fact]
	public void AnExplosionDamagesTheBodiesInItsRadiusByDistance()
	{
		LoadStage();
		MwHealth near = Target(new Vector3(5f, 0f, 0f), true), far = Target(new Vector3(20f, 0f, 0f), true), still = Target(new Vector3(0f, 0f, 5f));
		GameObject prefab = EngineHost.NewPrefab("Explosion");
		prefab.AddComponent<AudioSource>();
		MwExplosion ex = prefab.AddComponent<MwExplosion>();
		ex.Sound = (AudioClip)Resources.Load("Sounds/boom", typeof(AudioClip));
		ex.FXPrefabs.Add(HitFx);

		GameObject boom = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Assert.Equal(50f - 10f * (1f - 5f / 15f), near.curHealth, 3);
		Assert.Equal(50f, far.curHealth);
		Assert.Equal(50f, still.curHealth);
		Assert.True(near.rigidbody.velocity.x > 0f);
		Assert.NotNull(GameObject.Find("HitFx(Clone)"));
		SceneKit.Seconds(1.1f);
		Assert.True(boom == null);
	}
}

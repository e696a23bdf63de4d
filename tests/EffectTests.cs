/*
 * Checks the game's effect code against a scripted engine. It covers quality-tier detection from
 * device and screen figures, per-material hit and footstep effects, damage effects, camera shake,
 * bullet-hole capping, rotation scripts, distance-based shader detail and explosion decals on
 * lightmapped meshes. Effects builds a stage effect manager in which every effect prefab is named
 * by tier, material and atom index, so an assertion on a name shows which tier, material and atom
 * the static lookups chose. Each test builds its scene through SceneKit and EngineHost, then steps
 * frames or seconds before asserting.
 */
using System;
using UnityEngine;
using Xunit;
using Edelweiss.DecalSystem;
using Object = UnityEngine.Object;

public class EffectTests : GameTest
{
	/// <summary>
	/// Set anew by each Effects call, so tests hit the same metal material that the current manager
	/// holds.
	/// </summary>
	static PhysicMaterial metal;

	internal static PhysicMaterial Mat(string name)
	{
		// Builds the material through reflection, which also accepts a non-public parameterless
		// constructor; only its name is set.
		var m = (PhysicMaterial)Activator.CreateInstance(typeof(PhysicMaterial), true);
		m.name = name;
		return m;
	}

	static MaterialImpact Impact(PhysicMaterial mat, string name)
	{
		// Each atom holds one clip whose effect prefab and Resources audio clip ("sfx/" plus the
		// same name) share that name, so a spawned effect or a playing sound traces back to its
		// tier, material and atom.
		MaterialImpactAtom Atom(string e) => new MaterialImpactAtom { data = new[] { new MaterialImpactClip { effect = EngineHost.NewPrefab(e), audioClip = (AudioClip)Resources.Load("sfx/" + e, typeof(AudioClip)) } } };
		// The one two-atom array serves all five effect kinds, so the kinds differ only by lookup
		// method, never by the names returned.
		var a = new[] { Atom(name + "0"), Atom(name + "1") };
		return new MaterialImpact { physMaterial = mat, kineticProjectile = a, explosionProjectile = a, beamProjectile = a, footStamp = a, mechDestroy = a };
	}

	// The stage's MaterialImpactManager: per tier a ground entry (first, the default) and a metal one.
	static MaterialImpactManager Effects(bool autoDetect, EffQuality quality = EffQuality.High)
	{
		metal = Mat("Metal");
		PhysicMaterial ground = Mat("Ground");
		MaterialImpact[] Tier(string t) => new[] { Impact(ground, t + "Ground"), Impact(metal, t + "Metal") };
		GameObject p = EngineHost.NewPrefab("MaterialImpactManager");
		MaterialImpactManager m = p.AddComponent<MaterialImpactManager>();
		m.autoDetect = autoDetect;
		m.currentQuality = quality;
		m.testArr = new int[0];
		m.materialArray = Tier("High");
		m.materialArrayMid = Tier("Mid");
		m.materialArrayLow = Tier("Low");
		// Returns the live clone rather than the prefab; effect names carry no "(Clone)" because
		// the clips point at the prefabs themselves.
		return ((GameObject)Object.Instantiate(p)).GetComponent<MaterialImpactManager>();
	}

	[Fact]
	public void QualityDetectedFromTheDevicePicksThatTiersEffects()
	{
		// The auto-detecting manager is expected to rate this phone Medium and so serve the Mid
		// entries.
		MidRangePhone();
		Effects(true);

		// Worked lookups: metal with atom 0 gives MidMetal0. Atom indexes 5 and 9, past the two
		// atoms, both give atom 1. A null material and the unlisted Sand material both fall back
		// to the first entry, ground.
		Assert.Equal("MidMetal0", MaterialImpactManager.GetKineticTypeHitEffect(metal, 0).effect.name);
		Assert.Equal("MidMetal1", MaterialImpactManager.GetExplosionTypeHitEffect(metal, 5).effect.name);
		Assert.Equal("MidGround0", MaterialImpactManager.GetBeamTypeHitEffect(null, 0).effect.name);
		Assert.Equal("MidGround1", MaterialImpactManager.GetMechDestroyEffect(Mat("Sand"), 1).effect.name);
		Assert.Equal("MidMetal1", MaterialImpactManager.GetFootStampEffect(metal, 9).effect.name);
	}

	[Fact]
	public void QualityFallsAsTheScreenLoadRises()
	{
		MidRangePhone();
		// Same device, growing pixel count: 320x240 is 76,800 pixels, 960x640 is 614,400 and
		// 2560x1600 is 4,096,000, rated High, Medium and Low in turn.
		EngineHost.SetScreen(320, 240);
		Assert.Equal(EffQuality.High, MwQualityCheck.GetQuality());
		EngineHost.SetScreen(960, 640);
		Assert.Equal(EffQuality.Medium, MwQualityCheck.GetQuality());
		EngineHost.SetScreen(2560, 1600);
		Assert.Equal(EffQuality.Low, MwQualityCheck.GetQuality());
	}

	[Fact]
	public void AnUnreportedFillRateIsEstimatedAndTheGpuNameAdjustsTheTier()
	{
		EngineHost.SetScreen(1280, 720);
		EngineHost.SetDevice("Phone", "Adreno (TM) 330", 256, -1, 30, 4, 2048);  // estimated 3000 x 2 cores = 6000
		Assert.Equal(EffQuality.High, MwQualityCheck.GetQuality());
		EngineHost.SetDevice("Phone", "PowerVR SGX 540", 256, -1, 30, 4, 2048);  // an old PowerVR loses a level
		Assert.Equal(EffQuality.Medium, MwQualityCheck.GetQuality());
		EngineHost.SetDevice("Phone", "Adreno (TM) 330", 256, -1, 30, 2, 512);  // little memory: a level less, no core bonus
		Assert.Equal(EffQuality.Low, MwQualityCheck.GetQuality());
	}

	[Fact]
	public void FootStampRaisesDustAndTheControlledWalkerAlsoHearsAndFeelsIt()
	{
		Effects(false);
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		SpawnPool pool = SceneKit.Add<SpawnPool>("Effect");
		BoxCollider ground = SceneKit.Add<BoxCollider>("Ground");
		ground.size = new Vector3(20, 1, 20);
		// The box's centre at y -0.5 and its height of 1 put its top face at y 0, under the foot
		// at y 0.5, which is why the dust is expected at the origin.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.sharedMaterial = metal;
		MwEntityInfo info = SceneKit.Add<MwEntityInfo>("Mech");
		SceneKit.Make("Mech/low/foot_l").transform.position = new Vector3(0, 0.5f, 0);
		MwFootStamp stamp = SceneKit.Add<MwFootStamp>("Mech/low");
		stamp.gameObject.AddComponent<Animation>()["walk"].weight = 1;
		stamp.leftFoot = stamp.transform.Find("foot_l");
		// One frame lets the new components start before the first stamp message.
		SceneKit.Frames(1);

		// For a walker the player does not control, a stamp spawns one dust clone from the High
		// metal atom 0 and plays no sound.
		stamp.gameObject.SendMessage("OnLeftFootStamp");
		Assert.Equal(1, pool.Count);
		Assert.Equal("HighMetal0(Clone)", pool[0].name);
		Assert.Equal(Vector3.zero, pool[0].position);
		Assert.False(AudioController.IsPlaying("HighMetal0"));

		// Once the walker is controlled, the same stamp also plays the effect's sound and sets a
		// camera tremble; the extra frame lets those show before checking.
		info.isControlPlayer = true;
		stamp.gameObject.SendMessage("OnLeftFootStamp");
		SceneKit.Frames(1);
		Assert.Equal(2, pool.Count);
		Assert.True(AudioController.IsPlaying("HighMetal0"));
		Assert.NotEqual(Vector3.zero, TrembleManager.instance.translateResult);

		// At Low quality the stamp spawns no dust, so the count stays at 2, yet a generic footStep
		// sound still plays.
		MaterialImpactManager.Instance.currentQuality = EffQuality.Low;
		stamp.gameObject.SendMessage("OnLeftFootStamp");
		Assert.Equal(2, pool.Count);
		Assert.True(AudioController.IsPlaying("footStep"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DamageEffectsAttachOnceAtLowApAndAtDeathButNotAtLowQuality()
	{
		Effects(false);
		SceneKit.Add<BaseStage>("Stage").enabled = false;
		// Builds a unit with 100 health whose damage effect holds smoke for low health and fire
		// for death, both aimed at the unit's high part; the part is returned so its child count
		// shows what was attached.
		Transform Part(string unit, out MwHealth health)
		{
			Transform part = SceneKit.Make(unit + "/high").transform;
			health = part.parent.gameObject.AddComponent<MwHealth>();
			health.curHealth = health.maxHealth = 100;
			MwDamageEffect fx = health.damageEffect = part.parent.gameObject.AddComponent<MwDamageEffect>();
			fx.dataArray = new[] { new DamageEffect { effect = EngineHost.NewPrefab("Smoke"), part = part } };
			fx.deadWaitEffArray = new[] { new DamageEffect { effect = EngineHost.NewPrefab("Fire"), part = part } };
			return part;
		}
		Transform high = Part("Unit", out MwHealth health);

		// Worked health: 100 - 40 leaves 60, and no smoke appears. Another 20 and then 10 leave 40
		// and 30, and smoke appears exactly once. The last 40 takes health to -10 and adds fire as
		// a second child.
		health.OnDamage(40, Vector3.forward, -1);
		Assert.Equal(0, high.childCount);
		health.OnDamage(20, Vector3.forward, -1);
		health.OnDamage(10, Vector3.forward, -1);
		Assert.Equal(1, high.childCount);
		Assert.Equal("Smoke(Clone)", high.GetChild(0).name);
		health.OnDamage(40, Vector3.forward, -1);
		Assert.Equal(2, high.childCount);
		Assert.Equal("Fire(Clone)", high.GetChild(1).name);

		// Quality is lowered on the shared manager before the second unit is built; even a killing
		// hit then attaches nothing.
		MaterialImpactManager.Instance.currentQuality = EffQuality.Low;
		Transform other = Part("Other", out MwHealth otherHealth);
		otherHealth.OnDamage(100, Vector3.forward, -1);
		Assert.Equal(0, other.childCount);
	}

	[Fact]
	public void ExplosionsShakeTheCameraOnlyWithinTheirReachAndTheShakeDiesDown()
	{
		GameObject cam = SceneKit.Make("Main Camera", typeof(Camera), typeof(MwTrembleReceiver));
		cam.tag = "MainCamera";
		// An explosion 200 units out leaves the camera untouched over three frames, while one 10
		// units out moves it within two.
		TrembleManager.instance.AddExplosion(new Vector3(0, 0, 200), 1, 130);
		SceneKit.Frames(3);
		Assert.Equal(Vector3.zero, cam.transform.position);
		Assert.Equal(Quaternion.identity, cam.transform.rotation);

		TrembleManager.instance.AddExplosion(new Vector3(0, 0, 10), 1, 130);
		SceneKit.Frames(2);
		float shake = TrembleManager.instance.translateResult.magnitude;
		Assert.True(shake > 0.01f);
		Assert.NotEqual(Vector3.zero, cam.transform.position);
		SceneKit.Seconds(5);
		// Five seconds on, the shake must be under a tenth of what was measured, so it decays
		// rather than holding.
		Assert.True(TrembleManager.instance.translateResult.magnitude < shake * 0.1f);
	}

	[Fact]
	public void TheOldestBulletHolesGoPastTheCap()
	{
		// 31 holes, Hole0 to Hole30, are added in one frame; after that frame the first is gone
		// while the second and the last remain.
		for (int i = 0; i <= 30; i++) MwDecalManager.Add(new GameObject("Hole" + i));
		SceneKit.Frames(1);
		Assert.Null(GameObject.Find("Hole0"));
		Assert.NotNull(GameObject.Find("Hole1"));
		Assert.NotNull(GameObject.Find("Hole30"));
	}

	[Fact]
	public void RotateScriptsTurnAtTheirRatesAndShaderDetailDropsWithDistance()
	{
		RotateModel model = SceneKit.Add<RotateModel>("Model");
		model.degreePerSecond = 90;
		model.axis = Vector3.up;
		SceneKit.Add<MwRotate2>("Fan");
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		Shader shader = Shader.Find("Building");
		GameObject building = SceneKit.Make("Building", typeof(MeshRenderer));
		building.renderer.sharedMaterials = new[] { new Material(shader) };
		building.transform.position = new Vector3(0, 0, 700);
		building.AddComponent<MwShaderLOD>();

		// Worked angles: 90 degrees per second for 1.5 seconds gives 135 about y. The fan's
		// expected 1500 mod 360 = 60 degrees about z implies 1000 degrees per second.
		SceneKit.Seconds(1.5f);
		Assert.Equal(135f, model.transform.eulerAngles.y, 1);
		Assert.Equal(1500f % 360f, SceneKit.Find("Fan").transform.eulerAngles.z, 1);
		// At 700 units out along z the building's shader is capped at detail 200; moved to 20
		// units, the cap rises to 600 once a further 1.1 seconds have run.
		Assert.Equal(200, shader.maximumLOD);
		building.transform.position = new Vector3(0, 0, 20);
		SceneKit.Seconds(1.1f);
		Assert.Equal(600, shader.maximumLOD);
	}

	// The scene's decal maker (its decals prefab holding a DS_Decals child), the main camera, a lightmapped building with a mesh
	// collider and, far off, a terrain.
	[Fact]
	public void AnExplosionOnALightmappedMeshLeavesADecalOnThatLightmapAndNoneOnTerrainOrNothing()
	{
		SceneKit.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject decals = SceneKit.Prefab("Decals", "mesh");
		decals.transform.Find("mesh").gameObject.AddComponent<DS_Decals>();
		GameObject building = SceneKit.Make("Building", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		Mesh mesh = building.GetComponent<MeshFilter>().mesh;
		// The 10 x 4 x 10 bounds, centred at the origin, span x from -5 to 5, so the first
		// explosion point at x 2 lies above the building.
		mesh.bounds = new Bounds(Vector3.zero, new Vector3(10, 4, 10));
		building.GetComponent<MeshCollider>().sharedMesh = mesh;
		building.renderer.lightmapIndex = 2;
		building.renderer.lightmapTilingOffset = new Vector4(0.5f, 0.5f, 0.25f, 0f);
		SceneKit.Make("Terrain", typeof(TerrainCollider)).transform.position = new Vector3(2000, 0, 0);
		SceneKit.Frames(1);

		// Made in the very frame of its first decal.
		SceneKit.Add<ExplosionLightmapDecal>("ExplosionDecal").decalsPrefab = decals;
		// Of the three points, only the one above the building yields a decal; the one over the
		// terrain at x 2000 and the one over nothing at z 600 yield none, hence a single
		// DS_Decals.
		ExplosionLightmapDecal.instance.MakeDecal(new Vector3(2, 5, 0));
		ExplosionLightmapDecal.instance.MakeDecal(new Vector3(2000, 5, 0));
		ExplosionLightmapDecal.instance.MakeDecal(new Vector3(0, 5, 600));

		var made = (DS_Decals[])Object.FindObjectsOfType(typeof(DS_Decals));
		Assert.Single(made);
		MeshRenderer decal = made[0].DecalsMeshRenderers[0].MeshRenderer;
		// The decal's renderer is expected to carry the building's lightmap index and tiling
		// offset unchanged.
		Assert.Equal(2, decal.lightmapIndex);
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.25f, 0f), decal.lightmapTilingOffset);
		Assert.Empty(EngineHost.Exceptions);
	}
}

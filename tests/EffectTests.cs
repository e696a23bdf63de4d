using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EffectTests : GameTest
{
	static PhysicMaterial metal;

	internal static PhysicMaterial Mat(string name)
	{
		var m = (PhysicMaterial)Activator.CreateInstance(typeof(PhysicMaterial), true);
		m.name = name;
		return m;
	}

	static MaterialImpact Impact(PhysicMaterial mat, string name)
	{
		MaterialImpactAtom Atom(string e) => new MaterialImpactAtom { data = new[] { new MaterialImpactClip { effect = EngineHost.NewPrefab(e), audioClip = (AudioClip)Resources.Load("sfx/" + e, typeof(AudioClip)) } } };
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
		return ((GameObject)Object.Instantiate(p)).GetComponent<MaterialImpactManager>();
	}

	[Fact]
	public void QualityDetectedFromTheDevicePicksThatTiersEffects()
	{
		EngineHost.SetScreen(960, 640);
		Effects(true);

		Assert.Equal(EffQuality.Medium, MaterialImpactManager.Instance.currentQuality);
		Assert.Equal("MidMetal0", MaterialImpactManager.GetKineticTypeHitEffect(metal, 0).effect.name);
		Assert.Equal("MidMetal1", MaterialImpactManager.GetExplosionTypeHitEffect(metal, 5).effect.name);
		Assert.Equal("MidGround0", MaterialImpactManager.GetBeamTypeHitEffect(null, 0).effect.name);
		Assert.Equal("MidGround1", MaterialImpactManager.GetMechDestroyEffect(Mat("Sand"), 1).effect.name);
		Assert.Equal("MidMetal1", MaterialImpactManager.GetFootStampEffect(metal, 9).effect.name);
	}

	[Fact]
	public void QualityFallsAsTheScreenLoadRises()
	{
		EngineHost.SetScreen(320, 240);
		Assert.Equal(EffQuality.High, MwQualityCheck.GetQuality());
		EngineHost.SetScreen(960, 640);
		Assert.Equal(EffQuality.Medium, MwQualityCheck.GetQuality());
		EngineHost.SetScreen(2560, 1600);
		Assert.Equal(EffQuality.Low, MwQualityCheck.GetQuality());
	}
}

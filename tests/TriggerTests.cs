using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// The triggers that start a stage's events when the player walks in.
public class TriggerTests : GameTest
{
	static GameObject Wingman() { return Object.FindObjectsOfType(typeof(MwEntityInfo)).Cast<MwEntityInfo>().First(e => e.isWingman).gameObject; }

	[Fact]
	public void StageAndItemTriggersAnswerOnlyThePlayerThroughItsParts()
	{
		StageRuleTests.Boot("stage16", 16);
		Seconds(60);
		var zone = StageRuleTests.Enter<stageTrigger>("EnterItemTrigger");
		var item = StageRuleTests.Enter<itemTrigger>("EnterItemTrigger");
		Assert.False(zone.activeSelf);
		Assert.False(item.activeSelf);

		// A wingman, or a collider outside any unit, leaves both triggers armed.
		var wingmanPart = Make("Part", typeof(BoxCollider));
		wingmanPart.transform.parent = Wingman().transform;
		foreach (var t in new[] { zone, item })
		{
			t.SetActive(true);
			t.SendMessage("OnTriggerEnter", wingmanPart.collider);
			t.SendMessage("OnTriggerEnter", Make("Rock", typeof(BoxCollider)).collider);
			Assert.True(t.activeSelf);
		}
		Frames(2);
		Assert.Equal("", SaveData.Instance.GetStageRank(16));
		Assert.Empty(EngineHost.Exceptions);

		// Two more items through a part of the player's mech complete the four.
		var playerPart = BaseStage.instance.ControlPlayer.transform.Find("high").gameObject.AddComponent<BoxCollider>();
		zone.SendMessage("OnTriggerEnter", playerPart);
		item.SendMessage("OnTriggerEnter", playerPart);
		Seconds(20);
		Assert.NotEqual("", SaveData.Instance.GetStageRank(16));

	}

	[Fact]
	public void Stage2TriggerStartsTheMissileEventThatBringsTheNextBots()
	{
		StageRuleTests.Boot("stage2", 2);
		BaseStage.instance.gameObject.name = "GameSceneLogic2";
		Seconds(60);
		int bots = Object.FindObjectsOfType(typeof(MwEntityInfo)).Length;
		var trigger = Make("MissileTrigger", typeof(stage2Trigger));
		trigger.SendMessage("OnTriggerEnter", Wingman().collider);
		Assert.True(trigger.activeSelf);

		trigger.SendMessage("OnTriggerEnter", BaseStage.instance.ControlPlayer.collider);
		Assert.False(trigger.activeSelf);
		Seconds(15);
		Assert.Equal(bots + 2, Object.FindObjectsOfType(typeof(MwEntityInfo)).Length);
		Assert.Empty(EngineHost.Exceptions);
	}
}

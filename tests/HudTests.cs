using System;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

	static UILabel Label(GameObject item, string name) { return MwUtil.FindChildRecursive(item.transform, name).GetComponent<UILabel>(); }

	[Fact]
	public void ObjectivesListAddsCountsGreysAndErasesItems()
	{
		SceneKit.Make("HUD/MissionManager/MissionListPanel");
		SceneKit.Make("HUD/MissionManager/MissionHeaderPanel", typeof(UIPanelAlphaEx));
		GameObject item = SceneKit.Prefab("GUI/TableItems/MissionItem", "LabelName", "LabelCounter", "Frame");
		item.AddComponent<UIPanelAlphaEx>();
		item.transform.Find("LabelName").gameObject.AddComponent<UILabel>();
		item.transform.Find("LabelCounter").gameObject.AddComponent<UILabel>().font = item.AddComponent<UIFont>();
		item.transform.Find("Frame").gameObject.AddComponent<UISprite>();
		UIMissionManager missions = SceneKit.Add<UIMissionManager>("HUD/MissionManager");

		missions.AddItem(1, "Destroy the tanks", 3, true);
		missions.AddItem(2, "Reach the gate");
		missions.Show();
		SceneKit.Seconds(1.5f);

		Assert.Equal(2, missions.MissionCount);
		GameObject tanks = missions.FindItemByIndex(1);
		Assert.Equal("Destroy the tanks", Label(tanks, "LabelName").text);
		Assert.Equal("0/3", Label(tanks, "LabelCounter").text);
		Assert.Equal(-48f, tanks.transform.localPosition.y);
		Assert.Equal(-24f, missions.FindItemByIndex(2).transform.localPosition.y);
		Assert.Equal(1f, tanks.GetComponent<UIPanelAlphaEx>().alpha, 2);

		missions.ChangeAccomplishment(1, 2);
		Assert.Equal("2/3", Label(tanks, "LabelCounter").text);
		Assert.NotEqual(Grey, Label(tanks, "LabelName").color);
		missions.ChangeAccomplishment(1, 3);
		Assert.Equal("3/3", Label(tanks, "LabelCounter").text);
		Assert.Equal(Grey, Label(tanks, "LabelName").color);

		missions.EraseItem(2);
		SceneKit.Seconds(1f);
		Assert.Null(missions.FindItemByIndex(2));
		Assert.Equal(1, missions.MissionCount);
		Assert.Equal(-24f, tanks.transform.localPosition.y, 2);
		Assert.Empty(EngineHost.Exceptions);
	}
}

/*
 * Checks SocialManager while signed out. Cloud availability set beforehand is cleared, both
 * reports return false, and both UI calls show a NOTICE box with the services-disabled message.
 */
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	[Fact]
	public void SignedOutReportsFalseAndTheButtonsShowTheServicesDisabledMessage()
	{
		CommonData.Instance.IsCloudAvailable = true;

		SocialManager social = SocialManager.Instance;
		Assert.False(social.IsAuthenticated);
		Assert.False(CommonData.Instance.IsCloudAvailable);
		Assert.False(social.ReportProgress("an-achievement", 100));
		Assert.False(social.ReportScore(1000, "a-board"));

		social.ShowAchievementsUI();
		Assert.Equal(Localization.instance.Get("MSG_GAME_SERVICES_ARE_DISABLED"), SceneKit.Find("UIMessageBoxContainer/MessageBox/Body").GetComponent<UILabel>().text);
		Assert.Equal("NOTICE", SceneKit.Find("UIMessageBoxContainer/MessageBox/Title").GetComponent<UILabel>().text);
		SceneKit.Answer(true);
		// OK closes the box before the leaderboard call raises it again.
		Assert.False(UIMessageBox.IsShow);

		social.ShowLeaderboardUI();
		Assert.Equal(Localization.instance.Get("MSG_GAME_SERVICES_ARE_DISABLED"), SceneKit.Find("UIMessageBoxContainer/MessageBox/Body").GetComponent<UILabel>().text);
		Assert.True(UIMessageBox.IsShow);
	}
}

/*
 * Checks start-up through StartScene. After sign-in, the menu's top-right labels must match the
 * server user's gold, point, cash plus pcash, and hearts. When a KakaoStandIn call fails after
 * sign-in, the start screen must show its message and a Retry button that carries on to the menu.
 */
using GameServer;
using UnityEngine;
using Xunit;

public class StartSceneTests
{
	[Fact]
	public void SignsInAndShowsTheUsersGoodsInTheMenu()
	{
		Play.SignIn();
		User user = Play.ServerUser;
		Assert.Equal(KakaoStandIn.LocalUserId, user.uid);
		Assert.True(Engine.RunUntil(() => Play.Label("UserInterface/TopRight/Gold/Label") == user.gold.ToCommaString()));
		Assert.Equal(user.point.ToCommaString(), Play.Label("UserInterface/TopRight/Point/Label"));
		Assert.Equal((user.cash + user.pcash).ToCommaString(), Play.Label("UserInterface/TopRight/Cash/Label"));
		Assert.Equal(user.heart.ToString(), Play.Label("UserInterface/TopRight/Heart/Label"));
	}

	[Fact]
	public void RetryRepeatsAKakaoStepThatFailedAfterTheSignIn()
	{
		// The stage index is emptied first, so its refill shows that Boot loaded it.
		CookingTaskForce.CTFStage.kStageIndex.Clear();
		Play.Boot("StartScene");
		Assert.True(Engine.RunUntil(() => CookingTaskForce.CTFStage.kStageIndex.Count > 0));   // the index loads as Login is asked
		// The failure is queued only after the index has loaded, so it hits a step after the
		// sign-in, not the sign-in itself.
		KakaoStandIn.FailNext("-500", "busy");
		Transform start = GameObject.Find("Start").transform;
		Assert.True(Engine.RunUntil(() => start.FindChild("Retry").gameObject.activeSelf));
		Assert.Equal("busy", start.FindChild("Message").GetComponent<UILabel>().text);
		start.GetComponent<StartScene>().ButtonRetry();
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
	}
}

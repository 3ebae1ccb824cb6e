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
}

using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	/// <summary>Signs in, starts the stage through the server as StageReadyPopup does after its start reply, and loads LoadingScene.</summary>
	static void StartStage(int stage)
	{
		Play.SignIn();
		bool started = false;
		ServerManager.Instance.StartGameRequest(null, new int[0], stage, www => {
			SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
			UserManager.Instance.ParsingUserData(root);
			Assert.Equal(0, root["status"].AsInt);
			GameManager.Instance.main_serve = UserManager.Instance.GetEquipCharacter(1).charId;
			GameManager.Instance.sub_serve = -1;
			UserManager.Instance.IncreaseTryCount(stage);
			GameManager.Instance.Init(stage);
			started = true;
		}, () => Assert.Fail("start refused"));
		Assert.True(Engine.RunUntil(() => started));
		GameManager.Instance.game_random_index = 0;
		Engine.LoadScene("LoadingScene");
	}

	/// <summary>Starts the stage and runs until the game scene is up.</summary>
	static SpriteManager EnterGame(int stage)
	{
		StartStage(stage);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "GameScene"));
		Engine.Step(2);
		return GameObject.Find("Game").GetComponent<SpriteManager>();
	}

	static GameObject Popup(string name) => GameObject.Find("Game").transform.Find("Ui/" + name).gameObject;

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

	[Fact]
	public void LoadingScreenShowsATipForTheStageAndGoesToTheGame()
	{
		StartStage(0);
		Engine.Step(2);
		string tip = GameObject.Find("Loading").transform.Find("Text").GetComponent<UILabel>().text;
		var tips = (stLoadingTipData[])typeof(SpriteManager).Assembly.GetType("LoadingTipData").GetField("data").GetValue(null);
		Assert.Contains(tip, System.Array.ConvertAll(tips, d => d.min_stage <= 1 && 1 <= d.max_stage ? d.text : null));
		Assert.Equal(4, Play.ServerUser.heart);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "GameScene"));
		Engine.Step(5);
		Assert.Empty(Engine.Exceptions);
		Assert.True(Popup("MissionNoti").activeSelf);
	}
}

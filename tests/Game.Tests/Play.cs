using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// What every job's test starts from: the server stand-in on a free loopback port, UNITY_HOSTS pointing the game at
/// it, and the scenes as the player registers them.
/// </summary>
public static class Play
{
	static int port;

	public static void Boot(string scene)
	{
		if (port == 0) {
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			GameServerHost.Start(port);
			Environment.SetEnvironmentVariable("UNITY_HOSTS", "config-server.example=127.0.0.1:" + port);
		}
		Engine.Reset();
		KakaoStandIn.Reset();
		GameServerHost.Users.Clear();
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	/// <summary>Signs in from the start scene and waits for the menu.</summary>
	public static MenuScene SignIn()
	{
		Boot("StartScene");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"), "the menu was not reached");
		Engine.Step(5);
		Assert.Empty(Engine.Exceptions);
		return GameObject.Find("Menu").GetComponent<MenuScene>();
	}

	public static User ServerUser => GameServerHost.Users.Get(UserManager.Instance.uid);

	public static string Label(string path) => GameObject.Find("Menu").transform.FindChild(path).GetComponent<UILabel>().text;
}

/*
 * Drives the splash scene frame by frame and checks its order: the first logo shows while the
 * cover sprite fades to clear, then back to opaque, then the second logo shows alone. Only after
 * that does the scene ask for StartScene.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SplashTests
{
	[Fact]
	public void SplashShowsBothLogosFadingInAndOutThenAsksForStartScene()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene("SplashScene");
		Transform splash = GameObject.Find("Splash").transform;
		GameObject first = splash.FindChild("PM").gameObject, second = splash.FindChild("NURI").gameObject;
		UISprite screen = splash.FindChild("Screen").GetComponent<UISprite>();

		Assert.True(Engine.RunUntil(() => first.activeSelf && screen.alpha == 0));
		Assert.False(second.activeSelf);
		Assert.True(Engine.RunUntil(() => screen.alpha == 1));
		Assert.True(Engine.RunUntil(() => second.activeSelf && screen.alpha == 0));
		Assert.False(first.activeSelf);
		// Until the fades end, the splash scene is still the last requested scene, so StartScene
		// has not been asked for early.
		Assert.Equal("SplashScene", Engine.LastRequestedScene);
		Assert.True(Engine.RunUntil(() => Engine.LastRequestedScene == "StartScene"));
	}
}

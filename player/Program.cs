// The engine's part, and no more: register the scenes, load the first one and run frames in real time until the game quits.
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Engine.LoadScene("SplashScene");
		while (!Engine.QuitRequested) {
			Engine.Step();
			Thread.Sleep((int)(Engine.StepSeconds * 1000));
		}
	}
}

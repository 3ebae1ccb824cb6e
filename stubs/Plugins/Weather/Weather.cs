// Stand-in for the menu's weather effect (MenuScene.weatherController), whose art and code are not here. A plain
// stand-in: Play() shows nothing.
using UnityEngine;

public class Weather : MonoBehaviour
{
	public void Play() { }
}

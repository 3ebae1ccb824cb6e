/*
 * Static helpers shared across scenes: scene loading, number formatting, random picks, and
 * instantiating prefabs as children. One canvas instance is kept in a static field, so
 * ShowLoadingAnimation reaches whichever canvas AttachCanvas created last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CTF
{
	/// <summary>
	/// Holds the canvas created by AttachCanvas; it stays null until AttachCanvas gets a non-null
	/// prefab, and ShowLoadingAnimation does nothing while it is null.
	/// </summary>
	private static CTFCanvas canvas	= null;

	public static string uid = null;
	
	public static void LoadScene(string sceneName)
	{
		// Unused assets are unloaded first, then the async load starts; the method returns without
		// waiting for the scene.
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync(sceneName);
	}

	public static string ToCommaString(this int number)
	{
		return string.Format("{0:n0}", number);
	}

	public static string ToCommaStringDec(int number)
	{
		return string.Format("{0:n0}", number);
	}

	public static int Random(int max) {
		// Unity's integer Range excludes its upper bound, so Random(4) yields 0 to 3.
		return UnityEngine.Random.Range(0, max);
	}
	
	public static bool RandomBool() {
		return UnityEngine.Random.Range(0, 2) == 1 ? true : false;
	}
	
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		// With a null parent the instance is returned unparented and keeps its prefab transform;
		// otherwise it gets an identity local transform and the parent's layer.
		GameObject go = (GameObject)GameObject.Instantiate(prefab);
		if (parent != null && go != null)
		{
			Transform t = go.transform;
			t.parent		= parent.transform;
			t.localPosition	= Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale	= Vector3.one;
			go.layer		= parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent, string path)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(path));
		if (parent != null && go != null)
		{
			Transform t = go.transform;
			t.parent		= parent.transform;
			t.localPosition	= Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale	= Vector3.one;
			go.layer		= parent.layer;
		}
		return go;
	}

	public static void AttachCanvas(CTFCanvas prefab, bool showVersion, bool showLog)
	{
		if (prefab) {
			// The previous canvas object is destroyed before the new one is made, so only one
			// lives at a time.
			if (canvas != null) {
				GameObject.Destroy(canvas.gameObject);
			}
			canvas = CTFCanvas.Instantiate(prefab);
		}
	}

	public static void ShowLoadingAnimation(bool show)
	{
		if (canvas != null) {
			canvas.ShowLoadingAnimation(show);
		}
	}

}

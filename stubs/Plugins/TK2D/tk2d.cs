// Stand-in for 2D Toolkit: the sprite, animator, button and text types the game's scripts call. Written from the callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sprite: keeps its colour, scale and sorting order (nothing is drawn).</summary>
public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>Holds the art of a sprite collection; empty here.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
}

[Serializable]
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}

/// <summary>Makes a sprite from a texture; keeps the texture and size settings.</summary>
public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
}

/// <summary>A named clip. The clips are blank here (no frames).</summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name;

	public tk2dSpriteAnimationClip(string name) { this.name = name; }
}

/// <summary>
/// Plays named clips. Every clip is blank, so it ends at once: Play sets the clip, and on the
/// next Update (while enabled, active and not paused) the animator stops playing and fires
/// AnimationCompleted(this, clip). GetClipIdByName gives each name a stable id (0, 1, 2 ...);
/// null or empty names have none (-1).
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip current;
	bool playing;
	bool paused;

	public bool Paused
	{
		get { return paused; }
		set { paused = value; }
	}

	public int GetClipIdByName(string name)
	{
		if (string.IsNullOrEmpty(name)) return -1;
		lock (ids)
		{
			int id;
			if (!ids.TryGetValue(name, out id)) { id = ids.Count; ids[name] = id; }
			return id;
		}
	}

	public void Play(string name) { PlayFrom(name, 0f); }

	public void PlayFrom(string name, float clipStartTime)
	{
		if (GetClipIdByName(name) < 0) return;
		current = new tk2dSpriteAnimationClip(name);
		playing = true;
	}

	public void Pause() { paused = true; }

	public bool IsPlaying(string name) { return playing && current != null && current.name == name; }

	void Update()
	{
		if (!playing || paused) return;
		playing = false;
		if (current == null) return;
		if (AnimationCompleted != null) AnimationCompleted(this, current);
	}
}

/// <summary>A text mesh: keeps its text; Commit has nothing to rebuild.</summary>
public class tk2dTextMesh : MonoBehaviour
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public void Commit() { }
}

/// <summary>A button pressed through the camera that sees it. Press is the stand-in's entry for a press.</summary>
public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	[HideInInspector] public Camera viewCamera;

	public event ButtonHandlerDelegate ButtonPressedEvent;

	/// <summary>
	/// Stand-in entry (not 2D Toolkit API): a press of this button, as the player or a test makes
	/// it. While the button is enabled and active in the hierarchy it fires
	/// ButtonPressedEvent(this); otherwise it does nothing.
	/// </summary>
	public void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		ButtonHandlerDelegate handler = ButtonPressedEvent;
		if (handler != null) handler(this);
	}
}

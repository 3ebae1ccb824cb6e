/*
 * Wraps a tk2d sprite animator so callers can play named clips, flip the sprite horizontally, and
 * pause or resume the last clip that was played. There are four ways to start a clip, and they
 * differ in what happens when it ends. SetClip plays a clip and remembers its name. SetClipOnce
 * returns to that remembered clip when it completes. SetClipOnceAndDestroy destroys the object
 * when it completes. SetClipOnceSpecialAction locks out SetClip until its clip completes. The lock
 * flag and the remembered name are shared by SetClip and HitComplete.
 */
using UnityEngine;

public class Anim_Item : MonoBehaviour {
	public enum eDIR
	{
		LEFT	= 0,
		RIGHT	,

	};

	public eDIR _dir = eDIR.RIGHT;
	
	private tk2dSpriteAnimator animator;
	
	/// <summary>
	/// While true, SetClip returns without doing anything. SetClipOnceSpecialAction sets it, and
	/// HitComplete clears it.
	/// </summary>
	bool keepAnmationToTheEnd;
	
	/// <summary>
	/// Holds the last name that was actually found and played. PauseClip and PlayClip use it.
	/// </summary>
	string _clipName;
	/// <summary>
	/// Holds the last name passed to SetClip, even one that was not found. IsThisClip and
	/// HitComplete use it, and the SetClipOnce variants leave it unchanged.
	/// </summary>
	string _saveClipName;

	void Awake()
	{
		keepAnmationToTheEnd = false;
	}

	void DestroyComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Destroy (this.gameObject);
	}
	
	/// <summary>
	/// After a locked special clip, this only clears the lock and does not replay the remembered
	/// clip. Later SetClip calls then take effect again.
	/// </summary>
	void HitComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		if(!keepAnmationToTheEnd)
		{
			SetClip( _saveClipName );
		}
		else
		{
			keepAnmationToTheEnd = false;
		}	
		
		keepAnmationToTheEnd = false;
	}
	
	/// <summary>
	/// Zero makes scale.x positive, and any other value makes it negative. Using Abs keeps repeated
	/// calls stable: scale.x 2 with dir 1 gives -2, and calling again still gives -2.
	/// </summary>
	public void SetFlip( int dir )
	{		
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		
		if(dir == 0) {
		  sprite.scale = new Vector3(Mathf.Abs(sprite.scale.x), sprite.scale.y, sprite.scale.z);	
		}
		else {
		  sprite.scale = new Vector3(-Mathf.Abs(sprite.scale.x), sprite.scale.y, sprite.scale.z);	
		}
	}
	

	public void SetClip(string clipName)
	{
		if(keepAnmationToTheEnd)
			return;
		
		// The name is stored before the lookup, so an unknown name still becomes the remembered
		// clip.
		_saveClipName = clipName;
		
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( clipName );
		
		if(id != -1)
		{
			animator.Play (clipName);
			_clipName = clipName;
		}
		else
		{
			Debug.Log( clipName + " is not existed"  );
		}
	}
	
	public bool IsThisClip(string clipName)
	{
		if(_saveClipName == clipName)
			return true;
		
		return false;
	}

	
	public void SetClipOnce(string clipName)
	{
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( clipName );
		
		if(id != -1)
		{
			animator.Play (clipName);
			_clipName = clipName;
		}
		else
		{
			Debug.Log( clipName + " is not existed" );
		}
		
		// The completion callback is assigned even when the clip was not found.
		animator.AnimationCompleted = HitComplete;
	}
	
	public void SetClipOnceAndDestroy(string clipName)
	{
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( clipName );
		
		if(id != -1)
		{
			animator.Play (clipName);
			_clipName = clipName;
		}
		else
		{
			Debug.Log( clipName + " is not existed" );
		}
		
		animator.AnimationCompleted = DestroyComplete;		
	}
	
	public void SetClipOnceSpecialAction(string clipName)
	{
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( clipName );
		
		if(id != -1)
		{
			animator.Play (clipName);
			_clipName = clipName;
		}
		else
		{
			Debug.Log( clipName + " is not existed" );
		}
		
		animator.AnimationCompleted = HitComplete;		
		// The lock is set regardless of whether the clip existed.
		keepAnmationToTheEnd = true;
	}
	
	public void PauseClip()
	{
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( _clipName );
		
		if(id != -1)
		{
			animator.Pause();			
		}
	}	
	
	public void PlayClip()
	{	
		tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
		
		int id = animator.GetClipIdByName( _clipName );
		
		if(id != -1)
		{
			// The animator is unpaused before Play is called with the last successfully played
			// name.
			if(animator.Paused == true)
				animator.Paused = false;
			
			animator.Play (_clipName);
		}
	}
	
	void Update () {
	}
}

/*
 * Per-guest state layered on CTFGuest: the order, timing stamps, behaviour flags and child
 * GameObjects for the HP bar, speech bubble, order icon, question mark and life-up effect.
 * InstantiateLifeUp builds a hidden, pulsing life-up effect under the guest before calling Setup
 * and Init. AddHealth clamps health and pushes it to the Hp_control bar. Two voice methods pick a
 * sound from guestId.
 */
using UnityEngine;
using CookingTaskForce;

public class GuestInfo : CookingTaskForce.CTFGuest
{
	public bool exist;
	public CookingTaskForce.TutorType tutor;
	public _Food_Type orderFood;
	public int orderFoodIndex;

	public CookingTaskForce.ColorType color;   
	public Vector3 pos;

	public bool isfreezeEnergy;
	public bool notiFreeze;
	
	public bool deleteGuest;
	public float deleteGuestTime;
	
	public bool fadeIn;
	public float fadeInTime;
	
	public float readyToStartTime;
	public float eatingTime;
	public float eatingStartTime;
	
	public float orderStartTime;
	
	public bool makeNoiseWaveOnce;
	public bool specialAction;
	
	public bool makeQuestion;
	public bool makeQuestionOnlyTwo;
	
	
	public float noiseStartTime;
	public float waveStartTime;
	public float changeMindStartTime;

	public bool questionChangeOn;
	public bool hurryOn;
	public bool treasureOn;
	
	public GameObject gameObjectHp;
	public GameObject gameObjectSpeechBubble;
	public GameObject gameObjectOrderFood;
	public GameObject gameObjectQuestion;
	public GameObject gameObjectLifeUp;
	
	/// <summary>
	/// Sized by CTFStage.kMaxGuestFood when the guest object is constructed.
	/// </summary>
	public _Food_Type[] orderFoodArray = new _Food_Type[CookingTaskForce.CTFStage.kMaxGuestFood];
	
	
	public void InstantiateLifeUp( GameObject prefab, Vector3 pos )
	{
		gameObjectLifeUp = (GameObject)GameObject.Instantiate(prefab);	
		// Parenting comes first so that pos is applied relative to the guest.
		gameObjectLifeUp.transform.parent = gameObject.transform;
		gameObjectLifeUp.transform.localPosition = pos;
		
		gameObjectLifeUp.GetComponent<Anim_Item>().SetClip( "life_up" );
		
		// Starts at 1.5, then ping-pongs linearly between 1.5 and 2.0, taking 1.5 seconds each
		// way.
		gameObjectLifeUp.transform.localScale = Vector3.one * 1.5f;
		
		iTween.ScaleTo ( gameObjectLifeUp,iTween.Hash(
				"scale",new Vector3( 2.0f,2.0f,2.0f ),
				"time",1.5f,
				"easetype",iTween.EaseType.linear ,
				"loopType",iTween.LoopType.pingPong
			));
		
		// The effect is created inactive, so it stays hidden until something activates it.
		gameObjectLifeUp.SetActive(false);

		Setup();
		Init ();
	}
	
	/// <summary>
	/// A negative hp deals damage, and the result is clamped to [0, max_health]. For example,
	/// health 30 with hp -50 becomes 0 and returns true. Health 30 with hp 90 and max 100 becomes
	/// 100 and returns false.
	/// </summary>
	public bool AddHealth( float hp, bool ani )
	{
		health += hp;
		
		if (health > max_health)
		{
			health = max_health;
		}
		else if (health < 0 )
		{
			health = 0f;
		}
		
		
		gameObjectHp.GetComponent<Hp_control>().setHP( health, max_health );
	
		if(ani == true)
		{
			// Pops the bar up to 1.3 and tweens it back to 1 over 0.9 seconds.
			gameObjectHp.transform.localScale = Vector3.one * 1.3f;
			
			iTween.ScaleTo( gameObjectHp, Vector3.one, 0.9f );
		}

		if(health <= 0)
			return true;
		
		return false;
	}



	/// <summary>
	/// Guests 12 and 16 share a voice, as do 9 and 14. Any other id falls back to the generic guest
	/// call, which goes through SoundManager.Play instead.
	/// </summary>
	public void VoiceReadyToOrder()
	{
		switch (guestId)
		{
		case 10:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceFellowReady,false );
			break;
		case 12:
		case 16:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceBearReady,false );
			break;
		case 7:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceDietReady,false );
			break;
		case 13:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceFellowPrinReady,false );
			break;
		case 11:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceIronBagReady,false );
			break;
			
		case 14:
		case 9:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceRichGirlReady,false );
			break;
		case 17:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceT1000GuestIn,false );
			break;
		case 18:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceBabyReady,false );
			break;
			
		default:
			Singleton<SoundManager>.Instance.Play(SoundId.GUEST_CALL);
			break;
		}
	}
	
	/// <summary>
	/// Ids not listed here play no sound.
	/// </summary>
	public void VoiceAngry()
	{
		switch( guestId )
		{
		
		case 7:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceDietAngry,false );
			break;
		case 3:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoicePrinAngry,false );
			break;
		case 13:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceFellowPrinAngry,false );
			break;
		case 10:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceFellowAngry,false );
			break;
		case 9:
		case 14:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceRichGirlAngry,false );
			break;
		case 18:
			Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kVoiceBabyAngry,false );
			break;


		}
	}
	
	/// <summary>
	/// This does not call setHP, so the HP bar keeps showing the old value until AddHealth runs.
	/// </summary>
	public void recoveryHealth()
	{
		health = max_health;
	}
}

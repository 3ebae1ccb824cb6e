using UnityEngine;
using System.Collections.Generic;

public partial class SpriteManager : MonoBehaviour
{
	/// <summary>
	/// Builds up to five stacked effect layers as children of dest, one per level threshold
	/// crossed. Levels 1–5 give one layer, 6–12 two, 13–20 three, 21–29 four, and 30 or more all
	/// five. For example, level 15 adds layers one to three at z 0.002, 0.001 and -0.001. A
	/// negative level passes the zero check but matches no threshold, so nothing is added.
	/// </summary>
	private void AttachMagicStoneEffect(ref GameObject dest, int level)
	{
		if(level == 0)
			return;

		Vector3 pos = Vector3.zero;
		pos.y += 1;
			
		GameObject[] effect = new GameObject[5];

		if(level > 0)
		{
			pos.z = 0.002f;
			// The object is first placed in world space. After it is parented, localPosition is
			// reassigned so the offset is relative to dest rather than to the world origin.
			effect[0] = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
			effect[0].transform.parent = dest.transform;
			effect[0].transform.localPosition = pos;
			effect[0].GetComponent<Anim_Item>().SetClip("magic_stone_1_effect");
		}
		
		// Each higher tier uses a smaller z than the one before, so every layer sits at its own
		// depth and none share a plane.
		if(level > 5)
		{
			pos.z = 0.001f;
			effect[1] = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
			effect[1].transform.parent = dest.transform;
			effect[1].transform.localPosition = pos;
			effect[1].GetComponent<Anim_Item>().SetClip("magic_stone_2_effect");
		}
		
		if(level > 12)
		{
			pos.z = -0.001f;
			effect[2] = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
			effect[2].transform.parent = dest.transform;
			effect[2].transform.localPosition = pos;
			effect[2].GetComponent<Anim_Item>().SetClip("magic_stone_3_effect");
		}
		
		if(level > 20)
		{
			pos.z = -0.002f;
			effect[3] = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
			effect[3].transform.parent = dest.transform;
			effect[3].transform.localPosition = pos;
			effect[3].GetComponent<Anim_Item>().SetClip("magic_stone_4_effect");
		}
		
		if(level >= 30)
		{
			pos.z = -0.003f;
			effect[4] = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
			effect[4].transform.parent = dest.transform;
			effect[4].transform.localPosition = pos;
			effect[4].GetComponent<Anim_Item>().SetClip("magic_stone_5_effect");
		}
	}
	
	/// <summary>
	/// Passes level 100 so that all five stone layers are added. The sauce layer then goes at z
	/// -0.004, below every stone layer's z.
	/// </summary>
	private void AttachMagicSauceEffect(ref GameObject dest)
	{
		AttachMagicStoneEffect(ref dest, 100);
		
		GameObject effect;
		Vector3 pos = Vector3.zero;
		pos.y += 1;
		pos.z = -0.004f;
			
		effect = Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
		effect.transform.parent = dest.transform;
		effect.transform.localPosition = pos;
		effect.GetComponent<Anim_Item>().SetClip("magic_sauce_effect");
	}
	
	/// <summary>
	/// Attaches one steam child one unit above dest's origin. If size matches none of the three
	/// constants, the prefab keeps whatever clip it had by default.
	/// </summary>
	private void AttachFoodSteamToObject(ref GameObject dest, int size)
	{
		GameObject foodSteam;
		Vector3 pos = Vector3.zero;
		
		pos.y = 1.0f;
		pos.z = -0.001f;
		foodSteam = Instantiate(food_steam, pos, Quaternion.identity) as GameObject;
		foodSteam.transform.parent = dest.transform;
		foodSteam.transform.localPosition = pos;
		
		if(size == STEAM_SMALL)
			foodSteam.GetComponent<Anim_Item>().SetClip("steam_small");
		else if(size == STEAM_MID)
			foodSteam.GetComponent<Anim_Item>().SetClip("steam_mid");
		else if(size == STEAM_LARGE)
			foodSteam.GetComponent<Anim_Item>().SetClip("steam_large");
	}
	
	/// <summary>
	/// Destroy is deferred until the end of the frame, so childCount stays the same while the loop
	/// runs. This removes every child, including any magic stone or sauce layers, not only steam.
	/// </summary>
	private void DetatchFoodSteam(GameObject source)
	{
		if(source.transform.childCount > 0)			// 자식이 있으면
		{
			for(int i = 0; i < source.transform.childCount; i++)
			{
				if(source.transform.GetChild(i).gameObject)
					DestroyObject(source.transform.GetChild(i).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Only the listed food types get steam, always the small size. Any other type, including
	/// TRASH, leaves dest unchanged.
	/// </summary>
	private void CheckFoodSteamAvailable(ref GameObject dest, _Food_Type ft)
	{
		if((ft == _Food_Type.PPOKI) || (ft == _Food_Type.FISH_CAKE) 
			|| (ft == _Food_Type.SERVICE_FOOD)
			|| (ft == _Food_Type.FRY_COM_1) || (ft == _Food_Type.FRY_COM_2) || (ft == _Food_Type.FRY_COM_3)
			|| (ft == _Food_Type.NOODLE_COM_1) || (ft == _Food_Type.NOODLE_COM_2) || (ft == _Food_Type.NOODLE_COM_3)
			|| (ft == _Food_Type.SERVICE_FOOD))
		{
			AttachFoodSteamToObject(ref dest, STEAM_SMALL);
		}
	}
	
	/// <summary>
	/// Replaces whatever dest held with a fresh instance of the prefab indexed by the food type's
	/// integer value. Because dest is passed by ref, the caller's field ends up holding the new
	/// object. If the prefab slot is empty, an error is logged and no object is created.
	/// </summary>
	private void SetFoodSpriteToObject(ref GameObject dest, _Food_Type ft, Vector3 pos)
	{
		DestroyObject(dest);
		if(Food_Sprite[(int)ft].food)
		{
			dest = Instantiate(Food_Sprite[(int)ft].food, pos, Quaternion.identity) as GameObject;
		}
		else
			Debug.LogError("Prefab Food_Sprite Error : (" + (int)ft + ") " + ft.ToString());
	}
	
	public void SetRandomFood(ref CookingTaskForce.CTFStage.GuestWave.StageGuest sg, int level)
	{
		// A guest_id of -1 leaves the guest's foods untouched.
		if(sg.guest_id == -1)
			return;
		
		// Every slot is cleared first, so slots past foodCount stay as empty strings after the
		// orders are drawn.
		for(int i = 0; i < sg.foods.Length; i++)
			sg.foods[i] = string.Empty;
		
		int foodCount = 0;
		List<_Food_Detail_Type> foodTypes = new List<_Food_Detail_Type>();
		
		// Each case sets how many dishes the guest orders and which detail types it can draw from.
		// Several cases order more once level is above 7. foods must have at least foodCount
		// slots.
		switch(sg.guest_id)
		{
		case 1:		// 킹가드 대장
		case 2:		// 킹가드 부하
			foodCount = (level > 7)? 2 : 1;
			
			foodTypes.Add(_Food_Detail_Type.RI_1);
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.KB_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			foodTypes.Add(_Food_Detail_Type.HD_1);
			foodTypes.Add(_Food_Detail_Type.F2_1);
			
			break;
		case 4:		// 백제
			foodCount = (level > 7)? 2 : 1;
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.SD_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			foodTypes.Add(_Food_Detail_Type.FC_1);
			foodTypes.Add(_Food_Detail_Type.RI_1);
			foodTypes.Add(_Food_Detail_Type.HD_1);
			break;
		// At level 10 this guest orders 4 dishes drawn from 7 types, and at level 7 or below it
		// orders 3.
		case 8:		// wang
			foodCount = (level > 7)? 4 : 3;
			foodTypes.Add(_Food_Detail_Type.RI_1);
			foodTypes.Add(_Food_Detail_Type.F2_1);
			foodTypes.Add(_Food_Detail_Type.KB_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			foodTypes.Add(_Food_Detail_Type.HD_1);
			foodTypes.Add(_Food_Detail_Type.N2_1);
			foodTypes.Add(_Food_Detail_Type.F3_1);
			break;
		case 6:		// 기생
			foodCount = (level > 7)? 2 : 1;
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.KB_1);
			foodTypes.Add(_Food_Detail_Type.F1_1);
			foodTypes.Add(_Food_Detail_Type.F2_1);
			foodTypes.Add(_Food_Detail_Type.F3_1);
			foodTypes.Add(_Food_Detail_Type.N1_1);
			foodTypes.Add(_Food_Detail_Type.N2_1);
			foodTypes.Add(_Food_Detail_Type.N3_1);
			foodTypes.Add(_Food_Detail_Type.ST_1);
			foodTypes.Add(_Food_Detail_Type.FC_1);
			break;
		case 3:		// 김유신
		case 17:	// 김유신ex
			foodCount = 1;
			foodTypes.Add(_Food_Detail_Type.RI_1);
			foodTypes.Add(_Food_Detail_Type.N1_1);
			foodTypes.Add(_Food_Detail_Type.SD_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			foodTypes.Add(_Food_Detail_Type.ST_1);
			foodTypes.Add(_Food_Detail_Type.F3_1);
			break;
		case 10:		// 양반
			foodCount = 1;
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.J2_1);
			foodTypes.Add(_Food_Detail_Type.F1_1);
			foodTypes.Add(_Food_Detail_Type.F2_1);
			foodTypes.Add(_Food_Detail_Type.F3_1);
			foodTypes.Add(_Food_Detail_Type.N1_1);
			foodTypes.Add(_Food_Detail_Type.N2_1);
			foodTypes.Add(_Food_Detail_Type.N3_1);
			foodTypes.Add(_Food_Detail_Type.HD_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			break;
		case 13:	// 명병사
			foodCount = 1;
			foodTypes.Add(_Food_Detail_Type.F1_1);
			foodTypes.Add(_Food_Detail_Type.N1_1);
			foodTypes.Add(_Food_Detail_Type.SD_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			break;
		case 7:		// 꽃미소년
			foodCount = (level > 7)? 3 : 2;
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.J2_1);
			break;
		case 9:		// 데판
		case 14:	// 전미모 데판
			foodCount = 5;
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.J2_1);
			foodTypes.Add(_Food_Detail_Type.PK_1);
			foodTypes.Add(_Food_Detail_Type.FC_1);
			foodTypes.Add(_Food_Detail_Type.RI_1);
			foodTypes.Add(_Food_Detail_Type.HD_1);
			break;
		case 15:	// 외국인
			foodCount = 2;
			foodTypes.Add(_Food_Detail_Type.F_1);
			break;
		// Any id without its own case orders 5 dishes above level 7 and 3 otherwise. Ids 11, 21,
		// 12 and 16 then override that count regardless of level.
		default:
			foodCount = (level > 7)? 5 : 3;
			if(sg.guest_id == 11)		// 시장사람
				foodCount = 5;
			else if(sg.guest_id == 21 || sg.guest_id == 12 || sg.guest_id == 16)			// 귀신, 강호동, 신창원
				foodCount = 1;
				
			foodTypes.Add(_Food_Detail_Type.J1_1);
			foodTypes.Add(_Food_Detail_Type.KB_1);
			foodTypes.Add(_Food_Detail_Type.F1_1);
			foodTypes.Add(_Food_Detail_Type.F2_1);
			foodTypes.Add(_Food_Detail_Type.F3_1);
			foodTypes.Add(_Food_Detail_Type.N1_1);
			foodTypes.Add(_Food_Detail_Type.N2_1);
			foodTypes.Add(_Food_Detail_Type.N3_1);
			foodTypes.Add(_Food_Detail_Type.ST_1);
			foodTypes.Add(_Food_Detail_Type.FC_1);
			break;
		}
		
		// Random.Range with int bounds excludes the upper bound, so every index in the list can be
		// picked. Draws are independent, so the same dish can appear more than once.
		for(int i = 0; i < foodCount; i++)
			sg.foods[i] = foodTypes[Random.Range(0, foodTypes.Count)].ToString();
	}
	
	// ========================================================
	// Serve Method
	// ========================================================
	private void SetServeFoodSecondToFirst()
	{
		// Moves the second hand's food and sauce flag into the first hand and rebuilds the first
		// hand's sprite. The second hand's state is not cleared here.
		Serve_Sprite.food[FIRST_HAND] = Serve_Sprite.food[SECOND_HAND];
		Serve_Sprite.magicSauce[FIRST_HAND] = Serve_Sprite.magicSauce[SECOND_HAND];
		
		if(Serve_Sprite.gameObjectFood[FIRST_HAND])
			DestroyObject(Serve_Sprite.gameObjectFood[FIRST_HAND]);
			
		Vector3 pos;
		// The first hand sits 2.7 units to the facing side at height 5.1.
		if(Serve_Sprite.dir == _Dir.RIGHT)
			pos.x = 2.7f;
		else
			pos.x = -2.7f;
		pos.y = 5.1f;
		pos.z = -0.0001f;
		
		if(Serve_Sprite.food[FIRST_HAND] != _Food_Type.TRASH)
		{
			SetFoodSpriteToObject(ref Serve_Sprite.gameObjectFood[FIRST_HAND], Serve_Sprite.food[FIRST_HAND], Vector3.zero);
		}
		else	// trash food
		{
			// A trashed dish shows the prefab of the food that was trashed, kept in trashFood, set
			// to its "end" clip.
			SetFoodSpriteToObject(ref Serve_Sprite.gameObjectFood[FIRST_HAND], Serve_Sprite.trashFood, Vector3.zero);
			Serve_Sprite.gameObjectFood[FIRST_HAND].GetComponent<Anim_Item>().SetClip("end");
		}
		Serve_Sprite.gameObjectFood[FIRST_HAND].transform.parent = Serve_Sprite.gameObject.transform;
		Serve_Sprite.gameObjectFood[FIRST_HAND].transform.localPosition = pos;
		CheckFoodSteamAvailable(ref Serve_Sprite.gameObjectFood[FIRST_HAND], Serve_Sprite.food[FIRST_HAND]);
		
		// The effect level is the help time for this food, so a level of 0 attaches nothing.
		AttachMagicStoneEffect(ref Serve_Sprite.gameObjectFood[FIRST_HAND], GetHelpTime(Serve_Sprite.food[FIRST_HAND]));
		
		// The flag is cleared before MakeMagicFood is called, so the sauce carried over is handled
		// only once.
		if(Serve_Sprite.magicSauce[FIRST_HAND] == true)
		{
			Serve_Sprite.magicSauce[FIRST_HAND] = false;
			MakeMagicFood(false);
		}
	}
	
	/// <summary>
	/// Finds the hand by scanning from FIRST_HAND. A hand outside FIRST_HAND to FIRST_HAND plus
	/// MAX_HANDS minus one changes nothing.
	/// </summary>
	private void SetServeFood(int hand, _Food_Type food)
	{
		for(int i = 0; i < MAX_HANDS; i++)
		{
			if(hand == (FIRST_HAND + i))
			{
				Serve_Sprite.food[FIRST_HAND + i] = food;
				Serve_Sprite.magicSauce[FIRST_HAND + i] = false;
				if(Serve_Sprite.gameObjectFood[FIRST_HAND + i])
					DestroyObject(Serve_Sprite.gameObjectFood[FIRST_HAND + i]);
				
				// NONE_FOOD just empties the hand: it resets state and destroys the sprite
				// without making a new one.
				if(food != _Food_Type.NONE_FOOD)
				{
					Vector3 pos;
					// The hand at index FIRST_HAND goes on the facing side, and the other hand
					// mirrors it to the opposite side.
					if(i == FIRST_HAND)
					{
						if(Serve_Sprite.dir == _Dir.RIGHT)
							pos.x = 2.7f;
						else
							pos.x = -2.7f;
					}
					else
					{
						if(Serve_Sprite.dir == _Dir.RIGHT)
							pos.x = -2.7f;
						else
							pos.x = 2.7f;
					}
					pos.y = 5.1f;
					pos.z = -0.0001f;
					
					SetFoodSpriteToObject(ref Serve_Sprite.gameObjectFood[FIRST_HAND + i], food, Vector3.zero);
					Serve_Sprite.gameObjectFood[FIRST_HAND + i].transform.parent = Serve_Sprite.gameObject.transform;
					Serve_Sprite.gameObjectFood[FIRST_HAND + i].transform.localPosition = pos;
					CheckFoodSteamAvailable(ref Serve_Sprite.gameObjectFood[FIRST_HAND + i], food);
					Singleton<SoundManager>.Instance.Play(SoundId.GET_FOOD);
					
					if(food == _Food_Type.FRY_COM_1 || food == _Food_Type.FRY_COM_2 || food == _Food_Type.FRY_COM_3)
						Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_HOTPLATE, false);
					
					AttachMagicStoneEffect(ref Serve_Sprite.gameObjectFood[FIRST_HAND + i], GetHelpTime(food));
					
					// addMagicSauseHelpIndex works as a cooldown counted in serves. While it is
					// above zero it only counts down. Otherwise r, drawn from 0 to 99, is compared
					// with addMagicSauseHelp as a percent chance. For example, a value of 20
					// triggers on r from 0 to 19, which calls MakeMagicFood twice and blocks the
					// next 10 serves from rolling.
					int r = Random.Range(0, 100);
					if(addMagicSauseHelpIndex > 0)
					{
						addMagicSauseHelpIndex--;
					}
					else if(r < addMagicSauseHelp)
					{
						MakeMagicFood(false);
						MakeMagicFood(false);
						addMagicSauseHelpIndex = 10;
					}
						
					// The tutorial arrow is shown only when the magic sauce cell exists and has
					// food ready.
					if (Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].exist && Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].foodReady == true)
					{
						showTutorialArrowOnceAndDestroy(_Cell_Type.MAGIC_SAUCE, Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].center_x,Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].center_y);				
					}	
				}	
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks the hand as TRASH and stores the real dish in trashFood, a single field shared by all
	/// hands. Unlike a normal serve, it adds no steam and no magic stone effect. NONE_FOOD still
	/// sets the hand to TRASH but creates no sprite.
	/// </summary>
	private void SetServeTrash(int hand, _Food_Type food)
	{
		for(int i = 0; i < MAX_HANDS; i++)
		{
			if(hand == (FIRST_HAND + i))
			{
				Serve_Sprite.food[FIRST_HAND + i] = _Food_Type.TRASH;
				Serve_Sprite.magicSauce[FIRST_HAND + i] = false;
				Serve_Sprite.trashFood = food;
				if(Serve_Sprite.gameObjectFood[FIRST_HAND + i])
					DestroyObject(Serve_Sprite.gameObjectFood[FIRST_HAND + i]);
				
				if(food != _Food_Type.NONE_FOOD)
				{
					Vector3 pos;
					if(i == FIRST_HAND)
					{
						if(Serve_Sprite.dir == _Dir.RIGHT)
							pos.x = 2.7f;
						else
							pos.x = -2.7f;
					}
					else
					{
						if(Serve_Sprite.dir == _Dir.RIGHT)
							pos.x = -2.7f;
						else
							pos.x = 2.7f;
					}
					pos.y = 5.1f;
					pos.z = -0.0001f;
					
					SetFoodSpriteToObject(ref Serve_Sprite.gameObjectFood[FIRST_HAND + i], food, Vector3.zero);
					Serve_Sprite.gameObjectFood[FIRST_HAND + i].transform.parent = Serve_Sprite.gameObject.transform;
					Serve_Sprite.gameObjectFood[FIRST_HAND + i].transform.localPosition = pos;
					Serve_Sprite.gameObjectFood[FIRST_HAND + i].GetComponent<Anim_Item>().SetClip("end");
					
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundReturnDish, false);
				}	
				break;
			}
		}
	}
	
	// ========================================================
	// Touch Object
	// ========================================================
	private void ResetTouchObjectFood(int objectNum)
	{
		// Returns a cooking cell to its empty state by dropping its food object and, if a timer is
		// running, the timer too.
		Touch_Object[objectNum].foodReady = false;
		
		if(Touch_Object[objectNum].food)
			Destroy(Touch_Object[objectNum].food);
		if(Touch_Object[objectNum].timerOn)
		{
			Touch_Object[objectNum].timerOn = false;
			if(Touch_Object[objectNum].cookTimer)
				Destroy(Touch_Object[objectNum].cookTimer);
		}
		if(Touch_Object[objectNum].makeFood == _Food_Type.SERVICE_FOOD)
		{
			// Stopping the tween can leave the sprite partway through a scale change, so its scale
			// is reset to 1 afterwards.
			iTween.Stop (Touch_Object[objectNum].touchSprite);
			Touch_Object[objectNum].touchSprite.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		}
		
		// Fry and boil cells switch their sprite back to the "ready" clip.
		if(Touch_Object[objectNum].cookingType == _Cooking_Type.FRY || 
		   Touch_Object[objectNum].cookingType == _Cooking_Type.BOIL)
			Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("ready");
	}
	
	/// <summary>
	/// sameAction counts how many times in a row the same action has happened, starting at 1 for a
	/// new action. The checks run in order, so for repeated SERVE actions the count of 11 plays
	/// YAHOO, because 11 % 6 == 5 is tested before 11 % 4 == 3. Counts 3 and 7 play YEAH, and count
	/// 5 plays YAHOO. CHECK_PLEASE plays its sound on the second repeat, and RESET_TABLE plays YEAH
	/// on the third.
	/// </summary>
	private void SetLastAction(_Serve_State action)
	{
		if(lastAction == action)
		{
			sameAction++;
			if(sameAction == 2 && action == _Serve_State.CHECK_PLEASE)
				Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_BUSINESS_WOW, true);
			else if(sameAction % 6 == 5 && action == _Serve_State.SERVE)
				Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_YAHOO, true);
			else if(sameAction % 4 == 3 && action == _Serve_State.SERVE)
				Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_YEAH, true);
			else if(sameAction == 3 && action == _Serve_State.RESET_TABLE)
				Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_YEAH, true);
		}
		else
		{
			sameAction = 1;
		}
		
		lastAction = action;
	}
	
	// ============================================================================
	// Skill
	// ============================================================================
	private int GetHelpTime(_Food_Type food)
	{
		int helpTime = 0;
		CharInfo ci = Singleton<UserManager>.Instance.characters[serveIndex];
		for(int i = 0; i < Constants.kMaxSkill; i++)
		{
			if(ci.GetSkillInfo(i) == (int)food)
				helpTime += Serve_Sprite.foodHelp[i];
		}
		
		if(Singleton<GameManager>.Instance.friend_char_info != null)
		{
			helpTime += Singleton<GameManager>.Instance.friend_char_info.GetSkillLevel(food);
		}
		
		// 찌개집 장식 효과
		if(Singleton<UserManager>.Instance.decorations[3])
		{
			if(food == _Food_Type.SOONDAE || food == _Food_Type.KIMBOB)
				helpTime += 5;
		}
		
		return helpTime;
	}
}

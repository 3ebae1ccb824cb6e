/*
 * Drives per-frame cooking state and guest cleanup for the SpriteManager. UpdateCookingTimers
 * walks every touch object and compares currentTime with startMakingTime and makingTime. From that
 * it picks timer animation frames, moves boiled or fried food through done and burnt clips, and
 * marks finished items foodReady. GrandMa runs a helper cook fed by the grandmaFood queue: when
 * idle it starts the head item, and when the making time has passed it places that food on a table
 * slot and shifts the queue. Pause moves every start time forward by the paused span so this
 * elapsed-time arithmetic carries on unchanged, and Play resumes the clips that Pause froze.
 */
using System;
using UnityEngine;

public partial class SpriteManager : MonoBehaviour
{
	private void UpdateCookingTimers()
	{
		for (int i = 0; i < SpriteManager.MAX_TOUCH_OBJECT; i++)
		{
			if (this.Touch_Object[i].exist && this.Touch_Object[i].timerOn && this.Touch_Object[i].cookTimer)
			{
				if (this.Touch_Object[i].cookingType == _Cooking_Type.BOIL || this.Touch_Object[i].cookingType == _Cooking_Type.FRY)
				{
					// Six timer frames span the whole making time. For example, makingTime 3 gives
					// stepTime 0.5, and 1.2 seconds after the start the frame is 2, shown as
					// "timer_2".
					float stepTime = this.Touch_Object[i].makingTime / 6f;
					int timerFrame;
					// Once the making time has passed, frames are counted from the end of cooking
					// at a slower rate, so the overtime frames can lead up to burning.
					if (this.Touch_Object[i].startMakingTime + this.Touch_Object[i].makingTime < this.currentTime)
					{
						if (this.Touch_Object[i].timerType == _Timer_Type.SPECIAL_TYPE)
						{
							// One overtime frame lasts stepTime times 35 for SPECIAL_TYPE and
							// stepTime times 1.5 otherwise. With stepTime 0.5 and 1.6 seconds past
							// the end, the normal case gives (int)(1.6/0.75) = 2.
							timerFrame = (int)((this.currentTime - (this.Touch_Object[i].startMakingTime + this.Touch_Object[i].makingTime)) / (stepTime * 35f));
						}
						else
						{
							timerFrame = (int)((this.currentTime - (this.Touch_Object[i].startMakingTime + this.Touch_Object[i].makingTime)) / (stepTime * 1.5f));
						}
						// The offset places overtime frames after frames 0 to 5, which are used
						// while cooking, so the first overtime frame is 6.
						timerFrame += 6;
						// On frame 6 each cooking variant clip is swapped for its matching done
						// clip. On later frames the IsThisClip checks no longer match, so the swap
						// and FastTimer run only once.
						if (timerFrame == 6)
						{
							if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("ing"))
							{
								this.FastTimer(i);
								this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("done");
							}
							else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("ing_1"))
							{
								this.FastTimer(i);
								this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("done_1");
							}
							else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("ing_2"))
							{
								this.FastTimer(i);
								this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("done_2");
							}
							else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("ing_3"))
							{
								this.FastTimer(i);
								this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("done_3");
							}
						}
					}
					else
					{
						timerFrame = (int)((this.currentTime - this.Touch_Object[i].startMakingTime) / stepTime);
					}
					// The tutorial clamps the frame at 12, and the burn branch needs 13 or more,
					// so food never burns while the tutorial is on.
					if (this.tutorialOn && timerFrame >= 12)
					{
						timerFrame = 12;
					}
					// Frames 0 to 12 map directly to timer clips. In the normal case the burn
					// comes 7 overtime frames after the end, which is 5.25 seconds when makingTime
					// is 3.
					if (timerFrame < 13)
					{
						this.Touch_Object[i].cookTimer.gameObject.GetComponent<Anim_Item>().SetClip("timer_" + timerFrame);
					}
					else
					{
						if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("done"))
						{
							this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("burnt");
						}
						else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("done_1"))
						{
							this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("burnt_1");
						}
						else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("done_2"))
						{
							this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("burnt_2");
						}
						else if (this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().IsThisClip("done_3"))
						{
							this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("burnt_3");
						}
						// Destroying the timer makes the cookTimer test at the top of this block
						// fail on later frames, so the burn clip, the BURNT food type and the
						// sound are applied only once.
						if (this.Touch_Object[i].cookTimer)
						{
							UnityEngine.Object.DestroyObject(this.Touch_Object[i].cookTimer);
						}
						this.Touch_Object[i].makeFood = _Food_Type.BURNT;
						Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundFoodBurn, false);
					}
				}
				else if (this.Touch_Object[i].cookingType == _Cooking_Type.BENDING_MACHINE || this.Touch_Object[i].cookingType == _Cooking_Type.MIXING)
				{
					// The machine and mixing types use the same six-step scale but have no
					// overtime or burn stage; their timer is simply removed after the making time.
					float machineStepTime = this.Touch_Object[i].makingTime / 6f;
					if (this.Touch_Object[i].startMakingTime + this.Touch_Object[i].makingTime < this.currentTime)
					{
						if (this.Touch_Object[i].cookTimer)
						{
							UnityEngine.Object.DestroyObject(this.Touch_Object[i].cookTimer);
						}
					}
					else
					{
						int machineFrame = (int)((this.currentTime - this.Touch_Object[i].startMakingTime) / machineStepTime);
						// The frame reaches 6 only when exactly the full making time has elapsed,
						// and anything above 6 is capped at the last clip.
						if (machineFrame <= 5)
						{
							this.Touch_Object[i].cookTimer.gameObject.GetComponent<Anim_Item>().SetClip("timer_" + machineFrame);
						}
						else
						{
							this.Touch_Object[i].cookTimer.gameObject.GetComponent<Anim_Item>().SetClip("timer_6");
						}
					}
				}
			}
			// This check is separate from the timer block. Clearing making inside it means
			// completion is handled once per cooking run.
			if (this.Touch_Object[i].exist && this.Touch_Object[i].making && this.Touch_Object[i].startMakingTime + this.Touch_Object[i].makingTime < this.currentTime)
			{
				this.Touch_Object[i].foodReady = true;
				this.Touch_Object[i].making = false;
				// A tutorial step moves on only when it is waiting for a bending-machine result
				// and its buffered cell is this object.
				if (this.tutorialOn && this.tutorialTouchBufferStatus[this.tutorialIndex] == _Tutor_Buffer_Status.AFTER_BENDING_MACHINE && (int)this.tutorialTouchBuffer[this.tutorialIndex] == i)
				{
					this.tutorialTouchBufferStatus[this.tutorialIndex] = _Tutor_Buffer_Status.NONE;
					this.showTutorialArrow();
				}
				if (this.Touch_Object[i].cookingType == _Cooking_Type.BOIL || this.Touch_Object[i].cookingType == _Cooking_Type.FRY)
				{
					Vector3 position = this.Touch_Object[i].touchSprite.transform.position;
					// The effect is moved a small step along z from the sprite so it is layered
					// apart from it.
					position.z += -0.001f;
					GameObject doneEffect = UnityEngine.Object.Instantiate(this.food_effect, position, Quaternion.identity) as GameObject;
					doneEffect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("food_done_effect");
					iTween.ScaleFrom(doneEffect, new Vector3(3f, 3f, 1f), 1f);
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundRangeBeep, false);
				}
				else if (this.Touch_Object[i].cookingType == _Cooking_Type.BENDING_MACHINE || this.Touch_Object[i].cookingType == _Cooking_Type.MIXING)
				{
					if (this.Touch_Object[i].cookingType == _Cooking_Type.MIXING)
					{
						this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("mixer_off");
						// mixerIndex counts running mixers, so the shared mixer sound stops only
						// when the last one finishes. The clamp keeps the count from going below
						// zero.
						this.Serve_Sprite.mixerIndex--;
						if (this.Serve_Sprite.mixerIndex <= 0)
						{
							this.Serve_Sprite.mixerIndex = 0;
							Singleton<SoundManager>.Instance.Stop(SoundId.MIXER);
						}
					}
					else if (this.Touch_Object[i].makeFood == _Food_Type.BINGSU || this.Touch_Object[i].makeFood == _Food_Type.SERVICE_FOOD || this.Touch_Object[i].makeFood == _Food_Type.MAGIC_SAUCE)
					{
						this.Touch_Object[i].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("off");
						if (this.Touch_Object[i].makeFood == _Food_Type.BINGSU)
						{
							Singleton<SoundManager>.Instance.Stop(SoundId.BINGSU);
						}
					}
					if (this.Touch_Object[i].makeFood == _Food_Type.SERVICE_FOOD || this.Touch_Object[i].makeFood == _Food_Type.MAGIC_SAUCE)
					{
						if (this.Touch_Object[i].makeFood == _Food_Type.MAGIC_SAUCE)
						{
							Vector3 saucePosition = this.Touch_Object[i].touchSprite.transform.position;
							saucePosition.z += -0.001f;
							GameObject sauceEffect = UnityEngine.Object.Instantiate(this.food_effect, saucePosition, Quaternion.identity) as GameObject;
							sauceEffect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("magic_sauce_appear_effect");
							// Magic sauce and the service food item show a one-shot arrow on their
							// own fixed cell, taken from Touch_Object indexed by the _Cell_Type
							// value.
							this.showTutorialArrowOnceAndDestroy(_Cell_Type.MAGIC_SAUCE, this.Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].center_x, this.Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].center_y);
						}
						else if (this.Touch_Object[i].makeFood == _Food_Type.SERVICE_FOOD && this.Serve_Sprite.hurryTimeIndex == 1)
						{
							this.showTutorialArrowOnceAndDestroy(_Cell_Type.SERVICE_FOOD_MAKER, this.Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].center_x, this.Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].center_y);
						}
						Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundMagicFull, false);
					}
					else
					{
						// The finished food sprite is placed at the machine's "food_pos" child. A
						// second z step then layers the done effect apart from the food.
						Vector3 foodPosition = this.Touch_Object[i].touchSprite.transform.FindChild("food_pos").transform.position;
						foodPosition.z += -0.001f;
						this.SetFoodSpriteToObject(ref this.Touch_Object[i].food, this.Touch_Object[i].makeFood, foodPosition);
						foodPosition.z += -0.001f;
						GameObject doneEffect = UnityEngine.Object.Instantiate(this.food_effect, foodPosition, Quaternion.identity) as GameObject;
						doneEffect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("food_done_effect");
						// Parenting the effect to the food sprite ties the effect's transform to
						// that food object.
						doneEffect.transform.parent = this.Touch_Object[i].food.transform;
						iTween.ScaleFrom(doneEffect, new Vector3(3f, 3f, 1f), 1f);
						Singleton<SoundManager>.Instance.Play(SoundId.FINISH_COOK);
					}
				}
			}
			// MakingFoodProcess is called on every frame in which one of these cells exists and is
			// neither making nor holding ready food. The bingsu cell qualifies only when
			// addBlenderUpgrade is above zero.
			if (this.Touch_Object[i].exist && !this.Touch_Object[i].making && (this.Touch_Object[i].touchObject == _Cell_Type.SERVICE_FOOD_MAKER || (this.addBlenderUpgrade > 0 && this.Touch_Object[i].touchObject == _Cell_Type.CENTER_FOOD_BINGSU) || this.Touch_Object[i].makeFood == _Food_Type.MAGIC_SAUCE) && !this.Touch_Object[i].foodReady)
			{
				this.MakingFoodProcess(i);
			}
		}
	}

	private void GrandMa()
	{
		// When idle, the grandma starts the head of the queue if there is one. With an empty queue
		// this branch does nothing.
		if (this.Serve_Sprite.grandmaIdle)
		{
			if (this.Serve_Sprite.grandmaFood[0] != _Food_Type.NONE_FOOD)
			{
				this.Serve_Sprite.grandmaStartMakingTime = this.currentTime;
				this.Serve_Sprite.grandmaMakingTime = this.Food_Sprite[(int)this.Serve_Sprite.grandmaFood[0]].makingTime;
				if (this.Serve_Sprite.grandmaHelpMakingTime > 0f)
				{
					// grandmaHelpMakingTime is a fractional reduction of the time. For example,
					// 0.25 with a base of 8 seconds gives 6 seconds.
					this.Serve_Sprite.grandmaMakingTime = (1f - this.Serve_Sprite.grandmaHelpMakingTime) * this.Serve_Sprite.grandmaMakingTime;
				}
				this.Serve_Sprite.grandmaIdle = false;
				this.Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().SetClip("making");
				if (Singleton<GameManager>.Instance.friend_char_info != null && this.cooking_speed > 20f)
				{
					this.Serve_Sprite.gameObjectGrandma.transform.FindChild("effect").gameObject.SetActive(true);
				}
				this.Serve_Sprite.gameObjectGrandmaEffect.SetActive(true);
				for (int i = 0; i < SpriteManager.MAX_GRANDMA_FOOD_BUFFER; i++)
				{
					if (this.Serve_Sprite.gameObjectGrandmaFood[i])
					{
						UnityEngine.Object.Destroy(this.Serve_Sprite.gameObjectGrandmaFood[i]);
					}
				}
				Singleton<SoundManager>.Instance.Play(SoundId.CHEF_COOK);
				Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_MMMM, false);
			}
		}
		else if (this.Serve_Sprite.grandmaStartMakingTime + this.Serve_Sprite.grandmaMakingTime < this.currentTime)
		{
			this.Serve_Sprite.gameObjectGrandmaEffect.SetActive(false);
			if (this.Serve_Sprite.gameObjectGrandmaFood[0])
			{
				UnityEngine.Object.Destroy(this.Serve_Sprite.gameObjectGrandmaFood[0]);
			}
			int tableObjectIndex = 0;
			// The loop looks for the first table slot from grandmaTouchObjectIndex onward that
			// holds no food, and records that slot as the put index.
			for (int j = 0; j < this.Serve_Sprite.grandmaMaxPutTableIndex; j++)
			{
				if (!this.Touch_Object[this.Serve_Sprite.grandmaTouchObjectIndex + j].food)
				{
					tableObjectIndex = this.Serve_Sprite.grandmaTouchObjectIndex + j;
					this.Serve_Sprite.grandmaPutTableIndex = j;
					break;
				}
			}
			// A result of 0 means no free slot was found. The rotating grandmaPutTableIndex is
			// then used, and the food already in that slot is replaced further down.
			if (tableObjectIndex == 0)
			{
				tableObjectIndex = this.Serve_Sprite.grandmaTouchObjectIndex + this.Serve_Sprite.grandmaPutTableIndex;
			}
			this.Touch_Object[tableObjectIndex].makeFood = this.Serve_Sprite.grandmaFood[0];
			this.Touch_Object[tableObjectIndex].foodReady = true;
			if (this.tutorialOn && this.tutorialTouchBufferStatus[this.tutorialIndex] == _Tutor_Buffer_Status.AFTER_GRANDMA && (int)this.tutorialTouchBuffer[this.tutorialIndex] == tableObjectIndex)
			{
				this.tutorialTouchBufferStatus[this.tutorialIndex] = _Tutor_Buffer_Status.NONE;
				this.showTutorialArrow();
			}
			// Table store cells are numbered from CENTER_FOOD_READY, one per put-table index.
			Vector3 storePos = this.GetStorePos((_Cell_Type)((int)_Cell_Type.CENTER_FOOD_READY + this.Serve_Sprite.grandmaPutTableIndex));
			storePos.z -= 0.001f;
			// The put index moves on and wraps to 0. For example, with 3 slots and free slot 1 it
			// becomes 2 here, while the store position was already taken for slot 1.
			this.Serve_Sprite.grandmaPutTableIndex++;
			if (this.Serve_Sprite.grandmaPutTableIndex >= this.Serve_Sprite.grandmaMaxPutTableIndex)
			{
				this.Serve_Sprite.grandmaPutTableIndex = 0;
			}
			if (this.Touch_Object[tableObjectIndex].food)
			{
				UnityEngine.Object.Destroy(this.Touch_Object[tableObjectIndex].food);
			}
			this.SetFoodSpriteToObject(ref this.Touch_Object[tableObjectIndex].food, this.Serve_Sprite.grandmaFood[0], storePos);
			storePos.z += -0.001f;
			GameObject doneEffect = UnityEngine.Object.Instantiate(this.food_effect, storePos, Quaternion.identity) as GameObject;
			doneEffect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("food_done_effect");
			doneEffect.transform.parent = this.Touch_Object[tableObjectIndex].food.transform;
			iTween.ScaleFrom(doneEffect, new Vector3(3f, 3f, 1f), 1f);
			Singleton<SoundManager>.Instance.Play(SoundId.FINISH_COOK);
			// The queue shifts down by one so the next food becomes grandmaFood[0], and the last
			// entry is cleared to NONE_FOOD.
			for (int k = 0; k < SpriteManager.MAX_GRANDMA_FOOD_BUFFER - 1; k++)
			{
				this.Serve_Sprite.grandmaFood[k] = this.Serve_Sprite.grandmaFood[k + 1];
			}
			this.Serve_Sprite.grandmaFood[SpriteManager.MAX_GRANDMA_FOOD_BUFFER - 1] = _Food_Type.NONE_FOOD;
			this.Serve_Sprite.grandmaIdle = true;
			this.Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().SetClip("idle");
			if (Singleton<GameManager>.Instance.friend_char_info != null && this.cooking_speed > 20f)
			{
				this.Serve_Sprite.gameObjectGrandma.transform.FindChild("effect").gameObject.SetActive(false);
			}
			Singleton<SoundManager>.Instance.Stop(SoundId.CHEF_COOK);
		}
		else if (this.Serve_Sprite.grandmaFood[0] == _Food_Type.SOONDAE)
		{
			this.Serve_Sprite.gameObjectGrandmaEffect.GetComponent<Anim_Item>().SetClip("chef_make_soondae_effect");
		}
		else
		{
			this.Serve_Sprite.gameObjectGrandmaEffect.GetComponent<Anim_Item>().SetClip("chef_make_kimbob_effect");
		}
	}

	/// <summary>
	/// Every display object the guest owns is destroyed, each only if it is still present, and the
	/// guest slot is marked as free.
	/// </summary>
	private void OnCompleteDeleteGuest(int index)
	{
		this.Guest_Sprite[index].exist = false;
		if (this.Guest_Sprite[index].gameObject)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObject);
		}
		if (this.Guest_Sprite[index].gameObjectSpeechBubble)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObjectSpeechBubble);
		}
		if (this.Guest_Sprite[index].gameObjectOrderFood)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObjectOrderFood);
		}
		if (this.Guest_Sprite[index].gameObjectQuestion)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObjectQuestion);
		}
		if (this.Guest_Sprite[index].gameObjectLifeUp)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObjectLifeUp);
		}
	}

	private void DeleteGuest(int index)
	{
		Color white = Color.white;
		white.a = 1f;
		// DeleteGuest starts a fade-out lasting Game_Info.DELETE_GUEST_TIME. It also records
		// deleteGuest and the start time, so the guest can be cleared once the fade has run.
		base.GetComponent<Tween_Color>().SetTweenColor(this.Guest_Sprite[index].gameObject, white, _Tween_Color_Type.COLOR_FADEOUT, Game_Info.DELETE_GUEST_TIME);
		this.Guest_Sprite[index].deleteGuest = true;
		this.Guest_Sprite[index].deleteGuestTime = this.currentTime;
		// A treasure carried by the guest is collected here: getTreasure goes up by one before the
		// order icon is destroyed.
		if (this.Guest_Sprite[index].treasureOn)
		{
			Vector3 position = this.Guest_Sprite[index].gameObjectOrderFood.transform.position;
			this.Guest_Sprite[index].treasureOn = false;
			this.getTreasure++;
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyItemUp, false);
			Singleton<SoundManager>.Instance.Play(SoundId.AWESOME);
		}
		if (this.Guest_Sprite[index].gameObjectOrderFood)
		{
			UnityEngine.Object.DestroyObject(this.Guest_Sprite[index].gameObjectOrderFood);
		}
		// For a leaving guest with guestId 6, the method returns early if another seated guest
		// also has id 6. Otherwise it calls PoliceAndFellow with the table index of the first
		// seated guest that has makeQuestion set.
		if (this.Guest_Sprite[index].guestId == 6)
		{
			for (int i = 0; i < SpriteManager.MAX_SEAT; i++)
			{
				if (this.Table[i].exist && !this.Table[i].empty && this.Table[i].guestObjectIndex != index && this.Guest_Sprite[this.Table[i].guestObjectIndex].guestId == 6)
				{
					return;
				}
			}
			for (int j = 0; j < SpriteManager.MAX_SEAT; j++)
			{
				if (this.Table[j].exist && !this.Table[j].empty && this.Table[j].guestObjectIndex != index && this.Guest_Sprite[this.Table[j].guestObjectIndex].makeQuestion)
				{
					this.PoliceAndFellow(j);
					break;
				}
			}
		}
	}

	private void missGuestLastAction(int index)
	{
		// The focus panel is centered on the missed guest at a fixed z and shrinks from 30 times
		// scale. The guest itself pulses, and gameOverStartTime is recorded.
		this.missGuestIndex = index;
		Vector3 position = this.Guest_Sprite[index].gameObject.transform.position;
		this.focusPanel.SetActive(true);
		position.z = -1.5f;
		this.focusPanel.transform.position = position;
		Singleton<SoundManager>.Instance.Play(SoundId.GAME_END);
		iTween.ScaleFrom(this.focusPanel, iTween.Hash(new object[]
		{
			"scale",
			new Vector3(30f, 30f, 1f),
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.linear
		}));
		// Only the guest at index is animated, and only if that guest still exists.
		for (int i = 0; i < SpriteManager.MAX_GUEST; i++)
		{
			if (this.Guest_Sprite[i].exist && i == index)
			{
				this.missGuestGo = this.Guest_Sprite[i].gameObject;
				iTween.ScaleTo(this.Guest_Sprite[i].gameObject, iTween.Hash(new object[]
				{
					"scale",
					new Vector3(1.2f, 1.2f, 1f),
					"time",
					0.25f,
					"easetype",
					iTween.EaseType.linear,
					"loopType",
					"pingPong"
				}));
				this.gameOverStartTime = this.currentTime;
			}
		}
	}

	private void Pause(float current, float prev)
	{
		for (int i = 0; i < SpriteManager.MAX_TOUCH_OBJECT; i++)
		{
			if (this.Touch_Object[i].exist)
			{
				// Adding the paused span keeps currentTime minus startMakingTime unchanged. For
				// example, a start of 10 with a 2-second pause becomes 12. This is applied to
				// every existing object, whether it is cooking or not.
				this.Touch_Object[i].startMakingTime += current - prev;
				if (this.Touch_Object[i].timerOn && this.Touch_Object[i].cookTimer)
				{
					this.Touch_Object[i].cookTimer.GetComponent<Anim_Item>().PauseClip();
				}
			}
		}
		// The grandma's start time is shifted in the same way, so her cooking does not finish
		// early after a pause.
		this.Serve_Sprite.grandmaStartMakingTime += current - prev;
		this.Serve_Sprite.gameObject.GetComponent<Anim_Item>().PauseClip();
		this.Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().PauseClip();
	}

	private void Play()
	{
		for (int i = 0; i < SpriteManager.MAX_TOUCH_OBJECT; i++)
		{
			if (this.Touch_Object[i].timerOn && this.Touch_Object[i].cookTimer)
			{
				this.Touch_Object[i].cookTimer.GetComponent<Anim_Item>().PlayClip();
			}
		}
		this.Serve_Sprite.gameObject.GetComponent<Anim_Item>().PlayClip();
		this.Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().PlayClip();
		// Resuming also resets the overall audio volume to 1.
		Singleton<SoundManager>.Instance.AllAudioVolumn(1f);
	}

	public void TestGameOver()
	{
	}
}

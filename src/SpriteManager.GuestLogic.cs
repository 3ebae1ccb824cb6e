/*
 * Runs per-frame guest behaviour and builds the stage for SpriteManager. Most guest passes walk
 * the seat array Table up to MAX_SEAT and reach each seated guest through
 * Guest_Sprite[Table[i].guestObjectIndex]; UpdateGuestLogic and FreesiaGuests walk Guest_Sprite
 * directly up to MAX_GUEST. Fields are shared between setup and the per-frame passes: InitVariable
 * resets currentTime and sets makeChangeMindInterval, which makeChangeMindProcess reads, and the
 * static CTFGuest.freesiaCooldown paces FreesiaGuests. InitVariable resets counters, places the
 * server and grandma, creates the cooking stations in a fixed order and finally calls Play().
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class SpriteManager : MonoBehaviour
{   
    /// <summary>
    /// For each occupied seat whose guest can change its order, is READY_TO_ORDER and whose
    /// changeMindStartTime has passed, sends the guest back to THINK_ORDER with a new food and
    /// raises questionChangeOn.
    /// </summary>
    void makeChangeMindProcess()
    {
        for (int i=0;i<MAX_SEAT;++i) {
            // Guest_Sprite is read only for seats that exist and are occupied, so guestObjectIndex
            // on an empty seat is never used.
            if (Table[i].exist && !Table[i].empty) {
                if (Guest_Sprite[Table[i].guestObjectIndex].change_order
                    && Guest_Sprite[Table[i].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER
                    && Guest_Sprite[Table[i].guestObjectIndex].changeMindStartTime < currentTime) {
                    // The next deadline is set before the state changes. With currentTime 10 and
                    // an interval of 5, the guest cannot change its mind again before time 15.
                    Guest_Sprite[Table[i].guestObjectIndex].changeMindStartTime = currentTime + makeChangeMindInterval;
                    Guest_Sprite[Table[i].guestObjectIndex].state = CookingTaskForce.CTFGuest.States.THINK_ORDER;
                    // makeRandomFood is given the current order as an int, and its result becomes
                    // the new order.
                    Guest_Sprite[Table[i].guestObjectIndex].orderFood = makeRandomFood((int)Guest_Sprite[Table[i].guestObjectIndex].orderFood);
                    Guest_Sprite[Table[i].guestObjectIndex].orderFoodIndex--;
                    Guest_Sprite[Table[i].guestObjectIndex].questionChangeOn = true;
                }
            }
        }
    }
    /// <summary>
    /// Shows question bubbles in two phases. First it marks the seats that a questioning guest
    /// reaches. Then, if any questioning guest is seated and no guest with id 6 is seated, ready
    /// guests on marked seats swap their order icon for a question bubble. Otherwise every ready
    /// guest gets its order icon back.
    /// </summary>
    void setQuestionOrderProcess()
    {
        // One flag per seat.
        bool[] nearQuestionGuest = new bool[MAX_SEAT];
        // This is true once at least one seated guest has makeQuestion set. A seated id-6 guest
        // can clear it again further down.
        bool foundGuest = false;
        // Marks are only ever added, so several questioning guests combine their reach. Example:
        // guests on seats 0 and 4, both two-sided, mark seats 1, 3 and 5.
        for (int i=0;i<MAX_SEAT;++i) {
            if (Table[i].exist == false || Table[i].empty) {
                continue;
            }
            if (Guest_Sprite[Table[i].guestObjectIndex].makeQuestion) {
                // A two-sided guest marks only its left and right neighbours, never its own seat.
                // On seat 2 it marks seats 1 and 3.
                if (Guest_Sprite[Table[i].guestObjectIndex].makeQuestionOnlyTwo) {
                    // Seat 0 has no left neighbour, so the guard keeps the index from going to -1.
                    if (i >= 1)
                        nearQuestionGuest[i - 1] = true;
                    // The right neighbour is marked only when it exists, so the last seat is skipped.
                    if (i < MAX_SEAT - 1)
                        nearQuestionGuest[i+1] = true;
                } else {
                    // A questioning guest that is not two-sided marks every seat, its own
                    // included. The later pass skips questioning guests, so the mark on its own
                    // seat has no effect.
                    for (int j = 0; j < MAX_SEAT;++j) {
                        nearQuestionGuest[j] = true;
                    }
                }
                foundGuest = true;
            }
        }
        // Any seated guest with id 6 cancels the question effect for the whole table on this call.
        for (int i = 0; i < MAX_SEAT;++i) {
            if (Table[i].exist == false || Table[i].empty) {
                continue;
            }
            if (Guest_Sprite[Table[i].guestObjectIndex].guestId == 6) {
                foundGuest = false;
                break;
            }
        }
        // Questioning guests and guests that are not READY_TO_ORDER keep their current display in
        // both branches below.
        if (foundGuest) {
            for (int i = 0; i < MAX_SEAT; ++i) {
                if (Table[i].exist == false || Table[i].empty) {
                    continue;
                }
                if (Guest_Sprite[Table[i].guestObjectIndex].makeQuestion == false
                        && Guest_Sprite[Table[i].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER) {
                    if (nearQuestionGuest[i]) {
                        // Guests with these ids are skipped whole. Neither the icon shrink nor the
                        // bubble hiding below applies to them while a question is active.
                        if(Guest_Sprite[Table[i].guestObjectIndex].guestId == 3 ||
                            Guest_Sprite[Table[i].guestObjectIndex].guestId == 17 ||
                            Guest_Sprite[Table[i].guestObjectIndex].guestId == 10 ||
                            Guest_Sprite[Table[i].guestObjectIndex].guestId == 13) {
                            continue;
                        }
                        
                        if (Guest_Sprite[Table[i].guestObjectIndex].gameObjectOrderFood) {
                            // A time of 0 makes the scale to (0, 0, 1) take effect at once, hiding
                            // the order icon while z stays at 1.
                            iTween.ScaleTo(Guest_Sprite[Table[i].guestObjectIndex].gameObjectOrderFood,
                                iTween.Hash("scale", new Vector3(0, 0, 1), "time", 0f, "easetype", iTween.EaseType.easeInElastic));
                        }
                        if (Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion) {
                            Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion.SetActive(true);
                        }
                    } else {
                        // An unmarked ready guest only has its bubble hidden. Its order icon keeps
                        // whatever scale it already has and is restored only through the else
                        // branch below.
                        if (Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion) {
                            Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion.SetActive(false);
                        }
                    }
                }
            }
        } else {
            // With no active question, every ready guest is restored, the exempt ids included. The
            // icon is scaled back to 1 over 0.3 seconds, and this call repeats on every pass even
            // if the icon is already at full size.
            for (int i=0;i<MAX_SEAT;++i) {
                if (Table[i].exist == false || Table[i].empty) {
                    continue;
                }
                if (Guest_Sprite[Table[i].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER) {
                    if (Guest_Sprite[Table[i].guestObjectIndex].gameObjectOrderFood) {
                        iTween.ScaleTo(Guest_Sprite[Table[i].guestObjectIndex].gameObjectOrderFood,
                            iTween.Hash(
                            "scale", new Vector3(1, 1, 1),
                            "time", 0.3f,
                            "easetype", iTween.EaseType.easeInElastic));
                    }
                    if (Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion) {
                        Guest_Sprite[Table[i].guestObjectIndex].gameObjectQuestion.SetActive(false);
                    }
                }
            }
        }

    }
    /// <summary>
    /// An angry guest with id 18 drains health while it waits to order or waits for the check.
    /// </summary>
    void setBabyProcess()
    {
        for (int i = 0; i < MAX_SEAT; ++i) {
            if (Table[i].exist == false || Table[i].empty) {
                continue;
            }
            if (Guest_Sprite[Table[i].guestObjectIndex].angry
                && Guest_Sprite[Table[i].guestObjectIndex].guestId == 18) {
                if (Guest_Sprite[Table[i].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.CHECK_PLEASE
                    || Guest_Sprite[Table[i].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER) {
                    // The drain is 4 health per second, scaled by frame time. At 60 fps, with
                    // deltaTime about 0.0167, that is about 0.067 per frame.
                    Guest_Sprite[Table[i].guestObjectIndex].AddHealth(-4f * Time.deltaTime, true);
                }
            }
        }
    }
    /// <summary>
    /// Advances per-guest timers and runs the freesia pulse and the special action of guest id 20.
    /// It goes over every guest slot, not over seats.
    /// </summary>
    void UpdateGuestLogic()
    {
		
		// The static cooldown drops once per call whether or not any guest exists. It can go below
		// zero while no freesia guest is eating.
		CookingTaskForce.CTFGuest.freesiaCooldown -= Time.deltaTime;

        for (int i = 0; i < MAX_GUEST; ++i) {
            GuestInfo targetSprite = Guest_Sprite[i];
			
			if (!targetSprite.exist) {
				continue;
			}
			
			targetSprite.stateTime += Time.deltaTime;

			// Every guest with make_freesia that is eating can trigger the pulse. Because the
			// cooldown is static and is reset inside the loop, any number of such guests still
			// produce at most one pulse per second.
			if(targetSprite.make_freesia && targetSprite.state == CookingTaskForce.CTFGuest.States.EATING_MEAL) {
				if(CookingTaskForce.CTFGuest.freesiaCooldown <= 0f) {
					FreesiaGuests();
					// After a pulse, the next one needs 1 second of accumulated deltaTime.
					CookingTaskForce.CTFGuest.freesiaCooldown = 1.0f;
				}
			}
			
			// Id 20 is the only guest id with a case here. Other ids only get stateTime and the
			// freesia check.
			switch (targetSprite.guestId) {
			case 20://Mrs.UnFriendly 짜증귀신
				if (targetSprite.state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER) {
					// The timer grows only while the guest is READY_TO_ORDER and is cleared only
					// when it fires. Time spent ready before a state change carries over to the
					// next ready period.
					targetSprite.specialActionTimer += Time.deltaTime;
					// After more than 3 seconds of waiting, the guest goes back to THINK_ORDER,
					// and its speech bubble, order icon and question bubble objects are destroyed.
					if (targetSprite.specialActionTimer > 3f) {
						targetSprite.SetState(CookingTaskForce.CTFGuest.States.THINK_ORDER);
						if (targetSprite.gameObjectSpeechBubble) {
							DestroyObject(targetSprite.gameObjectSpeechBubble);
						}
						if (targetSprite.gameObjectOrderFood) {
							DestroyObject(Guest_Sprite[i].gameObjectOrderFood);
						}
						if (targetSprite.gameObjectQuestion) {
							DestroyObject(Guest_Sprite[i].gameObjectQuestion);
						}
						targetSprite.specialActionTimer = 0;
					}
				}
				break;
			}
        }
    }
	
	/// <summary>
	/// Heals each eating guest that is not a freesia source by 3 and plays the life-up effect above
	/// it. Freesia guests never heal themselves or each other.
	/// </summary>
	private void FreesiaGuests() {
		for(int i = 0; i < MAX_GUEST; i++) {
			GuestInfo guest = Guest_Sprite[i];
			
			if(guest.exist == false) continue;
			
			if(!guest.make_freesia && guest.state == CookingTaskForce.CTFGuest.States.EATING_MEAL) {
				guest.AddHealth(3, true);
				MakeIncreaseEnergyEffect(guest);
			}
		}
	}

    /// <summary>
    /// Drains the guest's health by one unit per second of frame time. It returns true only when
    /// AddHealth reports true outside the tutorial.
    /// </summary>
    bool reduceEnergy(ref GuestInfo targetSprite)
    {
        // While the tutorial arrow is shown in the tutorial, no drain happens at all. This check
        // must come before AddHealth.
        if (arrowSpriteShow && tutorialOn) {
            return false;
        }
        // Guests with frozen energy skip the drain.
        if (targetSprite.isfreezeEnergy) {
            return false;
        }
        // In the tutorial without the arrow, health still drains, but the result is always false.
        if (targetSprite.AddHealth(-UnityEngine.Time.deltaTime, false)) {
            if (tutorialOn == false) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Spawns the life_up prefab 4 units above the guest, offset -0.02 on z. It plays life_up_once,
    /// which destroys the object afterwards, and the object shrinks from triple size to its prefab
    /// scale over 3 seconds.
    /// </summary>
    void MakeIncreaseEnergyEffect(GuestInfo Sprite)
    {
        Vector3 newPos = new Vector3(0, 4f, -0.02f);
        newPos += Sprite.gameObject.transform.position;
        GameObject go = Instantiate(life_up, newPos, Quaternion.identity) as GameObject;
        go.GetComponent<Anim_Item>().SetClipOnceAndDestroy("life_up_once");
        iTween.ScaleFrom(go, new Vector3(3f, 3f, 1f), 3f);
    }
    /// <summary>
    /// Uses the same life_up prefab, here placed on a station's touch sprite and playing the
    /// booster_effect clip with the same 3-second shrink.
    /// </summary>
    void MakeBoosterEffect(SpriteManager.Touch_Class Sprite)
    {
        Vector3 newPos = new Vector3(0, 0, -0.02f);
        newPos += Sprite.touchSprite.transform.position;
        GameObject go = Instantiate(life_up, newPos, Quaternion.identity) as GameObject;
        go.GetComponent<Anim_Item>().SetClipOnceAndDestroy("booster_effect");

        iTween.ScaleFrom(go, new Vector3(3f, 3f, 1f), 3f);
    }
    /// <summary>
    /// Flashes every station that has a booster item active. The two equipment upgrades each flash
    /// two stations. The sound plays once at most, and only if at least one effect was made.
    /// </summary>
    void MakeAllBoosterEffect()
    {
        bool existBoosterItem = false;
        if (addBlenderUpgrade > 0) {
            // Each Touch_Object used here needs its touchSprite, which InitVariable creates. Some
            // stations are created only under stage or item conditions.
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.CENTER_FOOD_BINGSU]);
            existBoosterItem = true;
        }
        if (addFastMagicSause > 0 || addOneTimeMagicSauce > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.MAGIC_SAUCE]);
            existBoosterItem = true;
        }
        if (addOneTimeTrashbin > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.TRASHBIN]);
            existBoosterItem = true;
        }
        if (addGrandmaSpace > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.CENTER_FOOD_READY_2]);
            existBoosterItem = true;
        }
        if (addFastServiceFood > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER]);
            existBoosterItem = true;
        }
        if (addEquipUpgrade_2 > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.RIGHTSIDE_COOK_LEFT]);
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.RIGHTSIDE_COOK_RIGHT]);
            existBoosterItem = true;
        }
        if (addEquipUpgrade > 0) {
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.LEFTSIDE_COOK_LEFT]);
            MakeBoosterEffect(Touch_Object[(int)_Cell_Type.LEFTSIDE_COOK_RIGHT]);
            existBoosterItem = true;
        }
        if (existBoosterItem) {
            Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyAutoUp, false);
        }
    }
    /// <summary>
    /// Sets up the server character from UserManager.characters[index]. It derives speeds and help
    /// chances, rebuilds the character object and reapplies the food in both hands.
    /// </summary>
    void SetServeSprite(int index, Vector3 pos)
    {
        CharInfo characterInfo = Singleton<UserManager>.Instance.characters[index];
        // Moving speed is the character's base speed plus the addMovingSpeed bonus.
        Serve_Sprite.movingSpeed = characterInfo.moving_speed + (float)addMovingSpeed;
        // Cooking speed is the base value plus 10 for decorations[1], plus 3 for decorations[2],
        // plus the friend's cooking speed. Example: 20 + 10 + 3 + 5 = 38, so grandmaHelpMakingTime
        // becomes 0.38.
        cooking_speed = characterInfo.cooking_speed;
        if (Singleton<UserManager>.Instance.decorations[1]) {
            cooking_speed += 10f;
        }
        if (Singleton<UserManager>.Instance.decorations[2]) {
            cooking_speed += 3f;
        }
        if (Singleton<GameManager>.Instance.friend_char_info != null) {
            cooking_speed += Singleton<GameManager>.Instance.friend_char_info.cooking_speed;
        }
        Serve_Sprite.grandmaHelpMakingTime = cooking_speed * 0.01f;
        addMagicSauseHelp = characterInfo.magic_sause_chance;
        addServiceFoodHelp = characterInfo.service_food;
        addGuestEnergyHelp = characterInfo.enery_up_chance;
        addGuestEnergyFreezeHelp = characterInfo.enery_freeze_chance;
        // Copies the first Constants.kMaxSkill skill levels, truncated to int, into foodHelp.
        for (int i = 0; i < Constants.kMaxSkill; ++i) {
            Serve_Sprite.foodHelp[i] = (int)characterInfo.skill_levels[i];
        }
        // The old character object is destroyed before the new one is made, so a repeat call
        // leaves one instance. The new object spawns at Serve_Sprite.pos and faces
        // Serve_Sprite.dir.
        if (Serve_Sprite.gameObject) {
            DestroyObject(Serve_Sprite.gameObject);
        }
        Serve_Sprite.gameObject = Instantiate(CharacterPrefabs[index], Serve_Sprite.pos, Quaternion.identity) as GameObject;
        Anim_Item anim = Serve_Sprite.gameObject.GetComponent<Anim_Item>();
        anim.SetFlip((int)Serve_Sprite.dir);

        // Trash or burnt food in a hand is dropped. Any other food is set again with its magic
        // sauce cleared.
        if (Serve_Sprite.food[FIRST_HAND] == _Food_Type.TRASH || Serve_Sprite.food[FIRST_HAND] == _Food_Type.BURNT) {
            SetServeFood(FIRST_HAND, _Food_Type.NONE_FOOD);
        } else {
            SetServeFood(FIRST_HAND, Serve_Sprite.food[FIRST_HAND]);
            Serve_Sprite.magicSauce[FIRST_HAND] = false;
            MakeMagicFood(false);
        }

        if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.TRASH || Serve_Sprite.food[SECOND_HAND] == _Food_Type.BURNT) {
            SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
        } else {
            SetServeFood(SECOND_HAND, Serve_Sprite.food[SECOND_HAND]);
            Serve_Sprite.magicSauce[SECOND_HAND] = false;
            MakeMagicFood(false);
        }

        // Picks the idle clip from the hand contents as they stand after both hand updates: both
        // hands full gives idle_2h, one hand full gives idle_1h, and empty hands give idle.
        if ((int)Serve_Sprite.food[FIRST_HAND] != (int)_Food_Type.NONE_FOOD &&
            (int)Serve_Sprite.food[SECOND_HAND] != (int)_Food_Type.NONE_FOOD) {
            anim.SetClip("idle_2h");
        } else if ((int)Serve_Sprite.food[FIRST_HAND] != (int)_Food_Type.NONE_FOOD ||
            (int)Serve_Sprite.food[SECOND_HAND] != (int)_Food_Type.NONE_FOOD) {
            anim.SetClip("idle_1h");
        } else {
            anim.SetClip("idle");
        }

    }

    /// <summary>
    /// Resets all stage state and builds the playfield. It ends by calling Play() and choosing the
    /// change-mind interval for the stage.
    /// </summary>
    void InitVariable()
    {
        serveIndex = Singleton<GameManager>.Instance.main_serve;
        for (int i = 0; i < MAX_GUEST; i++) {
            // Every guest slot is cleared before the line queue and the touch objects are reset.
            OnCompleteDeleteGuest(i);
        }

        maxInLine = 0;
        for (int i = 0; i < MAX_IN_LINE; i++) {
            for (int j = 0; j < 2; j++) {
                // -1 marks an empty queue slot in both columns.
                inLineGuest[i, j] = -1;
            }
        }
        for (int i = 0; i < MAX_TOUCH_OBJECT; ++i) {
            Touch_Object[i].exist = false;
        }

        currentTime = 0;//	 initialize currentTime

        guestOver = false;
        guestOverTime = 0;

        nextGuestTimeIndex = 0;
        oldGuestTime = currentTime;
        missGuest = 0;
        startMoveIndex = 0;
        endMoveIndex = 0;
        timeOverFlag = false;
        // Mission type 2 gets a timer.
        if (stageData.mission == 2) {
            MakeMissionTimer();
        }
        //-------------------------------------------------------------------------------//	serve_sprite 초기값 세팅
        Vector3 setPos = Vector3.zero;
        setPos.x = LOW_SERVE_X + 0.1f;
        setPos.y = HIGH_SERVE_Y;
        // Depth follows height: z is field_sprite_z plus y/100. For y = 10, z is field_sprite_z +
        // 0.1.
        setPos.z = Map_Info.field_sprite_z + setPos.y / 100;
        // Position, direction and hand food must be set before SetServeSprite runs, because it
        // reads all three.
        Serve_Sprite.pos = setPos;
        Serve_Sprite.newPos = setPos;
        Serve_Sprite.onMove = false;
        Serve_Sprite.dir = _Dir.RIGHT;
        Serve_Sprite.state = _Serve_State.WAITING;
        Serve_Sprite.food[FIRST_HAND] = _Food_Type.NONE_FOOD;
        Serve_Sprite.food[SECOND_HAND] = _Food_Type.NONE_FOOD;
        // Friend skill levels are copied when a friend character is set. Otherwise they are zeroed
        // so no old value remains.
        if (Singleton<GameManager>.Instance.friend_char_info != null) {
            for (int i = 0; i < Constants.kMaxSkill; ++i) {
                Serve_Sprite.friendsFoodHelp[i] = (int)Singleton<GameManager>.Instance.friend_char_info.skill_levels[i];
            }
        } else {
            for (int i = 0; i < Constants.kMaxSkill; ++i) {
                Serve_Sprite.friendsFoodHelp[i] = 0;
            }
        }

        // The score is zeroed here, before the ranking bonus further down adds to it.
        Singleton<GameManager>.Instance.score = 0;
        Serve_Sprite.trashbinIndex = 0;

        SetServeSprite(serveIndex, setPos);

        Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("idle");

        Serve_Sprite.boilSoundIndex = 0;
        Serve_Sprite.frySoundIndex = 0;
        Serve_Sprite.mixerIndex = 0;
        Serve_Sprite.hurryTimeIndex = 0;
        Serve_Sprite.grandmaIdle = true;
        Serve_Sprite.grandmaPutTableIndex = 0;
        Serve_Sprite.grandmaTouchObjectIndex = (int)_Cell_Type.CENTER_FOOD_READY;

        // The grandma keeps her prefab's x and y, and her z is derived from y the same way as the
        // server's.
        setPos.x = chef_grandma.transform.position.x;
        setPos.y = chef_grandma.transform.position.y;
        setPos.z = Map_Info.field_sprite_z + setPos.y / 100;
        if (Serve_Sprite.gameObjectGrandma) {
            DestroyObject(Serve_Sprite.gameObjectGrandma);
        }
        Serve_Sprite.gameObjectGrandma = Instantiate(chef_grandma, setPos, Quaternion.identity) as GameObject;
        Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().SetClip("idle");

        if (Serve_Sprite.gameObjectGrandmaEffect) {
            DestroyObject(Serve_Sprite.gameObjectGrandmaEffect);
        }
        // The grandma's food effect sits 6.7 units above her and starts hidden.
        setPos.y += 6.7f;
        setPos.z = Map_Info.field_sprite_z + setPos.y / 100;
        Serve_Sprite.gameObjectGrandmaEffect = Instantiate(food_effect, setPos, Quaternion.identity) as GameObject;
        Serve_Sprite.gameObjectGrandmaEffect.SetActive(false);
        Serve_Sprite.gameObjectGrandma.transform.FindChild("effect").gameObject.SetActive(false);
        // The santa and rudolph children follow decorations[1] and [2], the same flags that raise
        // cooking_speed in SetServeSprite.
        Serve_Sprite.gameObjectGrandma.transform.FindChild("santa").gameObject.SetActive(Singleton<UserManager>.Instance.decorations[1]);
        Serve_Sprite.gameObjectGrandma.transform.FindChild("rudolph").gameObject.SetActive(Singleton<UserManager>.Instance.decorations[2]);

        // Clears every grandma food buffer slot and destroys any food object left in it.
        for (int i = 0; i < MAX_GRANDMA_FOOD_BUFFER; ++i) {

            Serve_Sprite.grandmaFood[i] = _Food_Type.NONE_FOOD;

            if (Serve_Sprite.gameObjectGrandmaFood[i]) {
                DestroyObject(Serve_Sprite.gameObjectGrandmaFood[i]);
            }
        }

        //-------------------------------------------------------------------------------//	guest sprite 초기값 세팅
        guestArrayIndex = 0;
        guestNumberIndex = 0;

        MakeTable();

        helpMakingTime = 0;
        // Each fry and noodle table is built when its loadFoodType flag is set or the stage is at
        // least EASY_STAGE.
        if (loadFoodType[3] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.LEFTSIDE_FOOD_TABLE_1, _Food_Type.FRY_1, _Cooking_Type.NONE, "Food_Data/Fry_1/fry_panel_1_0", _Timer_Type.NORMAL_TYPE);
        }
        if (loadFoodType[5] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.LEFTSIDE_FOOD_TABLE_2, _Food_Type.FRY_2, _Cooking_Type.NONE, "Food_Data/Fry_2/fry_panel_2_0", _Timer_Type.NORMAL_TYPE);
        }
        if (loadFoodType[7] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.LEFTSIDE_FOOD_TABLE_3, _Food_Type.FRY_3, _Cooking_Type.NONE, "Food_Data/Fry_3/fry_panel_3_0", _Timer_Type.NORMAL_TYPE);
        }

        if (loadFoodType[9] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_FOOD_TABLE_1, _Food_Type.NOODLE_1, _Cooking_Type.NONE, "Food_Data/Noodle_1/noodle_panel_1_0", _Timer_Type.NORMAL_TYPE);
        }
        if (loadFoodType[11] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_FOOD_TABLE_2, _Food_Type.NOODLE_2, _Cooking_Type.NONE, "Food_Data/Noodle_2/noodle_panel_2_0", _Timer_Type.NORMAL_TYPE);
        }
        if (loadFoodType[13] || Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE) {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_FOOD_TABLE_3, _Food_Type.NOODLE_3, _Cooking_Type.NONE, "Food_Data/Noodle_3/noodle_panel_3_0", _Timer_Type.NORMAL_TYPE);
        }

        // Soondae is always built. Kimbob needs storeNum of at least 1.
        MakeTouchObject(_Cell_Type.CENTER_FOOD_LEFT, _Food_Type.SOONDAE, _Cooking_Type.HAND_MADE, "Food_Data/Soondae/soondae_panel", _Timer_Type.NORMAL_TYPE);
        if (storeNum >= 1) {
            MakeTouchObject(_Cell_Type.CENTER_FOOD_RIGHT, _Food_Type.KIMBOB, _Cooking_Type.HAND_MADE, "Food_Data/Kimbob/kimbob_panel", _Timer_Type.NORMAL_TYPE);
        }

        MakeTouchObject(_Cell_Type.RICE_MAKER, _Food_Type.RICE, _Cooking_Type.NONE, "Food_Data/Rice/rice_panel_0", _Timer_Type.NORMAL_TYPE);

        MakeTouchObject(_Cell_Type.HOTDOG_MAKER, _Food_Type.HOTDOG, _Cooking_Type.NONE, "Food_Data/Hotdog/hotdog_panel_0", _Timer_Type.NORMAL_TYPE);


        MakeTouchObject(_Cell_Type.SKEWER_MAKER, _Food_Type.SKEWER, _Cooking_Type.NONE, "Food_Data/Skewer/skewer_panel_0", _Timer_Type.NORMAL_TYPE);
        // Store 0 gets the coke and sprite makers. Any other store gets the two fruit stations and
        // two mixers, with helpMakingTime at 0.5 for that run.
        if (storeNum == 0) {
            MakeTouchObject(_Cell_Type.COKE_MAKER, _Food_Type.COKE, _Cooking_Type.NONE, "Food_Data/System/Coke/coke_panel_0", _Timer_Type.NORMAL_TYPE);
            MakeTouchObject(_Cell_Type.SPRITE_MAKER, _Food_Type.SPRITE, _Cooking_Type.NONE, "Food_Data/System/Sprite/sprite_panel_0", _Timer_Type.NORMAL_TYPE);
        } else {
            MakeTouchObject(_Cell_Type.FRUIT_1, _Food_Type.FRUIT_1, _Cooking_Type.NONE, "Food_Data/Fruit_1/fruit_panel_1_0", _Timer_Type.NORMAL_TYPE);
            MakeTouchObject(_Cell_Type.FRUIT_2, _Food_Type.FRUIT_2, _Cooking_Type.NONE, "Food_Data/Fruit_2/fruit_panel_2_0", _Timer_Type.NORMAL_TYPE);
            helpMakingTime = 0.5f;
            MakeTouchObject(_Cell_Type.MIXER_1, _Food_Type.NONE_FOOD, _Cooking_Type.MIXING, "Food_Data/System/Mixer/mixer", _Timer_Type.NORMAL_TYPE);
            MakeTouchObject(_Cell_Type.MIXER_2, _Food_Type.NONE_FOOD, _Cooking_Type.MIXING, "Food_Data/System/Mixer/mixer", _Timer_Type.NORMAL_TYPE);
        }

        MakeTouchObject(_Cell_Type.PPOKI_MAKER, _Food_Type.PPOKI, _Cooking_Type.NONE, "Food_Data/Ppoki/ppoki_panel", _Timer_Type.NORMAL_TYPE);
        MakeTouchObject(_Cell_Type.FISH_CAKE_MAKER, _Food_Type.FISH_CAKE, _Cooking_Type.NONE, "Food_Data/Fish_Cake/fish_cake_panel", _Timer_Type.NORMAL_TYPE);

        // helpMakingTime is set just before the calls it precedes. Moving a call past a later
        // assignment changes the value that is current when that call runs.
        if (addBlenderUpgrade > 0) {
            helpMakingTime = 0.5f;
            MakeTouchObject(_Cell_Type.CENTER_FOOD_BINGSU, _Food_Type.BINGSU, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/Bingsu/center_food_bingsu_2", _Timer_Type.NORMAL_TYPE);
        } else {
            helpMakingTime = 0.0f;
            MakeTouchObject(_Cell_Type.CENTER_FOOD_BINGSU, _Food_Type.BINGSU, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/Bingsu/center_food_bingsu", _Timer_Type.NORMAL_TYPE);
        }

        helpMakingTime = 0.0f;
        MakeTouchObject(_Cell_Type.ICECREAM_MAKER, _Food_Type.ICECREAM, _Cooking_Type.NONE, "Food_Data/System/Icecream/icecream_panel_0", _Timer_Type.NORMAL_TYPE);

        MakeTouchObject(_Cell_Type.RED_BEANS, _Food_Type.POTBINGSU, _Cooking_Type.TOPPING_POT, "Food_Data/System/red_beans", _Timer_Type.NORMAL_TYPE);

        MakeTouchObject(_Cell_Type.RED_SAUCE, _Food_Type.HOTDOG_COM, _Cooking_Type.TOPPING_RED_SAUCE, "Food_Data/System/red_sauce", _Timer_Type.NORMAL_TYPE);
        MakeTouchObject(_Cell_Type.BLUE_SAUCE, _Food_Type.SKEWER_COM, _Cooking_Type.TOPPING_BLUE_SAUCE, "Food_Data/System/blue_sauce", _Timer_Type.NORMAL_TYPE);

        // The magic sauce station exists only from stage 2. The faster variant sets 0.6, the
        // normal one 0.5, and the one-time sauce marker is hidden when no such item is held.
        if (Singleton<GameManager>.Instance.game_stage >= 2) {
            if (addFastMagicSause > 0) {
                helpMakingTime = 0.6f;
                MakeTouchObject(_Cell_Type.MAGIC_SAUCE, _Food_Type.MAGIC_SAUCE, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/magic_sauce_2", _Timer_Type.NORMAL_TYPE);
            } else {
                helpMakingTime = 0.5f;
                MakeTouchObject(_Cell_Type.MAGIC_SAUCE, _Food_Type.MAGIC_SAUCE, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/magic_sauce", _Timer_Type.NORMAL_TYPE);
                if (addOneTimeMagicSauce == 0) {
                    Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].touchSprite.transform.FindChild("one_time_magic_sauce").gameObject.SetActive(false);
                }

            }
        }

        helpMakingTime = 0.0f;
        MakeTouchObject(_Cell_Type.TRASHBIN, _Food_Type.NONE_FOOD, _Cooking_Type.NONE, "Store_Data/System/trashbin", _Timer_Type.NORMAL_TYPE);
        // The grinder child is hidden unless a one-time trashbin item is held.
        if (addOneTimeTrashbin == 0) {
            Touch_Object[(int)_Cell_Type.TRASHBIN].touchSprite.transform.FindChild("grinder").gameObject.SetActive(false);
        }

        MakeTouchObject(_Cell_Type.CENTER_FOOD_READY, _Food_Type.SOONDAE, _Cooking_Type.NOTHING, "Store_Data/System/center_table_ready", _Timer_Type.NORMAL_TYPE);
        // The second ready table exists only with the grandma-space item.
        if (addGrandmaSpace > 0) {
            MakeTouchObject(_Cell_Type.CENTER_FOOD_READY_2, _Food_Type.SOONDAE, _Cooking_Type.NOTHING, "Store_Data/System/center_table_ready_2", _Timer_Type.NORMAL_TYPE);
        }

        // The service food maker exists only from stage 1, at 0.7 with the faster item and 0.5
        // without.
        if (Singleton<GameManager>.Instance.game_stage >= 1) {
            if (addFastServiceFood > 0) {
                helpMakingTime = 0.7f;
                MakeTouchObject(_Cell_Type.SERVICE_FOOD_MAKER, _Food_Type.SERVICE_FOOD, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/Service_Food/service_food_maker_2", _Timer_Type.NORMAL_TYPE);
            } else {
                helpMakingTime = 0.5f;
                MakeTouchObject(_Cell_Type.SERVICE_FOOD_MAKER, _Food_Type.SERVICE_FOOD, _Cooking_Type.BENDING_MACHINE, "Food_Data/System/Service_Food/service_food_maker", _Timer_Type.NORMAL_TYPE);
            }
        }

        // Fry stations use 0.5 with their upgrade and 0.4 without. Upgraded stations load the _s
        // assets with the SPECIAL_TYPE timer.
        if (addEquipUpgrade_2 > 0) {
            helpMakingTime = 0.5f;
        } else {
            helpMakingTime = 0.4f;
        }

        if (addEquipUpgrade_2 == 0) {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_COOK_LEFT, _Food_Type.NONE_FOOD, _Cooking_Type.FRY, "Store_Data/System/fry_maker", _Timer_Type.NORMAL_TYPE);
        } else {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_COOK_LEFT, _Food_Type.NONE_FOOD, _Cooking_Type.FRY, "Store_Data/System/fry_maker_s", _Timer_Type.SPECIAL_TYPE);
        }
        if (addEquipUpgrade_2 == 0) {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_COOK_RIGHT, _Food_Type.NONE_FOOD, _Cooking_Type.FRY, "Store_Data/System/fry_maker_2", _Timer_Type.NORMAL_TYPE);
        } else {
            MakeTouchObject(_Cell_Type.RIGHTSIDE_COOK_RIGHT, _Food_Type.NONE_FOOD, _Cooking_Type.FRY, "Store_Data/System/fry_maker_2_s", _Timer_Type.SPECIAL_TYPE);
        }

        // Boil stations follow the same rule under addEquipUpgrade.
        if (addEquipUpgrade > 0) {
            helpMakingTime = 0.5f;
        } else {
            helpMakingTime = 0.4f;
        }

        if (addEquipUpgrade == 0) {
            MakeTouchObject(_Cell_Type.LEFTSIDE_COOK_LEFT, _Food_Type.NONE_FOOD, _Cooking_Type.BOIL, "Store_Data/System/boil_maker", _Timer_Type.NORMAL_TYPE);
        } else {
            MakeTouchObject(_Cell_Type.LEFTSIDE_COOK_LEFT, _Food_Type.NONE_FOOD, _Cooking_Type.BOIL, "Store_Data/System/boil_maker_s", _Timer_Type.SPECIAL_TYPE);
        }
        if (addEquipUpgrade == 0) {
            MakeTouchObject(_Cell_Type.LEFTSIDE_COOK_RIGHT, _Food_Type.NONE_FOOD, _Cooking_Type.BOIL, "Store_Data/System/boil_maker_2", _Timer_Type.NORMAL_TYPE);
        } else {
            MakeTouchObject(_Cell_Type.LEFTSIDE_COOK_RIGHT, _Food_Type.NONE_FOOD, _Cooking_Type.BOIL, "Store_Data/System/boil_maker_2_s", _Timer_Type.SPECIAL_TYPE);
        }

        if (addAlarm > 0) {
            alarmButton.SetActive(true);
        }

        // In ranking stages each skip level adds 100000 points, so addSkipLevel 2 adds 200000.
        if (Singleton<GameManager>.Instance.stageType == CookingTaskForce.StageType.kRanking) {
            if (addSkipLevel > 0) {
                AddScore(100000 * addSkipLevel);
            }
        }

        arrowSpriteShow = false;
        gameOverFlag = false;
        lastEscape = false;
        Play();

        // Tiers are checked from the highest down. Stage 95 gets the 90 interval, and stages under
        // 60 get the base interval.
        if (Singleton<GameManager>.Instance.game_stage >= 120) {
            makeChangeMindInterval = Game_Info.MAKE_CHANGE_MIND_INTERVAL_120;
        } else if (Singleton<GameManager>.Instance.game_stage >= 90) {
            makeChangeMindInterval = Game_Info.MAKE_CHANGE_MIND_INTERVAL_90;
        } else if (Singleton<GameManager>.Instance.game_stage >= 60) {
            makeChangeMindInterval = Game_Info.MAKE_CHANGE_MIND_INTERVAL_60;
        } else {
            makeChangeMindInterval = Game_Info.MAKE_CHANGE_MIND_INTERVAL;
        }

    }

}

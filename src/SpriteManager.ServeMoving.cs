/*
 * Handles the server sprite finishing one leg of a queued move, and acts on the destination once
 * the last leg is done. Each call counts a finished leg; when the follower count reaches
 * detailMoveBufferIndex, the destination is read from the moveBuffer ring at endMoveIndex. Values
 * of 1000 or more name a table (value minus 1000 indexes Table). There the code checks out a
 * paying guest, gives service food, serves a matching order or picks up leftover trash. Lower
 * values index a Touch_Object station: toppings, magic sauce, the trashbin, or picking up and
 * starting food. Afterwards the entry is popped, an idle clip is chosen when the queue is empty,
 * and iTweenMoving is cleared.
 */
using UnityEngine;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour
{
    /// <summary>
    /// Every call ends by clearing iTweenMoving, but the arrival logic runs only on the call that
    /// completes the last leg. For example, with detailMoveBufferIndex at 3 the first two calls
    /// just count up.
    /// </summary>
    void OnCompleteServeMoving()
    {
        // The follower counts finished legs of the current move. It is reset to 0 only after the
        // arrival logic, so the next queued move starts counting from zero.
        detailMoveBufferFollowerIndex++;
        if (detailMoveBufferFollowerIndex >= detailMoveBufferIndex)
        {
            // The logical position is committed before any action, so the next queued move starts
            // from this spot.
            Serve_Sprite.pos = Serve_Sprite.newPos;
            // Tutorial Action Process
            if (tutorialOn == true)
            {
                // Each arrival advances the tutorial by one step. Reaching tutorialMaxIndex resets
                // the index, the maximum and the on flag together. So tutorialTouchBufferStatus is
                // only read with an index below the maximum.
                tutorialIndex++;
                if (tutorialIndex >= tutorialMaxIndex)
                {
                    tutorialIndex = 0;
                    tutorialMaxIndex = 0;
                    tutorialOn = false;
                }
                else
                {
                    // The arrow is shown again only for steps whose buffered status is NONE. Any
                    // other status leaves the arrow hidden.
                    if (tutorialTouchBufferStatus[tutorialIndex] == _Tutor_Buffer_Status.NONE)
                    {
                        showTutorialArrow();
                    }
                }
            }

            // Moving
            int target_index = moveBuffer[endMoveIndex];

            // Table movement
            if (target_index >= 1000)
            {
                // Table destinations were queued with 1000 added. For example, 1003 becomes
                // Table[3], while 3 would instead index Touch_Object[3].
                target_index = target_index - 1000;

                // Target exist.

                Table[target_index].check.SetActive(false);
                // targetPos is shared by the table branches below. Each branch fills in x, y and z
                // itself before using it.
                Vector3 targetPos;

                // Check
                if (Table[target_index].exist == true && Table[target_index].empty == false && Guest_Sprite[Table[target_index].guestObjectIndex].state == CTFGuest.States.CHECK_PLEASE)
                {
                    // The combo bonus just below reads sameAction after this call, so the last
                    // action is recorded first. With sameAction at 3 the bonus is 300.
                    SetLastAction(_Serve_State.CHECK_PLEASE);
                    // The clip playing on the guest's order icon adds one more score change. A
                    // stone costs 300, gold1 or gold2 gives 300, and any other clip gives nothing.
                    // Only the first matching test applies.
                    if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood.GetComponent<Anim_Item>().IsThisClip("stone") == true)
                    {
                        AddScore(-300);
                    }
                    else if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood.GetComponent<Anim_Item>().IsThisClip("gold1") == true)
                    {
                        AddScore(300);
                    }
                    else if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood.GetComponent<Anim_Item>().IsThisClip("gold2") == true)
                    {
                        AddScore(300);
                    }

                    int bonus = 100 * sameAction;
                    AddScore(bonus);
                    // A floating text object is spawned at the table centre. It shows the combo
                    // count and the bonus as a string.
                    GameObject combo_text_obj = (GameObject)Instantiate(text_message);
                    combo_text_obj.GetComponent<HP_Text_control>().printf(combo_bonus, Table[target_index].center_x, Table[target_index].center_y, sameAction, bonus.ToString());

                    targetPos.x = Table[target_index].center_x;
                    targetPos.y = Table[target_index].center_y;
                    // Depth follows the table's row: field_sprite_z plus center_y divided by 100,
                    // shifted by 0.1. This places the checkout effect off the row's own depth.
                    targetPos.z = Map_Info.field_sprite_z + Table[target_index].center_y / 100 - 0.1F;

                    GameObject effect_object;
                    effect_object = (GameObject)Instantiate(food_effect, targetPos, Quaternion.identity);
                    effect_object.GetComponent<Anim_Item>().SetClipOnceAndDestroy("check_food_effect");

                    // Checkout order: sound, delete the guest, then mark the table empty. After
                    // that the guest counter advances and the display is refreshed with
                    // UpdateGuestNumber(true).
                    Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundCheck);
                    DeleteGuest(Table[target_index].guestObjectIndex);
                    Table[target_index].empty = true;
                    if (Table[target_index].trashEmpty == false)
                    {
                        targetPos.x = Table[target_index].center_x;
                        targetPos.y = Table[target_index].center_y;
                        targetPos.z = Map_Info.field_sprite_z + Table[target_index].center_y / 100;
                    }   
                    guestNumberIndex++;
                    UpdateGuestNumber(true);

                    // A thank-you voice plays only when CheckTableEmpty reports true. The switch
                    // always assigns voice because it has a default, so the initial value is never
                    // used.
                    if (CheckTableEmpty())
                    {
                        int voice = 38;
                        switch (serveIndex)
                        {
                            default:
                                // The integer Random.Range excludes its maximum, so the +1 lets
                                // the _End id be picked. Any serveIndex other than 1 to 4,
                                // including 0, uses the Char0 range.
                                voice = Random.Range((int)SoundData.ID.kVoiceChar0Thanks, (int)SoundData.ID.kVoiceChar0Thanks_End + 1);
                                break;
                            case 1:
                                voice = Random.Range((int)SoundData.ID.kVoiceChar1Thanks, (int)SoundData.ID.kVoiceChar1Thanks_End + 1);
                                break;
                            case 2:
                                voice = Random.Range((int)SoundData.ID.kVoiceChar2Thanks, (int)SoundData.ID.kVoiceChar2Thanks_End + 1);
                                break;
                            case 3:
                                voice = Random.Range((int)SoundData.ID.kVoiceChar3Thanks, (int)SoundData.ID.kVoiceChar3Thanks_End + 1);
                                break;
                            case 4:
                                voice = Random.Range((int)SoundData.ID.kVoiceChar4Thanks, (int)SoundData.ID.kVoiceChar4Thanks_End + 1);
                                break;
                        }
                        Singleton<SoundManager>.Instance.PlayServeSound((SoundData.ID)voice);
                    }
                }
                // Trash
                else if (Table[target_index].exist == true && Table[target_index].trashEmpty == true && Table[target_index].empty == false)
                {
                    // Guests with guestId 15 never take service food. For them, control falls
                    // through to the order check.
                    if (Serve_Sprite.food[FIRST_HAND] == _Food_Type.SERVICE_FOOD && Guest_Sprite[Table[target_index].guestObjectIndex].guestId != 15)
                    {
                        SetServeFood(FIRST_HAND, _Food_Type.NONE_FOOD);
                        // Service food raises the guest's health by ENERGY_UP plus
                        // addServiceFoodHelp. Only the one hand that held it is emptied.
                        Guest_Sprite[Table[target_index].guestObjectIndex].AddHealth(ENERGY_UP + addServiceFoodHelp, true);
                        Singleton<SoundManager>.Instance.Play(SoundId.GUEST_FOOD);
                        MakeIncreaseEnergyEffect(Guest_Sprite[Table[target_index].guestObjectIndex]);
                        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyUp);
                    }
                    else if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.SERVICE_FOOD && Guest_Sprite[Table[target_index].guestObjectIndex].guestId != 15)
                    {
                        SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
                        Guest_Sprite[Table[target_index].guestObjectIndex].AddHealth(ENERGY_UP + addServiceFoodHelp, true);
                        Singleton<SoundManager>.Instance.Play(SoundId.GUEST_FOOD);
                        MakeIncreaseEnergyEffect(Guest_Sprite[Table[target_index].guestObjectIndex]);
                        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyUp);
                    }
                    else if (Guest_Sprite[Table[target_index].guestObjectIndex].state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER)
                    {
                        // 손님 한테 음식 주는 거임...
						if (stageData.tutorial)
							DeleteTutorialGuide();

                        // 손님의 주문 음식 검사 시작
                        if (Guest_Sprite[Table[target_index].guestObjectIndex].orderFood == Serve_Sprite.food[FIRST_HAND] || Guest_Sprite[Table[target_index].guestObjectIndex].orderFood == Serve_Sprite.food[SECOND_HAND])
                        {
                            // 주문 음식 검사 - 변신 손님
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].transformer == true)
                            {
                                // Transformer guests are changed before scoring: guestId 12 goes
                                // through randomChangeGuest and all others through
                                // randomChangeGuest_2. The makeQuestion and guestId 6 test then
                                // re-reads the guest index from the table after that call.
                                if (Guest_Sprite[Table[target_index].guestObjectIndex].guestId == 12)
                                {
                                    randomChangeGuest(target_index, Table[target_index].guestObjectIndex);
                                }
                                else
                                {
                                    randomChangeGuest_2(target_index, Table[target_index].guestObjectIndex);
                                }
                                if (Guest_Sprite[Table[target_index].guestObjectIndex].makeQuestion == true || Guest_Sprite[Table[target_index].guestObjectIndex].guestId == 6)
                                {
                                    PoliceAndFellow(target_index);
                                }
                            }
                            // 주문 음식 검사 - 도우미 할머니
                            int helperRoll = UnityEngine.Random.Range(0, 100);
                            // One roll from 0 to 99 is shared by both helpers, so each threshold
                            // works as a percentage. A helper that just fired waits out 10 correct
                            // serves while its index counts down. For example, with
                            // addGuestEnergyHelp at 30, a roll of 25 fires it. A roll below both
                            // thresholds fires both helpers when neither is waiting.
                            if (addGuestEnergyHelpIndex > 0)
                            {
                                addGuestEnergyHelpIndex--;
                            }
                            else if (helperRoll < addGuestEnergyHelp)
                            {
                                // The helper gives ENERGY_UP plus half of addServiceFoodHelp,
                                // passing false as the second argument. The direct service-food
                                // path passes true instead.
                                GuestEnergyHelp(ENERGY_UP + addServiceFoodHelp * 0.5F, false);
                                addGuestEnergyHelpIndex = 10;
                            }
                            if (addGuestEnergyFreezeHelpIndex > 0)
                            {
                                addGuestEnergyFreezeHelpIndex--;
                            }
                            else if (helperRoll < addGuestEnergyFreezeHelp)
                            {
                                PlayFreezeEffect();
                                addGuestEnergyFreezeHelpIndex = 10;
                            }
                            // The factor stays at 1 unless the serving hand carried magic sauce.
                            // In that case it becomes 0.1, which cuts the eating time computed
                            // below to a tenth.
                            float magicSauceFactor = 1;

                            // 주문 음식 검사 - 처리 시작
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].orderFood == Serve_Sprite.food[FIRST_HAND])
                            {
                                if (Serve_Sprite.magicSauce[FIRST_HAND] == true)
                                {
                                    Serve_Sprite.magicSauce[FIRST_HAND] = false;
                                    magicSauceFactor = 0.1F;
                                }
                                SetServeFood(FIRST_HAND, _Food_Type.NONE_FOOD);
                                SetLastAction(_Serve_State.SERVE);
                                int bonus = 100 * sameAction;
                                AddScore(bonus);
                                GameObject combo_text_obj = (GameObject)Instantiate(text_message);
                                // The combo text sits 2.25 units above the table centre here,
                                // higher than the checkout and trash-pickup texts.
                                combo_text_obj.GetComponent<HP_Text_control>().printf(combo_bonus, Table[target_index].center_x, Table[target_index].center_y + 2.25F, sameAction, bonus.ToString());
                            }
                            else if (Guest_Sprite[Table[target_index].guestObjectIndex].orderFood == Serve_Sprite.food[SECOND_HAND])
                            {
                                if (Serve_Sprite.magicSauce[SECOND_HAND] == true)
                                {
                                    Serve_Sprite.magicSauce[SECOND_HAND] = false;
                                    magicSauceFactor = 0.1F;
                                }
                                SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
                                SetLastAction(_Serve_State.SERVE);
                                int bonus = 100 * sameAction;
                                AddScore(bonus);
                                GameObject combo_text_obj = (GameObject)Instantiate(text_message);
                                combo_text_obj.GetComponent<HP_Text_control>().printf(combo_bonus, Table[target_index].center_x, Table[target_index].center_y + 2.25F, sameAction, bonus.ToString());
                            }

                            // 정답일 경우
                            int guestIndex = Table[target_index].guestObjectIndex;
                            // The price comes from the Food_Sprite entry at the ordered food's
                            // enum value. Faster serves earn more: within AWESOME_TIME of
                            // orderStartTime the score is twice the price, within GREAT_TIME it is
                            // price times 12 divided by 10 in integer math, otherwise the plain
                            // price. For example, a price of 255 gives 510, 306 or 255.
                            int foodPrice = Food_Sprite[(int)Guest_Sprite[guestIndex].orderFood].price;
                            targetPos.x = Table[target_index].center_x;
                            targetPos.y = Table[target_index].center_y;
                            // This effect uses a fixed depth of -2 rather than the row-based depth
                            // used elsewhere.
                            targetPos.z = -2;
                            GameObject food_effect_object;
                            food_effect_object = (GameObject)Instantiate(awesome_effect, targetPos, Quaternion.identity);
                            if (Guest_Sprite[guestIndex].orderStartTime + Game_Info.AWESOME_TIME >= currentTime)
                            {
                                food_effect_object.GetComponent<Anim_Item>().SetClipOnceAndDestroy("awesome");
                                AddScore(foodPrice * 2);
                                Singleton<SoundManager>.Instance.Play(SoundId.AWESOME);
                            }
                            else if (Guest_Sprite[guestIndex].orderStartTime + Game_Info.GREAT_TIME >= currentTime)
                            {
                                food_effect_object.GetComponent<Anim_Item>().SetClipOnceAndDestroy("great");
                                AddScore(foodPrice * 12 / 10);
                                Singleton<SoundManager>.Instance.Play(SoundId.GREAT);
                            }
                            else
                            {
                                food_effect_object.GetComponent<Anim_Item>().SetClipOnceAndDestroy("good");
                                AddScore(foodPrice);
                            }
                            Singleton<SoundManager>.Instance.Play(SoundId.GUEST_FOOD);

                            // 손님 먹는 상태
                            Guest_Sprite[Table[target_index].guestObjectIndex].state = CTFGuest.States.EATING_MEAL;
                            // Take-out guests enter the eating state but do not get the ENERGY_UP
                            // health boost.
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].take_out == false)
                            {
                                Guest_Sprite[Table[target_index].guestObjectIndex].AddHealth(ENERGY_UP, true);
                            }
                            Guest_Sprite[Table[target_index].guestObjectIndex].eatingStartTime = currentTime;
                            int timeLevel = 0;
                            float applyTime = 0;
                            // applyTime is 1 minus 0.03 per help level, floored to 0.01 once it
                            // reaches zero or below. Level 10 gives 0.7, and level 34 gives -0.02,
                            // which becomes 0.01. The eating time multiplies applyTime, the sauce
                            // factor, the guest's eating_time and the food's eatingTime.
                            timeLevel = GetHelpTime(Guest_Sprite[Table[target_index].guestObjectIndex].orderFood);
                            applyTime = 1f - (timeLevel * 0.03f);
                            if (applyTime <= 0)
                            {
                                applyTime = 0.01F;
                            }
                            Guest_Sprite[Table[target_index].guestObjectIndex].eatingTime = applyTime * magicSauceFactor * Guest_Sprite[Table[target_index].guestObjectIndex].eating_time * Food_Sprite[(int)Guest_Sprite[Table[target_index].guestObjectIndex].orderFood].eatingTime;
                            // Fast eating starts when the scaled factor drops under 0.2. Magic
                            // sauce alone gives 0.1, which qualifies. Without sauce it takes about
                            // 27 help levels, since 1 minus 0.81 is 0.19.
                            if ((applyTime * magicSauceFactor) < 0.2F)
                            {
                                Guest_Sprite[Table[target_index].guestObjectIndex].state = CTFGuest.States.FAST_EATING_MEAL;
                            }

                            // 예외처리....
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].guestId == 11)
                            {
                                // These overrides replace the computed eating time: guestId 11
                                // first, then lastEscape. The state set just above is left as it
                                // is.
                                Guest_Sprite[Table[target_index].guestObjectIndex].eatingTime = 1.5f;
                            }
                            else if (lastEscape == true)
                            {
                                Guest_Sprite[Table[target_index].guestObjectIndex].eatingTime = 3f;
                            }

                            // 말풍선 연출
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectSpeechBubble)
                            {
                                // The length check comes first, and && stops there, so
                                // orderFoodArray is never indexed at kMaxGuestFood. "on_2_ok"
                                // means the guest has another queued dish; otherwise "on_ok"
                                // plays.
                                if ((Guest_Sprite[Table[target_index].guestObjectIndex].orderFoodIndex < CookingTaskForce.CTFStage.kMaxGuestFood) &&
                                    (Guest_Sprite[Table[target_index].guestObjectIndex].orderFoodArray[Guest_Sprite[Table[target_index].guestObjectIndex].orderFoodIndex] != _Food_Type.NONE_FOOD))
                                {
                                    Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClipOnceAndDestroy("on_2_ok");
                                }
                                else
                                {
                                    Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClipOnceAndDestroy("on_ok");
                                }
                            }

                            // 주문 음식과 물음표 이미지 제거
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood)
                            {
                                // The order icon and question mark are destroyed. The
                                // gameObjectOrderFood slot is then refilled just below for guests
                                // who eat at the table.
                                DestroyObject(Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood);
                            }
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectQuestion)
                            {
                                DestroyObject(Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectQuestion);
                            }

                            // 반납 음식 제거
                            targetPos.x = Table[target_index].center_x;
                            targetPos.y = Table[target_index].center_y;
                            targetPos.z = Map_Info.field_sprite_z + Table[target_index].center_y / 100;
                            if (Guest_Sprite[Table[target_index].guestObjectIndex].take_out == false)
                            {
                                // The slot is passed by ref so the method can assign the served
                                // dish object back into the guest's field. It is placed at the
                                // row-based depth.
                                SetFoodSpriteToObject(ref Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood, Guest_Sprite[Table[target_index].guestObjectIndex].orderFood, targetPos);
                                CheckFoodSteamAvailable(ref Guest_Sprite[Table[target_index].guestObjectIndex].gameObjectOrderFood, Guest_Sprite[Table[target_index].guestObjectIndex].orderFood);
                            }

                            if (Serve_Sprite.grandmaIdle == true)
                            {
                                // The grandma helper plays "goodjob" only when she is idle. The
                                // clip is set once.
                                Serve_Sprite.gameObjectGrandma.GetComponent<Anim_Item>().SetClipOnce("goodjob");
                            }
                        }
                    }
                }
                // Set Trash Object
                else if (Table[target_index].exist == true && Table[target_index].trashEmpty == false)
                {
                    // Leftover trash goes into the first empty hand as trash of the table's
                    // orderFood, and then the loop stops. With both hands full nothing changes and
                    // no bonus is given. This branch is reached only when the guest checks above
                    // do not match.
                    for (int loop = 0; loop < MAX_HANDS; loop++)
                    {
                        if (Serve_Sprite.food[FIRST_HAND + loop] == _Food_Type.NONE_FOOD)
                        {
                            Table[target_index].trashEmpty = true;
                            DestroyObject(Table[target_index].trashSprite);
                            SetServeTrash(FIRST_HAND + loop, Table[target_index].orderFood);
                            SetLastAction(_Serve_State.RESET_TABLE);
                            int bonus = 100 * sameAction;
                            AddScore(bonus);
                            GameObject combo_text_obj = (GameObject)Instantiate(text_message);
                            combo_text_obj.GetComponent<HP_Text_control>().printf(combo_bonus, Table[target_index].center_x, Table[target_index].center_y, sameAction, bonus.ToString());
                            break;
                        }
                    }
                }
            }
            // Other movement
            else
            {
                // From here on, target_index indexes Touch_Object directly. touchHandled tracks
                // whether a special station consumed the touch, which stops it from reaching the
                // trashbin or cooking logic.
                Touch_Object[target_index].check.SetActive(false);

                bool touchHandled = false;

                // Topping Material
                if (Touch_Object[target_index].cookingType == _Cooking_Type.TOPPING_RED_SAUCE || Touch_Object[target_index].cookingType == _Cooking_Type.TOPPING_BLUE_SAUCE || Touch_Object[target_index].cookingType == _Cooking_Type.TOPPING_POT)
                {
                    // The first hand whose food has any of the three topping cooking types becomes
                    // that food's doneFood, and the loop stops. The touch counts as handled even
                    // when neither hand changed.
                    for (int loop = 0; loop < MAX_HANDS; loop++)
                    {
                        if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].cookingType == _Cooking_Type.TOPPING_RED_SAUCE)
                        {
                            SetServeFood(FIRST_HAND + loop, Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].doneFood);
                            break;
                        }
                        else if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].cookingType == _Cooking_Type.TOPPING_BLUE_SAUCE)
                        {
                            SetServeFood(FIRST_HAND + loop, Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].doneFood);
                            break;
                        }
                        else if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].cookingType == _Cooking_Type.TOPPING_POT)
                        {
                            SetServeFood(FIRST_HAND + loop, Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + loop]].doneFood);
                            break;
                        }
                    }
                    touchHandled = true;
                }
                // Input Wizard Hat
                else if (Touch_Object[target_index].cookingType == _Cooking_Type.BENDING_MACHINE)
                {
                    // Check magic hat ready.
                    if (Touch_Object[target_index].foodReady == true || addOneTimeMagicSauce > 0)
                    {
                        if (Touch_Object[target_index].makeFood == _Food_Type.MAGIC_SAUCE)
                        {
                            // The effect and chef voice appear only when MakeMagicFood reports
                            // success. The touch is marked handled either way, so a failed attempt
                            // does not fall through.
                            if (MakeMagicFood(true) == true)
                            {
                                Vector3 target;
                                target = Touch_Object[target_index].touchSprite.transform.position;
                                // The effect is nudged 0.001 in z from the station sprite so it
                                // does not share its depth exactly.
                                target.z = target.z - 0.001F;
                                GameObject effect;
                                effect = (GameObject)Instantiate(food_effect, target, Quaternion.identity);
                                effect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("magic_sauce_use_effect");
                                Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_MAGIC, true);
                            }
                            touchHandled = true;
                        }
                    }
                }

                // Touch Trashbin or Service Trash
                if (touchHandled == false && Touch_Object[target_index].touchObject == _Cell_Type.TRASHBIN)
                {
                    // Remove && Service Trash
                    bool sound = false;
                    // service marks a proper discard of trash or burnt food. sound marks throwing
                    // away real food, which leads to the grinder or penalty path. Each burnt item
                    // costs 3000 points.
                    bool service = false;

                    if (Serve_Sprite.food[FIRST_HAND] == _Food_Type.TRASH || Serve_Sprite.food[FIRST_HAND] == _Food_Type.BURNT)
                    {
                        if (Serve_Sprite.food[FIRST_HAND] == _Food_Type.BURNT)
                        {
                            AddScore(-3000);
                        }
                        service = true;
                        SetServeFood(FIRST_HAND, _Food_Type.NONE_FOOD);
                        // The second hand is checked only here and in the next branch. A good dish
                        // in the second hand is kept while the first hand's trash is discarded.
                        if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.TRASH || Serve_Sprite.food[SECOND_HAND] == _Food_Type.BURNT)
                        {
                            if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.BURNT)
                            {
                                AddScore(-3000);
                            }
                            service = true;
                            SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
                        }
                    }
                    else if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.TRASH || Serve_Sprite.food[SECOND_HAND] == _Food_Type.BURNT)
                    {
                        if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.BURNT)
                        {
                            AddScore(-3000);
                        }
                        service = true;
                        SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
                    }
                    else
                    {
                        // When neither hand holds trash, whatever food objects exist in either
                        // hand are dropped. The check is on the held object, not the food type.
                        if (Serve_Sprite.gameObjectFood[FIRST_HAND])
                        {
                            SetServeFood(FIRST_HAND, _Food_Type.NONE_FOOD);
                            sound = true;
                        }
                        if (Serve_Sprite.gameObjectFood[SECOND_HAND])
                        {
                            SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
                            sound = true;
                        }
                    }

                    if (service == true)
                    {
                        // The bin clip cycles through three states. From index 2 it goes to 3
                        // modulo 3, which is 0, giving "trash_0", "trash_1" and "trash_2" in turn.
                        Serve_Sprite.trashbinIndex++;
                        Serve_Sprite.trashbinIndex %= 3;
                        Touch_Object[target_index].touchSprite.gameObject.GetComponent<Anim_Item>().SetClip("trash_" + Serve_Sprite.trashbinIndex);
                        Vector3 target;
                        target = Touch_Object[target_index].touchSprite.transform.FindChild("tap_water").transform.position;
                        GameObject effect;
                        effect = (GameObject)Instantiate(food_effect, target, Quaternion.identity);
                        effect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("water_down");
                        Singleton<SoundManager>.Instance.Play(SoundId.SINK_IN);
                    }
                    if (sound == true)
                    {
                        if (addOneTimeTrashbin > 0)
                        {
                            addOneTimeTrashbin = 0;
                            // A stocked one-time grinder charge absorbs a single drop with no
                            // penalty, then is used up. The trashbin station carries the grinder
                            // child.
                            Transform grinder = Touch_Object[(int)_Cell_Type.TRASHBIN].touchSprite.transform.FindChild("grinder");
                            grinder.gameObject.GetComponent<Anim_Item>().SetClipOnceAndDestroy("grinder");
                            Singleton<SoundManager>.Instance.Play(SoundId.GRINDER);
                        }
                        else
                        {
                            // Without a grinder charge, dropping food plays the miss sound. On
                            // mission 1 it fails the stage with DONOT_DROP; on any other mission
                            // it costs 3000 points. Vibration follows in both the grinder and the
                            // penalty case.
                            Singleton<SoundManager>.Instance.Play(SoundId.MISS);
                            if (stageData.mission == 1)
                            {
                                Singleton<GameManager>.Instance.mission_failed_type = _Mission_Failed_Type.DONOT_DROP;
                                StartMissionFailed();
                            }
                            else
                            {
                                AddScore(-3000);
                            }
                        }
                        Singleton<SoundManager>.Instance.Vibrate();
                    }
                }
                else if (touchHandled == false)
                {
                    // 손이 비었느냐
                    // 비었으면...
                    if (Serve_Sprite.food[FIRST_HAND] == _Food_Type.NONE_FOOD)
                    {
                        // 굽는 식기가 완료되었거나, 취식물일 경우 >>> 서빙 완료
                        if (((Touch_Object[target_index].makingTime == 0) && (Touch_Object[target_index].makeFood != _Food_Type.NONE_FOOD)) || Touch_Object[target_index].foodReady == true)
                        {
                            // A station is ready to pick up when makingTime is 0 with a product
                            // set, or when foodReady is true. The product goes to the first empty
                            // hand and the station is reset.
                            SetServeFood(FIRST_HAND, Touch_Object[target_index].makeFood);
                            ResetTouchObjectFood(target_index);
                        }
                        // 서빙 불가능, 굽기 시작하자... >>> 굽기가 시작될 까?
                        else if (Touch_Object[target_index].making == false)
                        {
                            // When nothing is ready and nothing is cooking, the touch starts
                            // cooking instead. The second hand is only considered when the first
                            // is full.
                            MakingFoodProcess(target_index);
                        }
                    }
                    // 비었으면...
                    else if (Serve_Sprite.food[SECOND_HAND] == _Food_Type.NONE_FOOD)
                    {
                        // 굽는 식기가 완료되었거나, 취식물일 경우 >>> 서빙 완료
                        if (((Touch_Object[target_index].makingTime == 0) && (Touch_Object[target_index].makeFood != _Food_Type.NONE_FOOD)) || Touch_Object[target_index].foodReady == true)
                        {
                            SetServeFood(SECOND_HAND, Touch_Object[target_index].makeFood);
                            ResetTouchObjectFood(target_index);
                        }
                        // 서빙 불가능, 굽기 시작하자... >>> 굽기가 시작될 까?
                        else if (Touch_Object[target_index].making == false)
                        {
                            MakingFoodProcess(target_index);
                        }
                    }
                    // 전부 차 있는 데...
                    else
                    {
                        // 굽는 식기가 완료되었거나, 취식물일 경우... >>> 관객 놀래키자... 하지만...
                        if (((Touch_Object[target_index].makingTime == 0) && (Touch_Object[target_index].makeFood != _Food_Type.NONE_FOOD)) || Touch_Object[target_index].foodReady == true)
                        {
                            // Both hands are full, so ready food cannot be taken. The same miss
                            // sound plays for stations that are already cooking and for the
                            // bending machine.
                            Singleton<SoundManager>.Instance.Play(SoundId.MISS);
                        }
                        // 굽는 식기가 굽거나, 굽기 시작한 식기라면... >>> 관객 놀래키자... 하지만...
                        else if (Touch_Object[target_index].making == true || (Touch_Object[target_index].cookingType == _Cooking_Type.BENDING_MACHINE))
                        {
                            Singleton<SoundManager>.Instance.Play(SoundId.MISS);
                        }
                        // 그게 아니면... >>> 굽기 시작하자...
                        else if (Touch_Object[target_index].making == false)
                        {
                            // Starting to cook needs no free hand, so a full-handed server can
                            // still start an idle station.
                            MakingFoodProcess(target_index);
                        }
                    }
                }
            }
            // Start Roop
            Serve_Sprite.onMove = false;
            // Popping the queue resets the follower count and advances endMoveIndex, wrapping at
            // MAX_MOVE_BUFFER. For example, with a size of 10, index 9 becomes 0.
            detailMoveBufferFollowerIndex = 0;
            endMoveIndex++;
            if (endMoveIndex >= MAX_MOVE_BUFFER)
            {
                endMoveIndex = 0;
            }
            // Equal start and end indices mean no moves remain. Only then is an idle clip chosen
            // by how many hands hold food: both, one or none.
            if (startMoveIndex == endMoveIndex)
            {
                if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD && Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD)
                {
                    Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("idle_2h");
                }
                else if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD || Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD)
                {
                    Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("idle_1h");
                }
                else
                {
                    Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("idle");
                }
            }
        }
        // This is cleared on every call, including the intermediate legs that skipped the arrival
        // logic above.
        iTweenMoving = false;
    }
}

/*
 * Runs one frame of a restaurant stage for SpriteManager, using state shared with its other
 * partial files: guests in Guest_Sprite, tables in Table, the server in Serve_Sprite, and the
 * clocks currentTime and prevTime. The frame is handled in stages, and some stages stop it early.
 * A tutorial dialogue runs first and stops the rest of the frame while it is open. Next, a
 * game-over check picks a result screen after a delay. Only then does gameplay run: each guest's
 * state machine moves on, helper processes run in a fixed order, taps are routed, the server walks
 * along a buffered path one iTween step at a time, and guest animations and hurry cues are synced.
 */
using UnityEngine;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour
{
	void Update ()
	{	
		// playtime grows every frame, even while the dialogue or the game-over screen is up.
		// currentTime only advances further down, once both of those have been passed.
		playtime += Time.deltaTime;
	    Singleton<AdManager>.Instance.TapjoyUpdate(false);
		// Element 0 of tutor_text is never shown; the dialogue starts at element 1, so the array
		// needs at least two entries. If element 1 is zero or less, no guide opens.
		if (tutorTextNumberIndex == 0 && stageData.tutor_text[1+tutorTextNumberIndex] > 0) {
			MakeGirlGuide(stageData.tutor_text[1]);
			tutorTextNumberIndex = 1;
			tutorGirlGuideOn = true;
		}
		
		// While the guide is open, every frame returns here. Guests, timers, touch input and
		// movement below stay frozen, and each tap moves on to the next entry.
		if (tutorGirlGuideOn) {
			// if user tapped, tutorTextNumberIndex ++
			if (Input.GetButtonDown("Fire1")) {
				// out of tutorial number? 
				if (1+tutorTextNumberIndex >= stageData.tutor_text.Length) {
					tutorGirlGuideOn = false;
					DeleteGirlGuide();
					
					if (stageData.tutorial)
						gameUI.ShowTutorialGuide("kukde");
					return;
				}
				// An entry of zero or less ends the sequence before the array ends, just as
				// running off the end does.
				if (stageData.tutor_text[1+tutorTextNumberIndex] > 0) {
					MakeGirlGuide(stageData.tutor_text[1+tutorTextNumberIndex]);
					++tutorTextNumberIndex;
				} else {
					tutorGirlGuideOn = false;
					DeleteGirlGuide();
					
					if (stageData.tutorial)
						gameUI.ShowTutorialGuide("kukde");
				}
			}
			return;
		}
		
		// The pair prevTime and currentTime marks this frame's time window, and Pause receives
		// both values.
		prevTime = currentTime;
		currentTime += Time.deltaTime;
		
		// Once the result has been chosen, every later frame only passes the time window to Pause
		// and returns, so no gameplay below runs again.
		if (gameOverFlag) {
			Pause(currentTime, prevTime);
			return;
		}
		
		if (!gameOverFlag && isGameOver()) {
			// When isGameOver first holds, the result waits 3 seconds of game time, and the return
			// at the end of this block skips gameplay in the meantime. For example, with
			// gameOverStartTime 20.0, the result is picked on the first frame where currentTime >=
			// 23.0.
			if (gameOverStartTime+3.0f <= currentTime) {
				gameOverFlag = true;
				focusPanel.SetActive(false);
				// C1. RANKING
				if (haveContinue) {
					// C1-1 No Medicine
					haveContinue = false;
					// This branch uses up haveContinue, and unlike the branches below it leaves
					// the audio that is already playing alone.
					StartRankingChange();
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceChangeServing, false);
				}
				else if (Singleton<GameManager>.Instance.stageType == StageType.kRanking || Singleton<GameManager>.Instance.stageType == StageType.kTimeLimit) {
					// In ranking and time-limit stages, a continue is offered only when
					// availGameContinue is set; otherwise the ranking result is shown.
					pauseButton.SetActive(false);
					// C1-2 Have Medicine
					if (availGameContinue) {
						StartGameContinue();
					} else {
						StartRankingResult();
					}
					Singleton<SoundManager>.Instance.AllAudioStop();
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceGameOver, false);
				}
				
				// C2. MISSION
				else {
					Singleton<SoundManager>.Instance.AllAudioStop();
					Singleton<SoundManager>.Instance.StopMusic();
					
					int stage = Singleton<GameManager>.Instance.game_stage;
					// index.star1 is the lowest score that still counts as a mission success.
					CTFStage.StageIndex index = CTFStage.kStageIndex[stage];
					// The checks run in order. A missed guest under the DONOT_DROP failure type
					// fails at once, even when a continue is available. Other misses offer a
					// continue only if missGuest > 0 or time ran out. For example, a score of 950
					// against star1 1000 fails with SHORTFALL_SCORE, and 1000 succeeds.
					if (isMissGuest() && Singleton<GameManager>.Instance.mission_failed_type == _Mission_Failed_Type.DONOT_DROP){
						StartMissionFailed();
					} else if (isMissGuest()) {
						if (availGameContinue) {
							if (missGuest > 0 || timeOverFlag) {
								Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundGameOver, false);
								StartGameContinue();
							} else {
								StartMissionFailed();
							}
						} else {
							StartMissionFailed();
						}
					} else if ((int)Singleton<GameManager>.Instance.score < index.star1) {
						Singleton<GameManager>.Instance.mission_failed_type = _Mission_Failed_Type.SHORTFALL_SCORE;
						StartMissionFailed();
					} else {
						StartMissionSuccess();
					}		
				}
			}
			return;
		}
		
		for (int i = 0; i < MAX_GUEST; ++i) {
			if (!Guest_Sprite[i].exist) continue;
			
			// Once IN_LINE_FADE_IN_TIME has passed since fadeInTime, the guest is tweened to fully
			// opaque white. The fadeIn flag stops this from firing again.
			if (Guest_Sprite[i].fadeIn == false && Guest_Sprite[i].fadeInTime+Game_Info.IN_LINE_FADE_IN_TIME < currentTime) {
				Guest_Sprite[i].fadeIn = true;
				Color newColor = Color.white;
				newColor.a = 1.0f;
				GetComponent<Tween_Color>().SetTweenColor(Guest_Sprite[i].gameObject, newColor, _Tween_Color_Type.COLOR_SET, 0.01f);	
			}
			
			// In the waiting states the guest loses energy. When reduceEnergy reports the guest
			// lost, MissPlayer runs and the whole rest of this frame is skipped, including touch
			// input and movement.
			if (Guest_Sprite[i].state == CTFGuest.States.IN_LINE || Guest_Sprite[i].state == CTFGuest.States.SIT
				|| Guest_Sprite[i].state == CTFGuest.States.CHECK_PLEASE || Guest_Sprite[i].state == CTFGuest.States.READY_TO_ORDER) { // Reduce Timer
				if (reduceEnergy(ref Guest_Sprite[i])){
					MissPlayer(i);
					return;
				}
				
				// The bubble and the food icon are drawn at 1.2 scale with the "on" clip while the
				// server holds the ordered dish in either hand. Otherwise they return to 1.0 scale
				// with "off".
				if (Guest_Sprite[i].state == CTFGuest.States.READY_TO_ORDER) {
					// Show Question Mark / Food Menu
					if ((Guest_Sprite[i].orderFood == Serve_Sprite.food[FIRST_HAND]
					     || Guest_Sprite[i].orderFood == Serve_Sprite.food[SECOND_HAND])) {
						// orderFoodIndex already points one past the dish being ordered, so the
						// "_2" clip means another course is still queued. The kMaxGuestFood test
						// runs first so the array read stays in range.
						if (Guest_Sprite[i].orderFoodIndex < CTFStage.kMaxGuestFood && Guest_Sprite[i].orderFoodArray[Guest_Sprite[i].orderFoodIndex] != _Food_Type.NONE_FOOD) {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("on_2");
						} else {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("on");
						}
						Vector3 scale = Guest_Sprite[i].gameObjectOrderFood.transform.localScale;
						scale.x = 1.2f;
						scale.y = 1.2f;
						Guest_Sprite[i].gameObjectOrderFood.transform.localScale = scale;
						Guest_Sprite[i].gameObjectSpeechBubble.transform.localScale = scale;
					} else {
						if (Guest_Sprite[i].orderFoodIndex < CTFStage.kMaxGuestFood && Guest_Sprite[i].orderFoodArray[Guest_Sprite[i].orderFoodIndex] != _Food_Type.NONE_FOOD) {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("off_2");
						} else {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("off");
						}
						Vector3 scale = Guest_Sprite[i].gameObjectOrderFood.transform.localScale;
						scale.x = 1.0f;
						scale.y = 1.0f;
						Guest_Sprite[i].gameObjectOrderFood.transform.localScale = scale;
						Guest_Sprite[i].gameObjectSpeechBubble.transform.localScale = scale;
					}
				}
			} else {
				if (Guest_Sprite[i].state == CTFGuest.States.THINK_ORDER) { // Timer on Show speechBubble and Food
					// When stateTime reaches thinking_time, the guest moves to READY_TO_ORDER and
					// gets a new bubble.
					if(Guest_Sprite[i].stateTime >= Guest_Sprite[i].thinking_time) {
						// The index moves past the current dish here, and the eating branch below
						// reads the next dish at that index. For example, with {A,B,NONE} and A
						// ordered at index 0: thinking sets 1, eating A finds B, thinking sets 2,
						// and eating B finds NONE, so the guest asks for the check.
						Guest_Sprite[i].orderFoodIndex++;
						Guest_Sprite[i].state = CTFGuest.States.READY_TO_ORDER;
						Guest_Sprite[i].orderStartTime = currentTime;
						
						Guest_Sprite[i].VoiceReadyToOrder();
						
						if (Guest_Sprite[i].gameObjectSpeechBubble) {
							DestroyObject(Guest_Sprite[i].gameObjectSpeechBubble);
						}
						
						Vector3 vec = Guest_Sprite[i].pos;
						vec.x += 5.2f;
						vec.y += 1.5f;
						// A guest at the table indexed by chairs.Count-1 gets a fixed z of -1.2.
						// Every other bubble sits 0.001 below the guest's z.
						if (Table[(stageData.chairs.Count-1)].guestObjectIndex == i && !Table[(stageData.chairs.Count-1)].empty) {
							vec.z = -1.2f;
						} else {
							vec.z -= 0.001f;
						}
						// The old bubble was destroyed just above, so each guest owns at most one
						// bubble object.
						Guest_Sprite[i].gameObjectSpeechBubble = Instantiate(speech_bubble, vec, Quaternion.identity) as GameObject;
						if (Guest_Sprite[i].orderFoodIndex < CTFStage.kMaxGuestFood && Guest_Sprite[i].orderFoodArray[Guest_Sprite[i].orderFoodIndex] != _Food_Type.NONE_FOOD) {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("off_2");
						} else {
							Guest_Sprite[i].gameObjectSpeechBubble.GetComponent<Anim_Item>().SetClip("off");
						}
						
						vec = Guest_Sprite[i].gameObjectSpeechBubble.transform.FindChild("food").transform.position;
						// The food icon and the question mark share the bubble's "food" child
						// position, 0.001 below the bubble's z.
						vec.z = Guest_Sprite[i].gameObjectSpeechBubble.transform.position.z - 0.001f;
						
						if (Guest_Sprite[i].gameObjectOrderFood) {
							DestroyObject(Guest_Sprite[i].gameObjectOrderFood);
						}
						if (Guest_Sprite[i].gameObjectQuestion) {
							DestroyObject(Guest_Sprite[i].gameObjectQuestion);
						}
						SetFoodSpriteToObject(ref Guest_Sprite[i].gameObjectOrderFood, Guest_Sprite[i].orderFood, vec);
						SetFoodSpriteToObject(ref Guest_Sprite[i].gameObjectQuestion, _Food_Type.QUESTION, vec);
						
						// close Question mark on first
						Guest_Sprite[i].gameObjectQuestion.SetActive(false);
						
						// icon float animation
						iTween.MoveTo(Guest_Sprite[i].gameObjectSpeechBubble, 
							iTween.Hash(	"x", vec.x+0.5f, "time", 1.5f,
											"easetype", iTween.EaseType.easeOutBounce,	"loopType", "pingPong" ,"delay", 2.0f));
						// All three objects get identical tweens (1.5 s, a 2 s delay, ping-pong),
						// so they bob in step.
						iTween.MoveTo(Guest_Sprite[i].gameObjectOrderFood, 
							iTween.Hash(	"x", vec.x+0.5f, "time", 1.5f,
											"easetype", iTween.EaseType.easeOutBounce,	"loopType", "pingPong" ,"delay", 2.0f));
						iTween.MoveTo(Guest_Sprite[i].gameObjectQuestion, 
							iTween.Hash(	"x", vec.x+0.5f, "time", 1.5f,
											"easetype", iTween.EaseType.easeOutBounce,	"loopType", "pingPong" ,"delay", 2.0f));
						
						// tutorial, calculate main course finished time
						if (tutorialOn) {
							if (Guest_Sprite[i].tutor == TutorType.TUTOR_M
							    || Guest_Sprite[i].tutor == TutorType.TUTOR_M_ALL) {
								// The cooker's start time is moved back by one full making time,
								// so the whole making time has already passed. For example,
								// makingTime 8 at currentTime 30 gives a start of 22.
								Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].startMakingTime = currentTime - Touch_Object[(int)_Cell_Type.MAGIC_SAUCE].makingTime;
							} else if (Guest_Sprite[i].tutor == TutorType.TUTOR_S) {
								Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].startMakingTime = currentTime - Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].makingTime;
								AddTutorialFood(_Food_Type.SERVICE_FOOD, Guest_Sprite[i].tutor, i);
								// The delta -health+10 lands on 10 from any health; for example,
								// health 37 gives a delta of -27.
								Guest_Sprite[i].AddHealth(-Guest_Sprite[i].health+0xa, true);	// set Guest health 10
							}
							
							// order food, if first food
							AddTutorialFood(Guest_Sprite[i].orderFood, Guest_Sprite[i].tutor, i);
						}
					}
				}
			}	
			
			if(Guest_Sprite[i].state == CTFGuest.States.EATING_MEAL
				|| Guest_Sprite[i].state == CTFGuest.States.FAST_EATING_MEAL) {	// eat
					if(Guest_Sprite[i].health <= 0) {
						MissPlayer(i);
						return;
					}
					// eat and go
					if (Guest_Sprite[i].eatingStartTime+Guest_Sprite[i].eatingTime <= currentTime) {
						Vector3 tablePos;
						// go thinking to order
						if (Guest_Sprite[i].health > 0 && Guest_Sprite[i].orderFoodIndex < CTFStage.kMaxGuestFood
							&& Guest_Sprite[i].orderFoodArray[Guest_Sprite[i].orderFoodIndex] != _Food_Type.NONE_FOOD) {
							Guest_Sprite[i].state = CTFGuest.States.THINK_ORDER;
							Guest_Sprite[i].orderFood = Guest_Sprite[i].orderFoodArray[Guest_Sprite[i].orderFoodIndex];
						}
						// check please cash counter
						else {
							Guest_Sprite[i].state = CTFGuest.States.CHECK_PLEASE;
							if (Guest_Sprite[i].gameObjectOrderFood) {
								DestroyObject(Guest_Sprite[i].gameObjectOrderFood);
							}
							// Only the first table held by this guest gets the payment icon,
							// because of the break below.
							for (int j = 0; j < MAX_TABLE; ++j) {
								if (!Table[j].empty && Table[j].guestObjectIndex == i) {
									tablePos.x = Table[j].center_x;
									tablePos.y = Table[j].center_y;
									// Depth grows with the table's y, so higher tables draw
									// further back. The -0.0001 keeps the icon in front of the
									// dish sprite, which uses the same formula without the offset.
									tablePos.z = Map_Info.field_sprite_z + Table[j].center_y/100.0f - 0.0001f;
									SetFoodSpriteToObject(ref Guest_Sprite[i].gameObjectOrderFood, _Food_Type.PAY_MONEY, tablePos);
									// view treasure effect
									if (treasureGuestArray[treasureGuestIndex] > 0) {
										treasureGuestArray[treasureGuestIndex]--;
									}
									if (Singleton<GameManager>.Instance.stageType == StageType.kRanking && treasureGuestArray[treasureGuestIndex] == 0) {
										// money case
										switch(Singleton<GameManager>.Instance.treasureType) {
										// treasureType 1 picks "event1"; every other value falls
										// back to "event0".
										case 0:default:
											Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("event0");
											break;
										// crystal case
										case 1:
											Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("event1");
											break;
										}
										Guest_Sprite[i].treasureOn = true;
										++treasureGuestIndex;
										Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundTreasure2, false);
									// hard difficulty, no payed case
									} else if(Guest_Sprite[i].guestId == 21) {
										// For this guest id, the clip depends only on whether a
										// police guest is in the shop.
										if (IsGuestExists(CTFGuest.ID.police)) {
											Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("gold1");
										} else {
											Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("stone");
										}
									// normal payed case
									} else {
										Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("money");
									}
									iTween.MoveTo(Guest_Sprite[i].gameObjectOrderFood, 
										iTween.Hash(	"y", tablePos.y+0.2f, "time", 0.2f,
														"easetype", iTween.EaseType.linear,	"loopType", "pingPong" ,"delay", 0.0f));
									// serve if food have dish
									if (Food_Sprite[(int)Guest_Sprite[Table[j].guestObjectIndex].orderFood].haveDish && !Guest_Sprite[i].take_out) {
										tablePos.z = Map_Info.field_sprite_z + Table[j].center_y/100.0f;
										SetFoodSpriteToObject(ref Table[j].trashSprite, Guest_Sprite[i].orderFood, tablePos);
										Table[j].trashSprite.GetComponent<Anim_Item>().SetClip("end");
										Table[j].orderFood = Guest_Sprite[i].orderFood;
										Table[j].trashEmpty = false;
										iTween.MoveBy(Table[j].trashSprite, 
											iTween.Hash(	"time", 0.70f,
															"easetype", iTween.EaseType.easeOutElastic,	"loopType", "pingPong" ,"delay", 2.0f));
									}
									
									// The tutorial touch buffer encodes table j as TABLE_1+j.
									if (tutorialOn && tutorialTouchBufferStatus[tutorialIndex] == _Tutor_Buffer_Status.AFTER_EATING
											&& (int)tutorialTouchBuffer[tutorialIndex] == (int)_Cell_Type.TABLE_1+j) {
										// A tutorial step waiting for this table's meal to end is
										// marked done, and the arrow moves on.
										tutorialTouchBufferStatus[tutorialIndex] = _Tutor_Buffer_Status.NONE; // not use
										showTutorialArrow();
									}
									break;
								}	
							}
						}
					} else {
						// Table Check eat table
						if (!Guest_Sprite[i].take_out && Guest_Sprite[i].eatingStartTime+(Guest_Sprite[i].eatingTime/5.0f) <= currentTime) {
							// counting
							int eatingCounting = 0;
							if (Guest_Sprite[i].eatingStartTime+(Guest_Sprite[i].eatingTime*4.0f/5.0f) <= currentTime) {
								eatingCounting = 3;	
							} else if (Guest_Sprite[i].eatingStartTime+(Guest_Sprite[i].eatingTime*3.0f/5.0f) <= currentTime) {
								eatingCounting = 2;
							} else if (Guest_Sprite[i].eatingStartTime+(Guest_Sprite[i].eatingTime*2.0f/5.0f) <= currentTime) {
								eatingCounting = 1;
							} else {
								eatingCounting = 0;
							}
							Guest_Sprite[i].gameObjectOrderFood.GetComponent<Anim_Item>().SetClip("mid_"+eatingCounting);
							
							// food steam
							DetatchFoodSteam(Guest_Sprite[i].gameObjectOrderFood);						
						}
					}		
			}
		}
		
		// Stop Freezing Energe Status
		if(freezeTimer > 0) {
			// The freeze counts down in real frame time. EndFreezeEffect runs once, on the frame
			// the timer crosses zero. In the last 3 seconds, each frozen guest gets one notice,
			// and notiFreeze stops repeats.
			freezeTimer -= Time.deltaTime;
			if (freezeTimer <= 0) {
				EndFreezeEffect();
			} else if (freezeTimer < 3.0f) {
				for (int i = 0; i < MAX_GUEST; ++i) {
					if (!Guest_Sprite[i].exist) continue;
					if (Guest_Sprite[i].isfreezeEnergy && !Guest_Sprite[i].notiFreeze) {
						Guest_Sprite[i].notiFreeze = true;
						setNotiAlpha(Guest_Sprite[i].gameObjectHp.transform.Find("freeze").gameObject, Guest_Sprite[i].notiFreeze);
					}
				}
			}
		}
		
		// cooking timers
		UpdateCookingTimers();
		
		// grandma
		GrandMa();
		
		// mission timer
		UpdateMissionTimer();
		
		// NEXT_GUEST
		if (currentTime-oldGuestTime > nextGuestTime[nextGuestTimeIndex] && !tutorialOn) {
			// The spawn clock resets and the interval index advances only when NextGuest succeeds,
			// so a failed spawn is retried every frame. The index wraps around, so with
			// MAX_NEXT_GUEST_TIME 4, index 3 goes back to 0.
			if (NextGuest(10)) {
				oldGuestTime = currentTime;
				nextGuestTimeIndex++;
				nextGuestTimeIndex %= MAX_NEXT_GUEST_TIME;
			}
		}
		
		// 1. if guest blocked then seat the guest
		if (!iTweenGuestMoving) {
			// Seating waits while a guest tween is still moving.
			SearchSeatAndGiveTable();
		}
		
		// Important ! with arrived order, clean table make noise ! so note your sequency
		// 2. setup clean Table
		makeCleanTableProcess();
		
		// 3. setup make noise
		
		makeNoiseProcess();
		
		// Make Wave Process
		makeWaveProcess();
		
		// Change Mind Process
		makeChangeMindProcess();
		
		// 4. setup Question changed order
		setQuestionOrderProcess();
		
		// 5. setup baby_guest
		setBabyProcess();
		
		UpdateGuestLogic();
		
		// Game Touch Input
		Vector2 mousePosition = m_cCamera.ScreenToWorldPoint(Input.mousePosition);
		// The tap is tried on cookers and objects first, and it reaches tables only if TouchObject
		// reports no hit.
		if (Input.GetButtonDown("Fire1")) {
			if (!TouchObject(mousePosition.x, mousePosition.y)) {
				TouchTable(mousePosition.x, mousePosition.y);
			}
		}
		
		// 6. check update moving order
		if (startMoveIndex != endMoveIndex && !Serve_Sprite.onMove) {
			// A new path starts only when moves are queued and the server is idle. The step index
			// is reset to 0 and iTweenMoving is cleared so that step 0 can start below.
			GetServePositionToMove();
			Serve_Sprite.onMove = true;
			detailMoveBufferFollowerIndex = 0;
			iTweenMoving = false;
			if (addMovingSpeed > 0) {
				Vector3 effectPos = Serve_Sprite.gameObject.transform.position;
				effectPos.y += 0.01f;
				GameObject effect = Instantiate(food_effect, effectPos, Quaternion.identity) as GameObject;
				effect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("fast_moving_effect");
			}
		}
		
		// 7. if ok move ! look detailMoveBufffer
		if (Serve_Sprite.onMove && detailMoveBufferFollowerIndex < detailMoveBufferIndex && !iTweenMoving) {
			Vector3 targetVec = Serve_Sprite.pos;
			bool changeDirFlag = false;
			// row animation value = 0
			if(detailMoveBuffer[detailMoveBufferFollowerIndex, 0] == 0) {
				// 1. change flip state with x value
				if (detailMoveBuffer[detailMoveBufferFollowerIndex, 1] >= 0) {
					if (Serve_Sprite.dir == _Dir.LEFT) {
						changeDirFlag = true;
					}
					Serve_Sprite.dir = _Dir.RIGHT;
				} else {
					if (Serve_Sprite.dir == _Dir.RIGHT) {
						changeDirFlag = true;
					}
					Serve_Sprite.dir = _Dir.LEFT;
				}
				
				targetVec.x += detailMoveBuffer[detailMoveBufferFollowerIndex, 1];
				// pos jumps to the step's end at once, before the tween starts, so it always holds
				// where the server is heading.
				Serve_Sprite.pos.x +=   detailMoveBuffer[detailMoveBufferFollowerIndex, 1];
				Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetFlip((int)Serve_Sprite.dir);
				// Turning mirrors the held food's local x so it stays in the leading hand; for
				// example, 0.3 becomes -0.3.
				if (changeDirFlag) {
					Vector3 vec;
					if (Serve_Sprite.gameObjectFood[FIRST_HAND]) {
						vec = Serve_Sprite.gameObjectFood[FIRST_HAND].transform.localPosition;
						vec.x *= -1;
						Serve_Sprite.gameObjectFood[FIRST_HAND].transform.localPosition = vec;
					}
					if (Serve_Sprite.gameObjectFood[SECOND_HAND]) {
						vec = Serve_Sprite.gameObjectFood[SECOND_HAND].transform.localPosition;
						vec.x *= -1;
						Serve_Sprite.gameObjectFood[SECOND_HAND].transform.localPosition = vec;
					}
				}
				
				// 2. play animation with food status
				if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
				    && Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
					Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("side_walk_2h");
				} else if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
				           || Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
					Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("side_walk_1h");
				} else {
					Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("side_walk");
				}
			} else {
				// 2. play animation with food status
				if (detailMoveBuffer[detailMoveBufferFollowerIndex, 1] >= 0 ) {
					if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
					    && Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("back_walk_2h");
					} else if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
					           || Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("back_walk_1h");
					} else {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("back_walk");
					}
				} else {
					if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
					    && Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("front_walk_2h");
					} else if (Serve_Sprite.food[FIRST_HAND] != _Food_Type.NONE_FOOD
					           || Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("front_walk_1h");
					} else {
						Serve_Sprite.gameObject.GetComponent<Anim_Item>().SetClip("front_walk");
					}
				}
				
				targetVec.y += detailMoveBuffer[detailMoveBufferFollowerIndex, 1];
				// z changes by y/100, the same depth rule the tables use.
				targetVec.z += detailMoveBuffer[detailMoveBufferFollowerIndex, 1]/100.0f;
				Serve_Sprite.pos.y += detailMoveBuffer[detailMoveBufferFollowerIndex, 1];
				Serve_Sprite.pos.z +=  detailMoveBuffer[detailMoveBufferFollowerIndex, 1]/100.0f;
			}
			iTweenMoving = true;
			
			// The tween is driven by speed rather than a fixed time, so longer steps take longer.
			iTween.MoveTo(Serve_Sprite.gameObject, 
				iTween.Hash(	"x", targetVec.x, "y", targetVec.y,	"z", targetVec.z, "speed", Serve_Sprite.movingSpeed,
								"easetype", iTween.EaseType.linear,	"oncompletetarget", this.gameObject ,"oncomplete", "OnCompleteServeMoving"));
		}
		
		// GameOver Check
		int guestInHurry = 0;
		// Any existing guest whose id is not 3 or 13 clears this flag. With no guests at all it
		// stays true.
		bool allFastEat = true;
		for (int i = 0; i < MAX_GUEST; ++i) {
			if (Guest_Sprite[i].exist) {
				if (Guest_Sprite[i].guestId != 3 && Guest_Sprite[i].guestId != 13) {	// kids guest, meal epaque
					allFastEat = false;
				}
				// delete guest
				if (Guest_Sprite[i].deleteGuest && Guest_Sprite[i].deleteGuestTime + Game_Info.DELETE_GUEST_TIME <= currentTime) {
					// Deleted guests are dropped after DELETE_GUEST_TIME and skip the rest of the
					// loop. They still count toward allFastEat for this frame.
					OnCompleteDeleteGuest(i);
					continue;
				}
				
				// Health under 10 puts the guest in a hurry. The first hurried guest plays the
				// TIME sound and latches hurryTimeIndex to 1 until the reset further down.
				if (Guest_Sprite[i].health < 10) { // if a guest ready to go stop, then change bgm to hurry mode
					guestInHurry = 1;
					if (Serve_Sprite.hurryTimeIndex == 0) {
						Serve_Sprite.hurryTimeIndex = 1;
						Singleton<SoundManager>.Instance.Play(SoundId.TIME);
						int rnd = Random.Range(0, 100);
						// Random.Range(0,100) returns 0–99, so 49 of the 100 values choose
						// SHE_HURRY_1.
						if (rnd > 50) {
							Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_HURRY_1, true);
						} else {
							Singleton<SoundManager>.Instance.PlayChefSound(SoundId.SHE_HURRY_2, true);
						}
						if (Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].exist && Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].foodReady) {
							showTutorialArrowOnceAndDestroy(_Cell_Type.SERVICE_FOOD_MAKER,
								Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].center_x, Touch_Object[(int)_Cell_Type.SERVICE_FOOD_MAKER].center_y);
						}
					}
					// guest speech bubble color ==> red
					if (!Guest_Sprite[i].hurryOn) {
						// hurryOn latches, so the color only changes when the hurry state changes.
						Guest_Sprite[i].hurryOn = true;
						setHurryColor(Guest_Sprite[i].gameObjectHp, true);
					}
				} else {
					// guest speech bubble color ==> white
					if (Guest_Sprite[i].hurryOn) {
						Guest_Sprite[i].hurryOn = false;
						setHurryColor(Guest_Sprite[i].gameObjectHp, false);
					}
				}
				
				// play changed food anim
				if (Guest_Sprite[i].questionChangeOn) {
					// The flag is cleared here, so the change effect plays once per change, just
					// in front of the question icon.
					Guest_Sprite[i].questionChangeOn = false;
					Vector3 effectPos = Guest_Sprite[i].gameObjectQuestion.transform.position;
					effectPos.z += -0.001f;
					GameObject effect = Instantiate(food_effect, effectPos, Quaternion.identity) as GameObject;
					effect.GetComponent<Anim_Item>().SetClipOnceAndDestroy("change_food");
				}
				
				// vioce add rule, if angry and play animation
				if (Guest_Sprite[i].angry) {
					// VoiceAngry is skipped while either angry animation is playing.
					if (!Guest_Sprite[i].gameObject.GetComponent<tk2dSpriteAnimator>().IsPlaying("angry_sit")) {
						if (!Guest_Sprite[i].gameObject.GetComponent<tk2dSpriteAnimator>().IsPlaying("angry_in_line_waiting")) { 
							Guest_Sprite[i].VoiceAngry();
						}
					}
				}
				
				switch(Guest_Sprite[i].state) {
				case CTFGuest.States.CHECK_PLEASE:
					if (Guest_Sprite[i].angry) {
						Guest_Sprite[i].SetAnimation("angry_sit");
					} else {
						Guest_Sprite[i].SetAnimation("check_please");
					}
					break;
				case CTFGuest.States.EATING_MEAL:
					// check noise & wave ability
					if (Guest_Sprite[i].make_noise > 0) {
						// While the guest stays in this state, the noise and wave start times are
						// pushed to one interval past now on every frame.
						Guest_Sprite[i].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
					}
					if (Guest_Sprite[i].make_wave > 0) {
						Guest_Sprite[i].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
					}
					
					if (lastEscape) {
						Guest_Sprite[i].SetAnimation("fast_eating");
					} else {
						Guest_Sprite[i].SetAnimation("eating");
					}
					break;
				case CTFGuest.States.FAST_EATING_MEAL:
					// check noise & wave ability
					if (Guest_Sprite[i].make_noise > 0) {
						Guest_Sprite[i].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
					}
					if (Guest_Sprite[i].make_wave > 0) {
						Guest_Sprite[i].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
					}
				
					if (lastEscape) {
						Guest_Sprite[i].SetAnimation("fast_eating");
					} else {
						Guest_Sprite[i].SetAnimation("fast_eating");	
					}
					break;
				case CTFGuest.States.IN_LINE:
					
					// check noise & wave ability
					if (Guest_Sprite[i].make_noise > 0) {
						Guest_Sprite[i].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
					}
					if (Guest_Sprite[i].make_wave > 0) {
						Guest_Sprite[i].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
					}
					
					if (Guest_Sprite[i].angry) {
						Guest_Sprite[i].SetAnimation("angry_in_line_waiting");
					} else {
						Guest_Sprite[i].SetAnimation("in_line_waiting");
					}
					break;
				case CTFGuest.States.READY_TO_ORDER:
					if (Guest_Sprite[i].angry) {
						Guest_Sprite[i].SetAnimation("angry_sit");
					} else {
						Guest_Sprite[i].SetAnimation("sit_ready_to_order");
					}
					break;
				case CTFGuest.States.THINK_ORDER:
					// check noise & wave ability
					if (Guest_Sprite[i].make_noise > 0 && Guest_Sprite[i].makeNoiseWaveOnce) {
						Guest_Sprite[i].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
						Guest_Sprite[i].makeNoiseWaveOnce = false;
					}
					if (Guest_Sprite[i].make_wave > 0 && Guest_Sprite[i].makeNoiseWaveOnce) {
						Guest_Sprite[i].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
						Guest_Sprite[i].makeNoiseWaveOnce = false;
					}
					
					// check change mind
					if (Guest_Sprite[i].change_order) {
						// While a guest who may change the order is still thinking, the
						// change-mind time stays one interval ahead.
						Guest_Sprite[i].changeMindStartTime = currentTime + makeChangeMindInterval;
					}
					
					if (Guest_Sprite[i].angry) {
						Guest_Sprite[i].SetAnimation("angry_sit");
					} else {
						Guest_Sprite[i].SetAnimation("think_order");
					}
					break;
				case CTFGuest.States.WALK:
					if (Guest_Sprite[i].angry) {
						Guest_Sprite[i].SetAnimation("angry_in_line_waiting");
					} else {
						Guest_Sprite[i].SetAnimation("in_line_waiting");
					}
					break;
				case CTFGuest.States.HAPPY:
				default:
					break;
				}
			}
		}
		// This runs once, after every guest has spawned and only ids 3 or 13 remain: their eating
		// time is cut to a quarter, for example 12 s becomes 3 s. lastEscape stops it from
		// repeating.
		if (allFastEat && guestArrayIndex >= stageData.guests.Count && !lastEscape){
			lastEscape = true;
			for (int i = 0; i < MAX_GUEST; ++i) {
				if (Guest_Sprite[i].exist) {
					if (Guest_Sprite[i].guestId == 3 || Guest_Sprite[i].guestId == 13)
						Guest_Sprite[i].eatingTime /= 4.0f;
				}
			}
		}
		
		// set hurry sound off
		if(guestInHurry == 0 && Serve_Sprite.hurryTimeIndex == 1 && missionHurryTime == 0) {
			// The hurry sound stops only when no guest was hurried this frame and missionHurryTime
			// is 0.
			Singleton<SoundManager>.Instance.Stop(SoundId.TIME);
			Serve_Sprite.hurryTimeIndex = 0;
		}		
		
		// serve food edge case, if first_hand empty then move second_hand to first_hand
		if( (Serve_Sprite.food[FIRST_HAND] == _Food_Type.NONE_FOOD) && Serve_Sprite.food[SECOND_HAND] != _Food_Type.NONE_FOOD) {
			if (Serve_Sprite.gameObjectFood[FIRST_HAND]) {
				DestroyObject(Serve_Sprite.gameObjectFood[FIRST_HAND]);
			}
			SetServeFoodSecondToFirst();
			SetServeFood(SECOND_HAND, _Food_Type.NONE_FOOD);
		}
		
		// Pause Event
		if(Input.GetKeyUp(KeyCode.Escape))	//	tap to main menu
		{
			// Releasing Escape calls the version of Pause that takes no time window.
			Pause();
		}
	}
}

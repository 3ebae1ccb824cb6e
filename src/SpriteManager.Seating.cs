/*
 * Runs the guest flow of a stage, from the waiting line to the seats, and builds the kitchen's
 * touchable objects. NextGuest pushes each new wave pair into slot 0 of inLineGuest and tweens
 * earlier pairs one slot back. SearchSeatAndGiveTable later seats the pair at the highest index
 * that has waited long enough, through GiveTableToGuest. When the walk tween ends,
 * OnCompleteGuestMoving sets the guest's state and starts neighbour reactions through
 * MakeDirtyTable and PoliceAndFellow. The methods share the Guest_Sprite pool, the Table array,
 * inLineGuest (pool indices, -1 for none) and the GameManager random cursor, which advances on
 * every colour or food roll.
 */
using UnityEngine;

public partial class SpriteManager : MonoBehaviour {

/// <summary>
/// Returns false without changes when the stage's guest list is used up or maxInLine has reached
/// MAX_IN_LINE. Otherwise it seats the wave's guests at the head of the line and returns true.
/// </summary>
bool NextGuest(int level){

	if(guestArrayIndex >= stageData.guests.Count)
		return false;

	if(maxInLine >= MAX_IN_LINE)
		return false;

	// These are the left and right chair offsets from a cell centre, a quarter of the width each
	// way; a width of 8 gives -2 and +2. The first guest takes the left chair and the second the
	// right.
	float[] chair_pos = { -Cell_Pos[0].width/4, Cell_Pos[0].width/4 };
	// Walks from the tail down so each slot is copied before it is overwritten. A slot is copied
	// only when its predecessor holds a first guest, and slot 0 keeps its old values until the new
	// guests overwrite or clear it below.
	for(int i=MAX_IN_LINE-1;i>0;i--){
		if(inLineGuest[i-1,0] >= 0){
			for(int j=0;j<2;j++){
				inLineGuest[i,j] = inLineGuest[i-1,j];
				int id = inLineGuest[i,j];
				// Depth is field_sprite_z plus y/100, so sprite depth follows vertical position.
				// The same formula is used for new guests and seated guests.
				if(id >= 0) iTween.MoveTo( Guest_Sprite[id].gameObject, iTween.Hash( "x", Cell_Pos[0+i].center_x + chair_pos[j] , "y",	Cell_Pos[0+i].center_y, "z", Map_Info.field_sprite_z + Cell_Pos[0+i].center_y/100f, "speed", 40, "easetype", iTween.EaseType.linear) );
			}
		}
	}
	// These are the first two pool slots whose exist flag is false, in ascending order; -1 means
	// no free slot was found.
	int[] newIndex = {-1, -1};
	for(int guestListId=0;guestListId<MAX_GUEST;guestListId++){
		if(Guest_Sprite[guestListId].exist == false){
			if(newIndex[0] == -1){
				newIndex[0] = guestListId;
			}else if(newIndex[1] == -1){
				newIndex[1] = guestListId;
			}
		}
		if(newIndex[0] != -1 && newIndex[1] != -1)
			break;
	}
	
	// These are the wave's two seat entries; a guest_id of -1 means that chair stays empty.
	CookingTaskForce.CTFStage.GuestWave.StageGuest[] stageGuest = {stageData.guests[guestArrayIndex].guest1, stageData.guests[guestArrayIndex].guest2}; 
	for(int i=0;i<2;i++){
		if(stageGuest[i].guest_id != -1){
			
			inLineGuest[0,i] = newIndex[i];
			Guest_Sprite[newIndex[i]].exist = true;
			Guest_Sprite[newIndex[i]].color = stageGuest[i].chair;
			
			// Advances the shared random cursor and wraps it to 0 at MAX_GAME_RANDOM_INDEX. One
			// step is taken per guest and one per ordered food, so changing the order of these
			// rolls changes every later colour and food choice.
			Singleton<GameManager>.Instance.game_random_index++;
			if(Singleton<GameManager>.Instance.game_random_index >= Game_Info.MAX_GAME_RANDOM_INDEX){
				Singleton<GameManager>.Instance.game_random_index	= 0;
			}
			if(stageData.fixed_color){
				Guest_Sprite[newIndex[i]].color = Guest_Sprite[newIndex[i]].color ;
			}else{
				// Rotates the chair colour by the table value modulo 5. For example, colour 3 with
				// a table value of 4 gives (3+4)%5 = 2.
				Guest_Sprite[newIndex[i]].color = (CookingTaskForce.ColorType)(((int)Guest_Sprite[newIndex[i]].color + randomTable[Singleton<GameManager>.Instance.game_random_index]) % 5);
			}
			
			// SearchSeatAndGiveTable will not seat this guest until IN_LINE_WAITING_TIME has
			// passed since this time.
			Guest_Sprite[newIndex[i]].readyToStartTime = currentTime;
			for(int food=0;food<stageGuest[i].foods.Length;food++) {
				Singleton<GameManager>.Instance.game_random_index++;
				if(Singleton<GameManager>.Instance.game_random_index >= Game_Info.MAX_GAME_RANDOM_INDEX){
					Singleton<GameManager>.Instance.game_random_index	= 0;
				}
				// The parsed number carries the food type in its tens. Integer division turns 47
				// into type 4.
				int foodNumber = ParseFoodDetailType(stageGuest[i].foods[food]);
				
				_Food_Type newFood = (_Food_Type)(foodNumber/10);
				// When the current table value is nonzero and randomMenuOn is set, the food may
				// swap to a sibling in its group, but only if that sibling's Food_Sprite entry has
				// its food flag set. The first matching branch wins, so POTBINGSU becomes RICE
				// when RICE is available and becomes ICECREAM only when RICE is not.
				if(randomTable[Singleton<GameManager>.Instance.game_random_index] != 0 && randomMenuOn){
					if(	newFood == _Food_Type.PPOKI && Food_Sprite[(int)_Food_Type.FISH_CAKE].food)
						newFood = _Food_Type.FISH_CAKE;
					else if(	newFood == _Food_Type.FISH_CAKE && Food_Sprite[(int)_Food_Type.PPOKI].food)
						newFood = _Food_Type.PPOKI;
						
					else if(	newFood == _Food_Type.SOONDAE && Food_Sprite[(int)_Food_Type.KIMBOB].food)
						newFood = _Food_Type.KIMBOB;
					else if(	newFood == _Food_Type.KIMBOB && Food_Sprite[(int)_Food_Type.SOONDAE].food)
						newFood = _Food_Type.SOONDAE;
						
					else if(	newFood == _Food_Type.FRY_COM_1 && Food_Sprite[(int)_Food_Type.FRY_COM_2].food)
						newFood = _Food_Type.FRY_COM_2;
					else if(	newFood == _Food_Type.FRY_COM_2 && Food_Sprite[(int)_Food_Type.FRY_COM_3].food)
						newFood = _Food_Type.FRY_COM_3;
					else if(	newFood == _Food_Type.FRY_COM_3 && Food_Sprite[(int)_Food_Type.FRY_COM_1].food)
						newFood = _Food_Type.FRY_COM_1;
						
					else if(	newFood == _Food_Type.NOODLE_COM_1 && Food_Sprite[(int)_Food_Type.NOODLE_COM_2].food)
						newFood = _Food_Type.NOODLE_COM_2;
					else if(	newFood == _Food_Type.NOODLE_COM_2 && Food_Sprite[(int)_Food_Type.NOODLE_COM_3].food)
						newFood = _Food_Type.NOODLE_COM_3;
					else if(	newFood == _Food_Type.NOODLE_COM_3 && Food_Sprite[(int)_Food_Type.NOODLE_COM_1].food)
						newFood = _Food_Type.NOODLE_COM_1;
						
					else if(	newFood == _Food_Type.COKE && Food_Sprite[(int)_Food_Type.SPRITE].food)
						newFood = _Food_Type.SPRITE;
					else if(	newFood == _Food_Type.SPRITE && Food_Sprite[(int)_Food_Type.COKE].food)
						newFood = _Food_Type.COKE;
						
					else if(	newFood == _Food_Type.FRUIT_COM_1 && Food_Sprite[(int)_Food_Type.FRUIT_COM_2].food)
						newFood = _Food_Type.FRUIT_COM_2;
					else if(	newFood == _Food_Type.FRUIT_COM_2 && Food_Sprite[(int)_Food_Type.FRUIT_COM_1].food)
						newFood = _Food_Type.FRUIT_COM_1;
						
					else if(	newFood == _Food_Type.HOTDOG_COM && Food_Sprite[(int)_Food_Type.SKEWER_COM].food)
						newFood = _Food_Type.SKEWER_COM;
					else if(	newFood == _Food_Type.SKEWER_COM && Food_Sprite[(int)_Food_Type.POTBINGSU].food)
						newFood = _Food_Type.POTBINGSU;
					else if(	newFood == _Food_Type.POTBINGSU && Food_Sprite[(int)_Food_Type.RICE].food)
						newFood = _Food_Type.RICE;
					else if(	newFood == _Food_Type.RICE && Food_Sprite[(int)_Food_Type.HOTDOG_COM].food)
						newFood = _Food_Type.HOTDOG_COM;
						
					else if(	newFood == _Food_Type.ICECREAM && Food_Sprite[(int)_Food_Type.POTBINGSU].food)
						newFood = _Food_Type.POTBINGSU;
					else if(	newFood == _Food_Type.POTBINGSU && Food_Sprite[(int)_Food_Type.ICECREAM].food)
						newFood = _Food_Type.ICECREAM;
				}
				
				// The swapped or original food is passed through makeEasyRandomFood, and its
				// result is the one stored in the order array.
				newFood = makeEasyRandomFood(newFood);
				
				Guest_Sprite[newIndex[i]].orderFoodArray[food] = newFood;
			}
			
			// The first entry becomes the current order, and orderFoodIndex starts at the
			// beginning of the array.
			Guest_Sprite[newIndex[i]].orderFood = Guest_Sprite[newIndex[i]].orderFoodArray[0];
			Guest_Sprite[newIndex[i]].orderFoodIndex = 0;
			
			setSpriteAttr(stageGuest[i].guest_id, ref Guest_Sprite[newIndex[i]]);
			// Both guests of a wave get the wave's tutor type. TUTOR_END hides the arrow and turns
			// the stage tutorial off. Any other type except NONE switches tutorialOn only while
			// stageData.tutorial is still true.
			Guest_Sprite[newIndex[i]].tutor = stageData.guests[guestArrayIndex].GetTutorType();
			if(Guest_Sprite[newIndex[i]].tutor == CookingTaskForce.TutorType.TUTOR_END){
				hideTutorialArrow();
				stageData.tutorial = false;
			}else if(stageData.tutorial && Guest_Sprite[newIndex[i]].tutor != CookingTaskForce.TutorType.NONE){
				tutorialOn = true;
			}
			// The second guest takes the first guest's health value, and its HP bar is redrawn
			// with that value and its own max_health.
			if(i == 1){
				Guest_Sprite[newIndex[i]].health = Guest_Sprite[newIndex[0]].health;
				Hp_control hpControl = Guest_Sprite[newIndex[i]].gameObjectHp.GetComponent<Hp_control>();
				hpControl.setHP(Guest_Sprite[newIndex[i]].health, Guest_Sprite[newIndex[i]].max_health);
				
			}
			
			
			// New guests are placed directly at cell 0 with their chair offset, while guests
			// already in line are moved with a tween.
			Guest_Sprite[newIndex[i]].pos.x = Cell_Pos[0].center_x + chair_pos[i];
			Guest_Sprite[newIndex[i]].pos.y = Cell_Pos[0].center_y;
			Guest_Sprite[newIndex[i]].pos.z = Map_Info.field_sprite_z + Guest_Sprite[newIndex[i]].pos.y/100f;
			Guest_Sprite[newIndex[i]].gameObject.transform.position = Guest_Sprite[newIndex[i]].pos;
			
			// A pooled sprite can still hold a speech bubble from its last use, so it is destroyed
			// here.
			if(Guest_Sprite[newIndex[i]].gameObjectSpeechBubble){
				Destroy(Guest_Sprite[newIndex[i]].gameObjectSpeechBubble);
			}
			
			// The sprite starts fully transparent, and Tween_Color fades it in over
			// IN_LINE_FADE_IN_TIME. fadeIn and fadeInTime record the start of that fade.
			Color tempColor = Color.white;
			tempColor.a = 0.0f;
			
			Guest_Sprite[newIndex[i]].gameObject.GetComponent<tk2dSprite>().color = tempColor;

			GetComponent<Tween_Color>().SetTweenColor( Guest_Sprite[newIndex[i]].gameObject, tempColor, _Tween_Color_Type.COLOR_FADEIN, Game_Info.IN_LINE_FADE_IN_TIME);
			Guest_Sprite[newIndex[i]].fadeIn = false;
			Guest_Sprite[newIndex[i]].fadeInTime = currentTime;
		}else{
			// Clears this chair in slot 0. Its previous value was already copied to slot 1, so
			// leaving it would list the same guest twice.
			inLineGuest[0,i] = -1;
		}
	}
	
	// The entry voice depends only on the first guest's id. Ids not listed here play the generic
	// GUEST_IN sound.
	switch(stageGuest[0].guest_id){
	case 3:
	case 13:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoicePrinGuestIn, false);
		break;
	case 11:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceIronBagGuestIn, false);
		break;
	case 6:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoicePoliceGuestIn, false);
		break;
	case 12:
	case 16:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceBearGuestIn, false);
		break;
	case 17:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceT1000GuestIn, false);
		break;
	case 15:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceDrunkenManGuestIn, false);
		break;
	case 18:
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceBabyGuestIn, false);
		break;
	default:	
		Singleton<SoundManager>.Instance.Play(SoundId.GUEST_IN);
		break;
	}
	
	// Both counters go up once per wave, even when only one guest came.
	guestArrayIndex++;
	maxInLine++;
	
	//손님 들어올때 서빙 음성
	
	if(CheckTableEmpty()) {
		// A serve voice plays only when every existing table is free. Random.Range with ints
		// excludes its upper bound, so case 1 picks 101 to 104.
		SoundData.ID serveVoiceId;
		
		switch(serveIndex) {
		case 1:
			serveVoiceId = (SoundData.ID)Random.Range(101, 105);
			break;
		case 2:
			serveVoiceId = (SoundData.ID)Random.Range(109, 113);
			break;
		case 3:
			serveVoiceId = (SoundData.ID)Random.Range(117, 119);
			break;
		case 4:
			serveVoiceId = (SoundData.ID)Random.Range(122, 128);
			break;
		default:
			serveVoiceId = (SoundData.ID)Random.Range(93, 98);
			break;
		}
		
		Singleton<SoundManager>.Instance.PlayServeSound(serveVoiceId, false);
	}
	
	
		// This is reached whenever the two early checks passed.
		return true;
}


// STAGE CODE
void PoliceAndFellow(int tableIndex){
	
	
	// Marks which seats the makeQuestion guest at tableIndex affects. With makeQuestionOnlyTwo
	// set, only the direct neighbours are marked; for seat 0 that is just seat 1.
	bool[] seatCheck = new bool[MAX_SEAT];
	int id = Table[tableIndex].guestObjectIndex;
	// A makeQuestion guest frightens guests in the marked seats, while a guest with id 6 reacts to
	// any makeQuestion guest already seated. Other guests do nothing here.
	if(Guest_Sprite[id].makeQuestion){
		bool policeOn = false;
		if(Guest_Sprite[id].makeQuestionOnlyTwo){
			//바로 옆만 체크
			if(tableIndex >= 1)
				seatCheck[tableIndex-1] = true;
			// The right neighbour is checked up to the last seat.
			if(tableIndex < (MAX_SEAT-1))
				seatCheck[tableIndex+1] = true;
		}else{
			for(int i=0;i<MAX_SEAT;i++){
				seatCheck[i] = true;
			}
		}
	
		// policeOn is set when any occupied seat holds a guest with id 6 that is not flagged for
		// deletion.
		for(int i=0;i<MAX_SEAT;i++){
			if(Table[i].exist && Table[i].empty == false){
				if(Guest_Sprite[Table[i].guestObjectIndex].guestId == 6 && Guest_Sprite[Table[i].guestObjectIndex].deleteGuest == false) {
					policeOn = true;
					Debug.Log("Police");
					break;
				}
			}
		}
		
		for(int i=0;i<MAX_SEAT;i++){
			if(Table[i].exist && Table[i].empty == false){
				// Every other occupied, marked seat, apart from ids 3, 13, 6, 10 and 17, shows
				// POLICE when such a guest is present and FEAR otherwise.
				if(i != tableIndex && Guest_Sprite[Table[i].guestObjectIndex].guestId != 3 && Guest_Sprite[Table[i].guestObjectIndex].guestId != 13 && Guest_Sprite[Table[i].guestObjectIndex].guestId !=6 && Guest_Sprite[Table[i].guestObjectIndex].guestId != 10 && Guest_Sprite[Table[i].guestObjectIndex].guestId != 17 && seatCheck[i]){
					if(policeOn){
						makeEmoticon(i, _Emoti_Type.POLICE);
					}else{
						makeEmoticon(i, _Emoti_Type.FEAR);
					}
				}
			}
		}
	}else if(Guest_Sprite[id].guestId == 6){
		// fellowOn is set when any occupied seat holds a makeQuestion guest.
		bool fellowOn = false;
		for(int i=0;i<MAX_SEAT;i++){
			if(Table[i].exist && Table[i].empty == false){
				if(Guest_Sprite[Table[i].guestObjectIndex].makeQuestion) {
					fellowOn = true;
					break;
				}
			}
		}
		
		if(fellowOn){
			for(int i=0;i<MAX_SEAT;i++){
				if(Table[i].exist && Table[i].empty == false){
					// Every other occupied seat, apart from ids 3, 17 and 6, reacts. makeQuestion
					// guests show FEAR and the rest show POLICE.
					if(i != tableIndex && Guest_Sprite[Table[i].guestObjectIndex].guestId != 3 && Guest_Sprite[Table[i].guestObjectIndex].guestId != 17 && Guest_Sprite[Table[i].guestObjectIndex].guestId !=6){
						if(Guest_Sprite[Table[i].guestObjectIndex].makeQuestion){
							makeEmoticon(i, _Emoti_Type.FEAR);
						}else{
							makeEmoticon(i, _Emoti_Type.POLICE);
						}
					}
				}
			}
		}
	}

}

/// <summary>
/// Colours the given table SMELL, and also each existing neighbour table.
/// </summary>
void MakeDirtyTable(int tableIndex){
	
	SetTableColor(tableIndex, CookingTaskForce.ColorType.SMELL);
	
	
	if(tableIndex >= 1 && Table[tableIndex-1].exist == true) {
		SetTableColor(tableIndex-1, CookingTaskForce.ColorType.SMELL);
		// An occupied neighbour gets the SMELL emoticon only when its own guest is not a smell
		// maker.
		if(Table[tableIndex-1].empty == false && Guest_Sprite[Table[tableIndex-1].guestObjectIndex].make_smell == false )
			makeEmoticon(tableIndex-1, _Emoti_Type.SMELL);
	}
		
	// Uses the same MAX_SEAT-1 limit as PoliceAndFellow.
	if(tableIndex < (MAX_SEAT-1) && Table[tableIndex+1].exist == true) {
		SetTableColor(tableIndex+1, CookingTaskForce.ColorType.SMELL);
		if(Table[tableIndex+1].empty == false && Guest_Sprite[Table[tableIndex+1].guestObjectIndex].make_smell == false ){
			makeEmoticon(tableIndex+1, _Emoti_Type.SMELL);
			
				
		}
	}
}

/// <summary>
/// Unpacks the parameter built by GiveTableToGuest as table*100 + guest. For example, 305 gives
/// table 3 and guest 5, so guest indices must stay below 100.
/// </summary>
void OnCompleteGuestMoving(int param){
	
	int tableIndex = param/100;
	int guestIndex = param%100;
	
	Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundSit, false);
	
	// The table takes the guest's colour, which SearchSeatAndGiveTable compares against later
	// guests.
	Table[tableIndex].color = Guest_Sprite[guestIndex].color;
	Guest_Sprite[guestIndex].SetState(CookingTaskForce.CTFGuest.States.THINK_ORDER);
	Guest_Sprite[guestIndex].AddHealth(ENERGY_UP, false);
	// Clears the flag that GiveTableToGuest set before starting the tween.
	iTweenGuestMoving = false;
	
	if(Guest_Sprite[guestIndex].make_smell){
		MakeDirtyTable(tableIndex);
	}
	
	// Guests that are makeQuestion or have id 6 go through PoliceAndFellow. Other guests, except
	// id 3, check whether a seated makeQuestion guest reaches them.
	if(Guest_Sprite[guestIndex].makeQuestion || Guest_Sprite[guestIndex].guestId == 6){
		if(Guest_Sprite[guestIndex].makeQuestion && addAlarm > 0){
			// The alarm arrow is shown once for a makeQuestion guest, and only when addAlarm is
			// above 0.
			showTutorialArrowOnceAndDestroy(_Cell_Type.ALARM, alarmButton.transform.position.x, alarmButton.transform.position.y);
		}
		
		PoliceAndFellow(tableIndex);
		
	}else if(Guest_Sprite[guestIndex].guestId != 3){
		bool fearOn = false;
		for(int i=0;i<MAX_SEAT;i++){
			if(Table[i].exist && Table[i].empty == false){
				// A makeQuestion guest reaches this seat if it is not limited to neighbours or
				// sits exactly one seat away (|tableIndex - i| == 1).
				if(Guest_Sprite[Table[i].guestObjectIndex].makeQuestion){
					//police 결정이 Location 옆옆옆 자리 같은 다른 조건에 해당하는지 체크 
					if(Guest_Sprite[Table[i].guestObjectIndex].makeQuestionOnlyTwo == false ||
						Mathf.Abs(tableIndex - i) == 1){
						fearOn = true;
						break;
					}
					
				}
			}
		}
		
		if(fearOn)
			makeEmoticon(tableIndex, _Emoti_Type.FEAR);
	}
	
	
	// Guest id 17 plays its ready voice once it is seated.
	if(Guest_Sprite[guestIndex].guestId == 17){
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceT1000Ready, false);
	}
}
	

/// <summary>
/// Tells whether a guest may take this seat. A smell maker accepts any seat; anyone else is refused
/// a seat next to an occupied seat whose guest makes smell.
/// </summary>
bool EscapeDirtyTable(int table_index, int guest_index){
	if(Guest_Sprite[guest_index].make_smell){
		return true;
	}else{
		if(table_index >= 1){
			int id = Table[table_index-1].guestObjectIndex;
			if(Table[table_index-1].exist && !Table[table_index-1].empty && Guest_Sprite[id].make_smell){
				return false;
			}
		}
		
		// Same MAX_SEAT-1 limit as the other neighbour checks.
		if(table_index < (MAX_SEAT-1)){
			int id = Table[table_index+1].guestObjectIndex;
			if(Table[table_index+1].exist && !Table[table_index+1].empty && Guest_Sprite[id].make_smell){
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// Packs table and guest into one int for the tween callback, so table 2 and guest 7 give 207.
/// </summary>
void GiveTableToGuest(int tableIndex, int guestIndex){
	
	int tableAndGuest = tableIndex*100 + guestIndex;
	Vector3 InPos = Vector3.zero;
	// The target is the seat cell found at SEAT_1 + tableIndex. Its depth uses the same y/100
	// formula as the line.
	InPos.x = Cell_Pos[(int)_Cell_Type.SEAT_1+tableIndex].center_x;
	InPos.y = Cell_Pos[(int)_Cell_Type.SEAT_1+tableIndex].center_y;
	InPos.z = Map_Info.field_sprite_z + InPos.y/100f;		
	Guest_Sprite[guestIndex].pos = InPos;
	Guest_Sprite[guestIndex].state = CookingTaskForce.CTFGuest.States.WALK;
	
	Vector3 hpPos = Guest_Sprite[guestIndex].gameObjectHp.transform.localPosition;
	// Raises the HP bar by 2 units in local space for the seated pose.
	hpPos.y += 2.0f;
	Guest_Sprite[guestIndex].gameObjectHp.transform.localPosition = hpPos;
	
	// The table is marked taken now, before the walk ends, so later searches already skip it.
	Table[tableIndex].empty = false;
	Table[tableIndex].guestObjectIndex = guestIndex;
	if(Guest_Sprite[guestIndex].gameObjectSpeechBubble){
		Destroy(Guest_Sprite[guestIndex].gameObjectSpeechBubble);
	}
	iTweenGuestMoving = true;
	// OnCompleteGuestMoving on this object receives the packed value when the linear tween at
	// speed 40 ends.
	iTween.MoveTo(Guest_Sprite[guestIndex].gameObject, iTween.Hash ("x", InPos.x, "y",	InPos.y, "z", InPos.z, "speed", 40, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "OnCompleteGuestMoving", "oncompleteparams", tableAndGuest));

	
	// Noise has priority over wave. The chosen timer starts one interval after seating, and
	// makeNoiseWaveOnce is false for guests with neither.
	if(Guest_Sprite[guestIndex].make_noise > 0.0f){
		Guest_Sprite[guestIndex].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
		Guest_Sprite[guestIndex].makeNoiseWaveOnce = true;
	}else if(Guest_Sprite[guestIndex].make_wave > 0.0f){
		Guest_Sprite[guestIndex].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
		Guest_Sprite[guestIndex].makeNoiseWaveOnce = true;
	}else{
		Guest_Sprite[guestIndex].makeNoiseWaveOnce = false;
	}
	
	if(Guest_Sprite[guestIndex].change_order){
		// Guests with change_order start their change-of-mind timer makeChangeMindInterval after
		// seating.
		Guest_Sprite[guestIndex].changeMindStartTime = currentTime + makeChangeMindInterval;
	}
}

/// <summary>
/// Scans the line from its highest slot down; NextGuest pushes newcomers into slot 0, so earlier
/// pairs are tried first. At most one group is seated per call.
/// </summary>
void SearchSeatAndGiveTable(){
	int hasTableIndex = -1;
	int hasTableSameTimes = -1;
	bool swap = false;
	for(int i=MAX_IN_LINE-1;i>=0;i--){
		// A full pair is considered only when both guests have waited past IN_LINE_WAITING_TIME.
		// Pairs need seats j and j+1 that both exist, are free, have an empty trash and pass
		// EscapeDirtyTable.
		if(inLineGuest[i,0] >= 0 && inLineGuest[i,1] >= 0 && Guest_Sprite[inLineGuest[i,0]].readyToStartTime + Game_Info.IN_LINE_WAITING_TIME < currentTime && Guest_Sprite[inLineGuest[i,1]].readyToStartTime + Game_Info.IN_LINE_WAITING_TIME < currentTime){
			for(int j=0;j<MAX_SEAT-1;j++){
				if(Table[j].exist && Table[j].empty == true && Table[j].trashEmpty == true && EscapeDirtyTable(j, inLineGuest[i,0]) && Table[j+1].exist && Table[j+1].empty == true && Table[j+1].trashEmpty == true && EscapeDirtyTable(j+1, inLineGuest[i,1])){
					// 자리 마주 보고 앉기
					
					if(	Table[j].color == Guest_Sprite[inLineGuest[i,0]].color && Table[j+1].color == Guest_Sprite[inLineGuest[i,1]].color){
						// A candidate replaces the best one only on a strictly higher score, so
						// ties keep the lower j. For example, seats 2 and 3 with sameColorTimes
						// 1+2 = 3 beat seats 0 and 1 with 0+1 = 1.
						if(hasTableSameTimes < (Table[j].sameColorTimes + Table[j+1].sameColorTimes)){
							hasTableIndex = j;
							hasTableSameTimes = Table[j].sameColorTimes +Table[j+1].sameColorTimes;
							swap = false;
						}
					}else if(Table[j].color == Guest_Sprite[inLineGuest[i,1]].color && Table[j+1].color == Guest_Sprite[inLineGuest[i,0]].color){
						if(hasTableSameTimes < (Table[j].sameColorTimes + Table[j+1].sameColorTimes)){
							hasTableIndex = j;
							hasTableSameTimes = Table[j].sameColorTimes +Table[j+1].sameColorTimes;
							swap = true;
						}
					}else{
						// With only one colour match, only seat j is scored against either guest,
						// using its own sameColorTimes.
						if(Table[j].color == Guest_Sprite[inLineGuest[i,0]].color && hasTableSameTimes < Table[j].sameColorTimes){
							hasTableIndex = j;
							hasTableSameTimes = Table[j].sameColorTimes;
							swap = false;
						}
						
						if(Table[j].color == Guest_Sprite[inLineGuest[i,1]].color && hasTableSameTimes < Table[j].sameColorTimes){
							hasTableIndex = j;
							hasTableSameTimes = Table[j].sameColorTimes;
							swap = true;
						}
						
						// If nothing matched, the first free pair becomes the fallback with score
						// 0. A later single match with sameColorTimes 0 does not replace it, since
						// 0 < 0 is false.
						if(hasTableIndex == -1){
							hasTableIndex = j;
							hasTableSameTimes = 0;
							swap = false;
						}
					}
				}
			}
			
			if(hasTableIndex >= 0){
				
				if(swap){
					GiveTableToGuest(hasTableIndex+1, inLineGuest[i,0]);
					GiveTableToGuest(hasTableIndex, inLineGuest[i,1]);
				}else{
					GiveTableToGuest(hasTableIndex, inLineGuest[i,0]);
					GiveTableToGuest(hasTableIndex+1, inLineGuest[i,1]);
				}
				// The line slot is removed once both guests have been sent, and the method
				// returns.
				DeleteInLine( i );
				return;
			}
	
		}else if( inLineGuest[i,0] >= 0 && Guest_Sprite[inLineGuest[i,0]].readyToStartTime + Game_Info.IN_LINE_WAITING_TIME < currentTime){
			// A lone first guest may take any single free seat. A same-colour seat wins by its
			// sameColorTimes, and otherwise the first free seat is kept.
			for(int j=0;j<MAX_SEAT;j++){
				if(Table[j].exist && Table[j].empty == true && Table[j].trashEmpty == true && EscapeDirtyTable(j, inLineGuest[i,0])){
					if(Table[j].color == Guest_Sprite[inLineGuest[i,0]].color){
						if(hasTableSameTimes < Table[j].sameColorTimes){
							hasTableIndex = j;
							hasTableSameTimes = Table[j].sameColorTimes;
						}
					}else if(hasTableIndex == -1){
						hasTableIndex = j;
						hasTableSameTimes = 0;
					}
				}
				
			}
			
			if(hasTableIndex >= 0){
				
				GiveTableToGuest(hasTableIndex, inLineGuest[i,0]);
				DeleteInLine( i );
				return;
			}
		}
	}
}	

/// <summary>
/// Returns false on the first existing table that is occupied. With no occupied tables, or no
/// tables at all, it returns true.
/// </summary>
bool CheckTableEmpty(){
	for(int i=0;i<MAX_SEAT;i++){
		if(Table[i].exist && Table[i].empty == false){
			return false;
		}
	}
	return true;
}

/// <summary>
/// Reads the sprite's child markers "sp" (upper left) and "ep" (lower right) as a box. With sp at
/// (1,5) and ep at (4,2), this gives sx 1, sy 2, width 3, height 3 and centre (2.5, 3.5).
/// </summary>
void SetTouchObjectPosition(int index, GameObject sprite){
	Vector3 sp = Vector3.zero;
	Vector3 ep = Vector3.zero;

	sp = sprite.transform.FindChild("sp").transform.position;
	ep = sprite.transform.FindChild("ep").transform.position;
	Touch_Object[index].sx			= sp.x;
	
	Touch_Object[index].sy			= ep.y;
	Touch_Object[index].width		= ep.x - sp.x;
	Touch_Object[index].height		= sp.y - ep.y;
	Touch_Object[index].center_x	= Touch_Object[index].sx + Touch_Object[index].width/2.0f;
	Touch_Object[index].center_y	= Touch_Object[index].sy + Touch_Object[index].height/2.0f;
	// The serve point starts at the centre, and MakeTouchObject may move it by cell type.
	Touch_Object[index].serve_x		= Touch_Object[index].center_x;
	Touch_Object[index].serve_y		= Touch_Object[index].center_y;
	Vector3 checkPos = Vector3.zero;
	checkPos.x = Touch_Object[index].center_x;
	checkPos.y = Touch_Object[index].center_y;
	// The check mark is placed at the centre with z = -1 and starts hidden.
	checkPos.z -= 1;
	Touch_Object[index].check = Instantiate(check_mark, checkPos, Quaternion.identity) as GameObject;
	Touch_Object[index].check.SetActive(false);
}

/// <summary>
/// The prefab is loaded once per cell type and then reused. The object is built only while that
/// cell has no existing touch object.
/// </summary>
void MakeTouchObject(_Cell_Type touchObject, _Food_Type food, _Cooking_Type cookingType, string objectFile, _Timer_Type timerType){
	int index = (int)touchObject;
	if(Touch_Prefab[index] == null && objectFile != null){
		Touch_Prefab[index] = (GameObject)Resources.Load(objectFile);
	}
	if(!Touch_Object[index].exist){
		Touch_Object[index].exist			= true;
		Touch_Object[index].touchObject		= touchObject;
		Touch_Object[index].timerOn 		= false;
		Touch_Object[index].foodReady		= false;
		Touch_Object[index].making			= false;
		
		// Old timer, sprite, food and check objects left in the slot are destroyed before the slot
		// is refilled.
		if(Touch_Object[index].cookTimer){
			Destroy(Touch_Object[index].cookTimer);
		}
		if(Touch_Object[index].touchSprite){
			Destroy(Touch_Object[index].touchSprite);
		}
		if(Touch_Object[index].food){
			Destroy(Touch_Object[index].food);
		}
		if(Touch_Object[index].check){
			Destroy(Touch_Object[index].check);
		}
		
		Touch_Object[index].makeFood		= food;
		Touch_Object[index].cookingType		= cookingType;
		Touch_Object[index].helpMakingTime	= helpMakingTime;
		// The base making time comes from the food's Food_Sprite entry.
		Touch_Object[index].makingTime		= Food_Sprite[(int)Touch_Object[index].makeFood].makingTime; 
		Touch_Object[index].timerType		= timerType;
		
		// helpMakingTime cuts making time by its fraction and is capped at 0.9. With a making time
		// of 10, a value of 0.3 gives 7, and a value of 1.5 is capped to 0.9, which gives 1.
		if(helpMakingTime > 0.0f){
			if(helpMakingTime >= 1.0f){
				Debug.Log("helpMakingTime value is too high... under 1.0f  but you want to set value "+helpMakingTime);
				Debug.Log("helpMakingTime value "+helpMakingTime+" -> 0.9f");
				helpMakingTime = 0.9f;
			}
			Touch_Object[index].makingTime = (1.0f - helpMakingTime) * Touch_Object[index].makingTime;
			if(touchObject == _Cell_Type.MAGIC_SAUCE)
				Debug.Log("TIME : "+Touch_Object[index].makingTime+" HELP TIME "+helpMakingTime);
		}
		
		// The sprite is spawned at the store position for this cell. SetTouchObjectPosition then
		// derives the box, centre and check mark from it.
		Touch_Object[index].touchSprite 	= Instantiate(Touch_Prefab[index], GetStorePos(touchObject), Quaternion.identity) as GameObject;
		SetTouchObjectPosition(index, Touch_Object[index].touchSprite);
		// The centre ready cells set grandmaMaxPutTableIndex to 1 or 2, and the service maker gets
		// small steam attached.
		if(touchObject == _Cell_Type.CENTER_FOOD_READY){
			Serve_Sprite.grandmaMaxPutTableIndex = 1;
		}else if(touchObject == _Cell_Type.CENTER_FOOD_READY_2){
			Serve_Sprite.grandmaMaxPutTableIndex = 2;
		}else if(touchObject == _Cell_Type.SERVICE_FOOD_MAKER){
			AttachFoodSteamToObject(ref Touch_Object[index].touchSprite, STEAM_SMALL);
		}
			
		
		// Chooses the serve point by cell group, and any cell not listed keeps its centre. Left
		// tables use the lower of the centre y and HIGH_SERVE_Y; right cookers use the larger of
		// the centre x and LOW_SERVE_X.
		if(touchObject == _Cell_Type.MIXER_1 || touchObject == _Cell_Type.MIXER_2 ||
			touchObject == _Cell_Type.FRUIT_1 || touchObject == _Cell_Type.FRUIT_2 ||
			touchObject == _Cell_Type.COKE_MAKER || touchObject == _Cell_Type.SPRITE_MAKER){
			Touch_Object[index].serve_x = LOW_SERVE_X;
			Touch_Object[index].serve_y = HIGHEST_SERVE_Y;
		}else if(touchObject == _Cell_Type.CENTER_FOOD_READY ||
			touchObject == _Cell_Type.CENTER_FOOD_READY_2 ||
			touchObject == _Cell_Type.CENTER_FOOD_READY_3 ||
			touchObject == _Cell_Type.CENTER_FOOD_READY_4){
			
			Touch_Object[index].serve_x = HIGH_SERVE_X;
			Touch_Object[index].serve_y = HIGH_SERVE_Y;
		}else if(touchObject == _Cell_Type.CENTER_FOOD_LEFT ||
			touchObject == _Cell_Type.CENTER_FOOD_RIGHT ||
			touchObject == _Cell_Type.RIGHTSIDE_FOOD_TABLE_1 ||
			touchObject == _Cell_Type.RIGHTSIDE_FOOD_TABLE_2 ||
			touchObject == _Cell_Type.RIGHTSIDE_FOOD_TABLE_3 ||
			touchObject == _Cell_Type.CENTER_FOOD_BINGSU || touchObject == _Cell_Type.RICE_MAKER){
			
			Touch_Object[index].serve_x = Touch_Object[index].center_x;
			Touch_Object[index].serve_y = HIGH_SERVE_Y;
		}else if(touchObject == _Cell_Type.LEFTSIDE_FOOD_TABLE_1 ||
			touchObject == _Cell_Type.LEFTSIDE_FOOD_TABLE_2 ||
			touchObject == _Cell_Type.LEFTSIDE_FOOD_TABLE_3){
			
			Touch_Object[index].serve_x = HIGH_SERVE_X;
			Touch_Object[index].serve_y = Mathf.Min(Touch_Object[index].center_y, HIGH_SERVE_Y);
		}else if(touchObject == _Cell_Type.LEFTSIDE_COOK_LEFT ||
			touchObject == _Cell_Type.LEFTSIDE_COOK_RIGHT ||
			touchObject == _Cell_Type.RED_BEANS ||
			touchObject == _Cell_Type.RED_SAUCE ||
			touchObject == _Cell_Type.BLUE_SAUCE ||
			touchObject == _Cell_Type.MAGIC_SAUCE ||
			touchObject == _Cell_Type.ICECREAM_MAKER){
				
			Touch_Object[index].serve_x = Touch_Object[index].center_x;
			Touch_Object[index].serve_y = CENTER_SERVE_Y;
		}else if(touchObject == _Cell_Type.RIGHTSIDE_COOK_LEFT ||
			touchObject == _Cell_Type.RIGHTSIDE_COOK_RIGHT ||
			touchObject == _Cell_Type.PPOKI_MAKER ||
			touchObject == _Cell_Type.FISH_CAKE_MAKER ||
			
			touchObject == _Cell_Type.SERVICE_FOOD_MAKER ||
			touchObject == _Cell_Type.HOTDOG_MAKER ||
			touchObject == _Cell_Type.SKEWER_MAKER){
			
			Touch_Object[index].serve_x = Mathf.Max(Touch_Object[index].center_x, LOW_SERVE_X);
			Touch_Object[index].serve_y = LOW_SERVE_Y;
		}else if(touchObject == _Cell_Type.TRASHBIN){
			Touch_Object[index].serve_x = HIGH_SERVE_X;
			Touch_Object[index].serve_y = LOW_SERVE_Y;
			// In mission 1 the trash bin's "nofood" child is shown and pulses from 1.1 scale,
			// ping-ponging every 0.3 seconds.
			if(stageData.mission == 1){
				Touch_Object[index].touchSprite.transform.FindChild("nofood").gameObject.SetActive(true);
				iTween.ScaleFrom(Touch_Object[index].touchSprite.transform.FindChild("nofood").gameObject, iTween.Hash("scale", new Vector3(1.1f,1.1f,1.0f), "time", 0.3f, "easetype", iTween.EaseType.linear, "loopType", "pingPong"));
			}
		}
	}
}
}

using UnityEngine;
using System;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour
{
    public GameObject[] GuestPrefabs = new GameObject[22];
    public static GameObject loading = null;
    public GameObject[] CharacterPrefabs = new GameObject[CharacterData.Count];

    // Use defines so we can use runtime constants for array sizes.
    #if UNITY_EDITOR||UNITY_IPHONE||UNITY_ANDROID||UNITY_STANDALONE_WIN||UNITY_BLACKBERRY
    static int MAX_MOVE_BUFFER = 500;
    static int MAX_GRANDMA_FOOD_BUFFER = 3;
    static int MAX_HANDS = 2;
    static int SECOND_HAND = 1;
    static int FIRST_HAND = 0;
    int STEAM_MID = 1;
    int STEAM_SMALL = 0;        
    int STEAM_LARGE = 2;
    #endif

    int[] treasureGuestArray = new int[] { -1, -1, -1, -1, -1 };

    #region Field Sprite 선언

    #region Sprites
    static float TABLE_GAB_Y = 4.0f;
    static float TABLE_GAB_X = 1.1f;

    #endregion

    #region Game State

    static int MAX_GUEST = 17;
    static int MAX_CELL_POS = (int)_Cell_Type.MAX_CELL_TYPE;
    static int MAX_SEAT = 6;
    static int MAX_TABLE = 6;
    static int MAX_TOUCH_OBJECT = (int)_Cell_Type.MAX_CELL_TYPE;
    static int MAX_FOOD = 38;
    static float ENERGY_UP = 10.0f;
    static float FREEZE_TIME = 10.0f;
    #endregion

    Cell_Pos_Class[] Cell_Pos = new Cell_Pos_Class[MAX_CELL_POS];

    GuestInfo[] Guest_Sprite = new GuestInfo[MAX_GUEST];
    Table_Class[] Table = new Table_Class[MAX_TABLE];

    Touch_Class[] Touch_Object = new Touch_Class[MAX_TOUCH_OBJECT];

    Food_Class[] Food_Sprite = new Food_Class[MAX_FOOD];        // 펼쳐져 있는 음식 정보

    GameObject[] Touch_Prefab = new GameObject[MAX_TOUCH_OBJECT];
	
	#endregion
    
	#region Interface
	public GameUserInterface gameUI;
    #endregion

    #region UI

    Camera m_cCamera;
	
	#endregion

	#region Sprite

	GameObject chef_grandma;

	GameObject hp;
	GameObject payItem;
    GameObject arrowSprite;
    GameObject missionTimer;
    GameObject pauseButton;
    GameObject treeButton;
    GameObject alarmButton;
    GameObject focusPanel;
    GameObject pause_button;
    GameObject dj_button;
	GameObject alarm_button;
    GameObject focus_panel;
	GameObject arrow_sprite;
	GameObject mission_timer;

	GameObject text_message;
	GameObject combo_bonus;
	GameObject food_steam;
	GameObject check_mark;
	GameObject table_color;
	GameObject chair;
    GameObject life_up;
    GameObject speech_bubble;
    GameObject food_effect;
    GameObject awesome_effect;
    GameObject cook_timer;
    GameObject store_pos;
    GameObject t_girl;
    GameObject t_guide;
    GameObject t_text;

    UISprite screen;
    #endregion
    
    #region popup

    GameObject m_oPopUpPause = null;
    GameObject m_oPopUpContinue = null;
    GameObject m_oPopUpMissionNoti = null;
    GameObject m_oPopUpMissionFailed = null;
    GameObject m_oPopUpMissionSuccess = null;
    GameObject m_oPopUpRankingChange = null;
    GameObject m_oPopUpRankingResult = null;
    GameObject m_oPopupNetworkRetry = null;
    #endregion

	#region Variable

	// Hands are denoted by their index with 0 being the "first hand" (the left hand on the
	// right side of the stove)
	Serve_Class Serve_Sprite;
    int serveIndex = 0;
    int useTreeCount = 0;

    bool gameOverFlag = false;
    float freezeTimer = 0.0f; // Frozen in Fear Timer
    #endregion

    #region Instance Variables - Tutorial

    private load_stage stageLoader = null;

    bool randomMenuOn = true;

    private CTFStage stageData = null;

    int gameLevel;
    float playtime;
    int getTreasure;

    int maxTreasureGuestIndex;
    int treasureGuestIndex;

    GameObject missGuestGo = null;
    bool lastEscape = true;
    _Stage_Level gameStageLevel = _Stage_Level.NORMAL;
    bool tutorialOn = false;
    bool arrowSpriteShow = false;

    int tutorTextNumberIndex = 0;
    bool tutorGirlGuideOn = false;
    
    int tutorialIndex;
    _Cell_Type[] tutorialTouchBuffer = new _Cell_Type[20];
	_Tutor_Buffer_Status[] tutorialTouchBufferStatus = new _Tutor_Buffer_Status[20];
    int tutorialMaxIndex = 0;
    bool readyToStartMission;
    GameObject tGirl = null;
    GameObject tGuide = null;
    GameObject tText = null;

    // 0: 일반, 1:치유,미끼, 2: 조리도구
    int[] randomTable = new int[] {1,1,0,1,0,
            0,2,1,0,1,
            1,2,0,1,0,
            2,0,1,0,1,
            1,1,0,1,0,
            
            0,2,1,0,1,
            1,2,0,1,2,
            3,0,1,0,1,
            1,1,0,1,0,
            0,0,1,0,1,
            
            1,1,0,1,0,
            0,0,1,0,1,
            1,4,3,1,0,
            3,0,1,0,1,
            1,1,0,1,0,
            
            0,0,1,0,1,
            1,1,0,1,0,
            0,2,1,0,1,
            1,1,0,2,0,
            0,0,1,0,1 };
    #endregion
    
    #region Instance Variables - Dynamic Game State
    // Time when the character has changed its mind
    float makeChangeMindInterval = 0.0f;

    // Cursor variables, points to next ordering spot
    int guestArrayIndex = 0;
    int guestNumberIndex = 0;

    int[,] inLineGuest = new int[,] { {-1, -1}, { -1, -1 }, { -1, -1 }, { -1, -1 }, { -1, -1 }
};

	int[] moveBuffer = new int [MAX_MOVE_BUFFER];

    float[,] Table_Pos = new float[,] {
       { TABLE_GAB_X * 2.5f, TABLE_GAB_Y * 2.5f, 1.0f },
       { TABLE_GAB_X * 1.5f, TABLE_GAB_Y * 1.5f, 2.0f },
       { TABLE_GAB_X * 0.5f, TABLE_GAB_Y * 0.5f, 2.0f },
       { TABLE_GAB_X * 0.25f, TABLE_GAB_Y * 0.25f, 1.5f },
       { TABLE_GAB_X * 0.0f, TABLE_GAB_Y * 0.0f, 1.25f },
       { TABLE_GAB_X * 0.0f, TABLE_GAB_Y * 0.0f, 1.0f }};

    int MAX_NEXT_GUEST_TIME = 10;

    float[] nextGuestTime = new float[] {2f, 5f, 8f, 10f, 12f, 15f, 13f, 12f, 10f, 15f};
    int startMoveIndex = 0;
    int endMoveIndex = 0;

	float[,] detailMoveBuffer = new float [5, 2];

    int detailMoveBufferIndex = 0;
    int detailMoveBufferFollowerIndex = 0;

    int nextGuestTimeIndex = 0;
    float helpGuideArrowTime = 0.0f;

    bool availGameContinue = true;

    int addServiceFoodHelp = 10;

	float currentTime = 0; // seconds floating point
	float prevTime = 0.0f;
    int MAX_IN_LINE = 2;
    int maxInLine = 0;

    float oldGuestTime = 0;

    bool guestOver = false;
    float guestOverTime = 0;
    float gameOverStartTime = 0;

    float helpMakingTime = 0;
	int missGuest; // 토탈 놓친 손님
	int missGuestIndex;
	float missionSecond;
    float startMissionTime;
    int missionHurryTime;

    bool timeOverFlag;
    // 타이머 움직이기
    // 안습버튼 활성화
    bool iTweenMoving;

    bool iTweenGuestMoving;

    int addMovingSpeed;
    int addGrandmaSpace;
    int addAlarm;
    int addSkipLevel;
    int addFastMagicSause;
    int addFastServiceFood;
    int addEquipUpgrade;
    int addEquipUpgrade_2;
    int addBlenderUpgrade;
    int addOneTimeTrashbin;
    int addOneTimeMagicSauce;
    bool haveContinue;
    int addMagicSauseHelp;
    int addMagicSauseHelpIndex;
    int addGuestEnergyHelp;
    int addGuestEnergyFreezeHelp;
    int addGuestEnergyHelpIndex;
    int addGuestEnergyFreezeHelpIndex;
    int storeNum = 0;
    float cooking_speed;

    bool[] loadFoodType = new bool[MAX_FOOD];

	_Serve_State lastAction = _Serve_State.IDLE;
    int sameAction = 1;


    #endregion

    #region Get Set Pos


    public Vector3 GetStorePos(_Cell_Type type)
    {
        Vector3 pos = new Vector3(0f, 0f, 0f);

        switch(type)
        {
          case _Cell_Type.BACK:
            pos = store_pos.transform.FindChild("back_pos").transform.position;
            break;
          case _Cell_Type.BACK_DOWN:
            pos = store_pos.transform.FindChild("back_down_pos").transform.position;
            break;
          case _Cell_Type.BACK_MID:
            pos = store_pos.transform.FindChild("back_mid_pos").transform.position;
            break;
          case _Cell_Type.CENTER_FOOD_LEFT:
            pos = store_pos.transform.FindChild("center_food_left_pos").transform.position;
            break;
          case _Cell_Type.CENTER_FOOD_RIGHT:
            pos = store_pos.transform.FindChild("center_food_right_pos").transform.position;
            break;
          case _Cell_Type.CENTER_TABLE:
            pos = store_pos.transform.FindChild("center_table_pos").transform.position;
            break;
          case _Cell_Type.CENTER_FOOD_READY:
            pos = store_pos.transform.FindChild("center_table_ready_pos_1").transform.position;
            break;
          case _Cell_Type.CENTER_FOOD_READY_2:
            pos = store_pos.transform.FindChild("center_table_ready_pos_2").transform.position;
            break;
          case _Cell_Type.FISH_CAKE_MAKER:
            pos = store_pos.transform.FindChild("fish_cake_maker_pos").transform.position;
            break;
          case _Cell_Type.LEFTSIDE_COOK_LEFT:
            pos = store_pos.transform.FindChild("leftside_cook_pos_1").transform.position;
            break;
          case _Cell_Type.LEFTSIDE_COOK_RIGHT:
            pos = store_pos.transform.FindChild("leftside_cook_pos_2").transform.position;
            break;
          case _Cell_Type.LEFTSIDE_FOOD_TABLE_1:
            pos = store_pos.transform.FindChild("leftside_food_table_pos_1").transform.position;
            break;
          case _Cell_Type.LEFTSIDE_FOOD_TABLE_2:
            pos = store_pos.transform.FindChild("leftside_food_table_pos_2").transform.position;
            break;
          case _Cell_Type.LEFTSIDE_FOOD_TABLE_3:
            pos = store_pos.transform.FindChild("leftside_food_table_pos_3").transform.position;
            break;
          case _Cell_Type.PPOKI_MAKER:
            pos = store_pos.transform.FindChild("ppoki_maker_pos").transform.position;
            break;
          case _Cell_Type.RICE_MAKER:
            pos = store_pos.transform.FindChild("rice_maker_pos").transform.position;
            break;
          case _Cell_Type.RIGHTSIDE_COOK_LEFT:
            pos = store_pos.transform.FindChild("rightside_cook_pos_1").transform.position;
            break;
          case _Cell_Type.RIGHTSIDE_COOK_RIGHT:
            pos = store_pos.transform.FindChild("rightside_cook_pos_2").transform.position;
            break;
          case _Cell_Type.RIGHTSIDE_FOOD_TABLE_1:
            pos = store_pos.transform.FindChild("rightside_food_table_pos_1").transform.position;
            break;
          case _Cell_Type.RIGHTSIDE_FOOD_TABLE_2:
            pos = store_pos.transform.FindChild("rightside_food_table_pos_2").transform.position;
            break;
          case _Cell_Type.RIGHTSIDE_FOOD_TABLE_3:
            pos = store_pos.transform.FindChild("rightside_food_table_pos_3").transform.position;
            break;
          case _Cell_Type.CENTER_FOOD_BINGSU:
            pos = store_pos.transform.FindChild("center_food_bingsu_pos").transform.position;
            break;
          case _Cell_Type.MIXER_1:
            pos = store_pos.transform.FindChild("mixer_pos_1").transform.position;
            break;
          case _Cell_Type.MIXER_2:
            pos = store_pos.transform.FindChild("mixer_pos_2").transform.position;
            break;
          case _Cell_Type.FRUIT_1:
            pos = store_pos.transform.FindChild("fruit_pos_1").transform.position;
            break;
          case _Cell_Type.FRUIT_2:
            pos = store_pos.transform.FindChild("fruit_pos_2").transform.position;
            break;
          case _Cell_Type.RED_BEANS:
            pos = store_pos.transform.FindChild("red_beans_pos").transform.position;
            break;
          case _Cell_Type.RED_SAUCE:
            pos = store_pos.transform.FindChild("red_sauce_pos").transform.position;
            break;
          case _Cell_Type.BLUE_SAUCE:
            pos = store_pos.transform.FindChild("blue_sauce_pos").transform.position;
            break;
          case _Cell_Type.MAGIC_SAUCE:
            pos = store_pos.transform.FindChild("magic_sauce_pos").transform.position;
            break;
          case _Cell_Type.ICECREAM_MAKER:
            pos = store_pos.transform.FindChild("icecream_maker_pos").transform.position;
            break;
          case _Cell_Type.COKE_MAKER:
            pos = store_pos.transform.FindChild("coke_maker_pos").transform.position;
            break;
          case _Cell_Type.SPRITE_MAKER:
            pos = store_pos.transform.FindChild("sprite_maker_pos").transform.position;
            break;
          case _Cell_Type.HOTDOG_MAKER:
            pos = store_pos.transform.FindChild("hotdog_maker_pos").transform.position;
            break;
		  case _Cell_Type.SKEWER_MAKER:
            pos = store_pos.transform.FindChild("skewer_maker_pos").transform.position;
            break;
          case _Cell_Type.SERVICE_FOOD_MAKER:
            pos = store_pos.transform.FindChild("service_food_maker_pos").transform.position;
            break;
          case _Cell_Type.TRASHBIN:
            pos = store_pos.transform.FindChild("trashbin_pos").transform.position;
            break;
          case _Cell_Type.ALARM:
            pos = store_pos.transform.FindChild("alarm_pos").transform.position;
            break;
          case _Cell_Type.SIGN_BOARD:
            pos = store_pos.transform.FindChild("sign_board_pos").transform.position;
            break;
          default:
            Debug.Log("undefinded var Error " + type.ToString()); 
            return Vector3.zero; // error
        }

        pos.z += Map_Info.field_sprite_z + (pos.y / 100);
    
        return pos;
    }
    #endregion

    #region Functions called on initialization of the game Obj

    public float TABLE_START_X;
    public float TABLE_START_Y;
    public float CHAIR_START_X;
    public float CHAIR_START_Y;
    public float HIGHEST_SERVE_Y;
	public float HIGH_SERVE_Y;
	public float LOW_SERVE_Y;
	public float CENTER_SERVE_Y;
	public float LOW_SERVE_X;
	public float HIGH_SERVE_X;
	public float CENTER_SERVE_X;

    /// <summary>
    /// 위치값을 인스턴스 함수 Cell_Pos에 넣기
    /// 각 위치값에 장소 대응 시키기
    /// </summary>
	public void setCellVar()
    {
		_Cell_Type index;
        int chairs = stageData.chairs.Count;

		for (index = _Cell_Type.IN_LINE_1  ; index < _Cell_Type.MAX_CELL_TYPE ; index++)
        {
            int tempIndex = (int)index;

            switch(index)
            {
              case _Cell_Type.IN_LINE_1:
                for (int i = 0; i < MAX_IN_LINE; i++)
                {
                    Cell_Pos[(tempIndex + i)].sx = -29.0f;
                    Cell_Pos[(tempIndex + i)].sy = 10.0f - 6.2f*(i + 1);

                    Cell_Pos[(tempIndex + i)].width = -20.0f - (TABLE_GAB_X * (i + 1)) - Cell_Pos[(tempIndex + i)].sx;
                    Cell_Pos[(tempIndex + i)].height = 6.2f;

                    Cell_Pos[(tempIndex + i)].center_x = Cell_Pos[(tempIndex + i)].sx + (Cell_Pos[(tempIndex + i)].width / 2);
                    Cell_Pos[(tempIndex + i)].center_y = Cell_Pos[(tempIndex + i)].sy + (Cell_Pos[(tempIndex + i)].height / 2);
                }

                break;
			  case _Cell_Type.SEAT_1:
                for (int i = 0; i < chairs; i++)
                {
                    Cell_Pos[(tempIndex + i)].width = 3.0f;
                    Cell_Pos[(tempIndex + i)].height = 3.0f;

                    Cell_Pos[(tempIndex + i)].sx = CHAIR_START_X - Table_Pos[chairs - 1, 0] - (TABLE_GAB_X * Table_Pos[chairs - 1, 2] * i) - (Cell_Pos[(tempIndex + i)].width / 2);
                    Cell_Pos[(tempIndex + i)].sy = CHAIR_START_Y - Table_Pos[chairs - 1, 1] - (TABLE_GAB_Y * Table_Pos[chairs - 1, 2] * i) - (Cell_Pos[(tempIndex + i)].height / 2);
                    Cell_Pos[(tempIndex + i)].center_x = Cell_Pos[(tempIndex + i)].sx + (Cell_Pos[(tempIndex + i)].width / 2);
                    Cell_Pos[(tempIndex + i)].center_y = Cell_Pos[(tempIndex + i)].sy + (Cell_Pos[(tempIndex + i)].height / 2);
                }
                break;

			  case _Cell_Type.TABLE_1:
                for (int i = 0; i < chairs; i++)
                {
                    Cell_Pos[(tempIndex + i)].width = 4.5f;
                    Cell_Pos[(tempIndex + i)].height = 4.0f;

                    Cell_Pos[(tempIndex + i)].sx = TABLE_START_X - Table_Pos[chairs - 1, 0] - (TABLE_GAB_X * Table_Pos[chairs - 1, 2] * i) - (Cell_Pos[(tempIndex + i)].width / 2);
                    Cell_Pos[(tempIndex + i)].sy = TABLE_START_Y - Table_Pos[chairs - 1, 1] - (TABLE_GAB_Y * Table_Pos[chairs - 1, 2] * i) - (Cell_Pos[(tempIndex + i)].height / 2);
                    Cell_Pos[(tempIndex + i)].center_x = Cell_Pos[(tempIndex + i)].sx + (Cell_Pos[(tempIndex + i)].width / 2);
                    Cell_Pos[(tempIndex + i)].center_y = Cell_Pos[(tempIndex + i)].sy + (Cell_Pos[(tempIndex + i)].height / 2);
                }
                break;           
			}            
        }
    }
    #endregion

    #region Misc Function.
    
    void setHurryColor(GameObject hurry_object, bool hurry)
    {
        Color color = Color.white;

        if(hurry)
        {
			color.a = 1.0f;
			color.r = 0.0f;
			color.g = 1.0f;
			color.b = 0.0f;
            GetComponent<Tween_Color>().SetTweenColor(hurry_object, color, _Tween_Color_Type.COLOR_PINGPONG, 0.1f);
        }
        else
        {
            GetComponent<Tween_Color>().SetTweenColor(hurry_object, color, _Tween_Color_Type.COLOR_SET, 0.01f);
        }
    }
    void setNotiAlpha(GameObject noti_object, bool noti)
    {
        Color color = Color.white;

        if(noti)
        {
			color.a = 0.1f;
			
            GetComponent<Tween_Color>().SetTweenColor(noti_object, color, _Tween_Color_Type.COLOR_PINGPONG, 0.1f);
        }
        else
        {
            GetComponent<Tween_Color>().SetTweenColor(noti_object, color, _Tween_Color_Type.COLOR_SET, 0.1f);
        }
    }
    
    // 손님을 한명 생성함.
    void setSpriteAttr(int id, ref GuestInfo Sprite)
    {
        Sprite.Init();
        Sprite.SetGuestId(id);
        int prefabIdx = id - 1;
        Sprite.gameObject = UnityEngine.Object.Instantiate(GuestPrefabs[prefabIdx], Sprite.pos, Quaternion.identity) as GameObject;
        Sprite.isfreezeEnergy = false;
        Sprite.notiFreeze = false;
        Sprite.health = Sprite.max_health;
        Sprite.makeQuestion = Sprite.make_fear;
        Sprite.eatingTime = Sprite.eating_time * Food_Sprite[(int)Sprite.orderFood].eatingTime;
        Sprite.questionChangeOn = false; 

        Sprite.hurryOn = false;
			Sprite.treasureOn = false;
        Sprite.deleteGuest = false;
        Sprite.makeQuestionOnlyTwo = false;

        switch(id)
        {
          case 10:
            Sprite.makeQuestionOnlyTwo = true;
            break;
			case 13:
				Sprite.makeQuestionOnlyTwo = true;
				break;
        }
        
        Vector3 pos = new Vector3(0, 0, 0);
        
        pos.x = 0.3f;
        pos.y = 4.4f;
        pos.z = -0.01f;
        Sprite.gameObjectHp = UnityEngine.Object.Instantiate(hp) as GameObject;
        Sprite.gameObjectHp.transform.parent = Sprite.gameObject.transform;
        Sprite.gameObjectHp.transform.localPosition = pos;
        Sprite.gameObjectHp.GetComponent<Hp_control>().setHP(Sprite.health, Sprite.max_health);
        
        pos.x = 0.0f;
        pos.y = 4.0f;
        pos.z = -0.02f;
        if(Sprite.gameObjectLifeUp == null)
          Sprite.InstantiateLifeUp(life_up, pos);
        else
          Sprite.gameObjectLifeUp.transform.localPosition = pos;

        Sprite.state = CTFGuest.States.IN_LINE;


		// We pre-initialize the following food items to pop-up if the customer is disgruntled enough
        if(Sprite.make_smell)
        {
            for(int i=1; i<CTFStage.kMaxGuestFood; i++)
            {
                if(Sprite.orderFoodArray[i] == _Food_Type.NONE_FOOD)
                {
                    continue;
                }
            
                Sprite.orderFoodArray[i] = Sprite.orderFoodArray[0];
            }
        }
    }
    
    void changeGuestAttr(int id, ref GuestInfo Sprite)
    {
        Vector3 pos = Sprite.gameObjectHp.transform.localPosition;
    		
		Sprite.SetGuestId(id);

        if(Sprite.gameObject)
        {
            UnityEngine.Object.DestroyObject(Sprite.gameObject);
        }

        int prefabIdx = id - 1;
        Sprite.gameObject = UnityEngine.Object.Instantiate(GuestPrefabs[prefabIdx], Sprite.pos, Quaternion.identity) as GameObject;
        
        Sprite.makeQuestion = Sprite.make_fear;
        if(Sprite.makeQuestion)
        {
          Sprite.makeQuestionOnlyTwo = true;
        }
        
        Sprite.eatingTime = Sprite.eating_time * Food_Sprite[(int)Sprite.orderFood].eatingTime;
        Sprite.questionChangeOn = false; 
        Sprite.hurryOn = false;
        Sprite.gameObjectHp = UnityEngine.Object.Instantiate(hp) as GameObject;
        Sprite.gameObjectHp.transform.parent = Sprite.gameObject.transform;
        Sprite.gameObjectHp.transform.localPosition = pos;
        Sprite.gameObjectHp.GetComponent<Hp_control>().setHP(Sprite.health, Sprite.max_health);
        
        pos.x = 0.0f;
        pos.y = 4.0f;
        pos.z = -0.02f;
        if(Sprite.gameObjectLifeUp == null)
          Sprite.InstantiateLifeUp(life_up, pos);
        else
          Sprite.gameObjectLifeUp.transform.localPosition = pos;
        
        if(Sprite.make_noise > 0.0f) // sound attack 출력.
        {
            Sprite.noiseStartTime = this.currentTime + Game_Info.MAKE_NOISE_INTERVAL;
        }

        if(Sprite.make_wave > 0.0f) // wave attack 출력.
        {
            Sprite.waveStartTime = this.currentTime + Game_Info.MAKE_WAVE_INTERVAL;
        }

		// We pre-initialize the following food items to pop-up if the customer is disgruntled enough
        if(Sprite.make_smell)
        {
            for(int i=1; i<CTFStage.kMaxGuestFood; i++)
            {
                if(Sprite.orderFoodArray[i] == _Food_Type.NONE_FOOD)
                {
                    continue;
                }
            
                Sprite.orderFoodArray[i] = Sprite.orderFoodArray[0];
            }
        }
    }
    
    void randomChangeGuest(int tableIndex, int index)
    {
        int random = UnityEngine.Random.Range(0, 9);
        
        Vector3 pos = Guest_Sprite[index].gameObject.transform.position;
        pos.z += -0.01f; 
        GameObject go = UnityEngine.Object.Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
        go.GetComponent<Anim_Item>().SetClipOnceAndDestroy("bear_change");
        
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceBearChange, false);
        
        for(int i=1; i<CTFStage.kMaxGuestFood; i++)
        {
            Guest_Sprite[index].orderFoodArray[i] = _Food_Type.NONE_FOOD;
        }
        
        Debug.Log(random + "_" + index);
        switch(random)
        {
          case 0:
            if(Singleton<GameManager>.Instance.game_stage >= Game_Info.EASY_STAGE)
            {
              Guest_Sprite[index].orderFoodArray[1] = _Food_Type.FRUIT_COM_1;
              Guest_Sprite[index].orderFoodArray[2] = _Food_Type.FRUIT_COM_2;
            }
            else
            {
              Guest_Sprite[index].orderFoodArray[1] = _Food_Type.COKE;
              Guest_Sprite[index].orderFoodArray[2] = _Food_Type.SPRITE;
            }
            changeGuestAttr(7, ref Guest_Sprite[index]);

            break;
            
          case 1:
            changeGuestAttr(10, ref Guest_Sprite[index]);
            break;
          case 2:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            changeGuestAttr(4, ref Guest_Sprite[index]);
            
            break;
          case 3:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            Guest_Sprite[index].orderFoodArray[2] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[1]);
            Guest_Sprite[index].orderFoodArray[3] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[2]);
            Guest_Sprite[index].orderFoodArray[4] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[3]);
            changeGuestAttr(11, ref Guest_Sprite[index]);
            break;
          case 4:
            changeGuestAttr(3, ref Guest_Sprite[index]);
            break;
          case 5:
            changeGuestAttr(6, ref Guest_Sprite[index]);
            break;
          case 6:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            Guest_Sprite[index].orderFoodArray[2] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[1]);
            changeGuestAttr(9, ref Guest_Sprite[index]);
            break;
          case 7:
            Guest_Sprite[index].orderFoodArray[1] = Guest_Sprite[index].orderFoodArray[0];
            Guest_Sprite[index].orderFoodArray[2] = Guest_Sprite[index].orderFoodArray[0];
            changeGuestAttr(8, ref Guest_Sprite[index]);
            MakeDirtyTable(tableIndex);
            break;
            
          default:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            Guest_Sprite[index].orderFoodArray[2] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[1]);
            Guest_Sprite[index].orderFoodArray[3] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[2]);
            Guest_Sprite[index].orderFoodArray[4] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[3]);

            changeGuestAttr(5, ref Guest_Sprite[index]);
            break;
        }
    }
    void randomChangeGuest_2(int tableIndex, int index)
    {
        int random = UnityEngine.Random.Range(0, 8);
        
        Vector3 pos = Guest_Sprite[index].gameObject.transform.position;
        pos.z += -0.01f;
        GameObject go = UnityEngine.Object.Instantiate(food_effect, pos, Quaternion.identity) as GameObject;
        go.GetComponent<Anim_Item>().SetClipOnceAndDestroy("bear_change_2");
        
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceBearChange, false);

        for(int i = 1; i < CTFStage.kMaxGuestFood; i++)
        {
            Guest_Sprite[index].orderFoodArray[i] = _Food_Type.NONE_FOOD;
        }

        switch(random)
        {
		case 0:
            changeGuestAttr(13, ref Guest_Sprite[index]);
            break;
		case 1:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            Guest_Sprite[index].orderFoodArray[2] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[1]);
            Guest_Sprite[index].orderFoodArray[3] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[2]);
            Guest_Sprite[index].orderFoodArray[4] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[3]);
            changeGuestAttr(11, ref Guest_Sprite[index]);
            break;
		case 2:
            changeGuestAttr(6, ref Guest_Sprite[index]);
            break;
		case 3:
            Guest_Sprite[index].orderFoodArray[1] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[0]);
            Guest_Sprite[index].orderFoodArray[2] = makeRandomFood((int)Guest_Sprite[index].orderFoodArray[1]);
            changeGuestAttr(14, ref Guest_Sprite[index]);
            break;
		case 4:
            Guest_Sprite[index].orderFoodArray[1] = Guest_Sprite[index].orderFoodArray[0];
            Guest_Sprite[index].orderFoodArray[2] = Guest_Sprite[index].orderFoodArray[0];
            changeGuestAttr(8, ref Guest_Sprite[index]);
            MakeDirtyTable(tableIndex);
            break;
		case 5:
            changeGuestAttr(17, ref Guest_Sprite[index]);
            break;
		case 6:
            Guest_Sprite[index].orderFoodArray[1] = _Food_Type.SERVICE_FOOD;
            Guest_Sprite[index].orderFoodArray[2] = _Food_Type.SERVICE_FOOD;
            changeGuestAttr(15, ref Guest_Sprite[index]);
            break;

		case 7:
		default:
			changeGuestAttr(3, ref Guest_Sprite[index]);
            break;
        }
    }
    
    void DeleteInLine(int delLine)
    {
        inLineGuest[delLine, 0] = -1;
        inLineGuest[delLine, 1] = -1;
        if(maxInLine > 0) maxInLine--;
    }
    #endregion
    
}

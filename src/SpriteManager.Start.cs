/*
 * Sets up the cooking stage scene and starts cooking on equipment slots. Awake sends the player
 * back to the start scene when no user id exists; otherwise Start sets the difficulty from the
 * retry count, finds the UI popups, fits the camera and UI height to the screen aspect, and picks
 * the music. It then allocates the per-slot game objects, loads prefabs, and turns pending
 * GameManager booster flags into local add* values, clearing each flag as it goes. After that it
 * builds the store background, reads position markers, creates the HUD buttons, and opens with
 * either the mission notice or the booster effects. The tutorial helpers create, show and retire
 * the guide objects, and MakingFoodProcess, with InsertFood and the timer helpers, moves a
 * matching food from the hands into a touched piece of equipment and starts its cook timer.
 */
using UnityEngine;
using System;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour {
    /// <summary>
    /// Stops tutor audio by passing null, destroys the tutorial girl and text if they exist, and
    /// zeroes tutor_text[0]; Start loads the tutorial text prefab only while that entry is above
    /// zero, so zero marks this stage's tutorial text as finished.
    /// </summary>
    private void DeleteGirlGuide() {
        Singleton<SoundManager>.Instance.PlayTutorAudio(null);
        // Unity objects that were never assigned or were already destroyed test as false, so
        // calling this twice does not try to destroy the same object again.
        if (tGirl)
            DestroyObject(tGirl);
        if (tText)
            DestroyObject(tText);
        stageData.tutor_text[0] = 0;
    }

    /// <summary>
    /// Shows the guide with the animation clip named by menu, dropping it in from above. Needs
    /// tGuide, which LoadTutorialGuide creates only when the t_guide prefab loaded.
    /// </summary>
    private void MakeTutorialGuide(string menu) {
        float standardHeight = m_cCamera.transform.GetComponent<Camera>().orthographicSize;
        float standardRatio = NGUITools.screenSize.x / NGUITools.screenSize.y;
        // Below a 16:10 aspect, Start enlarges orthographicSize, so the guide is pinned 4.72 units
        // under the top of the view; e.g. at 4:3 the size is RoundToInt(31.9986 / 1.333) = 24,
        // giving y = 19.28. This check uses NGUI's screen size, not the camera aspect.
        if (standardRatio < 1.6f) {
            tGuide.transform.position = new Vector3(t_guide.transform.position.x, standardHeight - 4.72f, -2.1f);
        } else {
            // On wide screens the view height is fixed at 18, so the prefab's own position fits.
            tGuide.transform.position = t_guide.transform.position;
        }
        tGuide.SetActive(true);
        tGuide.gameObject.GetComponent<Anim_Item>().SetClip(menu);
        // MoveFrom starts the guide at y 35 and bounces it back to the position set above, so that
        // position must be assigned before this call.
        iTween.MoveFrom(tGuide, iTween.Hash("y", 35f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
    }

    private void DeleteTutorialGuide() {
        if (tGuide) {
            // Only slides the guide back up to y 35; it stays active and is not destroyed, so
            // MakeTutorialGuide can show it again.
            iTween.MoveTo(tGuide, iTween.Hash("y", 35f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
        }
    }
    private void LoadTutorialGuide() {
        // Unlike t_text and t_guide, t_girl is used without a null check, so the tutorial_girl
        // prefab must load in Start before this runs.
        tGirl = UnityEngine.Object.Instantiate(t_girl) as GameObject;
        tGirl.gameObject.GetComponent<Anim_Item>().SetClip("girl");
        GameObject arrow = tGirl.transform.FindChild("down_arrow").gameObject;
        Vector3 arrowPos = Vector3.zero;
        arrowPos = arrow.transform.position;
        // The arrow bobs 0.2 units up and back every 0.2 seconds, looping with no end.
        iTween.MoveTo(arrow, iTween.Hash("y", arrowPos.y + 0.2f, "time", 0.2f, "easetype", iTween.EaseType.linear, "loopType", "pingPong", "delay", 0));
        // The girl starts hidden and is shown later when the tutorial needs her.
        tGirl.SetActive(false);
        if (t_text) {
            // The text is parented under the NGUI "Ui" root, so its position (215, -75) is local
            // UI space, not world units.
            GameObject Ui = transform.FindChild("Ui").gameObject;
            tText = NGUITools.AddChild(Ui, t_text);
            tText.transform.localPosition = new Vector3(215f, -75f, 0);
            tText.SetActive(false);
        }
        if (t_guide) {
            tGuide = UnityEngine.Object.Instantiate(t_guide) as GameObject;
            tGuide.SetActive(false);
        }
    }
    // Use this for initialization
    void Awake() {
        if (Singleton<UserManager>.Instance.uid == null) {
            CTF.LoadScene("StartScene");
            gameObject.SetActive(false);
        } else {
            loading = GameObject.Find("_Loading");
            // Spins the loading indicator one full turn about z per cycle, looping, then hides it
            // until needed.
            iTween.RotateBy(loading, iTween.Hash("z", -1, "easeType", iTween.EaseType.linear, "loopType", "loop"));
            loading.SetActive(false);
        }
    }

    /// <summary>
    /// The order matters here: prefab fields must be loaded before LoadTutorialGuide, and
    /// booster_skip_level is read for ranking stages before it is cleared further down.
    /// </summary>
    void Start() {
        stageData = Singleton<GameManager>.Instance.stageData;
        stageLoader = GetComponent<load_stage>();

        // Difficulty eases as retries pile up. Thresholds rise with the stage band; e.g. stage 45
        // falls in the under-60 band (9 and 5), so 10 tries gives VERY_EASY, 6 gives EASY, and 5
        // stays NORMAL, because both tests are strictly greater-than.
        int count = Singleton<UserManager>.Instance.GetTryCount(Singleton<GameManager>.Instance.game_stage);
        int easy_count = 3;
        int veryEasy_count = 7;

        if (Singleton<GameManager>.Instance.game_stage < 30) {
            veryEasy_count = 7;
            easy_count = 3;
        } else if (Singleton<GameManager>.Instance.game_stage < 60) {
            veryEasy_count = 9;
            easy_count = 5;
        } else if (Singleton<GameManager>.Instance.game_stage < 90) {
            veryEasy_count = 12;
            easy_count = 7;
        } else if (Singleton<GameManager>.Instance.game_stage < 150) {
            veryEasy_count = 13;
            easy_count = 8;
        } else {
            veryEasy_count = 14;
            easy_count = 9;
        }

        if (count > veryEasy_count) {
            gameStageLevel = _Stage_Level.VERY_EASY;
        } else if (count > easy_count) {
            gameStageLevel = _Stage_Level.EASY;
        } else {
            gameStageLevel = _Stage_Level.NORMAL;
        }
        Debug.Log("COUNT " + count + " LEVEL " + (int)gameStageLevel);

        // Children are found by name, so renaming any of them in the hierarchy makes FindChild
        // return null and the .gameObject access throw.
        m_cCamera = transform.FindChild("Camera").GetComponent<Camera>();
        GameObject Ui = transform.FindChild("Ui").gameObject;
        screen = Ui.transform.FindChild("Screen").GetComponent<UISprite>();
        m_oPopUpPause = Ui.transform.FindChild("Pause").gameObject;
        m_oPopUpContinue = Ui.transform.FindChild("GameContinue").gameObject;
        m_oPopUpMissionNoti = Ui.transform.FindChild("MissionNoti").gameObject;
        m_oPopUpMissionFailed = Ui.transform.FindChild("MissionFailed").gameObject;
        m_oPopUpMissionSuccess = Ui.transform.FindChild("MissionSuccess").gameObject;
        m_oPopUpRankingChange = Ui.transform.FindChild("RankingChange").gameObject;
        m_oPopUpRankingResult = Ui.transform.FindChild("RankingResult").gameObject;
        m_oPopupNetworkRetry = Ui.transform.FindChild("NetworkRetryPopup").gameObject;
        // Adds iTween's camera fade overlay, which iTween's camera fade calls need.
        iTween.CameraFadeAdd();
        screen.alpha = 0;
        screen.gameObject.SetActive(false);
        // Sets the default failure reason for this play before any gameplay can change it.
        Singleton<GameManager>.Instance.mission_failed_type = _Mission_Failed_Type.GAUGE_OVER;
        var uiRoot = transform.FindChild("Ui").GetComponent<UIRoot>();
        float ratio = m_cCamera.aspect;
        // Narrow screens get a taller view and a taller UI reference height; e.g. aspect 1.5 gives
        // orthographicSize RoundToInt(21.33) = 21 and minimumHeight 768. Aspects of 1.6 or more
        // use a fixed 18 and 720.
        if (ratio < 1.6f) {
            m_cCamera.transform.GetComponent<Camera>().orthographicSize = Mathf.RoundToInt(31.9986f / ratio);
            uiRoot.minimumHeight = Mathf.RoundToInt(1152f / ratio);
        } else {
            m_cCamera.transform.GetComponent<Camera>().orthographicSize = 18f;
            uiRoot.minimumHeight = 720;
        }
        SoundManager.MusicIds id;
        // Normal stages record the stage played and alternate between the two stage tracks by
        // flipping lastPlayMusic between 0 and 1 on every play; all other stage types use the
        // ranking track.
        if (Singleton<GameManager>.Instance.stageType == StageType.kNormal) {
            Singleton<UserManager>.Instance.lastPlayStage = Singleton<GameManager>.Instance.game_stage;
            if (Singleton<UserManager>.Instance.lastPlayMusic == 0) {
                Singleton<UserManager>.Instance.lastPlayMusic = 1;
                id = SoundManager.MusicIds.kStageMode1;
            } else {
                Singleton<UserManager>.Instance.lastPlayMusic = 0;
                id = SoundManager.MusicIds.kStageMode2;
            }
        } else {
            id = SoundManager.MusicIds.kRankingMode;
        }

        Singleton<SoundManager>.Instance.PlayMusic(id);

        stageData = Singleton<GameManager>.Instance.stageData;
        playtime = 0f;
        getTreasure = 0;
        // Plays count toward the review reward only while that reward has not been granted.
        if (!Singleton<UserManager>.Instance.review_reward) {
            Singleton<UserManager>.Instance.reviewRewardCount++;
        }

        // Stores the level and exp percentage from before this play, and resets the best-score
        // flag, so the results can be compared against them afterwards.
        Singleton<GameManager>.Instance.old_level = Singleton<UserManager>.Instance.level;
        Singleton<GameManager>.Instance.old_percentage = Singleton<UserManager>.Instance.GetExpPercentage();
        Singleton<GameManager>.Instance.isBestScore = false;
        Serve_Sprite = new Serve_Class();
        // Each array must already hold at least its MAX_* number of slots; every slot gets a fresh
        // object for this play.
        for (int i = 0; i < MAX_GUEST; i++)
            Guest_Sprite[i] = new GuestInfo();
        for (int i = 0; i < MAX_CELL_POS; i++)
            Cell_Pos[i] = new Cell_Pos_Class();
        for (int i = 0; i < MAX_TABLE; i++)
            Table[i] = new Table_Class();
        for (int i = 0; i < MAX_TOUCH_OBJECT; i++) {
            Touch_Object[i] = new Touch_Class();
        }
        for (int i = 0; i < MAX_FOOD; i++) {
            Food_Sprite[i] = new Food_Class();
        }

        // Resources.Load returns null for a path that does not exist, and the cast keeps that
        // null, so a missing prefab only fails when it is first used.
        chef_grandma = (GameObject)Resources.Load("Game/chef_grandma");
        hp = (GameObject)Resources.Load("Game/hp_bg");
        mission_timer = (GameObject)Resources.Load("Game/mission_timer");
        text_message = (GameObject)Resources.Load("Game/text_message");
        combo_bonus = (GameObject)Resources.Load("Game/combo_bonus");
        check_mark = (GameObject)Resources.Load("Game/check_mark");
        food_steam = (GameObject)Resources.Load("Game/food_steam");
        life_up = (GameObject)Resources.Load("Game/life_up");
        speech_bubble = (GameObject)Resources.Load("Game/speech_bubble");
        food_effect = (GameObject)Resources.Load("Game/food_effect");
        awesome_effect = (GameObject)Resources.Load("Game/awesome_effect");
        cook_timer = (GameObject)Resources.Load("Game/timer");
        pause_button = (GameObject)Resources.Load("Game/pause_button");
        dj_button = (GameObject)Resources.Load("Game/dj_button");
        alarm_button = (GameObject)Resources.Load("Game/alarm_button");
        focus_panel = (GameObject)Resources.Load("Game/focus_panel");
        arrow_sprite = (GameObject)Resources.Load("Game/arrow");
        t_girl = (GameObject)Resources.Load("Game/tutorial_girl");
        t_guide = (GameObject)Resources.Load("Game/tutorial_guide");
        stageLoader.loadSystemFood();

        // Only store 0 or 1 is used: stages below MAX_STORE_STAGE give 0, and any later stage is
        // clamped to 1. This decides which background piece is hidden further down.
        storeNum = Singleton<GameManager>.Instance.game_stage / Game_Info.MAX_STORE_STAGE;
        if (storeNum >= 1)
            storeNum = 1;

        // Random menus are enabled only from EASY_STAGE onward.
        if (Singleton<GameManager>.Instance.game_stage < Game_Info.EASY_STAGE) {
            randomMenuOn = false;
        } else {
            randomMenuOn = true;
        }

        // Ranking and time-limit stages build random guests. The level comes from
        // booster_skip_level capped at 4, both orders of every guest are randomized, and every
        // food type is marked as loaded.
        if (Singleton<GameManager>.Instance.stageType == StageType.kRanking || Singleton<GameManager>.Instance.stageType == StageType.kTimeLimit) {
            gameLevel = Singleton<GameManager>.Instance.booster_skip_level;
            if (gameLevel > 4) {
                gameLevel = 4;
            }
            stageData.MakeRandomGuestTimeRanking(gameLevel);
            for (int i = 0; i < stageData.guests.Count; i++) {
                SetRandomFood(ref stageData.guests[i].guest1, gameLevel);
                SetRandomFood(ref stageData.guests[i].guest2, gameLevel);
            }
            for (int i = 0; i < MAX_FOOD; i++) {
                loadFoodType[i] = true;
            }
            treasureGuestIndex = 0;
            maxTreasureGuestIndex = 0;
            // Each treasure adds one entry holding a random guest number from 20 to 34, since the
            // int form of Random.Range excludes its upper bound; treasureGuestArray must hold at
            // least that many entries.
            for (int i = 0; i < Singleton<GameManager>.Instance.treasure; i++) {
                treasureGuestArray[maxTreasureGuestIndex] = UnityEngine.Random.Range(20, 35);
                maxTreasureGuestIndex++;
            }
        } else {
            // Normal stages load the tutorial text prefab only while tutor_text[0] is above zero;
            // otherwise t_text keeps its current value, and LoadTutorialGuide skips creating the
            // text when that value is null.
            if (stageData.tutor_text[0] > 0) {
                t_text = (GameObject)Resources.Load("Game/tutorial_text_");
            }
        }
        // Must come after t_girl, t_guide and t_text are loaded above.
        LoadTutorialGuide();

        haveContinue = false;
        availGameContinue = true;
        Debug.Log("GRANDMA " + Singleton<GameManager>.Instance.booster_grandma_space);
        // Each booster is copied into a local add* value and its GameManager flag is reset, so a
        // booster applies to one play only.
        if (Singleton<GameManager>.Instance.booster_grandma_space > 0) {
            addGrandmaSpace = 1;
            Singleton<GameManager>.Instance.booster_grandma_space = 0;
        }
        if (Singleton<GameManager>.Instance.booster_moving_speed_flag > 0) {
            addMovingSpeed = 30;
            Singleton<GameManager>.Instance.booster_moving_speed_flag = 0;
        }

        // The alarm count comes from item slot 7, except on tutorial stages, which get none.
        int idx = 7;
        if (idx < 0 || idx >= ItemData.Count) {
            idx = 7;
        }

        if (!stageData.tutorial && Singleton<UserManager>.Instance.items[idx] > 0) {
            addAlarm = Singleton<UserManager>.Instance.items[idx];
        } else {
            addAlarm = 0;
        }

        // The continue booster grants haveContinue only when sub_serve is not -1; the flag is
        // cleared either way.
        if (Singleton<GameManager>.Instance.booster_continue > 0) {
            if (Singleton<GameManager>.Instance.sub_serve != -1) {
                haveContinue = true;
                availGameContinue = false;
            }
            Singleton<GameManager>.Instance.booster_continue = 0;
        }
        // booster_skip_level was already used above to set gameLevel on ranking stages, so it is
        // reset only here, after that read.
        if (Singleton<GameManager>.Instance.booster_skip_level > 0) {
            addSkipLevel = Singleton<GameManager>.Instance.booster_skip_level;
            Singleton<GameManager>.Instance.booster_skip_level = 0;
        }
        if (Singleton<GameManager>.Instance.booster_fast_magic_sauce > 0) {
            addFastMagicSause = 1;
            Singleton<GameManager>.Instance.booster_fast_magic_sauce = 0;
        }
        if (Singleton<GameManager>.Instance.booster_fast_service_food > 0) {
            addFastServiceFood = 1;
            Singleton<GameManager>.Instance.booster_fast_service_food = 0;
        }
        if (Singleton<GameManager>.Instance.booster_equip_upgrade > 0) {
            addEquipUpgrade = 1;
            Singleton<GameManager>.Instance.booster_equip_upgrade = 0;
        }
        if (Singleton<GameManager>.Instance.booster_equip_upgrade_2 > 0) {
            addEquipUpgrade_2 = 1;
            Singleton<GameManager>.Instance.booster_equip_upgrade_2 = 0;
        }
        if (Singleton<GameManager>.Instance.booster_blender_upgrade > 0) {
            addBlenderUpgrade = 1;
            Singleton<GameManager>.Instance.booster_blender_upgrade = 0;
        }
        if (Singleton<GameManager>.Instance.booster_one_time_trashbin > 0) {
            addOneTimeTrashbin = 1;
            Singleton<GameManager>.Instance.booster_one_time_trashbin = 0;
        }
        if (Singleton<GameManager>.Instance.booster_one_time_magic_sauce > 0) {
            addOneTimeMagicSauce = 1;
            Singleton<GameManager>.Instance.booster_one_time_magic_sauce = 0;
        }

        store_pos = (GameObject)Resources.Load("Store_Pos/store_pos");
        GameObject back = (GameObject)Resources.Load("Store_Data/Store_0/back_0");
        GameObject backDown = (GameObject)Resources.Load("Store_Data/Store_0/back_down");
        GameObject backMid = (GameObject)Resources.Load("Store_Data/Store_0/back_mid");
        GameObject centerTable = (GameObject)Resources.Load("Store_Data/Store_0/center_table");
        chair = (GameObject)Resources.Load("Store_Data/Store_0/chair");
        table_color = (GameObject)Resources.Load("Store_Data/Store_0/table_color");

        GameObject backObject = Instantiate(back, GetStorePos(_Cell_Type.BACK), Quaternion.identity) as GameObject;
        // Store 0 hides the juice_table child of the background, and store 1 hides kimbob_lid.
        if (storeNum == 0) {
            GameObject juice_table = backObject.transform.FindChild("juice_table").gameObject;
            juice_table.SetActive(false);
        } else {
            GameObject kimbob_lid = backObject.transform.FindChild("kimbob_lid").gameObject;
            kimbob_lid.SetActive(false);
        }
        Instantiate(backDown, GetStorePos(_Cell_Type.BACK_DOWN), Quaternion.identity);
        Instantiate(backMid, GetStorePos(_Cell_Type.BACK_MID), Quaternion.identity);
        Instantiate(centerTable, GetStorePos(_Cell_Type.CENTER_TABLE), Quaternion.identity);
        // Decoration 3 adds a sign board; decoration 0, further down, adds the tree button.
        if (Singleton<UserManager>.Instance.decorations[3]) {
            Instantiate((GameObject)Resources.Load("Store_Data/Store_0/sign_board"), GetStorePos(_Cell_Type.SIGN_BOARD), Quaternion.identity);
        }
        Vector3 markerPos = Vector3.zero;

        // Named marker children of the store_pos prefab supply the layout bounds. Each marker
        // fills two different constants; e.g. serve_high_x_low_y gives HIGH_SERVE_X from its x and
        // LOW_SERVE_Y from its y.
        markerPos = store_pos.transform.FindChild("serve_high_x_low_y").transform.position;
        HIGH_SERVE_X = markerPos.x;
        LOW_SERVE_Y = markerPos.y;

        markerPos = store_pos.transform.FindChild("serve_low_x_high_y").transform.position;
        LOW_SERVE_X = markerPos.x;
        HIGH_SERVE_Y = markerPos.y;

        markerPos = store_pos.transform.FindChild("serve_center_x_center_y").transform.position;
        CENTER_SERVE_X = markerPos.x;
        CENTER_SERVE_Y = markerPos.y;

        markerPos = store_pos.transform.FindChild("chair_start_pos").transform.position;
        CHAIR_START_X = markerPos.x;
        CHAIR_START_Y = markerPos.y;

        markerPos = store_pos.transform.FindChild("table_start_pos").transform.position;
        TABLE_START_X = markerPos.x;
        TABLE_START_Y = markerPos.y;

        markerPos = store_pos.transform.FindChild("serve_highest_y").transform.position;
        HIGHEST_SERVE_Y = markerPos.y;
        setCellVar();
        setFoodVar();
        // Any existing button is destroyed before a new one is made, so only one instance stays
        // referenced; the alarm, focus panel and arrow below follow the same pattern.
        if (pauseButton) {
            DestroyObject(pauseButton);
        }
        pauseButton = UnityEngine.Object.Instantiate(pause_button) as GameObject;
        // tk2dButton hit-tests touches through viewCamera, so each button is given the game
        // camera.
        pauseButton.GetComponent<tk2dButton>().ButtonPressedEvent += GamePauseButton;
        pauseButton.GetComponent<tk2dButton>().viewCamera = m_cCamera;
        pauseButton.name = "pause";

        if (Singleton<UserManager>.Instance.decorations[0]) {
            treeButton = UnityEngine.Object.Instantiate(
                            (GameObject)Resources.Load("Game/tree_button")) as GameObject;
            treeButton.GetComponent<tk2dButton>().ButtonPressedEvent += ClickTreeButton;
            treeButton.GetComponent<tk2dButton>().viewCamera = m_cCamera;
            treeButton.name = "tree";
        }

        if (alarmButton) {
            DestroyObject(alarmButton);
        }
        alarmButton = UnityEngine.Object.Instantiate(alarm_button) as GameObject;
        alarmButton.GetComponent<tk2dButton>().ButtonPressedEvent += GameAlarmButton;
        alarmButton.GetComponent<tk2dButton>().viewCamera = m_cCamera;
        alarmButton.name = "alarm";
        // The alarm button starts hidden.
        alarmButton.SetActive(false);

        if (focusPanel) {
            DestroyObject(focusPanel);
        }
        focusPanel = UnityEngine.Object.Instantiate(focus_panel) as GameObject;
        focusPanel.SetActive(false);

        if (arrowSprite) {
            DestroyObject(arrowSprite);
        }
        arrowSprite = UnityEngine.Object.Instantiate(arrow_sprite) as GameObject;
        arrowSprite.SetActive(false);

        // When the friend's profile texture is cached, it is scaled to 65x65 and set on the loaded
        // prefab before Instantiate, so the new instance starts with that texture. The picture is
        // placed at a fixed spot and bobs up and back by 0.07 units.
        Texture2D texture = Singleton<ProfileImageCache>.Instance.GetTexture(Singleton<GameManager>.Instance.friend_id);
        if (texture != null) {
            var pictureObj = (GameObject)Resources.Load("Store_Data/Store_0/Picture");
            tk2dSpriteFromTexture tk2d = pictureObj.GetComponent<tk2dSpriteFromTexture>();
            tk2d.texture = ScaleTexture(texture, 65, 65);
            GameObject picture = UnityEngine.Object.Instantiate(pictureObj) as GameObject;
            tk2d = picture.GetComponent<tk2dSpriteFromTexture>();
            tk2d.spriteCollectionSize.pixelsPerMeter = 20;
            picture.transform.position = new Vector3(18.36f, 15.6f, 0.0f);
            iTween.MoveTo(picture, iTween.Hash("y", picture.transform.position.y + 0.07f, "time", 0.5f, "easetype", iTween.EaseType.linear, "loopType", "pingPong", "delay", 0));
        }
        InitVariable();
        // Normal stages start with readyToStartMission false and show the mission notice; other
        // stage types set it true and apply the booster effects at once.
        if (Singleton<GameManager>.Instance.stageType == StageType.kNormal) {
            readyToStartMission = false;
            StartMissionNoti();
            Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceCheckMission, false);
        } else {
            readyToStartMission = true;
            MakeAllBoosterEffect();
        }

        Singleton<SoundManager>.Instance.Play(SoundId.GAME_START);

        float standardHeight = m_cCamera.transform.GetComponent<Camera>().orthographicSize;
        // Uses the same 1.6 threshold as the camera setup to pin HUD items to the top and bottom
        // edges; e.g. at size 24, pause sits at y 21.22 and alarm at y -20.22. missionTimer and
        // treeButton may not exist, so they are null-checked.
        if (ratio < 1.6f) {
            alarmButton.transform.position = new Vector3(alarmButton.transform.position.x, -(standardHeight - 3.78f), -1f);
            if (missionTimer != null)
                missionTimer.transform.position = new Vector3(missionTimer.transform.position.x, standardHeight - 2.14f, 0f);

            if (treeButton != null)
                treeButton.transform.position = new Vector3(treeButton.transform.position.x, -(standardHeight - 10.7f), 0f);

            pauseButton.transform.position = new Vector3(pauseButton.transform.position.x, standardHeight - 2.78f, 0f);

            tGirl.GetComponent<tk2dSprite>().scale = new Vector3(1.3f, 1.2f, 1f);
        }

        // Only normal stages have star score goals; they come from CTFStage.kStageIndex, so
        // game_stage must be a valid index into it.
        gameUI.Init(50);
        gameUI.SetScore((int)Singleton<GameManager>.Instance.score);
        if (Singleton<GameManager>.Instance.stageType == StageType.kNormal) {
            int stage = Singleton<GameManager>.Instance.game_stage;
            CookingTaskForce.CTFStage.StageIndex stageIndex = CookingTaskForce.CTFStage.kStageIndex[stage];
            gameUI.SetScoreGoal(stageIndex.star1, stageIndex.star2, stageIndex.star3);
        }
        UpdateGuestNumber(false);
    }


    /// <summary>
    /// Resamples the source by bilinear lookup into a target-sized texture with mipmaps. Each pixel
    /// index maps to column px % width and row px / width, scaled to 0..1; e.g. at width 65, pixel
    /// 130 reads source uv (0, 2/65).
    /// </summary>
    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        float incX = 1f / targetWidth;
        float incY = 1f / targetHeight;
        for (int px = 0; px < rpixels.Length; px++) {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * (Mathf.Floor(px / targetWidth)));
        }
        result.SetPixels(rpixels, 0);
        // Apply uploads the changed pixels to the GPU texture.
        result.Apply();
        return result;

    }

    /// <summary>
    /// Starts cooking ft on slot index: the raw food is mapped to its doneFood, and the cooking
    /// time is taken from that done food. A positive helpMakingTime cuts the time by that fraction;
    /// e.g. 10 s with 0.3 gives 7 s.
    /// </summary>
    private void InsertFood(int index, _Food_Type ft) {
        Touch_Object[index].startMakingTime = currentTime;
        Touch_Object[index].makeFood = Food_Sprite[(int)ft].doneFood;
        Touch_Object[index].makingTime = Food_Sprite[(int)Touch_Object[index].makeFood].makingTime;
        if (Touch_Object[index].helpMakingTime > 0) {
            Touch_Object[index].makingTime = (1f - Touch_Object[index].helpMakingTime) * Touch_Object[index].makingTime;
        }
    }

    /// <summary>
    /// The timer sits at the equipment's "timer" child, placed 0.001 lower in z than the equipment,
    /// and bobs 0.25 units up and back over 0.5 s.
    /// </summary>
    private void MakeTimer(int objectNum) {
        Vector3 timerPos = Touch_Object[objectNum].touchSprite.transform.FindChild("timer").transform.position;
        timerPos.z = Touch_Object[objectNum].touchSprite.transform.position.z - 0.001f;
        Touch_Object[objectNum].cookTimer = UnityEngine.Object.Instantiate(cook_timer, timerPos, Quaternion.identity) as GameObject;
        Touch_Object[objectNum].timerOn = true;
        iTween.MoveTo(Touch_Object[objectNum].cookTimer, iTween.Hash("y", timerPos.y + 0.25f, "time", 0.5f, "easetype", iTween.EaseType.linear, "loopType", "pingPong", "delay", 0));
    }

    /// <summary>
    /// Moves the cookTimer that MakeTimer already created back to its anchor and restarts its bob,
    /// this time larger and faster: 0.5 units over 0.25 s. It needs that timer to exist.
    /// </summary>
    private void FastTimer(int objectNum) {
        Vector3 timerPos = Touch_Object[objectNum].touchSprite.transform.FindChild("timer").transform.position;
        timerPos.z = Touch_Object[objectNum].touchSprite.transform.position.z - 0.001f;
        Touch_Object[objectNum].cookTimer.transform.position = timerPos;
        iTween.MoveTo(Touch_Object[objectNum].cookTimer, iTween.Hash("y", timerPos.y + 0.5f, "time", 0.25f, "easetype", iTween.EaseType.linear, "loopType", "pingPong", "delay", 0));
    }

    /// <summary>
    /// Branches on the equipment's cooking type. Mixing, frying and boiling scan the hands from
    /// FIRST_HAND, take the first food whose own cooking type matches, clear that hand, and stop,
    /// so each call cooks at most one food; if no hand matches, nothing changes.
    /// </summary>
    private void MakingFoodProcess(int objectNum) {
        if (Touch_Object[objectNum].cookingType == _Cooking_Type.HAND_MADE) {
            // Hand-made food goes into the first empty grandma buffer slot; if every slot is full,
            // the food is not stored.
            for (int k = 0; k < MAX_GRANDMA_FOOD_BUFFER; k++) {
                if (Serve_Sprite.grandmaFood[k] == _Food_Type.NONE_FOOD) {
                    Serve_Sprite.grandmaFood[k] = Touch_Object[objectNum].makeFood;
                    break;
                }
            }
        } else if (Touch_Object[objectNum].cookingType == _Cooking_Type.BENDING_MACHINE) {
            // Vending equipment takes nothing from the hands; it restarts its preset makeFood from
            // the current time.
            Touch_Object[objectNum].startMakingTime = currentTime;
            Touch_Object[objectNum].making = true;
            MakeTimer(objectNum);
            // Only these three machine foods switch the equipment animation to its "on" clip.
            if (Touch_Object[objectNum].makeFood == _Food_Type.BINGSU ||
                Touch_Object[objectNum].makeFood == _Food_Type.SERVICE_FOOD ||
                Touch_Object[objectNum].makeFood == _Food_Type.MAGIC_SAUCE) {
                Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                        SetClip("on");
            }
            if (Touch_Object[objectNum].makeFood == _Food_Type.BINGSU) {
                Singleton<SoundManager>.Instance.Play(SoundId.BINGSU);
            }
        } else if (Touch_Object[objectNum].cookingType == _Cooking_Type.MIXING) {
            for (int k = 0; k < MAX_HANDS; k++) {
                if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + k]].cookingType == _Cooking_Type.MIXING) {
                    InsertFood(objectNum, Serve_Sprite.food[FIRST_HAND + k]);
                    // FRUIT_1 plays the first mixer clip, and every other mixable food plays the
                    // second.
                    if (Serve_Sprite.food[FIRST_HAND + k] == _Food_Type.FRUIT_1) {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                        SetClip("mixer_on_1");
                    } else {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                        SetClip("mixer_on_2");
                    }
                    SetServeFood(FIRST_HAND + k, _Food_Type.NONE_FOOD);
                    Touch_Object[objectNum].making = true;
                    MakeTimer(objectNum);
                    Singleton<SoundManager>.Instance.Play(SoundId.MIXER);
                    Serve_Sprite.mixerIndex++;
                    break;
                }
            }
        } else if (Touch_Object[objectNum].cookingType == _Cooking_Type.FRY) {
            for (int k = 0; k < MAX_HANDS; k++) {
                if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + k]].cookingType == _Cooking_Type.FRY) {
                    InsertFood(objectNum, Serve_Sprite.food[FIRST_HAND + k]);
                    SetServeFood(FIRST_HAND + k, _Food_Type.NONE_FOOD);
                    MakeTimer(objectNum);
                    Touch_Object[objectNum].making = true;
                    Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                                SetClip("ing");
                    Singleton<SoundManager>.Instance.Play(SoundId.FRY);
                    Serve_Sprite.frySoundIndex++;
                    break;
                }
            }
        } else if (Touch_Object[objectNum].cookingType == _Cooking_Type.BOIL) {
            for (int k = 0; k < MAX_HANDS; k++) {
                if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + k]].cookingType == _Cooking_Type.BOIL) {
                    InsertFood(objectNum, Serve_Sprite.food[FIRST_HAND + k]);
                    SetServeFood(FIRST_HAND + k, _Food_Type.NONE_FOOD);
                    MakeTimer(objectNum);
                    Touch_Object[objectNum].making = true;
                    Debug.Log(Touch_Object[objectNum].makeFood.ToString());
                    // The boiling clip follows the done food: each of the three noodle dishes has
                    // its own clip, and all other foods use "ing".
                    if (Touch_Object[objectNum].makeFood == _Food_Type.NOODLE_COM_1) {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                                    SetClip("ing_1");
                    } else if (Touch_Object[objectNum].makeFood == _Food_Type.NOODLE_COM_2) {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                                    SetClip("ing_2");
                    } else if (Touch_Object[objectNum].makeFood == _Food_Type.NOODLE_COM_3) {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                                    SetClip("ing_3");
                    } else {
                        Touch_Object[objectNum].touchSprite.gameObject.GetComponent<Anim_Item>().
                                    SetClip("ing");
                    }
                    Singleton<SoundManager>.Instance.Play(SoundId.BOIL);
                    Serve_Sprite.boilSoundIndex++;
                    break;
                }
            }
        } else if (Touch_Object[objectNum].cookingType == _Cooking_Type.NOTHING) {

        } else {
            Debug.Log("Other Eqip");
        }
    }
}

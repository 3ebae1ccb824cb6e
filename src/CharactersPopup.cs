/*
 * Runs the character screen: a grid of character icons, a stat panel for the selected character,
 * and buttons to charge, buy, level up, upgrade skills and fill two equip slots. Awake scans every
 * character once to find shared minimum and spread values for three stats, which
 * CharStat.SetCharacter uses to scale its bars. ViewCharInfo records current_char_id and redraws
 * the panel, buttons, skill buttons and animator, and most other methods end by calling it. Button
 * handlers check IsTouchable and the user's local currency, then send a ServerManager request;
 * each success callback parses the returned user data into the UserManager singleton before
 * redrawing. A coroutine started in Init refreshes icon sprites and countdowns every half second.
 */
using System.Collections;
using UnityEngine;

public class CharactersPopup : BasePopup
{
    /// <summary>
    /// Shows the user's magic_capsule count; both Init and ViewCharInfo rewrite it from
    /// UserManager.
    /// </summary>
    UILabel label_magic_capsule_;

    //character stat max stat
    static int moving_speed_max = int.MinValue;
    /// <summary>
    /// Lowest moving speed over all characters, filled by Awake; starting the max at int.MinValue
    /// and the min at int.MaxValue means the first character compared replaces both.
    /// </summary>
    static int moving_speed_min = int.MaxValue;
    /// <summary>
    /// Spread of moving speed (max minus min), used as the divisor that turns a raw stat into a
    /// 0..1 bar fill.
    /// </summary>
    static int moving_speed_var;

    /// <summary>
    /// Same pair of running extremes as for moving speed, here for service_food.
    /// </summary>
    static int service_food_max = int.MinValue;
    static int service_food_min = int.MaxValue;
    /// <summary>
    /// Spread of service_food, the divisor for its bars.
    /// </summary>
    static int service_food_var;

    /// <summary>
    /// Same pair of running extremes, here for cooking_speed.
    /// </summary>
    static int cooking_speed_max = int.MinValue;
    static int cooking_speed_min = int.MaxValue;
    /// <summary>
    /// Spread of cooking_speed, the divisor for its bars.
    /// </summary>
    static int cooking_speed_var;


    /// <summary>
    /// Holds the side panel's widgets, looked up once by child name in the constructor, and fills
    /// them from a CharInfo each time SetCharacter is called.
    /// </summary>
    class CharStat
    {
        UISprite sprite_name_;
        UILabel label_level_;
        UILabel label_bonus_gold_;
        UILabel label_energy_up_chance_;
        UILabel label_magic_sause_chance_;
        UILabel label_moving_speed_;
        UISprite moving_speed_bar_;
        UISprite moving_speed_bar_bg_;
        UILabel label_service_food_;
        UISprite service_food_bar_;
        UISprite service_food_bar_bg_;
        UILabel label_cooking_speed_;
        UISprite cooking_speed_bar_;
        UISprite cooking_speed_bar_bg_;
        UILabel label_next_level_;
        UISprite sprite_skill_;
		
        /// <summary>
        /// Both arrays are indexed by skill slot and are switched on and off together: they show
        /// only while the slot's skill can be upgraded and the user can pay for it.
        /// </summary>
        GameObject[] spriteSkillEdge;
        GameObject[] spriteSkillUpgrade;

        /// <summary>
        /// Badge shown only for the two specific character ids tested at the end of SetCharacter.
        /// </summary>
        GameObject best_icon_;
        GameObject freeze_icon;


        /// <summary>
        /// Character Side Pannel
        /// </summary>
        /// <param name="go"></param>
        public CharStat(GameObject go)
        {
            // Every lookup below must find its child; Find and FindChild return null for a missing
            // name, and the following .gameObject or GetComponent call then throws, so renaming
            // any panel child breaks construction.
            Transform TF = go.transform;
            
            spriteSkillEdge = new GameObject[Constants.kMaxSkill];
            spriteSkillUpgrade = new GameObject[Constants.kMaxSkill];

            for (int i = 0; i < Constants.kMaxSkill; ++i)
            {
                // The slash path reaches a grandchild, so the "Skill" child must itself contain
                // Edge0, Upgrade0 and so on up to kMaxSkill - 1.
                spriteSkillEdge[i] = TF.Find("Skill/Edge" + i).gameObject;
                spriteSkillUpgrade[i] = TF.Find("Skill/Upgrade" + i).gameObject;
            }

            sprite_name_            = TF.FindChild("Name").GetComponent <UISprite>();
            label_level_            = TF.FindChild("Level").GetComponent<UILabel>();
            label_bonus_gold_       = TF.FindChild("BonusGold").GetComponent<UILabel>();
            label_energy_up_chance_ = TF.FindChild("EnergyUp").GetComponent<UILabel>();
            label_magic_sause_chance_ = TF.FindChild("MagicSause").GetComponent<UILabel>();
            label_moving_speed_     = TF.FindChild("MovingSpeed").GetComponent<UILabel>();
            moving_speed_bar_       = TF.FindChild("MovingSpeedBar").GetComponent<UISprite>();
            // Each background sprite is a child of its bar and is filled to the character's
            // max-level value, so it marks how far the bar in front of it can grow.
            moving_speed_bar_bg_    = moving_speed_bar_.transform.FindChild("Background").GetComponent<UISprite>();
            label_service_food_     = TF.FindChild("ServiceFood").GetComponent<UILabel>();
            service_food_bar_       = TF.FindChild("ServiceFoodBar").GetComponent<UISprite>();
            service_food_bar_bg_    = service_food_bar_.transform.FindChild("Background").GetComponent<UISprite>();
            label_cooking_speed_    = TF.FindChild("CookingSpeed").GetComponent<UILabel>();
            cooking_speed_bar_      = TF.FindChild("CookingSpeedBar").GetComponent<UISprite>();
            cooking_speed_bar_bg_   = cooking_speed_bar_.transform.FindChild("Background").GetComponent<UISprite>();
            label_next_level_       = TF.FindChild("NextLevel").GetComponent<UILabel>();
            sprite_skill_           = TF.FindChild("Skill").GetComponent<UISprite>();

            best_icon_ = TF.FindChild("Best").gameObject;
            freeze_icon = TF.FindChild("Freeze").gameObject;
        }

        public void SetCharacter(CharInfo char_info)
        {
            // The id is padded to two digits, so charId 3 selects "char03_name"; MakePixelPerfect
            // then sizes the sprite to the new image.
            sprite_name_.spriteName = string.Format("char{0:00}_name", char_info.charId);
            sprite_name_.MakePixelPerfect();


            // Level is shown as current over maximum, e.g. "7/20".
            label_level_.text = string.Format("{0}/{1}", char_info.level, char_info.max_level);
            label_bonus_gold_.text = string.Format("{0}%", char_info.bonus_gold);
            label_energy_up_chance_.text = string.Format("{0}%", char_info.enery_up_chance);
            label_magic_sause_chance_.text = string.Format("{0}%", char_info.magic_sause_chance);


            // A second CharInfo for the same id, raised to max_level, supplies the stat values at
            // full level; like Awake, this relies on CharInfo deriving its stats from level.
            CharInfo max_char_info = new CharInfo(char_info.charId);
            max_char_info.level = max_char_info.max_level;


            label_moving_speed_.text = CTF.ToCommaString(char_info.moving_speed);
            // Worked example: with moving_speed_min 100 and moving_speed_var 200, a max-level
            // speed of 250 fills the background to 0.75 and a current speed of 150 fills the bar
            // to 0.25.
            moving_speed_bar_bg_.fillAmount =
                (float)(max_char_info.moving_speed - moving_speed_min) / (float)moving_speed_var;
            moving_speed_bar_.fillAmount =
                (float)(char_info.moving_speed - moving_speed_min) / (float)moving_speed_var;


            // Same two-layer bar as moving speed, scaled by the service_food range from Awake.
            label_service_food_.text = CTF.ToCommaString(char_info.service_food);
            service_food_bar_bg_.fillAmount =
                (float)(max_char_info.service_food - service_food_min) / (float)service_food_var;
            service_food_bar_.fillAmount =
                (float)(char_info.service_food - service_food_min) / (float)service_food_var;


            // Same two-layer bar again, scaled by the cooking_speed range.
            label_cooking_speed_.text = CTF.ToCommaString(char_info.cooking_speed);
            cooking_speed_bar_bg_.fillAmount =
                (float)(max_char_info.cooking_speed - cooking_speed_min) / (float)cooking_speed_var;
            cooking_speed_bar_.fillAmount =
                (float)(char_info.cooking_speed - cooking_speed_min) / (float)cooking_speed_var;


            //SET Next Upgrade Effect
            label_next_level_.text = string.Empty;

            // The next-level summary is built only for characters with status kBuy that are below
            // max level; in every other case the label stays empty.
            if (char_info.status == CharInfo.Status.kBuy && !char_info.is_max_level)
            {
                // A CharInfo at level + 1 gives next-level stats; each block below appends one
                // line per stat that would rise.
                CharInfo next_char_info = new CharInfo(char_info.charId);
                next_char_info.level = (int)char_info.level + 1;

                // Worked example: moving speed 120 now and 125 at the next level gives the line
                // "SPEED 5 UP"; a zero or negative difference adds nothing.
                int next_upgrade = next_char_info.moving_speed - char_info.moving_speed;
                if (next_upgrade > 0)
                {
                    // A newline goes in only when text is already present, so the label never
                    // starts with a blank line; every following block repeats this guard.
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("SPEED {0} UP", next_upgrade);
                }

                next_upgrade = next_char_info.cooking_speed - char_info.cooking_speed;
                if (next_upgrade > 0)
                {
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("AYESHA {0} UP", next_upgrade);
                }

                next_upgrade = next_char_info.service_food - char_info.service_food;
                if (next_upgrade > 0)
                {
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("COFFEE {0} UP", next_upgrade);
                }

                // The three percentage stats come last, and their lines carry a % sign after the
                // number.
                next_upgrade = next_char_info.bonus_gold - char_info.bonus_gold;
                if (next_upgrade > 0)
                {
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("EXTRA GOLD {0}% UP", next_upgrade);
                }

                next_upgrade = next_char_info.enery_up_chance - char_info.enery_up_chance;
                if (next_upgrade > 0)
                {
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("LUCKY HEAL {0}% UP", next_upgrade);
                }

                next_upgrade = next_char_info.magic_sause_chance - char_info.magic_sause_chance;
                if (next_upgrade > 0)
                {
                    if (label_next_level_.text.Length > 0)
                        label_next_level_.text += "\n";
                    label_next_level_.text += string.Format("LUCKY SAUCE {0}% UP", next_upgrade);
                }
            }



            //Set Skill Info
            sprite_skill_.spriteName = string.Format("char{0:00}_skill", char_info.charId);
            sprite_skill_.MakePixelPerfect();

            // For each skill slot: a GetSkillInfo result of 0 hides the slot's hint and level
            // text; any other result shows the level and may show the upgrade hint.
            for (int i = 0; i < Constants.kMaxSkill; ++i)
            {
                // Each level label is a child of the skill sprite named by its slot index, "0"
                // through kMaxSkill - 1.
                UILabel label_skill_level = sprite_skill_.transform.FindChild(i.ToString()).GetComponent<UILabel>();
                if (char_info.GetSkillInfo(i) == 0)
                {
                    spriteSkillEdge[i].SetActive(false);
                    spriteSkillUpgrade[i].SetActive(false);
                    label_skill_level.text = string.Empty;
                }
                else
                {
                    int skill_level = (int)char_info.skill_levels[i];
                    // The upgrade hint is possible only for kBuy characters whose skill is below
                    // max_skill_level.
                    if (char_info.status == CharInfo.Status.kBuy && skill_level < char_info.max_skill_level)
                    {
                        int next_level = skill_level + 1;

                        // Worked example: a skill at level 2 needs at least 3 magic capsules and
                        // kSkillUpgradeCosts[2] gold. The cost table is indexed by the current
                        // level, so it needs an entry for each level below max_skill_level.
                        int next_costs = Constants.kSkillUpgradeCosts[skill_level];

                        if (Singleton<UserManager>.Instance.magic_capsule < next_level
                            || Singleton<UserManager>.Instance.gold < next_costs)
                        {
                            spriteSkillEdge[i].SetActive(false);
                            spriteSkillUpgrade[i].SetActive(false);
                        }
                        else
                        {
                            spriteSkillEdge[i].SetActive(true);
                            spriteSkillUpgrade[i].SetActive(true);
                        }
                    }
                    else
                    {
                        spriteSkillEdge[i].SetActive(false);
                        spriteSkillUpgrade[i].SetActive(false);
                    }

                    // A nonzero level shows as "+2" and so on; level 0 shows nothing.
                    if (skill_level > 0)
                    {
                        label_skill_level.text = "+" + skill_level;
                    }
                    else
                    {
                        label_skill_level.text = string.Empty;
                    }
                }
            }


            // The badge appears for id 4 or id 6, and only while that character has status
            // kCanBuy.
            if (char_info.charId == 4 && char_info.status == CharInfo.Status.kCanBuy)
            {
                best_icon_.SetActive(true);
            }
            else if (char_info.charId == 6 && char_info.status == CharInfo.Status.kCanBuy)
            {
                best_icon_.SetActive(true);
            }
            else
            {
                best_icon_.SetActive(false);
            }

            // The freeze icon depends on the id alone, whatever the character's status.
            if (char_info.charId == 6)
            {
                freeze_icon.SetActive(true);
            }
            else
            {
                freeze_icon.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Built in Awake after the stat ranges are set, since SetCharacter divides by them.
    /// </summary>
    CharStat char_stat_;

    /// <summary>
    /// A public field, so Unity serializes it from the scene; Awake instantiates one animator from
    /// each element, so every index needs a prefab.
    /// </summary>
    public GameObject[] CharacterPrefabs = new GameObject[CharacterData.Count];
    /// <summary>
    /// One instantiated animator per character, all parented under "Animators"; ViewCharInfo keeps
    /// only the selected one active.
    /// </summary>
    GameObject[] characterAnimators = new GameObject[CharacterData.Count];


    //The character Avators 
    UISprite[] myCharacters_ = new UISprite[CharacterData.Count];


    /// <summary>
    /// Upgrade button, its cost label, and the effect and edge children toggled by affordability in
    /// ViewCharInfo.
    /// </summary>
    GameObject upgrade_;

    UILabel upgradeCosts_;

    /// <summary>
    /// Charge and buy buttons with their cost labels; ViewCharInfo shows them only for characters
    /// not yet owned outright.
    /// </summary>
    GameObject charge_;
    UILabel chargeCosts_;

    GameObject buy_;
    UILabel buyCosts_;
    GameObject max_level_;
    UILabel label_skill_desc_;

    /// <summary>
    /// Each equip slot has an enabled and a disabled version, and ViewCharInfo keeps exactly one of
    /// each pair active.
    /// </summary>
    GameObject equip1_char_;
    GameObject equip1_char_disabled_;

    GameObject equip2_char_;
    GameObject equip2_char_disabled_;

    /// <summary>
    /// Icon grid root plus the markers placed over icons: the selection frame and the two
    /// equip-slot badges.
    /// </summary>
    GameObject char_icons_;
    GameObject char_select_;
    GameObject char_equip1_;
    GameObject char_equip2_;

    /// <summary>
    /// Found in Start; IsTouchable reads its activeSelf to lock this popup while the skill popup is
    /// open.
    /// </summary>
    GameObject upgrade_skill_popup_;

    GameObject spriteLevelEffect;
    GameObject spriteLevelEdge;

    /// <summary>
    /// Set only by ViewCharInfo; the button handlers and request callbacks use it to know which
    /// character the action concerns.
    /// </summary>
    public int current_char_id { get; private set; }


    /// <summary>
    /// base.Awake runs first; every lookup below goes through panel_, which this class never
    /// assigns itself.
    /// </summary>
    void Awake()
    {
        base.Awake();



        {
            // The ranges are static and survive from one popup instance or scene load to the next,
            // so they are reset before being recomputed.
            moving_speed_max = int.MinValue;
            moving_speed_min = int.MaxValue;

            service_food_max = int.MinValue;
            service_food_min = int.MaxValue;

            cooking_speed_max = int.MinValue;
            cooking_speed_min = int.MaxValue;

            // Each character is measured twice on the same CharInfo: at its starting level for the
            // minimum, then at max_level for the maximum.
            CharInfo[] charInfos = new CharInfo[CharacterData.Count];
            for (int i = 0; i < CharacterData.Count; ++i)
            {

                // The minimum is taken at each character's starting level and the maximum after
                // levelling to max_level, so each range spans from the weakest base stat
                // to the strongest fully levelled stat across all characters.
                charInfos[i] = new CharInfo(i);

                if (charInfos[i].moving_speed < moving_speed_min)
                    moving_speed_min = charInfos[i].moving_speed;


                if (charInfos[i].service_food < service_food_min)
                    service_food_min = charInfos[i].service_food;


                if (charInfos[i].cooking_speed < cooking_speed_min)
                    cooking_speed_min = charInfos[i].cooking_speed;

                // Raising the level here changes the stat values read by the comparisons below it,
                // so these lines must stay in this order.
                charInfos[i].level = charInfos[i].max_level;


                if (charInfos[i].moving_speed > moving_speed_max)
                    moving_speed_max = charInfos[i].moving_speed;


                if (charInfos[i].service_food > service_food_max)
                    service_food_max = charInfos[i].service_food;



                if (charInfos[i].cooking_speed > cooking_speed_max)
                    cooking_speed_max = charInfos[i].cooking_speed;

            }
            // Worked example: if the slowest starting speed is 100 and the fastest max-level speed
            // is 300, moving_speed_var is 200 and every speed bar maps 100 to empty and 300 to
            // full.
            moving_speed_var = moving_speed_max - moving_speed_min;
            service_food_var = service_food_max - service_food_min;
            cooking_speed_var = cooking_speed_max - cooking_speed_min;


        }
        char_stat_ = new CharStat(panel_.transform.FindChild("CharacterStat").gameObject);
        label_magic_capsule_ = panel_.transform.FindChild("LabelMagicCapsule").GetComponent<UILabel>();


        #region character generation
        // One animator instance is made per prefab, placed at the template's origin on the "Popup"
        // layer, scaled up 20 times and drawn with sorting order 1.
        Transform anim_template = panel_.transform.FindChild("Animators");
        for (int i = 0; i < characterAnimators.Length; ++i)
        {
            characterAnimators[i] = Object.Instantiate(CharacterPrefabs[i]) as GameObject;
            characterAnimators[i].layer = LayerMask.NameToLayer("Popup");
            characterAnimators[i].transform.parent = anim_template;
            characterAnimators[i].transform.localPosition = Vector3.zero;
            characterAnimators[i].transform.localScale = Vector3.one * 20;
            characterAnimators[i].GetComponent<tk2dSprite>().SortingOrder = 1;
        }
        #endregion

        //cahracter button generation
        upgrade_ = panel_.transform.FindChild("Upgrade").gameObject;
        // Each button's "Costs" label is a direct child of the button.
        upgradeCosts_ = upgrade_.transform.FindChild("Costs").GetComponent<UILabel>();
        charge_ = panel_.transform.FindChild("Charge").gameObject;
        chargeCosts_ = charge_.transform.FindChild("Costs").GetComponent<UILabel>();
        buy_ = panel_.transform.FindChild("Buy").gameObject;
        buyCosts_ = buy_.transform.FindChild("Costs").GetComponent<UILabel>();

        max_level_ = panel_.transform.FindChild("MaxLevel").gameObject;

        label_skill_desc_ = panel_.transform.FindChild("LabelSkill").GetComponent<UILabel>();

        equip1_char_ = panel_.transform.FindChild("Equip1").gameObject;
        equip1_char_disabled_ = panel_.transform.FindChild("Equip1_Disabled").gameObject;

        equip2_char_ = panel_.transform.FindChild("Equip2").gameObject;
        equip2_char_disabled_ = panel_.transform.FindChild("Equip2_Disabled").gameObject;



        // Icons are found as "Character0", "Character1" and so on, so the grid must hold one child
        // per character index.
        char_icons_ = panel_.transform.FindChild("Characters").gameObject;
        char_select_ = char_icons_.transform.FindChild("Select").gameObject;
        char_equip1_ = char_icons_.transform.FindChild("Equip1").gameObject;
        char_equip2_ = char_icons_.transform.FindChild("Equip2").gameObject;
        for (int i = 0; i < CharacterData.Count; ++i)
            myCharacters_[i] = char_icons_.transform.FindChild("Character" + i).GetComponent<UISprite>();

        spriteLevelEffect = upgrade_.transform.FindChild("UpgradeEffect").gameObject;
        spriteLevelEdge = upgrade_.transform.FindChild("Edge").gameObject;
    }

    /// <summary>
    /// upgrade_skill_popup_ is fetched through menuScene_ after base.Start, and it must be set
    /// before any button calls IsTouchable.
    /// </summary>
    void Start()
    {
        base.Start();

        upgrade_skill_popup_ = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupUpgradeSkill);
    }

    /// <summary>
    /// Each opening refreshes the capsule count and icons, then selects the slot-1 character, or
    /// character 0 when slot 1 is empty.
    /// </summary>
    protected override void Init()
    {
        base.Init();



        label_magic_capsule_.text = CTF.ToCommaString(Singleton<UserManager>.Instance.magic_capsule);

        ReloadCharacters();

        CharInfo c_info = Singleton<UserManager>.Instance.GetEquipCharacter(1);
        if (c_info == null)
            ViewCharInfo(0);
        else
            ViewCharInfo(c_info.charId);


        // The same tutorial_skill flag also decides in ViewCharInfo whether a voice line plays.
        if (!Singleton<UserManager>.Instance.tutorial_skill)
        {
            Tutorial tutorial = menuScene_.tutorial_panel.transform.GetComponent<Tutorial>();
            tutorial.StartTutorial(Tutorial.States.TUTOR_14_1);
        }


        StopCoroutine(UpdateMyCharacters_());
        // The loop refreshes icons every 0.5 seconds. Unity stops a GameObject's coroutines when
        // it is deactivated, and the Tab and Button handlers deactivate this popup, so each Init
        // starts the loop again.
        StartCoroutine(UpdateMyCharacters_());
    }

    /// <summary>
    /// Adds one lock to the base check: while the skill upgrade popup is active, every handler here
    /// that checks IsTouchable ignores input.
    /// </summary>
    override public bool IsTouchable()
    {
        if (!base.IsTouchable())
        {
            return false;
        }
        else
        {
            if (upgrade_skill_popup_.activeSelf == true)
            {
                return false;   // 업그레이드 LOCK
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Opens the diamond shop and deactivates this popup, which also ends the refresh coroutine
    /// until Init runs again.
    /// </summary>
    public void TabDiamond()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same hand-off as TabDiamond, to the gold shop.
    /// </summary>
    public void TabGold()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        menuScene_.Popup(MenuScene.PopupIndex.kPopupGold);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same hand-off as TabDiamond, to the heart popup.
    /// </summary>
    public void TabHeart()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        menuScene_.Popup(MenuScene.PopupIndex.kPopupHeart);
        gameObject.SetActive(false);
    }

    // Character Icon Button
    public void ButtonCharacter(GameObject icon)
    {
        if (!IsTouchable()) return;

        // The icon's name is tested against each index in ascending order and the first index
        // found in it is shown; a name containing no index does nothing.
        for (int i = 0; i < CharacterData.Count; ++i)
        {
            if (icon.name.Contains(i.ToString()))
            {
                ViewCharInfo(i);
                return;
            }
        }
    }

    /// <summary>
    /// Costs and currency come from CharacterData: isGold compares against gold, otherwise against
    /// diamonds. Local currency is not changed here; the server's reply in OnChargeRequestComplete
    /// carries the new user data.
    /// </summary>
    public void ButtonCharge()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        int costs = CharacterData.data[current_char_id].costs;
        if (CharacterData.data[current_char_id].isGold)
        {
            // A shortfall shows a message, opens the matching shop and hides this popup instead of
            // sending a request.
            if (Singleton<UserManager>.Instance.gold < costs)
            {
                menuScene_.MessageBox(StringData.ID.kStringNotEnoughGold);
                menuScene_.Popup(MenuScene.PopupIndex.kPopupGold);
                gameObject.SetActive(false);
            }
            else
            {
                ServerManager.Instance.ChargeRequest(current_char_id, OnChargeRequestComplete, OnChargeRequestError);
            }

        }
        else
        {

            if (Singleton<UserManager>.Instance.diamond < costs)
            {
                menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
                menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond);
                gameObject.SetActive(false);
            }
            else
            {
                ServerManager.Instance.ChargeRequest(current_char_id, OnChargeRequestComplete, OnChargeRequestError);
            }


        }
    }

    public void ButtonBuy()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        // Buying is always priced in diamonds through CharacterData's cash field.
        int cash = CharacterData.data[current_char_id].cash;

        if (Singleton<UserManager>.Instance.diamond < cash)
        {
            menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
            menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond);
            gameObject.SetActive(false);
        }
        else {
            // The flag is captured before the request because the reply overwrites the character's
            // expire; OnBuyRequestComeplete reads it only for the analytics label.
            if (Singleton<UserManager>.Instance.characters[current_char_id].expire == System.DateTime.MaxValue)
            {
                buyCharacterNew = true;
            }
            else
            {
                buyCharacterNew = false;
            }

            ServerManager.Instance.BuyCharacterRequest(current_char_id, OnBuyRequestComeplete, OnBuyRequestError);
        }

    }

    public void ButtonUpgrade()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        // The handler does nothing for a character already at max level.
        CharInfo char_info = Singleton<UserManager>.Instance.characters[current_char_id];
        if (char_info.is_max_level)
            return;

        // The gold check mirrors the red cost colour set in ViewCharInfo.
        if (Singleton<UserManager>.Instance.gold < char_info.upgrade_costs)
        {
            menuScene_.MessageBox(StringData.ID.kStringNotEnoughGold);
            menuScene_.Popup(MenuScene.PopupIndex.kPopupGold);
            gameObject.SetActive(false);
        }
        else
        {
            ServerManager.Instance.UpgradeRequest(current_char_id, OnUpgradeRequestComplete, OnUpgradeRequestError);
        }
    }

    public void ButtonInvite()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        // OnCloseInvite is named here only as a string, so renaming that method breaks this link.
        Hide(0.4f, gameObject, "OnCloseInvite");
    }

    /// <summary>
    /// Opens the friends popup and deactivates this one.
    /// </summary>
    void OnCloseInvite()
    {
        menuScene_.StartPopup(MenuScene.PopupIndex.kPopupFriends);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each ButtonSkill handler passes the current character and a fixed slot index, 0 to 4, to
    /// UpgradeSkillPopup.Init before showing it; while it is open, IsTouchable blocks this popup.
    /// </summary>
    public void ButtonSkill0()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        upgrade_skill_popup_.transform.GetComponent<UpgradeSkillPopup>().Init(current_char_id, 0);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupUpgradeSkill, true);
    }

    public void ButtonSkill1()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        upgrade_skill_popup_.transform.GetComponent<UpgradeSkillPopup>().Init(current_char_id, 1);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupUpgradeSkill, true);
    }

    public void ButtonSkill2()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        upgrade_skill_popup_.transform.GetComponent<UpgradeSkillPopup>().Init(current_char_id, 2);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupUpgradeSkill, true);
    }

    public void ButtonSkill3()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        upgrade_skill_popup_.transform.GetComponent<UpgradeSkillPopup>().Init(current_char_id, 3);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupUpgradeSkill, true);
    }

    /// <summary>
    /// Slot 4 is the last handler, so this wiring covers five skill slots.
    /// </summary>
    public void ButtonSkill4()
    {
        if (!IsTouchable()) return;

        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        upgrade_skill_popup_.transform.GetComponent<UpgradeSkillPopup>().Init(current_char_id, 4);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupUpgradeSkill, true);
    }

    /// <summary>
    /// Refreshes the icons, then places the two equip badges. Both are hidden first, so a slot no
    /// character holds stays hidden; if several characters claimed one slot, the highest index
    /// would set the position.
    /// </summary>
    public void ReloadCharacters()
    {
        UpdateMyCharacters();

        char_equip1_.SetActive(false);
        char_equip2_.SetActive(false);
        for (int i = 0; i < CharacterData.Count; ++i)
        {
            if (Singleton<UserManager>.Instance.characters[i].equip == 1)
            {
                char_equip1_.SetActive(true);
                // The badge sits at the icon's position shifted by (-33, 37) in the grid's local
                // space.
                char_equip1_.transform.localPosition = myCharacters_[i].transform.localPosition + new Vector3(-33, 37, 0);
            }
            else if (Singleton<UserManager>.Instance.characters[i].equip == 2)
            {
                char_equip2_.SetActive(true);
                char_equip2_.transform.localPosition = myCharacters_[i].transform.localPosition + new Vector3(-33, 37, 0);
            }
        }

        // The grid badges follow the same ids as CharStat's best icon, 4 and 6; "Best1" is checked
        // only when more than six characters exist, so index 6 is never read out of range.
        if (Singleton<UserManager>.Instance.characters[4].status == CharInfo.Status.kCanBuy)
        {
            char_icons_.transform.FindChild("Best0").gameObject.SetActive(true);
        }
        else
        {
            char_icons_.transform.FindChild("Best0").gameObject.SetActive(false);

        }

        if (CharacterData.Count > 6)
        {
            if (Singleton<UserManager>.Instance.characters[6].status == CharInfo.Status.kCanBuy)
            {
                char_icons_.transform.FindChild("Best1").gameObject.SetActive(true);
            }
            else
            {
                char_icons_.transform.FindChild("Best1").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Central redraw for one character: voice, selection frame, stat panel, action buttons,
    /// animator, skill buttons, capsule count and equip buttons, in that order.
    /// </summary>
    public void ViewCharInfo(int char_id)
    {
        current_char_id = char_id;

        CharInfo char_info = Singleton<UserManager>.Instance.characters[char_id];


        // Every voice id from kVoiceCharacter0 through kVoiceCharacter0 + 30 is stopped, so a
        // previous character's line does not overlap the new one.
        for (SoundData.ID id = SoundData.ID.kVoiceCharacter0; id <= SoundData.ID.kVoiceCharacter0 + 30; ++id)
            Singleton<SoundManager>.Instance.StopSound(id);

        // Random.Range with int arguments excludes the upper bound, so each case picks from one
        // contiguous block of sound ids; ids other than 1, 2, 3, 4 and 6 fall to the default
        // block.
        if (Singleton<UserManager>.Instance.tutorial_skill)
        {
            int sid = 38;
            switch (char_id)
            {
                default:
                    sid = UnityEngine.Random.Range(38, 44); break;
                case 1:
                    sid = UnityEngine.Random.Range(44, 49); break;
                case 2:
                    sid = UnityEngine.Random.Range(49, 56); break;
                case 3:
                    sid = UnityEngine.Random.Range(56, 61); break;
                case 4:
                    sid = UnityEngine.Random.Range(61, 67); break;
                case 6:
                    sid = UnityEngine.Random.Range(67, 69); break;
            }

            Singleton<SoundManager>.Instance.PlaySound((SoundData.ID)sid);
        }


        // The selection frame follows the chosen icon, offset by (61, 45).
        char_select_.transform.localPosition = myCharacters_[char_id].transform.localPosition;
        char_select_.transform.localPosition += new Vector3(61, 45, 0);

        char_stat_.SetCharacter(char_info);




        // Three states decide the buttons: kCanBuy shows charge and maybe buy, kBorrow shows only
        // maybe buy, and any other status shows upgrade or max level.
        if (char_info.status == CharInfo.Status.kCanBuy)
        {
            upgrade_.SetActive(false);
            max_level_.SetActive(false);
            charge_.SetActive(true);
            // The charge sprite shows which currency CharacterData expects, matching the check in
            // ButtonCharge.
            if (CharacterData.data[char_id].isGold)
            {
                charge_.GetComponent<UISprite>().spriteName = "charge";

            }
            else
            {
                charge_.GetComponent<UISprite>().spriteName = "charge_cash";

            }
            chargeCosts_.text = CTF.ToCommaString(CharacterData.data[char_id].costs);
            int cash = CharacterData.data[char_id].cash;
            // The buy button appears only when the character has a cash price above zero.
            if (cash > 0)
            {
                buy_.SetActive(true);
                buyCosts_.text = CTF.ToCommaString(cash);
            }
            else
            {
                buy_.SetActive(false);
            }

            label_skill_desc_.text = "Purchase this costume for your Steph.";
        }
        else if (char_info.status == CharInfo.Status.kBorrow)
        {
            upgrade_.SetActive(false);
            max_level_.SetActive(false);
            charge_.SetActive(false);
            int cash = CharacterData.data[char_id].cash;
            if (cash > 0)
            {
                buy_.SetActive(true);
                buyCosts_.text = CTF.ToCommaString(cash);
            }
            else
            {
                buy_.SetActive(false);
            }
        }
        else
        {
            charge_.SetActive(false);
            buy_.SetActive(false);
            if (char_info.is_max_level)
            {
                upgrade_.SetActive(false);
                max_level_.SetActive(true);
            }
            else
            {
                upgrade_.SetActive(true);
                max_level_.SetActive(false);
                upgradeCosts_.text = CTF.ToCommaString(char_info.upgrade_costs);
                // Red costs and a hidden glow mark an upgrade the user cannot pay for;
                // ButtonUpgrade repeats this check before sending.
                if (Singleton<UserManager>.Instance.gold < char_info.upgrade_costs)
                {
                    spriteLevelEffect.SetActive(false);
                    spriteLevelEdge.SetActive(false);
                    upgradeCosts_.color = Color.red;
                }
                else
                {
                    spriteLevelEffect.SetActive(true);
                    spriteLevelEdge.SetActive(true);
                    upgradeCosts_.color = Color.white;
                }

            }

            label_skill_desc_.text = "Higher the food levels, Faster the meal time";
        }



        // All animators are hidden first so only the selected one shows; its prefab needs a clip
        // named "idle".
        for (int i = 0; i < characterAnimators.Length; ++i)
        {
            characterAnimators[i].SetActive(false);
        }
        characterAnimators[char_id].SetActive(true);
        //Play very specific character animation or part of thier animation
        characterAnimators[char_id].GetComponent<tk2dSpriteAnimator>().Play("idle");
        #region skill buttons
        // Per skill slot: hidden for kCanBuy characters or when GetSkillInfo is 0, grey and
        // unclickable at max skill level or while borrowed, otherwise an active plus button.
        GameObject skill_buttons = panel_.transform.FindChild("SkillButtons").gameObject;
        for (int i = 0; i < Constants.kMaxSkill; ++i)
        {

            GameObject skill_btn = skill_buttons.transform.FindChild(i.ToString()).gameObject;
            if (char_info.status == CharInfo.Status.kCanBuy)
            {
                skill_btn.SetActive(false);
            }
            else if (char_info.GetSkillInfo(i) == 0)
            {
                skill_btn.SetActive(false);
            }
            else if (char_info.skill_levels[i] >= char_info.max_skill_level ||
                char_info.status == CharInfo.Status.kBorrow)
            {
                skill_btn.SetActive(true);
                skill_btn.GetComponent<UISprite>().spriteName = "plus_gray";
                // Disabling the BoxCollider stops the grey button from taking clicks while it
                // stays visible.
                skill_btn.GetComponent<BoxCollider>().enabled = false;

            }
            else
            {
                skill_btn.SetActive(true);
                skill_btn.GetComponent<UISprite>().spriteName = "plus";
                skill_btn.GetComponent<BoxCollider>().enabled = true;
            }
        }
        #endregion

        label_magic_capsule_.text = CTF.ToCommaString(Singleton<UserManager>.Instance.magic_capsule);




        #region equip buttons






        // Slot 1 is disabled for a kCanBuy character or one already in slot 1.
        if ((char_info.status == CharInfo.Status.kCanBuy) || char_info.equip == 1)   // If status is "kCanBuy" OR "equip is 1"
        {
            equip1_char_.SetActive(false);
            equip1_char_disabled_.SetActive(true);
        }
        else
        {
            equip1_char_.SetActive(true);
            equip1_char_disabled_.SetActive(false);
        }
        // Slot 2 is also disabled when this character fills slot 1 and slot 2 is empty: moving it
        // over would leave slot 1 empty, and ButtonEquip2 returns early on the same condition.
        if ((char_info.status == CharInfo.Status.kCanBuy) || char_info.equip == 2 ||
            (char_info.equip == 1 && Singleton<UserManager>.Instance.GetEquipCharacter(2) == null))
        {
            equip2_char_.SetActive(false);
            equip2_char_disabled_.SetActive(true);
        }
        else
        {
            equip2_char_.SetActive(true);
            equip2_char_disabled_.SetActive(false);
        }


        #endregion
    }

    /// <summary>
    /// Loops until Unity stops it or the popup is deactivated.
    /// </summary>
    IEnumerator UpdateMyCharacters_()
    {
        while (true)
        {
            UpdateMyCharacters();

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Refreshes each icon sprite, and for kBorrow characters shows a countdown to expire measured
    /// from GameManager's clock.
    /// </summary>
    void UpdateMyCharacters()
    {
        System.DateTime now = Singleton<GameManager>.Instance.Now();

        for (int i = 0; i < CharacterData.Count; ++i)
        {
            myCharacters_[i].spriteName = Singleton<UserManager>.Instance.characters[i].myIconName;


            GameObject character_timer = myCharacters_[i].transform.FindChild("Timer").gameObject;
            GameObject time_progress = myCharacters_[i].transform.FindChild("TimeProgress").gameObject;
            if (Singleton<UserManager>.Instance.characters[i].status == CharInfo.Status.kBorrow)
            {
                character_timer.SetActive(true);
                time_progress.SetActive(true);

                System.TimeSpan time_span = Singleton<UserManager>.Instance.characters[i].expire - now;
                // TimeSpan.Minutes is the 0-59 minute part. Worked example: 45 minutes 10 seconds
                // left shows "45:10" with a fill of (60 - 45) / 60 = 0.25.
                float progress = (60 - time_span.Minutes) / 60.0f;
                character_timer.GetComponent<UILabel>().text = string.Format("{0:00}:{1:00}", time_span.Minutes, time_span.Seconds);






                time_progress.GetComponent<UISprite>().fillAmount = progress;
            }
            else
            {
                character_timer.SetActive(false);
                time_progress.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The reply is parsed into UserManager first, because ReloadCharacters and ViewCharInfo both
    /// read that data to redraw.
    /// </summary>
    void OnChargeRequestComplete(WWW www)
    {
        //Parsing user data
        Singleton<UserManager>.Instance.ParsingUserData(SimpleJSON.JSONNode.Parse(www.text));

        ReloadCharacters();
        ViewCharInfo(current_char_id);

        menuScene_.MessageBox(StringData.ID.kStringBuyCharacter);

        // Analytics logs the spend as a negative amount, labelled gold or cash by the same isGold
        // flag that priced it.
        if (CharacterData.data[current_char_id].isGold)    // Coin
        {
            Singleton<AnalyticsManager>.Instance.TrackEvent(
              "Economy", "Gold", "Spend", "Charge Character " + current_char_id.ToString(),
              -CharacterData.data[current_char_id].costs);
        }
        else
        {
            Singleton<AnalyticsManager>.Instance.TrackEvent(
              "Economy", "Cash", "Spend", "Charge Character " + current_char_id.ToString(),
              -CharacterData.data[current_char_id].costs);
        }
    }

    void OnChargeRequestError()
    {
        // Every request error here shows the scene's retry confirmation.
        menuScene_.RetryConfirmBox();
    }

    /// <summary>
    /// Set by ButtonBuy just before the request and read once by its success callback.
    /// </summary>
    bool buyCharacterNew = false;
    /// <summary>
    /// Same order as the charge callback: parse, redraw icons and panel, confirm, then log the
    /// diamond spend and whether the buy was new.
    /// </summary>
    void OnBuyRequestComeplete(WWW www)
    {
        //Parsing user data
        Singleton<UserManager>.Instance.ParsingUserData(SimpleJSON.JSONNode.Parse(www.text));

        ReloadCharacters();
        ViewCharInfo(current_char_id);

        menuScene_.MessageBox(StringData.ID.kStringBuyCharacter);

        Singleton<AnalyticsManager>.Instance.TrackEvent
            ("Economy", "Cash", "Spend", "Character" + current_char_id.ToString(),
            -CharacterData.data[current_char_id].cash);

        Singleton<AnalyticsManager>.Instance.TrackEvent
            ("Characters", "Buy", buyCharacterNew ? "New" : "Old", 0);
    }

    void OnBuyRequestError()
    {
        menuScene_.RetryConfirmBox();
    }

    /// <summary>
    /// Only the panel is redrawn after a level-up; the icons still refresh through the coroutine.
    /// Afterwards UserManager commits its public data.
    /// </summary>
    void OnUpgradeRequestComplete(WWW www)
    {
        //Parsing user data
        Singleton<UserManager>.Instance.ParsingUserData(SimpleJSON.JSONNode.Parse(www.text));

        ViewCharInfo(current_char_id);

        menuScene_.MessageBox(StringData.ID.kStringCharacterLevelUp);

        Singleton<UserManager>.Instance.CommitKakaoPublicData();
    }

    void OnUpgradeRequestError()
    {
        menuScene_.RetryConfirmBox();
    }

    /// <summary>
    /// Puts the current character in slot 1. With slot 1 held by 3 and slot 2 by 5, choosing 5
    /// swaps them and sends (5, 3); choosing 2 sends (2, 5) and drops 3. An id of -1 means the slot
    /// is empty.
    /// </summary>
    public void ButtonEquip1()
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        CharInfo char_info = Singleton<UserManager>.Instance.characters[current_char_id];

        if (char_info.equip != 1)
        {
            int equip1_char_id = -1;
            int equip2_char_id = -1;
            for (int i = 0; i < CharacterData.Count; ++i)
            {
                if (Singleton<UserManager>.Instance.characters[i].equip == 1)
                    equip1_char_id = i;
                else if (Singleton<UserManager>.Instance.characters[i].equip == 2)
                    equip2_char_id = i;
            }


            if (equip2_char_id == char_info.charId)
            {
                int temp = equip1_char_id;
                equip1_char_id = equip2_char_id;
                equip2_char_id = temp;
            }
            else
            {
                equip1_char_id = char_info.charId;
            }

            ServerManager.Instance.EquipRequest(equip1_char_id, equip2_char_id, OnEquipRequestComplete, OnEquipRequestError);
        }
    }

    /// <summary>
    /// Puts the current character in slot 2, mirroring ButtonEquip1. With slot 1 held by 3 and slot
    /// 2 by 5, choosing 3 sends (5, 3), and choosing 2 sends (3, 2).
    /// </summary>
    public void ButtonEquip2()
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        CharInfo char_info = Singleton<UserManager>.Instance.characters[current_char_id];
        CharInfo equip2_char = Singleton<UserManager>.Instance.GetEquipCharacter(2);
        // Refuses to move the slot-1 character into an empty slot 2, which would leave slot 1
        // empty; ViewCharInfo disables that button in the same case.
        if ((char_info.equip == 1) && (equip2_char == null))
            return;

        if (char_info.equip != 2)
        {
            int equip1_char_id = -1;
            int equip2_char_id = -1;
            for (int i = 0; i < CharacterData.Count; ++i)
            {
                if (Singleton<UserManager>.Instance.characters[i].equip == 1)
                    equip1_char_id = i;
                else if (Singleton<UserManager>.Instance.characters[i].equip == 2)
                    equip2_char_id = i;
            }


            if (equip1_char_id == char_info.charId)
            {
                int temp = equip1_char_id;
                equip1_char_id = equip2_char_id;
                equip2_char_id = temp;
            }
            else
            {
                equip2_char_id = char_info.charId;
            }

            ServerManager.Instance.EquipRequest(equip1_char_id, equip2_char_id, OnEquipRequestComplete, OnEquipRequestError);
        }
    }

    /// <summary>
    /// Uses changeIndex only to skip a character already in that slot; the reassignment then
    /// follows ButtonEquip2's pattern: a slot-1 character swaps across, and any other character
    /// goes into slot 2.
    /// </summary>
    private void Equip(int changeIndex)
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

        CharInfo char_info = Singleton<UserManager>.Instance.characters[current_char_id];

        if (char_info.equip != changeIndex)
        {
            int equip1_char_id = -1;
            int equip2_char_id = -1;
            for (int i = 0; i < CharacterData.Count; ++i)
            {
                if (Singleton<UserManager>.Instance.characters[i].equip == 1)
                    equip1_char_id = i;
                else if (Singleton<UserManager>.Instance.characters[i].equip == 2)
                    equip2_char_id = i;
            }


            if (equip1_char_id == char_info.charId)
            {
                int temp = equip1_char_id;
                equip1_char_id = equip2_char_id;
                equip2_char_id = temp;
            }
            else
            {
                equip2_char_id = char_info.charId;
            }

            ServerManager.Instance.EquipRequest(equip1_char_id, equip2_char_id, OnEquipRequestComplete, OnEquipRequestError);
        }
    }

    /// <summary>
    /// Parses the reply, redraws the equip badges and panel, then commits UserManager's public data
    /// as after a level-up.
    /// </summary>
    void OnEquipRequestComplete(WWW www)
    {
        Singleton<UserManager>.Instance.ParsingUserData(SimpleJSON.JSONNode.Parse(www.text));

        ReloadCharacters();
        ViewCharInfo(current_char_id);

        Singleton<UserManager>.Instance.CommitKakaoPublicData();
    }

    void OnEquipRequestError()
    {
        menuScene_.RetryConfirmBox();
    }
}

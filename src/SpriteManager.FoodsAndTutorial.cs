/*
 * Sets up per-food data for a stage and drives the tutorial's on-screen guidance. setFoodVar walks
 * the food types, filters them by storeNum, and calls FoodPara to load each food's prefab from
 * Resources and fill its Food_Sprite entry with timings from stageLoader, dish and combo flags,
 * cooking method and the food it turns into. AddTutorialFood appends a scripted run of cells to
 * touch onto tutorialTouchBuffer, and it reads haveDish from Food_Sprite, so setFoodVar must run
 * first. showTutorialArrow and hideTutorialArrow move or hide one persistent arrow for the step at
 * tutorialIndex. showTutorialArrowOnceAndDestroy spawns a separate short-lived hint arrow, and
 * MakeGirlGuide shows a guide character with a matching text sprite and voice line.
 */
using UnityEngine;

public partial class SpriteManager : MonoBehaviour
{
    /// <summary>
    /// Fills one Food_Sprite slot, indexed by the integer value of a _Food_Type. doneFood links a
    /// raw ingredient to the finished food it becomes, and NONE_FOOD marks a food that is already
    /// final. Price is not set here; setFoodVar assigns it separately for the types it loops over.
    /// </summary>
    private void FoodPara(int type, bool haveDish, _Combo_Type comboType, _Cooking_Type cookType, _Food_Type doneFood, string objectFile)
    {
        // The GameObject's bool conversion is false for null or destroyed objects, so this clears
        // out the slot's earlier object only when one exists. It is a guard against reloading over
        // a previous setup.
        if (Food_Sprite[type].food)
            DestroyObject(Food_Sprite[type].food);

        // When objectFile is null, the slot gets no new prefab. All calls in this file pass a
        // path.
        if (objectFile != null)
            Food_Sprite[type].food = (GameObject)Resources.Load(objectFile);

        // Timings come from stageLoader by integer index, so both values follow the current
        // stage's data rather than anything passed in.
        Food_Sprite[type].eatingTime = stageLoader.GetFoodEatingTime(type);
        Food_Sprite[type].makingTime = stageLoader.GetFoodMakingTime(type);

        // haveDish decides whether serving this food leaves a dish behind. AddTutorialFood uses it
        // to add extra table and TRASHBIN steps.
        Food_Sprite[type].haveDish = haveDish;
        Food_Sprite[type].comboType = comboType;
        Food_Sprite[type].cookingType = cookType;
        Food_Sprite[type].doneFood = doneFood;
    }

    /// <summary>
    /// Loads every food the current stage can use. It runs over indices 0 to MAX_FOOD-1, which
    /// relies on the _Food_Type values matching those indices. Finished foods also configure their
    /// raw partner slot, so one iteration can fill two slots. Example: reaching FRY_COM_1 fills
    /// FRY_COM_1 as a COMBO_A dish food and FRY_1 as a FRY ingredient whose doneFood is FRY_COM_1.
    /// </summary>
    private void setFoodVar()
    {
        for (int i = 0; i < MAX_FOOD; i++)
        {
            // storeNum chooses the menu. When storeNum is above 0, COKE and SPRITE are skipped.
            // When storeNum is 0, FRUIT_COM_1, FRUIT_COM_2 and KIMBOB are skipped. With storeNum
            // 0, for example, the drinks are loaded but neither fruit combo nor KIMBOB is.
            if (((_Food_Type)i == _Food_Type.COKE || (_Food_Type)i == _Food_Type.SPRITE) && storeNum > 0)
                continue;
            if (((_Food_Type)i == _Food_Type.FRUIT_COM_1 || (_Food_Type)i == _Food_Type.FRUIT_COM_2) && storeNum == 0)
                continue;
            if (((_Food_Type)i == _Food_Type.KIMBOB) && storeNum == 0)
                continue;

            // Fry and noodle types, both raw and combo, are marked in loadFoodType on every call.
            // The flag is written into the shared array, so it stays set after this method
            // returns.
            if ((_Food_Type)i == _Food_Type.FRY_1
                    || (_Food_Type)i == _Food_Type.FRY_COM_1
                    || (_Food_Type)i == _Food_Type.FRY_2
                    || (_Food_Type)i == _Food_Type.FRY_COM_2
                    || (_Food_Type)i == _Food_Type.FRY_3
                    || (_Food_Type)i == _Food_Type.FRY_COM_3
                    || (_Food_Type)i == _Food_Type.NOODLE_1
                    || (_Food_Type)i == _Food_Type.NOODLE_COM_1
                    || (_Food_Type)i == _Food_Type.NOODLE_2
                    || (_Food_Type)i == _Food_Type.NOODLE_COM_2
                    || (_Food_Type)i == _Food_Type.NOODLE_3
                    || (_Food_Type)i == _Food_Type.NOODLE_COM_3)
                loadFoodType[i] = true;

            // A type is configured when loadFoodType flags it or when it appears in this fixed
            // list. Any other type keeps whatever its Food_Sprite slot already holds.
            if (loadFoodType[i]
                    || (_Food_Type)i == _Food_Type.SERVICE_FOOD
                    || (_Food_Type)i == _Food_Type.MAGIC_SAUCE
                    || (_Food_Type)i == _Food_Type.POTBINGSU
                    || (_Food_Type)i == _Food_Type.ICECREAM
                    || (_Food_Type)i == _Food_Type.PPOKI
                    || (_Food_Type)i == _Food_Type.FISH_CAKE
                    || (_Food_Type)i == _Food_Type.SOONDAE
                    || (_Food_Type)i == _Food_Type.KIMBOB
                    || (_Food_Type)i == _Food_Type.COKE
                    || (_Food_Type)i == _Food_Type.SPRITE
                    || (_Food_Type)i == _Food_Type.BINGSU
                    || (_Food_Type)i == _Food_Type.RICE
                    || (_Food_Type)i == _Food_Type.SKEWER
                    || (_Food_Type)i == _Food_Type.HOTDOG
                    || (_Food_Type)i == _Food_Type.SKEWER_COM
                    || (_Food_Type)i == _Food_Type.HOTDOG_COM
                    || (_Food_Type)i == _Food_Type.FRUIT_COM_1
                    || (_Food_Type)i == _Food_Type.FRUIT_COM_2)
            {
                // Price is set for the looped type only. A raw partner that FoodPara fills from
                // another case gets a price only if it also passes this check on its own
                // iteration.
                Food_Sprite[i].price = stageLoader.GetFoodPrice((_Food_Type)i);

                // Raw types such as FRY_1 or HOTDOG still enter this block to get a price, but
                // they have no case of their own. Their slot is filled by the case of the finished
                // food that names them.
                switch ((_Food_Type)i)
                {
                    // Fry combos are COMBO_A dish foods. Their raw parts use the FRY cooking type,
                    // and the noodle cases below pair COMBO_B with BOIL in the same way.
                    case _Food_Type.FRY_COM_1:
                        FoodPara((int)_Food_Type.FRY_COM_1, true, _Combo_Type.COMBO_A, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fry_1/fry_com_1_0"); FoodPara((int)_Food_Type.FRY_1, false, _Combo_Type.NONE, _Cooking_Type.FRY, _Food_Type.FRY_COM_1, "Food_Data/Fry_1/fry_1_0");
                        break;
                    case _Food_Type.FRY_COM_2:
                        FoodPara((int)_Food_Type.FRY_COM_2, true, _Combo_Type.COMBO_A, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fry_2/fry_com_2_0"); FoodPara((int)_Food_Type.FRY_2, false, _Combo_Type.NONE, _Cooking_Type.FRY, _Food_Type.FRY_COM_2, "Food_Data/Fry_2/fry_2_0");
                        break;
                    case _Food_Type.FRY_COM_3:
                        FoodPara((int)_Food_Type.FRY_COM_3, true, _Combo_Type.COMBO_A, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fry_3/fry_com_3_0"); FoodPara((int)_Food_Type.FRY_3, false, _Combo_Type.NONE, _Cooking_Type.FRY, _Food_Type.FRY_COM_3, "Food_Data/Fry_3/fry_3_0");
                        break;
                    case _Food_Type.NOODLE_COM_1:
                        FoodPara((int)_Food_Type.NOODLE_COM_1, true, _Combo_Type.COMBO_B, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Noodle_1/noodle_com_1_0"); FoodPara((int)_Food_Type.NOODLE_1, false, _Combo_Type.NONE, _Cooking_Type.BOIL, _Food_Type.NOODLE_COM_1, "Food_Data/Noodle_1/noodle_1_0");
                        break;
                    case _Food_Type.NOODLE_COM_2:
                        FoodPara((int)_Food_Type.NOODLE_COM_2, true, _Combo_Type.COMBO_B, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Noodle_2/noodle_com_2_0"); FoodPara((int)_Food_Type.NOODLE_2, false, _Combo_Type.NONE, _Cooking_Type.BOIL, _Food_Type.NOODLE_COM_2, "Food_Data/Noodle_2/noodle_2_0");
                        break;
                    case _Food_Type.NOODLE_COM_3:
                        FoodPara((int)_Food_Type.NOODLE_COM_3, true, _Combo_Type.COMBO_B, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Noodle_3/noodle_com_3_0"); FoodPara((int)_Food_Type.NOODLE_3, false, _Combo_Type.NONE, _Cooking_Type.BOIL, _Food_Type.NOODLE_COM_3, "Food_Data/Noodle_3/noodle_3_0");
                        break;
                    // Fruit combos carry no dish and no combo type. Their raw fruit uses MIXING,
                    // and the tutorial matches this by sending fruit through a mixer cell.
                    case _Food_Type.FRUIT_COM_1:
                        FoodPara((int)_Food_Type.FRUIT_COM_1, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fruit_1/fruit_com_1_0"); FoodPara((int)_Food_Type.FRUIT_1, false, _Combo_Type.NONE, _Cooking_Type.MIXING, _Food_Type.FRUIT_COM_1, "Food_Data/Fruit_1/fruit_1_0");
                        break;
                    case _Food_Type.FRUIT_COM_2:
                        FoodPara((int)_Food_Type.FRUIT_COM_2, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fruit_2/fruit_com_2_0"); FoodPara((int)_Food_Type.FRUIT_2, false, _Combo_Type.NONE, _Cooking_Type.MIXING, _Food_Type.FRUIT_COM_2, "Food_Data/Fruit_2/fruit_2_0");
                        break;
                    case _Food_Type.KIMBOB:
                        FoodPara((int)_Food_Type.KIMBOB, true, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Kimbob/kimbob_0");
                        break;
                    case _Food_Type.SOONDAE:
                        FoodPara((int)_Food_Type.SOONDAE, true, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Soondae/soondae_0");
                        break;
                    case _Food_Type.PPOKI:
                        FoodPara((int)_Food_Type.PPOKI, true, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Ppoki/ppoki_0");
                        break;
                    case _Food_Type.FISH_CAKE:
                        FoodPara((int)_Food_Type.FISH_CAKE, true, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Fish_Cake/fish_cake_0");
                        break;
                    case _Food_Type.RICE:
                        FoodPara((int)_Food_Type.RICE, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Rice/rice_0");
                        break;
                    // Hotdog and skewer pair a finished food with a raw one whose cooking type is
                    // a sauce topping, red for hotdog and blue for skewer. This lines up with the
                    // RED_SAUCE and BLUE_SAUCE tutorial steps.
                    case _Food_Type.HOTDOG_COM:
                        FoodPara((int)_Food_Type.HOTDOG_COM, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Hotdog/hotdog_com_0"); FoodPara((int)_Food_Type.HOTDOG, false, _Combo_Type.NONE, _Cooking_Type.TOPPING_RED_SAUCE, _Food_Type.HOTDOG_COM, "Food_Data/Hotdog/hotdog_0");
                        break;
                    case _Food_Type.SKEWER_COM:
                        FoodPara((int)_Food_Type.SKEWER_COM, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/Skewer/skewer_com_0"); FoodPara((int)_Food_Type.SKEWER, false, _Combo_Type.NONE, _Cooking_Type.TOPPING_BLUE_SAUCE, _Food_Type.SKEWER_COM, "Food_Data/Skewer/skewer_0");
                        break;
                    // These special items load prefabs from the System folder.
                    case _Food_Type.SERVICE_FOOD:
                        FoodPara((int)_Food_Type.SERVICE_FOOD, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Service_Food/service_food_0");
                        break;
                    case _Food_Type.MAGIC_SAUCE:
                        FoodPara((int)_Food_Type.MAGIC_SAUCE, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Service_Food/service_food_0");
                        break;
                    case _Food_Type.ICECREAM:
                        FoodPara((int)_Food_Type.ICECREAM, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Icecream/icecream_0");
                        break;
                    // BINGSU is configured as the base ingredient whose TOPPING_POT step turns it
                    // into POTBINGSU.
                    case _Food_Type.POTBINGSU:
                        FoodPara((int)_Food_Type.POTBINGSU, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Bingsu/patbingsu_0"); FoodPara((int)_Food_Type.BINGSU, false, _Combo_Type.NONE, _Cooking_Type.TOPPING_POT, _Food_Type.POTBINGSU, "Food_Data/System/Bingsu/bingsu_0");
                        break;
                    case _Food_Type.COKE:
                        FoodPara((int)_Food_Type.COKE, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Coke/coke_0");
                        break;
                    case _Food_Type.SPRITE:
                        FoodPara((int)_Food_Type.SPRITE, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/Sprite/sprite_0");
                        break;
                }
            }
        }

        // The burnt, trash, payment and question slots are set after the loop on every call,
        // whatever the value of storeNum.
        FoodPara((int)_Food_Type.BURNT, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/burnt");
        FoodPara((int)_Food_Type.TRASH, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/trash");
        FoodPara((int)_Food_Type.PAY_MONEY, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/pay_money");
        FoodPara((int)_Food_Type.QUESTION, false, _Combo_Type.NONE, _Cooking_Type.NONE, _Food_Type.NONE_FOOD, "Food_Data/System/question");
    }

    /// <summary>
    /// Spawns a throwaway hint arrow at (x, y) for the touched cell type. It does nothing while
    /// tutorialOn is set, since the scripted tutorial uses the persistent arrow instead. It does
    /// not touch arrowSprite or the tutorial buffer.
    /// </summary>
    private void showTutorialArrowOnceAndDestroy(_Cell_Type touchObject, float x, float y)
    {
        if (tutorialOn)
            return;
        // Allows at most one hint per second. If the last arrow was at 10.0 and currentTime is
        // 10.8, then 10.0 >= 9.8 and the call returns. At 11.2, 10.0 >= 10.2 is false, so the
        // arrow is shown.
        if (helpGuideArrowTime >= currentTime - 1f)
            return;
        // A hint for the service food maker appears only when at least one seated guest's health
        // is below 10. With no such guest, nothing is shown.
        if (touchObject == _Cell_Type.SERVICE_FOOD_MAKER)
        {
            bool isLimit = false;

            // The loop checks only seats that exist and are occupied, and it stops at the first
            // low-health guest.
            for (int i = 0; i < MAX_SEAT; i++)
            {
                if (Table[i].exist && !Table[i].empty)
                    if (Guest_Sprite[Table[i].guestObjectIndex].health < 10f)
                    {
                        isLimit = true;
                        break;
                    }
            }

            if (!isLimit)
                return;
        }
        else if (touchObject == _Cell_Type.MAGIC_SAUCE)
        {
            // A hint for the magic sauce appears only when some hand holds a food that has a dish
            // and has no magic sauce on it yet.
            bool isDish = false;

            for (int i = 0; i < MAX_HANDS; i++)
            {
                // Each hand's food value is cast to an index into Food_Sprite, so haveDish
                // reflects the data that setFoodVar assigned.
                if (Food_Sprite[(int)Serve_Sprite.food[FIRST_HAND + i]].haveDish &&
                    Serve_Sprite.magicSauce[FIRST_HAND + i] == false)
                {
                    isDish = true;
                    break;
                }
            }

            // Because && binds tighter than ||, this returns when no hand qualifies, and also in
            // kRanking stages whenever game_stage is at least 40, even if a hand qualifies.
            if (!isDish ||
                (Singleton<GameManager>.Instance.stageType == CookingTaskForce.StageType.kRanking) &&
                (Singleton<GameManager>.Instance.game_stage >= 40 || Singleton<GameManager>.Instance.game_stage == 80))
                return;
        }

        // The z value of -5 places the arrow in front of the scene's other objects along the
        // camera axis. The same depth is used for the persistent arrow.
        Vector3 pos;
        pos.x = x;
        pos.y = y;
        pos.z = -5;
        // Each hint is a new instance of arrow_sprite. The "on_once" clip is set through
        // SetClipOnceAndDestroy, so this instance needs no cleanup here.
        GameObject arrow = Instantiate(arrow_sprite, pos, Quaternion.identity) as GameObject;
        arrow.GetComponent<Anim_Item>().SetClipOnceAndDestroy("on_once");
        arrow.SetActive(true);

        // Direction depends on the cell. Drink makers and the bingsu station get 270 degrees, the
        // trash bin gets 90, and every other cell gets 0. showTutorialArrow uses the same mapping.
        if (touchObject == _Cell_Type.SPRITE_MAKER ||
            touchObject == _Cell_Type.COKE_MAKER ||
            touchObject == _Cell_Type.CENTER_FOOD_BINGSU)
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
        else if (touchObject == _Cell_Type.TRASHBIN)
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        else
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        // The scale is reset to 1 first because iTween.ScaleFrom animates from the given scale
        // back to the current one. Here the arrow shrinks from 3x to 1x over one second.
        arrow.transform.localScale = new Vector3(1, 1, 1);
        iTween.ScaleFrom(arrow, new Vector3(3f, 3f, 1), 1f);
        // The timestamp is recorded only after an arrow was actually created. Suppressed calls do
        // not restart the one-second wait.
        helpGuideArrowTime = currentTime;
    }

    /// <summary>
    /// Moves the single persistent arrowSprite to the step at tutorialIndex and shows it. The
    /// caller must keep tutorialIndex inside the filled part of tutorialTouchBuffer.
    /// </summary>
    private void showTutorialArrow()
    {
        Vector3 pos;
        // Cell values up to TABLE_6 are treated as plates: they map to a Table index by subtracting
        // TABLE_1, and every other value indexes Touch_Object directly. A plate step built as
        // TABLE_1 + i lands back on Table[i] here.
        if ((int)tutorialTouchBuffer[tutorialIndex] <= (int)_Cell_Type.TABLE_6)
        {
            pos.x = Table[(int)tutorialTouchBuffer[tutorialIndex] - (int)(_Cell_Type.TABLE_1)].center_x;
            pos.y = Table[(int)tutorialTouchBuffer[tutorialIndex] - (int)(_Cell_Type.TABLE_1)].center_y;
            pos.z = -5;
        }
        else
        {
            pos.x = Touch_Object[(int)tutorialTouchBuffer[tutorialIndex]].center_x;
            pos.y = Touch_Object[(int)tutorialTouchBuffer[tutorialIndex]].center_y;
            pos.z = -5;
        }

        // The rotation rule matches the one-shot hint arrow, so both arrows point the same way at
        // the same cell.
        if (tutorialTouchBuffer[tutorialIndex] == _Cell_Type.SPRITE_MAKER ||
            tutorialTouchBuffer[tutorialIndex] == _Cell_Type.COKE_MAKER ||
            tutorialTouchBuffer[tutorialIndex] == _Cell_Type.CENTER_FOOD_BINGSU)
            arrowSprite.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
        else if (tutorialTouchBuffer[tutorialIndex] == _Cell_Type.TRASHBIN)
            arrowSprite.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        else
            arrowSprite.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        // Unlike the hint arrow, nothing is instantiated here. Repeated calls reposition the same
        // object and restart its pop-in animation.
        arrowSprite.transform.position = pos;
        arrowSprite.SetActive(true);

        // The "on" clip is set with SetClip rather than the once-and-destroy variant, because this
        // arrow is reused across steps.
        arrowSprite.GetComponent<Anim_Item>().SetClip("on");

        arrowSprite.transform.localScale = new Vector3(1, 1, 1);
        iTween.ScaleFrom(arrowSprite, new Vector3(3f, 3f, 1), 1f);
        // arrowSpriteShow records whether the persistent arrow is currently visible.
        // hideTutorialArrow clears it again.
        arrowSpriteShow = true;
    }

    /// <summary>
    /// Hides the persistent arrow without destroying it, so showTutorialArrow can bring it back
    /// later.
    /// </summary>
    private void hideTutorialArrow()
    {
        arrowSprite.SetActive(false);
        arrowSpriteShow = false;
    }

    /// <summary>
    /// Appends the touch steps for serving food to the guest at guest_index. Each step writes a
    /// cell into tutorialTouchBuffer and a status into tutorialTouchBufferStatus at
    /// tutorialMaxIndex, then advances the index. Steps therefore run strictly in the order they
    /// are written here.
    /// </summary>
    private void AddTutorialFood(_Food_Type food, CookingTaskForce.TutorType type, int guest_index)
    {
        // If no occupied table holds guest_index, table_index stays 0 and the serving steps target
        // Table[0].
        int table_index = 0;
        bool isTrash = false;

        // The scan reads every occupied seat. It records the target guest's table, and in
        // TUTOR_RESET it also queues steps for the other guests.
        for (int i = 0; i < MAX_SEAT; i++)
        {
            if (Table[i].exist && !Table[i].empty)
            {
                if (Table[i].guestObjectIndex == guest_index)
                    table_index = i;
                else if (type == CookingTaskForce.TutorType.TUTOR_RESET)
                {
                    // This puts the start time exactly eatingTime in the past, so currentTime
                    // minus eatingStartTime equals eatingTime and those guests count as done
                    // eating.
                    Guest_Sprite[Table[i].guestObjectIndex].eatingStartTime = currentTime - Guest_Sprite[Table[i].guestObjectIndex].eatingTime;

                    // One plate touch is queued for each other occupied table, plus a second touch
                    // if that guest's order has a dish. Example: with other guests at Table[1] and
                    // Table[3], both ordering dish foods, the steps are TABLE_1+1 twice, then
                    // TABLE_1+3 twice, then one TRASHBIN.
                    tutorialTouchBuffer[tutorialMaxIndex] = (_Cell_Type)((int)_Cell_Type.TABLE_1 + i);
                    tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
                    tutorialMaxIndex++;

                    if (Food_Sprite[(int)Guest_Sprite[Table[i].guestObjectIndex].orderFood].haveDish)
                    {
                        tutorialTouchBuffer[tutorialMaxIndex] = (_Cell_Type)((int)_Cell_Type.TABLE_1 + i);
                        tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
                        tutorialMaxIndex++;
                        isTrash = true;
                    }
                }
            }
        }

        // Only one TRASHBIN step is added, however many tables needed a second touch.
        if (isTrash)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.TRASHBIN;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }

        // Each food gets its own chain of station touches. A food with no branch here adds no
        // station steps, and the serving steps below still apply. Some branches also pass a key to
        // MakeTutorialGuide.
        if (food == _Food_Type.SERVICE_FOOD)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.SERVICE_FOOD_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("service");
        }
        else if (food == _Food_Type.PPOKI)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.PPOKI_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.FISH_CAKE)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.FISH_CAKE_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.RICE)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RICE_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.ICECREAM)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.ICECREAM_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("icecream");
        }
        else if (food == _Food_Type.COKE)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.COKE_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.SPRITE)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.SPRITE_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.HOTDOG_COM)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.HOTDOG_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RED_SAUCE;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("hotdog");
        }
        else if (food == _Food_Type.SKEWER_COM)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.SKEWER_MAKER;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.BLUE_SAUCE;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("skewer");
        }
        else if (food == _Food_Type.POTBINGSU)
        {
            // The same cell is queued twice. The second copy carries AFTER_BENDING_MACHINE, so the
            // two touches are told apart by status rather than by cell.
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_BINGSU;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_BINGSU;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;

            // RED_BEANS comes after both bingsu station touches, which matches BINGSU taking a
            // TOPPING_POT step in setFoodVar.
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RED_BEANS;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("potbingsu");
        }
        else if (food == _Food_Type.KIMBOB)
        {
            // KIMBOB and SOONDAE start at different center cells but share a final
            // CENTER_FOOD_READY step tagged AFTER_GRANDMA.
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_RIGHT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_READY;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_GRANDMA;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.SOONDAE)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.CENTER_FOOD_READY;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_GRANDMA;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.FRUIT_COM_1)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.FRUIT_1;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.MIXER_1;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.MIXER_1;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;

            MakeTutorialGuide("fruit");
        }
        else if (food == _Food_Type.FRUIT_COM_2)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.FRUIT_2;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.MIXER_2;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.MIXER_2;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;

            MakeTutorialGuide("fruit");
        }
        else if (food == _Food_Type.FRY_COM_1)
        {
            // Fry combos take an ingredient from a left-side table to RIGHTSIDE_COOK_LEFT, and
            // noodle combos take one from a right-side table to LEFTSIDE_COOK_LEFT. In both, the
            // second cooker touch is tagged AFTER_BENDING_MACHINE.
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_FOOD_TABLE_1;

            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;

            MakeTutorialGuide("fry_1");
        }
        else if (food == _Food_Type.FRY_COM_2)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_FOOD_TABLE_2;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.FRY_COM_3)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_FOOD_TABLE_3;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.NOODLE_COM_1)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_FOOD_TABLE_1;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;

            MakeTutorialGuide("noodle_1");
        }
        else if (food == _Food_Type.NOODLE_COM_2)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_FOOD_TABLE_2;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;
        }
        else if (food == _Food_Type.NOODLE_COM_3)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.RIGHTSIDE_FOOD_TABLE_3;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.LEFTSIDE_COOK_LEFT;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_BENDING_MACHINE;
            tutorialMaxIndex++;
        }

        // Magic sauce comes after the food is prepared and before it is served, so it is applied
        // while the food is still held.
        if (type == CookingTaskForce.TutorType.TUTOR_M || type == CookingTaskForce.TutorType.TUTOR_M_ALL)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.MAGIC_SAUCE;
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
            tutorialMaxIndex++;

            MakeTutorialGuide("magic");
        }

        // The serving touch on the guest's table is always queued, whatever the TutorType.
        tutorialTouchBuffer[tutorialMaxIndex] = (_Cell_Type)((int)_Cell_Type.TABLE_1 + table_index);
        tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
        tutorialMaxIndex++;

        // The full and reset types also walk through the end of the meal. That means an
        // AFTER_EATING touch on the same table and, for dish foods, a clear-and-trash pair.
        // Example: FRY_COM_1 with TUTOR_M_ALL at table_index 2 yields the three cooking steps,
        // then MAGIC_SAUCE, then TABLE_1+2 three times (the middle one AFTER_EATING), then
        // TRASHBIN.
        if (type == CookingTaskForce.TutorType.TUTOR_M_ALL ||
            type == CookingTaskForce.TutorType.TUTOR_ALL ||
            type == CookingTaskForce.TutorType.TUTOR_RESET)
        {
            tutorialTouchBuffer[tutorialMaxIndex] = (_Cell_Type)((int)_Cell_Type.TABLE_1 + table_index);
            tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.AFTER_EATING;
            tutorialMaxIndex++;


            // haveDish is read from Food_Sprite, so this depends on setFoodVar having already set
            // up this food.
            if (Food_Sprite[(int)food].haveDish)
            {
                tutorialTouchBuffer[tutorialMaxIndex] = (_Cell_Type)((int)_Cell_Type.TABLE_1 + table_index);
                tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
                tutorialMaxIndex++;

                tutorialTouchBuffer[tutorialMaxIndex] = _Cell_Type.TRASHBIN;
                tutorialTouchBufferStatus[tutorialMaxIndex] = _Tutor_Buffer_Status.NONE;
                tutorialMaxIndex++;
            }
        }

        // The arrow is shown right away only when the tutorial is on its first step. This makes
        // the first queued step visible without moving an arrow that is guiding a later one.
        if (tutorialIndex == 0)
        {
            showTutorialArrow();
        }
    }

    /// <summary>
    /// Shows the guide character and a text bubble for one numbered line, then plays the voice clip
    /// with the same name.
    /// </summary>
    private void MakeGirlGuide(int text_number)
    {
        tGirl.SetActive(true);
        tText.SetActive(true);

        // The sprite name is built from stageData.tutor_text[0] and text_number. If tutor_text[0]
        // were 2 and text_number 5, the name would be "tuto_2_5".
        tText.GetComponent<UISprite>().spriteName = "tuto_" + stageData.tutor_text[0] + "_" +
            text_number;

        // MakePixelPerfect sizes the sprite to its native pixel size after the swap, because the
        // new texture's dimensions can differ from the previous line's.
        tText.GetComponent<UISprite>().MakePixelPerfect();

        // Setting scale 1 before ScaleFrom lets the bubble grow from zero to full size over 0.4
        // seconds.
        tText.transform.localScale = new Vector3(1, 1, 1);
        iTween.ScaleFrom(tText, new Vector3(0f, 0f, 1f), 0.4f);

        // The audio path reuses the sprite name under VOICE_GAME_T, so each text sprite needs a
        // voice clip of the same name.
        Singleton<SoundManager>.Instance.PlayTutorAudio("VOICE_GAME_T/tuto_" + stageData.tutor_text[0] + "_" +
                                                        text_number);
    }
}

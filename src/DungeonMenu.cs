/*
 * Runs the dungeon entry panel, driven entirely by Messenger events that are registered while
 * enabled. "dungeonMenu_open" stores the chosen dungeon's info, fills its stats, tip and progress
 * bar, and animates the panel in. It places stash and portal cursors on the bar and resumes the
 * start button's blinking job. "dungeonMenu_back" reverses this and destroys those cursors.
 * "dungeonMenu_start" checks the entry fee and any saved run before closing the gates to load the
 * dungeon. "tutorialActivator" flips every tutorial flag together and keeps the checker icon in
 * step with them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonMenu : MonoBehaviour
{


    [SerializeField]
    GameObject obj_checker;

    [SerializeField]
    GameObject ps_sparks;

    [SerializeField]
    tk2dBaseSprite Sprite_bgBlack;
    [SerializeField]
    tk2dBaseSprite button_startSprite;
    [SerializeField]
    Transform selfTransform;
    #region info_vals
    /// <summary>
    /// Static, so the tip rotation carries on across menu openings; it always stays in 0..15.
    /// </summary>
    static public int tipID = 0;


    [SerializeField]
    tk2dTextMesh TMesh_MasterKeyAmount;

    [SerializeField]
    tk2dTextMesh TMesh_RelicAmount;

    [SerializeField]
    tk2dTextMesh TMesh_maxLevels;

    [SerializeField]
    GameObject obj_progress;
    [SerializeField]
    GameObject obj_states;

    [SerializeField]
    tk2dSprite buttonSprite;

    /// <summary>
    /// 0 shows the progress view and 1 shows the stats view; no other value is ever set.
    /// </summary>
    int menu_layer = 0;

    [SerializeField]
    tk2dTextMesh TMesh_ScoreAmount;

    [SerializeField]
    tk2dTextMesh TMesh_DungeonFloorAmount;

    [SerializeField]
    tk2dTextMesh TMesh_MonsterKilledAmount;

    [SerializeField]
    tk2dTextMesh TMesh_DungeonLeib;

    [SerializeField]
    tk2dTextMesh TMesh_Tips;

    [SerializeField]
    tk2dBaseSprite Sprite_Relic;


    [SerializeField]
    GameObject GameDoors;
    #endregion
    [SerializeField]
    dungeon_infoClass dInfo;

    /// <summary>
    /// Wraps the endless coSplash loop. It is created in Start, paused when the menu closes and
    /// resumed at the end of the open animation.
    /// </summary>
    CoroutineJob _job;
    #region ONENABLE ONDISABLE
    /// <summary>
    /// Each listener added here is removed in OnDisable with the same name and signature, so the
    /// delegates match.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("tutorialActivator", tutorialActivator);
        Messenger.AddListener("dungeonMenu_back", dungeonMenu_back);
        Messenger.AddListener("dungeonMenu_start", dungeonMenu_start);
        Messenger.AddListener("dungeonMenu_help", dungeonMenu_help);
        Messenger.AddListener("dungeonMenu_switchMenu", dungeonMenu_switchMenu);
        Messenger.AddListener<dungeon_infoClass>("dungeonMenu_open", dungeonMenu_open);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("tutorialActivator", tutorialActivator);
        Messenger.RemoveListener("dungeonMenu_back", dungeonMenu_back);
        Messenger.RemoveListener("dungeonMenu_start", dungeonMenu_start);
        Messenger.RemoveListener("dungeonMenu_help", dungeonMenu_help);
        Messenger.RemoveListener("dungeonMenu_switchMenu", dungeonMenu_switchMenu);
        Messenger.RemoveListener<dungeon_infoClass>("dungeonMenu_open", dungeonMenu_open);
    }

    #endregion
    void Start()
    {
        _job = CoroutineJob.Make(coSplash());


        // The checker is shown only while notify_firstDoor is false. If the key is missing, the
        // checker keeps its scene state.
        if (globalVals.notifyInfo_bools.ContainsKey("notify_firstDoor"))
        {
            if (globalVals.notifyInfo_bools["notify_firstDoor"])
            {
                obj_checker.SetActive(false);
            }
            else
            {
                obj_checker.SetActive(true);
            }
        }

    }
    /// <summary>
    /// Toggles between the two layers, 0 to 1 or 1 to 0, and then redraws.
    /// </summary>
    void dungeonMenu_switchMenu()
    {
        if (menu_layer == 0)
        {
            menu_layer = 1;
            
        }
        else
        {
            menu_layer = 0;
        }
        RenderMenu();
    }
    public void RenderMenu()
    {
        // The button shows the sprite for the view that a press will switch to.
        if (menu_layer == 0)
        {
            obj_progress.SetActive(true);
            obj_states.SetActive(false);
            buttonSprite.SetSprite("button_menuStats");
        }
        else
        {
            buttonSprite.SetSprite("button_menuProgress");
            obj_progress.SetActive(false);
            obj_states.SetActive(true);
        }


    }




    /// <summary>
    /// Toggles all tutorial flags as a group, keyed off notify_firstDoor. If it is true, every
    /// listed flag is set to false and the checker is shown; otherwise every flag is set to true
    /// and the checker is hidden. Afterwards, the rule in Start (checker visible only when the
    /// flags are false) holds again. Indexing notify_firstDoor requires the key to exist, unlike in
    /// Start.
    /// </summary>
    void tutorialActivator()
    {
        if (globalVals.notifyInfo_bools["notify_firstDoor"])
        {
            obj_checker.SetActive(true);
            globalVals.notifyInfoCurse_bools["card_heroPoison"] = false;
            globalVals.notifyInfoCurse_bools["card_corrosion"] = false;
            globalVals.notifyInfoCurse_bools["card_horrendous"] = false;
            globalVals.notifyInfoCurse_bools["card_heroWeaken"] = false;
            globalVals.notifyInfoCurse_bools["card_mDangerous"] = false;
            globalVals.notifyInfoCurse_bools["card_leader"] = false;
            globalVals.notifyInfoCurse_bools["card_evilMark"] = false;
            globalVals.notifyInfoCurse_bools["card_ally"] = false;
            globalVals.notifyInfoCurse_bools["card_stun"] = false;
            globalVals.notifyInfo_bools["notify_firstInventory"] = false;
            globalVals.notifyInfo_bools["notify_firstStartDungeon"] = false;
            globalVals.notifyInfo_bools["notify_firstSpoil"] = false;
            globalVals.notifyInfo_bools["notify_firstDoor"] = false;
            globalVals.notifyInfo_bools["notify_firstSpell"] = false;
            globalVals.notifyInfo_bools["notify_firstDeathAppear"] = false;
            globalVals.notifyInfo_bools["notify_firstTotem"] = false;
            globalVals.notifyInfo_bools["notify_firstMonster"] = false;
            globalVals.notifyInfo_bools["notify_firstally"] = false;
            globalVals.notifyInfo_bools["notify_firstBattle"] = false;
            globalVals.notifyInfo_bools["notify_key"] = false;
            globalVals.notifyInfo_bools["notify_firstItemToLose"] = false;
            globalVals.notifyInfo_bools["goblinQuest_01"] = false;
            globalVals.notifyInfo_bools["notify_tutorBonuses"] = false;
            globalVals.notifyInfo_bools["notify_chooseHeroTutor"] = false;
            globalVals.notifyInfo_bools["notify_firstMasterKey"] = false;
            globalVals.notifyInfo_bools["dialog_firstLoot"] = false;
            
            globalVals.notifyInfo_bools["dialog_firstPortal"] = false;
            globalVals.notifyInfo_bools["notify_firstStartDungeonHearts"] = false;


            globalVals.notifyInfo_bools["notify_glossary"] = false;
            
            globalVals.notifyInfo_bools["notify_crystals"] = false;
            globalVals.notifyInfo_bools["notify_totemshield"] = false;
            globalVals.notifyInfo_bools["notify_totemheal"] = false;
            globalVals.notifyInfo_bools["notify_totemrandomTrap"] = false;
            globalVals.notifyInfo_bools["notify_endSpoils"] = false;
        }
        else
        {
            obj_checker.SetActive(false);
            globalVals.notifyInfo_bools["notify_crystals"] = true;
            globalVals.notifyInfoCurse_bools["card_heroPoison"] = true;
            globalVals.notifyInfoCurse_bools["card_corrosion"] = true;
            globalVals.notifyInfoCurse_bools["card_horrendous"] = true;
            globalVals.notifyInfoCurse_bools["card_heroWeaken"] = true;
            globalVals.notifyInfoCurse_bools["card_mDangerous"] = true;
            globalVals.notifyInfoCurse_bools["card_leader"] = true;
            globalVals.notifyInfoCurse_bools["card_evilMark"] = true;
            globalVals.notifyInfoCurse_bools["card_ally"] = true;
            globalVals.notifyInfoCurse_bools["card_stun"] = true;
            globalVals.notifyInfo_bools["notify_firstInventory"] = true;
            globalVals.notifyInfo_bools["notify_firstStartDungeon"] = true;
            globalVals.notifyInfo_bools["notify_firstSpoil"] = true;
            globalVals.notifyInfo_bools["notify_firstDoor"] = true;
            globalVals.notifyInfo_bools["notify_firstSpell"] = true;
            globalVals.notifyInfo_bools["notify_firstDeathAppear"] = true;
            globalVals.notifyInfo_bools["notify_firstTotem"] = true;
            globalVals.notifyInfo_bools["notify_firstMonster"] = true;
            globalVals.notifyInfo_bools["notify_firstally"] = true;
            globalVals.notifyInfo_bools["notify_firstBattle"] = true;
            globalVals.notifyInfo_bools["notify_key"] = true;
            globalVals.notifyInfo_bools["notify_firstItemToLose"] = true;
            globalVals.notifyInfo_bools["goblinQuest_01"] = true;
            globalVals.notifyInfo_bools["notify_tutorBonuses"] = true;
            globalVals.notifyInfo_bools["notify_chooseHeroTutor"] = true;
            globalVals.notifyInfo_bools["notify_firstMasterKey"] = true;
            globalVals.notifyInfo_bools["dialog_firstLoot"] = true;
            
            globalVals.notifyInfo_bools["dialog_firstPortal"] = true;
            globalVals.notifyInfo_bools["notify_firstStartDungeonHearts"] = true;


            globalVals.notifyInfo_bools["notify_glossary"] = true;
            
            globalVals.notifyInfo_bools["notify_totemshield"] = true;
            globalVals.notifyInfo_bools["notify_totemheal"] = true;
            globalVals.notifyInfo_bools["notify_totemrandomTrap"] = true;
            globalVals.notifyInfo_bools["notify_endSpoils"] = true;
        }

          
        
    }


    /// <summary>
    /// A single 1-second flash to 0.4 grey and back, followed by a 1-second wait.
    /// </summary>
    IEnumerator coBlink()
    {
        Tween._ChangeColor<tk2dBaseSprite>(button_startSprite.gameObject, new Color(0, 0, 0, 1), new Color(0.4f, 0.4f, 0.4f, 1), 1.0f, null, EasingType.Sine, Easing.EaseWithReturn);

        yield return new WaitForSeconds(1f);
    }

    void dungeonMenu_back()
    {
        StartCoroutine(coBackMenu());
    }
    /// <summary>
    /// Pauses the blink job first, so it does not keep tweening while the panel is hidden.
    /// </summary>
    IEnumerator coBackMenu()
    {
        _job.pause();
        // The panel slides up to y 1020 over 0.25 seconds. The background fade starts 0.1 seconds
        // in and lasts 0.35 seconds, taking alpha from 0.8 to 0.
        Tween.MoveLerp(selfTransform, new Vector3(0f, 0, -1), new Vector3(0, 1020, -1), 0.25f, null, EasingType.Sine, Easing.EaseIn);

        yield return new WaitForSeconds(0.1f);
        Tween.ChangeColor<tk2dBaseSprite>(Sprite_bgBlack.gameObject, new Color(0, 0, 0, 0.8f), new Color(0, 0, 0, 0), 0.35f, null, EasingType.Sine, Easing.EaseIn);

        yield return new WaitForSeconds(0.35f);

        // Cursors are destroyed only after the fade has finished. The list is then cleared so the
        // next opening starts empty.
        if (objs_pointers.Count > 0)
        {
            for (int i = 0; i < objs_pointers.Count; i++)
            {
                Destroy(objs_pointers[i].gameObject);
            }
        }


        objs_pointers.Clear();
        Sprite_bgBlack.gameObject.SetActive(false);
        selfTransform.gameObject.SetActive(false);
    }
    /// <summary>
    /// The menu proceeds to loading only when the fee is affordable (or HCE is set) and no raw save
    /// exists. Both other cases spawn a prefab and return.
    /// </summary>
    void dungeonMenu_start()
    {
        
        // For example, a fee of 3 with 2 hearts blocks entry; a fee of 3 with 3 hearts passes.
        if (!globalVals.HCE && globalVals.dInfo.enterFee > globalVals.heartContainer_amount)
        {
            // The prefab is placed at a far-off position and receives no parent.
            Instantiate(Resources.Load("prefabs/event_lackOfMeat"), new Vector3(-99999, 999999, -1), Quaternion.identity);
            return;
        }else
        {
            // The fee is taken only for a fresh run; an existing raw save asks whether to resume it
            // or start anew (Event_savedGame, which takes the fee for a new run).
            if (globalVals.dInfo.RawSave==null|| globalVals.dInfo.RawSave.Count == 0)
            {
                // Broadcasts only when a listener is registered, passing the fee as a negative
                // change.
                if (Messenger.eventTable.ContainsKey("ChangeMeatValue"))
                {
                    Messenger.Broadcast("ChangeMeatValue", -globalVals.dInfo.enterFee);
                }
            }
            else
            {
                Instantiate(Resources.Load("prefabs/event_savedGame"));
                return;
            }
            
        }


        StartCoroutine(coDungeonMenu_start());
    }
    /// <summary>
    /// Stops the sparks, fades out the music, plays the start sound and hides the map music. The
    /// gates close 0.2 seconds later.
    /// </summary>
    IEnumerator coDungeonMenu_start()
    {
        ps_sparks.SetActive(false);
        soundManager.FadeMusic("gameMusic", -1f, 0f, 1f, null,EasingType.Sine,Easing.EaseOut);
        soundManager.playSound(Resources.Load("sounds/quest_start") as AudioClip, 1f, 1f, false);

        gameState.Instance.mapMusic.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        // Runs on gameState.Instance, so this coroutine is not tied to the menu object's lifetime;
        // LoadDungeon is passed for closeGates to use.
        gameState.Instance.StartCoroutine(gameState.Instance.closeGates(gameState.Instance.LoadDungeon, GameDoors));
        yield return 0;
    }
    void dungeonMenu_help()
    {
    }

    /// <summary>
    /// Holds the cursor objects created by coDungeonMenu_open until coBackMenu destroys them.
    /// </summary>
    List<GameObject> objs_pointers = new List<GameObject>();

    [SerializeField]
    tk2dTiledSprite sprite_bar;
    /// <summary>
    /// Overwrites the serialized dInfo, which coDungeonMenu_open later reads for the dungeon id and
    /// the floor count.
    /// </summary>
    void dungeonMenu_open(dungeon_infoClass dInfo)
    {
        this.dInfo = dInfo;
        showTips();
        TMesh_DungeonLeib.text = dInfo.name;
        TMesh_DungeonLeib.maxChars = TMesh_DungeonLeib.text.Length;
        TMesh_DungeonLeib.Commit();
        // The floor text and the bar use the clamped value. For example, bestDungeonRun 25 with 20
        // floors shows "20/20".
        int bestLevel = Mathf.Clamp(dInfo.bestDungeonRun, 0, dInfo.dungeonFloors);
        TMesh_DungeonFloorAmount.text = bestLevel + "/" + dInfo.dungeonFloors;
        TMesh_ScoreAmount.text = globalVals.BestGameScore.ToString();
        TMesh_MonsterKilledAmount.text = dInfo.monstersKilled + "";
        // Unlike the floor text, this shows bestDungeonRun unclamped.
        TMesh_maxLevels.text = dInfo.bestDungeonRun.ToString();
        TMesh_RelicAmount.text = dInfo.relicPiecesAmount + "/4";




        // The bar width maps progress onto 300 units. For example, 5 of 20 floors gives 0.25 × 300
        // = 75 wide, at a fixed height of 24.5.
        float calcVal = ((System.Convert.ToSingle(bestLevel)) / (System.Convert.ToSingle (dInfo.dungeonFloors))) * 300.0f;
        sprite_bar.dimensions = new Vector2(calcVal, 24.5f);
        RenderMenu();
        StartCoroutine(coDungeonMenu_open());

    }


    void showTips()
    {
        // Reads the tip for the current id and only then advances it, so 16 tips keyed "0" to "15"
        // repeat in order.
        TMesh_Tips.text = res.localization["DungeonMenuTips"][tipID.ToString()];
        TMesh_Tips.maxChars = TMesh_Tips.text.Length;
        TMesh_Tips.Commit();
        tipID++;
        if (tipID > 15)
        {
            tipID = 0;
        }
    }
    private IEnumerator coDungeonMenu_open()
    {
        ps_sparks.SetActive(true);
        Sprite_bgBlack.gameObject.SetActive(true);
        selfTransform.gameObject.SetActive(true);


        // The fade to 0.8 alpha lasts 0.55 seconds. The panel starts moving 0.25 seconds in, while
        // the fade is still running.
        Tween.ChangeColor<tk2dBaseSprite>(Sprite_bgBlack.gameObject, new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.8f), 0.55f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.25f);
        // Drops from y 1020 to -50 over 0.2 seconds, then settles from -50 to 0 over 0.2 seconds,
        // giving a small overshoot. The entry for selfTransform is removed from
        // Tween.transfromVals between the two moves.
        Tween.MoveLerp(selfTransform, new Vector3(0f, 1020, -1), new Vector3(0, -50, -1), 0.2f, null, EasingType.Linear, Easing.EaseOut);
        yield return new WaitForSeconds(0.17f);
        Tween.transfromVals.Remove(selfTransform);
        Tween.MoveLerp(selfTransform, new Vector3(0f, -50f, -1), new Vector3(0, 0, -1), 0.2f, null, EasingType.Linear, Easing.EaseIn);
        yield return new WaitForSeconds(0.21f);
        #region STASH_CURSOR
        float xOffset = 156f;
        float yOffset = 410f;

        // A saved stash string holds three '_'-separated integers, which are passed in order to
        // heroStashVals along with the dungeon id. An empty string clears the stash. With no
        // entry, the stash values already set are left as they are.
        if (globalVals.STASHSAVED.ContainsKey(dInfo.id))
        {

            if (globalVals.STASHSAVED[dInfo.id] != string.Empty)
            {
                string[] stashRaw = globalVals.STASHSAVED[dInfo.id].Split('_');
                globalVals.heroStashVals = new heroStashVals(System.Convert.ToInt32(stashRaw[0]), System.Convert.ToInt32(stashRaw[1]), System.Convert.ToInt32(stashRaw[2]), dInfo.id);
            }
            else
            {
                globalVals.heroStashVals = null;
            }
        }
        // A stash level of 0 produces no cursor.
        if (globalVals.heroStashVals != null)
        {
            if (globalVals.heroStashVals.stashLevel != 0)
            {
                // The cursor's x is 156 plus the same 0..300 bar scale. For example, level 10 of
                // 20 floors gives x = 156 + 150 = 306, at y 410 and z -55.
                float stashPos = (System.Convert.ToSingle(globalVals.heroStashVals.stashLevel) / System.Convert.ToSingle(dInfo.dungeonFloors)) * 300.0f;
                stashPos = Mathf.Clamp(stashPos, 0,300);
                GameObject o = Instantiate(Resources.Load("prefabs/cursor_item"), new Vector3(xOffset + stashPos, yOffset, -55), Quaternion.identity) as GameObject;
                o.GetComponent<CursorItem>().INI("cursor_stash", globalVals.heroStashVals.stashLevel, true);
                objs_pointers.Add(o);
                // Parenting to obj_progress makes the cursor show and hide with the progress view.
                o.transform.parent = obj_progress.transform;
            }
        }

        #endregion

        // -1 means no saved level. A saved portal cursor uses the same placement as the stash
        // cursor.
        int savedLevel = -1;
        if (globalVals.LEVELSAVED.ContainsKey(dInfo.id))
        {
            savedLevel = globalVals.LEVELSAVED[dInfo.id];
        }

        if (savedLevel != -1)
        {
            float stashPos = (System.Convert.ToSingle(savedLevel) / System.Convert.ToSingle(dInfo.dungeonFloors)) * 300f;
            stashPos = Mathf.Clamp(stashPos, 0, 300);
            GameObject o = Instantiate(Resources.Load("prefabs/cursor_item"), new Vector3(xOffset + stashPos, yOffset, -55), Quaternion.identity) as GameObject;

            o.GetComponent<CursorItem>().INI("cursor_portal", savedLevel, true);
            objs_pointers.Add(o);
            // The parent is immediately replaced, so the cursor ends up under obj_progress.
            o.transform.parent = selfTransform;
            o.transform.parent = obj_progress.transform;
        }

        // Starts the blink job's coroutine and unpauses it, undoing the pause made in coBackMenu.
        StartCoroutine(_job.startAsCoroutine());

        _job.unpause();

        
    }



    /// <summary>
    /// An endless loop: every 1.05 seconds it starts a 1-second flash to 0.25 grey and back. It
    /// runs only through _job, which can pause it.
    /// </summary>
    IEnumerator coSplash()
    {
        while (true)
        {
            Tween.ChangeColor<tk2dBaseSprite>(button_startSprite.gameObject, new Color(0, 0, 0, 1), new Color(0.25f, 0.25f, 0.25f, 1), 1.0f, null, EasingType.Sine, Easing.EaseWithReturn);
            yield return new WaitForSeconds(1.05f);
        }
    }

}

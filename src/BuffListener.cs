/*
 * Maps string keys to game-effect handlers and runs them when other game code asks. Awake fills
 * five lookup tables: inventory button actions (many with a remove_ counterpart), named buff
 * callbacks run through Invoke(string), on-board hex items, dungeon traits and hero perks or
 * flaws. GetDungeonTraitBuff, GetInventoryBuffs and the hero-perk handlers subscribe these to
 * Messenger events, while ActivateBuff, Invoke and the ItemActions table run them directly. The
 * handlers change shared state on HeroClass.Instance, MonsterClass.Instance, gameVals.Instance and
 * gameController.Instance, plus this class's static gold and mana modifiers, and they pace visual
 * effects with coroutines or Unity's delayed Invoke before applying values. Instance creates the
 * single component on first use, so the tables are filled before any lookup runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffListener : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance, assigned only inside that getter.
    /// </summary>
    private static BuffListener instance;
    /// <summary>
    /// Gold multiplier for dungeon traits. It starts at 1, and dungeon trait dungeonTrait_treasures
    /// sets it to 3. Nothing in this class sets it back to 1.
    /// </summary>
    public static int GOLDRATE_DUNGEONTRAIT = 1;
    /// <summary>
    /// Extra mana added on top of the base 1 each time exploreBlock_addManaEnd runs.
    /// dungeonTrait_mana raises it by one and dungeonTrait_noMana lowers it by one. For example, a
    /// value of -1 makes each exploration grant 0 mana.
    /// </summary>
    public static int EXTRA_MANAPOINTS;
    /// <summary>
    /// Value the countdown traits (dynamite, dragon gas) reset dungeonTraitTimer to after each
    /// firing. With a value of 4, the trait fires on every fourth call once the timer has been set
    /// to 4.
    /// </summary>
    public int dungeonTraitTime_max;
    /// <summary>
    /// Countdown shared by dungeonTrait_dynamite and dungeonTrait_dragonGas. Each call lowers it by
    /// one and fires only when it reaches exactly 0. The current value is pushed to the trait GUI
    /// after every call.
    /// </summary>
    public int dungeonTraitTimer;
    /// <summary>
    /// Set while a fireball-master projectile is in flight, and cleared by
    /// coH_fireballMesterHandler after its wait. While it is set, h_fireBallMasterHandler launches
    /// nothing.
    /// </summary>
    private bool isFireBallMasterWork;
    /// <summary>
    /// Named callbacks run through Invoke(string). Keys not found in the table are ignored there.
    /// </summary>
    public Dictionary<string, Callback> BuffList = new Dictionary<string, Callback>();
    /// <summary>
    /// Hero perks and flaws keyed by perkID. ActivateBuff calls them with the perk's Hashtable.
    /// </summary>
    public Dictionary<string, Action<Hashtable>> TraitsHeroList = new Dictionary<string, Action<Hashtable>>();
    /// <summary>
    /// Dungeon trait callbacks. GetDungeonTraitBuff attaches one of them to a Messenger event.
    /// </summary>
    public Dictionary<string, Callback> TraitsDungeonList = new Dictionary<string, Callback>();
    /// <summary>
    /// Inventory button actions. Keys starting with remove_ undo the state, listener or buff that
    /// the matching key added.
    /// </summary>
    public Dictionary<string, Action<ButtonInventory>> ItemActions = new Dictionary<string, Action<ButtonInventory>>();
    /// <summary>
    /// Handlers for items lying on board hexes. Most of them call handler.DestroyHex themselves, or
    /// leave that to chooseEnemy once a target is picked.
    /// </summary>
    public Dictionary<string, Action<Hex_GameItem>> BuffList_GameItems = new Dictionary<string, Action<Hex_GameItem>>();
    public Dictionary<string, Callback<Artifact>> BuffArtifactList = new Dictionary<string, Callback<Artifact>>();
    /// <summary>
    /// Pool of sound names for coin effects. A random index from Random.Range(0, Length) picks one;
    /// the int overload excludes the upper bound, so index 2 never occurs.
    /// </summary>
    private string[] coinDrops = new string[] { "coin_drop1", "coin_drop2" };
    /// <summary>
    /// Pool of swing sounds picked at random in the same way for thrown-item hits.
    /// </summary>
    private string[] throwattackSounds = new string[] { "swing", "swing2", "swing3" };

    public static BuffListener Instance
    {
        get
        {
            // Lazily creates a GameObject carrying this component the first time Instance is read.
            if(instance == null)
            {
                // AddComponent runs Awake at once on an active object, so every lookup table is
                // already filled when the getter returns.
                instance = new GameObject("BuffListener").AddComponent<BuffListener>();
                // Passing the component makes Unity keep its GameObject alive across scene loads,
                // so the same tables and static modifiers persist.
                UnityEngine.Object.DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Overloads MonoBehaviour.Invoke. A single string argument reaches this method, while
    /// Invoke(name, delay) calls elsewhere in this class still use Unity's delayed call. Types
    /// missing from BuffList do nothing.
    /// </summary>
    public void Invoke(string type)
    {
        if(BuffList.ContainsKey(type))
        {
            BuffList[type].Invoke();
        }
    }

    private void OnDisable()
    {
    }

    public void selfcreate()
    {
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so every key may be registered only once per
    /// instance. Other code looks up these exact strings, so renaming a key here breaks the caller.
    /// </summary>
    private void Awake()
    {
        ItemActions.Add("dagger_pierce",new Action<ButtonInventory>(dagger_pierce));
        ItemActions.Add("staff_removeAllTotems", new Action<ButtonInventory>(staff_removeAllTotems));
        ItemActions.Add("item_agility", new Action<ButtonInventory>(item_agility));
        ItemActions.Add("item_manaNextLevel", new Action<ButtonInventory>(item_manaNextLevel));
        ItemActions.Add("item_magicResist", new Action<ButtonInventory>(item_magicResist));
        ItemActions.Add("item_heartsMoreHeal", new Action<ButtonInventory>(item_heartsMoreHeal));
        ItemActions.Add("item_poison", new Action<ButtonInventory>(item_poison));
        ItemActions.Add("item_magicResistPassive", new Action<ButtonInventory>(item_magicResistPassive));
        ItemActions.Add("item_agilityPassive", new Action<ButtonInventory>(item_agilityPassive));
        ItemActions.Add("item_sell", new Action<ButtonInventory>(item_sell));
        ItemActions.Add("item_trapImmune", new Action<ButtonInventory>(item_trapImmune));
        ItemActions.Add("item_invisible", new Action<ButtonInventory>(item_invisible));
        ItemActions.Add("item_revealTraps", new Action<ButtonInventory>(item_revealTraps));
        ItemActions.Add("item_revealTreasures", new Action<ButtonInventory>(item_revealTreasures));
        ItemActions.Add("item_toghness", new Action<ButtonInventory>(item_toghness));
        ItemActions.Add("item_armor", new Action<ButtonInventory>(item_armor));
        ItemActions.Add("item_vampiric", new Action<ButtonInventory>(item_vampiric));
        ItemActions.Add("item_mazahizm", new Action<ButtonInventory>(item_mazahizm));
        ItemActions.Add("item_hammerBash", new Action<ButtonInventory>(item_hammerBash));
        ItemActions.Add("item_crushArmorAll", new Action<ButtonInventory>(item_crushArmorAll));
        ItemActions.Add("item_armorChance", new Action<ButtonInventory>(item_armorChance));
        ItemActions.Add("item_blockCash", new Action<ButtonInventory>(item_blockCash));
        ItemActions.Add("sword_suddenAttack", new Action<ButtonInventory>(sword_suddenAttack));
        ItemActions.Add("crossbow_Attack", new Action<ButtonInventory>(crossbow_Attack));
        ItemActions.Add("sword_hitEnemy", new Action<ButtonInventory>(sword_hitEnemy));
        ItemActions.Add("dagger_hitEnemies25", new Action<ButtonInventory>(dagger_hitEnemies25));
        ItemActions.Add("item_healNextLevel", new Action<ButtonInventory>(item_healNextLevel));
        ItemActions.Add("item_heal", new Action<ButtonInventory>(item_heal));
        ItemActions.Add("remove_dagger_pierce", new Action<ButtonInventory>(remove_dagger_pierce));
        ItemActions.Add("remove_sword_suddenAttack", new Action<ButtonInventory>(remove_sword_suddenAttack));
        ItemActions.Add("remove_crossbow_Attack", new Action<ButtonInventory>(remove_crossbow_Attack));
        ItemActions.Add("remove_item_healNextLevel", new Action<ButtonInventory>(remove_item_healNextLevel));
        ItemActions.Add("remove_item_heartsMoreHeal", new Action<ButtonInventory>(remove_item_heartsMoreHeal));
        ItemActions.Add("remove_item_magicResistPassive", new Action<ButtonInventory>(remove_item_magicResistPassive));
        ItemActions.Add("remove_item_agilityPassive", new Action<ButtonInventory>(remove_item_agilityPassive));
        ItemActions.Add("remove_item_revealTraps", new Action<ButtonInventory>(remove_item_revealTraps));
        ItemActions.Add("remove_item_revealTreasures", new Action<ButtonInventory>(remove_item_revealTreasures));
        ItemActions.Add("remove_item_toghness", new Action<ButtonInventory>(remove_item_toghness));
        ItemActions.Add("remove_item_vampiric", new Action<ButtonInventory>(remove_item_vampiric));
        ItemActions.Add("remove_item_mazahizm", new Action<ButtonInventory>(remove_item_mazahizm));
        ItemActions.Add("remove_item_hammerBash", new Action<ButtonInventory>(remove_item_hammerBash));
        ItemActions.Add("remove_item_armorChance", new Action<ButtonInventory>(remove_item_armorChance));

        // Named callbacks for cards, passive towers and an NPC quest, reachable through
        // Invoke(string).
        this.BuffList.Add("card_heroPoison",new Callback(hero_poison));
        this.BuffList.Add("passiveTower_gold",new Callback(passiveTower_gold));
        this.BuffList.Add("npcGoblinQquest01", new Callback(npcGoblinQquest01));
        this.BuffList.Add("passiveTower_WeaponBoost01", new Callback(passiveTower_WeaponBoost01));
        this.BuffList.Add("passiveTower_HealthBoost01", new Callback(passiveTower_HealthBoost01));
        // A remove_ key registered after the BuffList entries. It still goes into ItemActions and
        // pairs with item_manaNextLevel.
        this.ItemActions.Add("remove_item_manaNextLevel", new Action<ButtonInventory>(remove_item_manaNextLevel));

        // Hex item handlers. Each takes the Hex_GameItem the player opened.
        this.BuffList_GameItems.Add("AddMaxHP", new Action<Hex_GameItem>(gItems_AddMaxHP));
        this.BuffList_GameItems.Add("AddHP", new Action<Hex_GameItem>(gItems_AddHP));
        this.BuffList_GameItems.Add("AddHPBlocks", new Action<Hex_GameItem>(gItems_AddHPBlocks));
        this.BuffList_GameItems.Add("MonsterPoison", new Action<Hex_GameItem>(gItems_MonsterPoison));
        this.BuffList_GameItems.Add("AddArmor", new Action<Hex_GameItem>(gItems_AddArmor));
        this.BuffList_GameItems.Add("MonsterStun", new Action<Hex_GameItem>(gItems_MonsterStun));
        this.BuffList_GameItems.Add("AddMana", new Action<Hex_GameItem>(gItems_AddMana));
        this.BuffList_GameItems.Add("RestoreSpells", new Action<Hex_GameItem>(gItems_RestoreSpells));
        this.BuffList_GameItems.Add("MonsterKill", new Action<Hex_GameItem>(gItems_MonsterKill));
        this.BuffList_GameItems.Add("SplashDamage", new Action<Hex_GameItem>(gItems_SplashDamage));
        this.BuffList_GameItems.Add("MonsterThrow", new Action<Hex_GameItem>(gItems_MonsterThrow));
        this.BuffList_GameItems.Add("GoldMining", new Action<Hex_GameItem>(gItems_GoldMining));
        this.BuffList_GameItems.Add("AddDodge", new Action<Hex_GameItem>(gItems_AddDodge));
        this.BuffList_GameItems.Add("AddInvisibility", new Action<Hex_GameItem>(gItems_AddInvisibility));
        this.BuffList_GameItems.Add("MonsterBlind", new Action<Hex_GameItem>(gItems_MonsterBlind));
        this.BuffList_GameItems.Add("MonsterDisarm", new Action<Hex_GameItem>(gItems_MonsterDisarm));

        // Dungeon traits. None of them runs until GetDungeonTraitBuff ties one to an event.
        TraitsDungeonList.Add("dungeonTrait_blackBlood",new Callback(dungeonTrait_blackBlood));
        TraitsDungeonList.Add("dungeonTrait_dragonGas", new Callback(dungeonTrait_dragonGas));
        TraitsDungeonList.Add("dungeonTrait_stoneGolem", new Callback(dungeonTrait_stoneGolem));
        TraitsDungeonList.Add("dungeonTrait_mana", new Callback(dungeonTrait_mana));
        TraitsDungeonList.Add("dungeonTrait_noMana", new Callback(dungeonTrait_noMana));
        TraitsDungeonList.Add("dungeonTrait_heroTomb",new Callback(dungeonTrait_heroTomb));
        TraitsDungeonList.Add("dungeonTrait_healPool", new Callback(dungeonTrait_healPool));
        TraitsDungeonList.Add("dungeonTrait_dynamite", new Callback(dungeonTrait_dynamite));
        TraitsDungeonList.Add("dungeonTrait_goblinSmith", new Callback(dungeonTrait_goblinSmith));
        TraitsDungeonList.Add("dungeonTrait_blackPool", new Callback(dungeonTrait_blackPool));
        TraitsDungeonList.Add("dungeonTrait_treasures", new Callback(dungeonTrait_treasures));

        // Hero perks; the flaw_ entries at the end share the same table and are activated the same
        // way.
        TraitsHeroList.Add("h_leader",new Action<Hashtable>(h_leader));
        TraitsHeroList.Add("h_spikes", new Action<Hashtable>(h_spikes));
        TraitsHeroList.Add("h_looter",new Action<Hashtable>(h_looter));
        TraitsHeroList.Add("h_endurance",new Action<Hashtable>(h_endurance));
        TraitsHeroList.Add("h_superstition",new Action<Hashtable>(h_superstition));
        TraitsHeroList.Add("h_dualWeapon", new Action<Hashtable>(h_dualWeapon));
        TraitsHeroList.Add("h_ironSkin", new Action<Hashtable>(h_ironSkin));
        TraitsHeroList.Add("h_survivability", new Action<Hashtable>(h_survivability));
        TraitsHeroList.Add("h_duelMaster", new Action<Hashtable>(h_duelMaster));
        TraitsHeroList.Add("h_tank", new Action<Hashtable>(h_tank));
        TraitsHeroList.Add("h_hardBlow", new Action<Hashtable>(h_hardBlow));
        TraitsHeroList.Add("h_eagleEye", new Action<Hashtable>(h_eagleEye));
        TraitsHeroList.Add("h_marader", new Action<Hashtable>(h_marader));
        TraitsHeroList.Add("h_piercing", new Action<Hashtable>(h_piercing));

        TraitsHeroList.Add("h_dirtyStrike", new Action<Hashtable>(h_dirtyStrike));
        TraitsHeroList.Add("h_manaeater", new Action<Hashtable>(h_manaeater));
        TraitsHeroList.Add("h_spellExpert", new Action<Hashtable>(h_spellExpert));
        TraitsHeroList.Add("h_warlock", new Action<Hashtable>(h_warlock));
        TraitsHeroList.Add("h_protectionWave", new Action<Hashtable>(h_protectionWave));
        TraitsHeroList.Add("h_fireballMaster", new Action<Hashtable>(h_fireballMaster));
        TraitsHeroList.Add("h_cautious", new Action<Hashtable>(h_cautious));
        TraitsHeroList.Add("h_traveller", new Action<Hashtable>(h_traveller));
        TraitsHeroList.Add("h_alchemy", new Action<Hashtable>(h_alchemy));
        TraitsHeroList.Add("h_bloodMage", new Action<Hashtable>(h_bloodMage));
        TraitsHeroList.Add("h_manaProtection", new Action<Hashtable>(h_manaProtection));
        TraitsHeroList.Add("flaw_dumhead", new Action<Hashtable>(flaw_dumhead));
        TraitsHeroList.Add("flaw_badArmor", new Action<Hashtable>(flaw_badArmor));
        TraitsHeroList.Add("flaw_arrogance", new Action<Hashtable>(flaw_arrogance));
    }

    private void RemoveAll(string id, Callback act)
    {
        // Calls RemoveListener for act once per pass until the Messenger's eventTable no longer
        // holds id. The loop therefore ends only when that entry has been dropped from the table.
        while(Messenger.eventTable.ContainsKey(id))
        {
            Messenger.RemoveListener(id, act);
        }
    }

    public void GetDungeonTraitBuff()
    {
        // Reads the trait from gameController.Instance.DungeonTrait. Its actionID holds
        // "event#traitKey", split on '#'.
        Hashtable h = gameController.Instance.DungeonTrait;
        string id = (string)h["actionID"];
        // With an actionID of the form "E#T", _split[0] is the Messenger event E and _split[1] the
        // TraitsDungeonList key T. A string without '#' makes _split[1] throw
        // IndexOutOfRangeException, and an unknown key throws KeyNotFoundException.
        string[] _split = id.Split('#');
        // Each call adds another listener, so calling this twice for the same trait makes the
        // trait run twice per event.
        Messenger.AddListener(_split[0],this.TraitsDungeonList[_split[1]]);
    }

    public void ActivateBuff(Hashtable _hash)
    {
        // An unknown perkID throws KeyNotFoundException. The whole hashtable is passed on, but
        // only some handlers (h_leader, h_looter) keep it in a BasePerk.
        this.TraitsHeroList[(string)_hash["perkID"]].Invoke(_hash);
    }

    /// <summary>
    /// The game event each BUFFTYPE runs a packed item's perks on (AddOncreate runs them at once, none never).
    /// LevelStart is every level: event_EachFloor, as event_LevelStart drops its listeners once a level has
    /// started.
    /// </summary>
    private static readonly Dictionary<BUFFTYPE, string> InventoryBuffEvents = new Dictionary<BUFFTYPE, string>
    {
        { BUFFTYPE.BeforeBattle, "event_FightStart" }, { BUFFTYPE.AfterHit, "event_MonsterAttack" },
        { BUFFTYPE.MonsterDeath, "event_MonsterKilled" }, { BUFFTYPE.AfterStrike, "event_HeroAttack" },
        { BUFFTYPE.LevelStart, "event_EachFloor" }, { BUFFTYPE.GameStart, "event_GameStart" },
        { BUFFTYPE.event_LevelStart, "event_LevelStart" }, { BUFFTYPE.event_EachFloor, "event_EachFloor" },
        { BUFFTYPE.event_heroAttack, "event_HeroAttack" }, { BUFFTYPE.event_FightStart, "event_FightStart" },
        { BUFFTYPE.event_GameStart, "event_GameStart" }
    };

    /// <summary>
    /// At a run's start: the perks of each packed item with copies left listen to the event of its bTYPE. The run's
    /// end removes these events' listeners.
    /// </summary>
    public void GetInventoryBuffs()
    {
        // Only items marked isSelected with at least one copy are used. Items with amount 0 are
        // skipped even if they are selected.
        foreach(ItemLoot item in globalVals.playerLoots.FindAll((ItemLoot _it) => { return _it.isSelected && _it.amount > 0; }))
        {
            foreach(string perkID in item.perkIDs)
            {
                // Every perkID must exist in the item's own BuffItemsLootList, or the indexer
                // throws.
                Callback perk = item.BuffItemsLootList[perkID];
                // All perks of one item share its bTYPE. MonsterDeath is wrapped in a new lambda
                // because event_MonsterKilled passes a MonsterClass. That wrapper can be detached
                // only by clearing the event's listeners, not by passing perk to RemoveListener. A
                // bTYPE missing from InventoryBuffEvents (other than AddOncreate and none) throws
                // KeyNotFoundException.
                if(item.bTYPE == BUFFTYPE.AddOncreate)
                    perk();
                else if(item.bTYPE == BUFFTYPE.MonsterDeath)
                    Messenger.AddListener<MonsterClass>("event_MonsterKilled", (MonsterClass m) => perk());
                else if(item.bTYPE != BUFFTYPE.none)
                    Messenger.AddListener(InventoryBuffEvents[item.bTYPE], perk);
            }
        }
    }

    private void npcGoblinQquest01()
    {
        // The camera's y is added to the indicator's y below, so the indicator appears at the same
        // screen height wherever the camera has scrolled.
        Vector2 current = Camera.main.transform.position;
        // Grants 500 gold at once. The resIndicator spawned next only displays a value; it changes
        // no resource here.
        GlobalGUI.Instance.ChangeGoldAmount(500);
        resIndicator _rind;
        GameObject go = res.pools["resIndicator"].Spawn(new Vector3(-290f, 860f + current.y, -12f), Quaternion.identity);
        _rind = go.GetComponent<resIndicator>();
        _rind.updateVals(10, false, resIndicator.TYPE.saveRunes);
        // The indicator's coBack coroutine is run on this persistent component, with a 1 second
        // argument.
        StartCoroutine(_rind.coBack(1f, false));
    }

    private void passiveTower_gold()
    {
        // Collects every passive perk entry whose perkID is passiveTower_gold. Each perkVal must
        // be a boxed float, or the cast below throws InvalidCastException.
        List<Hashtable> list = globalVals.pasivePerks.FindAll((_item) =>
        {
            return (string)_item["perkID"] == "passiveTower_gold";
        });
        float val = 0f;
        foreach (Hashtable _h in list)
        {
            // Sums the entries: values 0.1 and 0.15 give 0.25.
            val += (float)_h["perkVal"];
        }
        // The bonus is overwritten with the total, not added to, so running this again after more
        // towers are added gives the new total instead of double counting.
        if(globalVals.passivePerkBonuses.ContainsKey("passiveTower_gold"))
        {
            globalVals.passivePerkBonuses["passiveTower_gold"] = val;
        }
        else
        {
            globalVals.passivePerkBonuses.Add("passiveTower_gold",val);
        }
    }

    private void passiveTower_HealthBoost01()
    {
        // Raises both the base and the current HP by 5 before RecalculateMaxStrictStat, so the
        // recalculated maximum already includes the new base; the GUI is refreshed last.
        int val = 5;
        HeroClass.Instance._HP.AddBaseVal(val);
        HeroClass.Instance._HP.AddVal(val);
        HeroClass.Instance._HP.RecalculateMaxStrictStat();
        HeroClass.Instance.UpdateHP_GUI();
    }

    private void passiveTower_WeaponBoost01()
    {
        // Adds 1 to the hero's attack.
        HeroClass.Instance.UpdateAT(1);
    }

    public void wSplash()
    {
    }

    private void strengthBonus(Artifact artifact)
    {
    }

    public void shield_spikes(Artifact artifact)
    {
    }

    public void event_monsterAlly(MonsterClass m)
    {
        // Uses floor index 0, not currentFLoor. With one monster or none there is no second
        // monster to act, so it returns.
        if(gameVals.Instance.mPrefabs[0].Count <= 1)
        {
            return;
        }
        // Takes the first prefab on floor 0 whose monster is not m, and makes that monster attack
        // through battleManager.
        MonsterClass _m = gameVals.Instance.mPrefabs[0].Find((monsterPrefab item) =>
        {
            return item.MonsterClass != m;
        }).MonsterClass;
        if(_m == null)
        {
            return;
        }
        battleManager.Instance.MonsterAttack(_m);
    }

    public void DeactivateAllSpells()
    {
        // Deactivates every registered scroll spell. ReactivateAllSpells is the counterpart.
        for(int i = 0; i < Scroll_spell.spells.Count; i++)
        {
            Scroll_spell.spells[i].Deactivate();
        }
    }

    public void ReactivateAllSpells()
    {
        // Spells come back only if the hero has no stunned state; while stunned they stay
        // deactivated.
        BaseState state = HeroClass.Instance.States.Find((BaseState item) =>
        {
            return item.stateType == STATETYPE.stuned;
        });
        if(state != null)
        {
            return;
        }
        for(int i = 0; i < Scroll_spell.spells.Count; i++)
        {
            Scroll_spell.spells[i].Activate();
        }
    }

    private void gItems_MonsterBlind(Hex_GameItem handler)
    {
        // Target picking runs in the chooseEnemy coroutine. The hex is destroyed only if a valid
        // monster block is clicked.
        base.StartCoroutine(this.chooseEnemy(new Action<MonsterClass,Vector3>(gItems_MonsterBlindHandler), handler));
    }

    private void gItems_MonsterBlindHandler(MonsterClass m, Vector3 pos)
    {
        // Lowers the chosen monster's Accuracy by 0.25, as a buff built with a count of 999 and
        // ACTIONTYPE.battle.
        m.AllRates["Accuracy"].AddBuff(new baseRateBuff(999, -0.25f, ACTIONTYPE.battle, string.Empty));
        res.pools["efx_blind"].Spawn(m.gameObject.transform.position - new Vector3(-15, 0, 7), Quaternion.identity);
    }

    private void gItems_MonsterDisarm(Hex_GameItem handler)
    {
        base.StartCoroutine(this.chooseEnemy(new Action<MonsterClass, Vector3>(gItems_MonsterDisarmHandler), handler));
    }

    private void gItems_MonsterDisarmHandler(MonsterClass m, Vector3 pos)
    {
        // Halves attack rounding the cut up: an attack of 7 gets a -4 buff, leaving 3.
        m._AT.AddBuff(new baseVitalBuff(999, -Mathf.CeilToInt(m._AT.current_val * 0.5f), ACTIONTYPE.afterMonsterHit, string.Empty));
        res.pools["efx_weakness"].Spawn(m.gameObject.transform.position - new Vector3(0, 0, 1), Quaternion.identity);
    }

    private void gItems_AddDodge(Hex_GameItem handler)
    {
        // A Dodge buff of +0.15, built with -1 and ACTIONTYPE.perlevel and tagged with the handler
        // name.
        HeroClass.Instance.AllRates["Dodge"].AddBuff(new baseRateBuff(-1, 0.15f, ACTIONTYPE.perlevel, "gItems_AddDodge"));
        handler.DestroyHex();
    }

    private void gItems_AddInvisibility(Hex_GameItem handler)
    {
        // The local is never read; the invisible state takes hold only through what the
        // constructor does with the States list it gets by ref. The same pattern recurs in the
        // other state-granting handlers below.
        BaseState _s = new BaseState(STATETYPE.invisible, ACTIONTYPE.perlevel, -1, ref HeroClass.Instance.States, null, null, null);
        handler.DestroyHex();
        // Every monster on the current floor then runs HideCrossesStun.
        foreach(monsterPrefab mp in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
        {
            mp.HideCrossesStun();
        }
    }

    private void gItems_GoldMining(Hex_GameItem handler)
    {
        // Queues a BuffWrapper (1, 3) on the hero whose action is gItems_AddGoldBlocks_Handler.
        // item_blockCash reuses the same wrapper.
        HeroClass.Instance.TimeBuffs.Add(new BuffWrapper(1, 3, new Action(Instance.gItems_AddGoldBlocks_Handler), SPELL_TYPE.none, null, null, null));
        handler.DestroyHex();
    }

    public void gItems_AddGoldBlocks_Handler()
    {
        // Adds 5 gold through a coroutine on gameState.Instance. The coin effect starts at the
        // selected block and flies to the coin counter.
        gameState.Instance.StartCoroutine(guiController.Instance.AddGold(5, 0.65f));
        GameObject go = res.pools["efx_coinsMove"].Spawn(gameController.Instance.selectedBlock.selfObject.transform.position - new Vector3(0, 0, -2), Quaternion.identity);
        go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_COINS,"endCoinSparcles",0.6f);
        soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]]);
    }

    private void gItems_MonsterThrow(Hex_GameItem handler)
    {
        base.StartCoroutine(this.chooseEnemy(new Action<MonsterClass, Vector3>(gItems_MonsterThrowHandler), handler));
    }

    /// <summary>
    /// The projectile flies for 0.35 seconds, and coGItems_MonsterThrowAttackHandle waits the same
    /// 0.35 seconds, so damage lands when the projectile arrives.
    /// </summary>
    private void gItems_MonsterThrowHandler(MonsterClass m, Vector3 pos)
    {
        soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0,throwattackSounds.Length)]], 0.7f);
        GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0,0,5), Quaternion.identity);
        Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0,0,4),0.35f, null, EasingType.Linear, Easing.EaseOut);
        int dmg = 0;
        // Ghosts take half their base HP, other monsters a tenth, both rounded up. A base of 30
        // gives 15 for a ghost and 3 otherwise.
        if(m.monster_type == MONSTERTYPE.ghost)
        {
            dmg = Mathf.CeilToInt(m._HP.baseVal * 0.5f);
        }
        else
        {
            dmg = Mathf.CeilToInt(m._HP.baseVal * 0.1f);
        }
        base.StartCoroutine(coGItems_MonsterThrowAttackHandle(m, dmg));
    }

    private void gItems_MonsterKill(Hex_GameItem handler)
    {
        base.StartCoroutine(this.chooseEnemy(new Action<MonsterClass, Vector3>(gItems_MonsterKillHandler), handler));
    }

    private void gItems_MonsterKillHandler(MonsterClass m, Vector3 pos)
    {
        // A ghost gets the sudden-death effect and 9999 damage after one second. Any other monster
        // takes 25% of base HP rounded up, so a base of 30 gives 8, landing when the projectile
        // arrives.
        if(m.monster_type == MONSTERTYPE.ghost)
        {
            base.StartCoroutine(CoGitems_MonsterKillHandler(m, pos));
        }
        else
        {
            int dmg = Mathf.CeilToInt(m._HP.baseVal * 0.25f);
            GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0, 0, 5), Quaternion.identity);
            Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
            base.StartCoroutine(coGItems_MonsterThrowAttackHandle(m,dmg));
        }
    }

    public IEnumerator coGItems_MonsterThrowAttackHandle(MonsterClass m,int damage,bool armorCrushing = false)
    {
        // The 0.35 second wait matches the MoveSlerp flight time used by the callers.
        // armorCrushing is passed on to ApplyWound unchanged.
        yield return new WaitForSeconds(0.35f);
        m.ApplyWound(damage,armorCrushing);
    }

    private IEnumerator CoGitems_MonsterKillHandler(MonsterClass m, Vector3 pos)
    {
        // The effect is instantiated, not pooled. The kill follows one second later with
        // ApplyDamage(9999) and a camera shake broadcast.
        Instantiate(res.gamePrefabs["efx_suddenDeath"], m.monsterPrefabParent.transform.position - new Vector3(0,0,2), Quaternion.identity);
        yield return new WaitForSeconds(1);
        m.ApplyDamage(9999);
        soundManager.playSound(res.music["critical hit"]);
        Messenger.Broadcast("DizzleCamera");
    }

    private void gItems_SplashDamage(Hex_GameItem handler)
    {
        // The position is read before DestroyHex runs, and the coroutine receives only this
        // Vector3 copy, not the hex.
        Vector3 pos = handler.parentBlock.blockObject.transform.position;
        handler.DestroyHex();
        StartCoroutine(CogItems_SplashDamage(pos));
    }

    private IEnumerator CogItems_SplashDamage(Vector3 pos)
    {
        // Iterates a copy of the list while yielding, so monsters removed mid-chain do not break
        // the loop, as in the item versions.
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
        {
            MonsterClass m = _m.MonsterClass;
            // Monsters without a _gui are skipped. Each hit monster takes 20% of its base HP
            // rounded up: a base of 12 gives 3.
            if (m._gui != null)
            {
                int dmg = Mathf.CeilToInt(m._HP.baseVal * 0.2f);
                GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0,0,5),Quaternion.identity);
                Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0,0,4),0.35f, null, EasingType.Linear, Easing.EaseOut);
                // The next projectile starts from the monster just hit, so the damage chains from
                // monster to monster.
                pos = _m.transform.position;
                StartCoroutine(coGItems_MonsterThrowAttackHandle(m, dmg));
            }
            // The wait runs for every listed monster, including skipped ones. In the item versions
            // below, the wait runs only after an actual hit.
            yield return new WaitForSeconds(0.35f);
        }
    }

    private void gItems_RestoreSpells(Hex_GameItem handler)
    {
        // Resets the cooldown timer of every spell button that holds a card and redraws it; empty
        // buttons are left alone.
        foreach(button_spell _btn in SpellController.Instance.spellBtns)
        {
            if(_btn.card != null)
            {
                _btn.timer = 0;
                _btn.coRender();
            }
        }
        handler.DestroyHex();
    }

    private void gItems_AddMana(Hex_GameItem handler)
    {
        // Plays the flow end effect at the mana bar and adds 2 mana at once, without waiting for a
        // flight.
        guiController.Instance.endBlueFlow(creatureGUI.POS_HEROMANABAR);
        gameController.Instance.gVals.mana += 2;
        handler.DestroyHex();
    }

    private void gItems_AddArmor(Hex_GameItem handler)
    {
        soundManager.playSound(res.music["armor_boost"]);
        // Shield gained is ceil(level / 15) + 1 + extraArmorBonus. At dungeon level 16 with no
        // bonus that is 2 + 1 = 3; level 15 gives 2, and level 0 gives 1.
        int flatbonus = 1 + HeroClass.Instance.tempHeroValues.extraArmorBonus;
        int val = Mathf.CeilToInt(gameController.Instance.currentDungeonLevel / 15f) + flatbonus;
        HeroClass.Instance.UpdateSH(val);
        guiController.Instance.efx_shieldAddedEffect(creatureGUI.POS_HEROARMOR);
        handler.DestroyHex();
    }

    private void gItems_MonsterStun(Hex_GameItem handler)
    {
        StartCoroutine(this.chooseEnemy(new Action<MonsterClass,Vector3>(this.gItems_MonsterStunHandle),handler));
    }

    private void gItems_MonsterStunHandle(MonsterClass m, Vector3 pos)
    {
        // The stun itself is applied by coGItems_MonsterStunHandle after the same 0.35 second
        // flight.
        GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0, 0, 5), Quaternion.identity);
        Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
        StartCoroutine(coGItems_MonsterStunHandle(m));
    }

    private IEnumerator coGItems_MonsterStunHandle(MonsterClass m)
    {
        yield return new WaitForSeconds(0.35f);
        // Unity's null check also catches a monster object destroyed during the wait, so nothing
        // is applied to it.
        if (m == null)
        {
            yield break;
        }
        // Adds 2 to the monster's AttackRate before GetStunned is called.
        m.AttackRate += 2f;
        res.pools["efx_stun"].Spawn(m.transform.position - new Vector3(0, 0, 5), Quaternion.identity);
        m.GetStunned();
        // Queues a BuffWrapper (3, 1) whose end action is m.RemoveStun.
        m.TimeBuffs.Add(new BuffWrapper(3, 1, null, SPELL_TYPE.none, new Action(m.RemoveStun), null, null));
        // Count - 1 is the wrapper added on the line above. Hooking its checkTime to
        // event_openBlock makes block openings advance the stun's timer.
        gameController.Instance.event_openBlock += m.TimeBuffs[m.TimeBuffs.Count - 1].checkTime;
    }

    private void gItems_AddMaxHP(Hex_GameItem handler)
    {
        // The HP gain is 2% of the current (not base) HP, rounded up, so any positive HP gives at
        // least 1: 40 HP gives 0.8, rounded up to 1.
        int val = Mathf.CeilToInt(HeroClass.Instance._HP.current_val * 0.02f);
        soundManager.playSound(res.music["heal"]);
        // Adds the gain to both base and current HP, then recalculates the maximum and refreshes
        // the GUI, in the same order as passiveTower_HealthBoost01.
        HeroClass.Instance._HP.AddBaseVal(val);
        HeroClass.Instance._HP.AddVal(val);
        HeroClass.Instance._HP.RecalculateMaxStrictStat();
        HeroClass.Instance.UpdateHP_GUI();
        res.pools["efx_heal"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);
        handler.DestroyHex();
    }

    private void gItems_AddHPBlocks(Hex_GameItem handler)
    {
        // Queues a BuffWrapper (1, 5) on the hero whose action is gItems_AddHPBlocks_Handler.
        HeroClass.Instance.TimeBuffs.Add(new BuffWrapper(1,5,new Action(Instance.gItems_AddHPBlocks_Handler),SPELL_TYPE.none,null,null,null));
        handler.DestroyHex();
    }

    public void gItems_AddHPBlocks_Handler()
    {
        // At full HP the tick does nothing: no effect, no sound, no heal.
        if (HeroClass.Instance._HP.current_val == HeroClass.Instance._HP.maxVal)
        {
            return;
        }
        GameObject go = res.pools["efx_redFlow"].Spawn(gameController.Instance.selectedBlock.selfObject.transform.position - new Vector3(0, 0, -2), Quaternion.identity);
        go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROHEART, "healthBlastEffect");
        soundManager.playSound(res.music["heal"]);
        // The heal is 2% of base HP, applied by addHealBlocks after the red flow's 0.5 second
        // wait.
        StartCoroutine(addHealBlocks(0.02f));
    }

    private IEnumerator addHealBlocks(float val)
    {
        yield return new WaitForSeconds(0.5f);
        // Rounded up, so a base of 60 gives 1.2, which becomes 2.
        int amount = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * val);
        HeroClass.Instance.ApplyHeal(amount);
    }

    private void gItems_AddHP(Hex_GameItem handler)
    {
        soundManager.playSound(res.music["heal"]);
        // Heals 10% of base HP rounded up: a base of 45 gives 5. The value is also written to the
        // Unity console.
        int amount = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.1f);
        Debug.Log(amount);
        AddHealth_Amount(amount);
        handler.DestroyHex();
    }

    private void gItems_MonsterPoison(Hex_GameItem handler)
    {
        StartCoroutine(this.chooseEnemy(new Action<MonsterClass, Vector3>(gItems_MonsterPoisonHandler), handler));
    }

    private void gItems_MonsterPoisonHandler(MonsterClass m, Vector3 pos)
    {
        // Adds a BuffWrapper (1, 10) whose action is m.GetPoisoned, typed
        // SPELL_TYPE.monsterPoisoned.
        m.TimeBuffs.Add(new BuffWrapper(1, 10, new Action(m.GetPoisoned), SPELL_TYPE.monsterPoisoned, null, null, null));
        // The same wrapper's checkTime is hooked to both event_openBlock and preTurn_event, so
        // both events advance the poison.
        gameController.Instance.event_openBlock += m.TimeBuffs[m.TimeBuffs.Count - 1].checkTime;
        gameController.Instance.preTurn_event += m.TimeBuffs[m.TimeBuffs.Count - 1].checkTime;
        m.SetPoisoned();
    }

    private bool returnBlockName(string name)
    {
        // Returns true when the clicked object's name contains "dBlock_". chooseEnemy then parses
        // the block ID after the underscore.
        if(!name.Contains("dBlock_"))
        {
            return false;
        }
        return true;
    }
    
    private IEnumerator chooseEnemy(Action<MonsterClass,Vector3> act,Hex_GameItem handler)
    {
        // The mouse click that opened the hex happened before these waits. GetMouseButtonDown is
        // true only in the frame of a press, so that click cannot be read as the target choice.
        yield return new WaitForSeconds(0.05f);
        SpellController.Instance.ChooseEnemy();
        bool clicked = false;
        yield return new WaitForSeconds(0.2f);
        handler.isOpened = false;
        // Polls once per frame (yield return 0) and ends on the first left click, hit or not.
        while (!clicked)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    string name = hit.collider.gameObject.name;
                    // A click on something other than a dungeon block ends the choice. The hex is
                    // left in place, not destroyed.
                    if(!returnBlockName(name))
                    {
                        clicked = true;
                        handler.isOpened = false;
                        Debug.Log(handler.isOpened);
                        yield break;
                    }
                    string[] _tempString = name.Split(new char[]
                    {
                        '_'
                    });
                    // Name "dBlock_12" splits into {"dBlock", "12"}, giving blockID 12 on the
                    // current floor.
                    int blockID = Convert.ToInt32(_tempString[1]);
                    block selectedBlock = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor][blockID];
                    // Only monster, boss and key blocks can be targeted. A click on any other
                    // block resets isOpened and ends the loop.
                    if(selectedBlock.blockType == block.BLOCKTYPE.monster || selectedBlock.blockType == block.BLOCKTYPE.boss || selectedBlock.blockType == block.BLOCKTYPE.key)
                    {
                        // C# delegates compare equal when their target and method match, so a
                        // block whose openAction is its own free method is not targeted.
                        if(selectedBlock.blockObject != null && selectedBlock.openAction != new Action(selectedBlock.free))
                        {
                            // MonsterClass.tempInstance records the target; other handlers read
                            // the chosen monster from it. The hex is destroyed only after the
                            // action has run.
                            MonsterClass.tempInstance = selectedBlock.blockObject.GetComponent<monsterPrefab>().MonsterClass;
                            act.Invoke(MonsterClass.tempInstance, handler.gameObject.transform.position);
                            handler.DestroyHex();
                        }
                    }
                    else
                    {
                        handler.isOpened = false;
                    }
                }
                clicked = true;
            }
            yield return 0;
        }
    }

    public void AddHealth_Amount(int hpAmount)
    {
        // Plays the heal effect at the hero icon, then heals by the exact amount given. Several
        // heal handlers in this class go through this method.
        res.pools["efx_heal"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);
        HeroClass.Instance.ApplyHeal(hpAmount,null,true);
    }

    public void AddAt_Amount(int atAmount)
    {
        // Adds attack, then plays the bright-sword effect at the hero's attack icon.
        HeroClass.Instance.UpdateAT(atAmount);
        res.pools["efx_swordBright"].Spawn(creatureGUI.POS_HEROATICON, Quaternion.identity);
    }

    public void AddShield_Amount(int ShieldAmount)
    {
        // Adds shield, then plays the shield effect at the armor icon.
        HeroClass.Instance.UpdateSH(ShieldAmount);
        res.pools["efx_shieldAdded"].Spawn(creatureGUI.POS_HEROARMOR, Quaternion.identity);
    }

    public void exploreBlock_addMana(Vector3 tempPos, int _val = 1)
    {
        // The blue flow moves to the mana bar over 0.75 seconds. Mana itself is added by
        // exploreBlock_addManaEnd through Unity's delayed Invoke after 0.7 seconds.
        GameObject go = res.pools["efx_blueFlow"].Spawn(tempPos, Quaternion.identity);
        go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROMANABAR,"endBlueFlow",0.75f);
        Invoke("exploreBlock_addManaEnd", 0.7f);
    }

    private void exploreBlock_addManaEnd()
    {
        // Grants 1 + EXTRA_MANAPOINTS. With one dungeonTrait_mana activation that is 2 per
        // exploration.
        int val = 1 + EXTRA_MANAPOINTS;
        gameController.Instance.gVals.mana += val;
    }

    public void hero_addArmor()
    {
        soundManager.playSound(res.music["armor_boost"], 0.8f);
        // The grey flow starts at the last opened block's position and ends at the armor icon.
        GameObject _obj = res.pools["efx_greyFlow"].Spawn(gameVals.Instance.lastBlockPos, Quaternion.identity);
        _obj.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROARMOR, "efx_shieldAddedEffect");
        StartCoroutine(coHeroAddArmor());
    }

    private IEnumerator coHeroAddArmor()
    {
        yield return new WaitForSeconds(0.5f);
        // Waits 0.5 seconds for the flow, then uses the same shield formula as gItems_AddArmor:
        // ceil(level / 15) + 1 + extraArmorBonus.
        int baseVal = 1 + HeroClass.Instance.tempHeroValues.extraArmorBonus;
        int val = Mathf.CeilToInt(gameController.Instance.currentDungeonLevel / 15f) + baseVal;
        HeroClass.Instance.UpdateSH(val);
    }

    public void sendMonstersToSleep()
    {
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
        {
            // Monsters with an immuneSleep or magicresist state are skipped. The rest have their
            // crosses hidden.
            if (_m.MonsterClass.States.Find((BaseState item) => { return item.stateType == STATETYPE.immuneSleep; }) != null)
            {
                continue;
            }
            if (_m.MonsterClass.States.Find((BaseState item) => { return item.stateType == STATETYPE.magicresist; }) != null)
            {
                continue;
            }
            _m.HideCrosses();
        }
    }

    public void awakeMonstersFromSleep()
    {
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
        {
            // Only monsters flagged is_Sleeping get their crosses revealed again.
            if (_m.is_Sleeping == true)
            {
                _m.RevealCrosses(true);
            }
        }
    }

    public void monsterRessurect(MonsterClass m)
    {
        // The revived monster gets half its base HP and half its current attack, both rounded up.
        // A base HP of 25 and attack of 5 become 13 and 3.
        int hp = Mathf.CeilToInt(m._HP.baseVal * 0.5f);
        int at = Mathf.CeilToInt(m._AT.current_val * 0.5f);
        // The old HP and attack Vitals are replaced with new objects, so any buffs stored on the
        // old Vitals no longer apply to the monster.
        m._HP = new Vital(hp, hp, hp, 0, STAT_TYPE.health, m);
        m._AT = new Vital(at, at, 999, 1, STAT_TYPE.attack, m);
        m.UpdateAll_GUI();
        Instantiate(Resources.Load("effects/efx_ressurection"), m.transform.position - new Vector3(0, 0, 51), Quaternion.identity);
        GameObject go = res.pools["textObject"].Spawn(new Vector3(320, 650, 0), Quaternion.identity);
        StartCoroutine(gameController.Instance.createInGameBattleInfoRessuerect(go, m));
    }

    public void RemoveToxic()
    {
        // The buff is found by its value rather than an ID. The first PhisProtection buff whose
        // value is exactly -0.5 is the one removed.
        HeroClass.Instance.AllRates["PhisProtection"].RemoveBuff(HeroClass.Instance.AllRates["PhisProtection"].rateBuffs.Find((baseRateBuff item) => { return item._value == -0.5f; }));
    }

    public void GetKnifeDamage()
    {
        // Deals 2.5% of base HP rounded up, clamped to 1..9999: a base of 100 gives 3, and a base
        // of 10 gives 1.
        int _val = Mathf.Clamp(Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.025f), 1, 9999);
        HeroClass.Instance.ApplyDamage(_val, true);
    }

    public void RemoveHorrendous()
    {
        // Like RemoveToxic, finds the first Accuracy buff with a value of exactly -0.2 and removes
        // it.
        HeroClass.Instance.AllRates["Accuracy"].RemoveBuff(HeroClass.Instance.AllRates["Accuracy"].rateBuffs.Find((baseRateBuff item) => { return item._value == -0.2f; }));
    }

    public void hero_poison()
    {
        // Random.value lies in [0, 1]. Values below 0.6 return early, so the poison hits about 40%
        // of the time.
        if (UnityEngine.Random.value < 0.6f)
        {
            return;
        }
        soundManager.playSound(res.music["acid"], 0.8f);
        // Each hit deals 3% of base HP rounded up: a base of 50 gives 2.
        int damage = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.03f);
        HeroClass.Instance.ApplyDamage(damage, true);
        res.pools["efx_poisoned"].Spawn(HeroClass.Instance.gameObject.transform.position - new Vector3(0, 10, 41), Quaternion.identity);
    }

    public void monsterAddCorrosionPower()
    {
        // Gives the monster that MonsterClass.Instance points to an attack buff of half its
        // current attack, tagged "corrosion" so RemoveCorrosion can find it.
        int val = Mathf.CeilToInt(MonsterClass.Instance._AT.current_val * 0.5f);
        MonsterClass.Instance._AT.AddBuff(new baseVitalBuff(-1, val, ACTIONTYPE._global, "corrosion"));
    }

    public void RemoveCorrosion()
    {
        // Searches floor 0 only, and removes the buff tagged corrosion from every monster that
        // still has a MonsterClass.
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[0])
        {
            if (_m != null && _m.MonsterClass != null)
            {
                _m.MonsterClass._AT.RemoveBuff(_m.MonsterClass._AT.statBuffs.Find((baseVitalBuff item) => { return item._ID == "corrosion"; }));
            }
        }
    }

    public void RagePerk()
    {
        // Random.value above 0.25 returns early, so the rage buff triggers about a quarter of the
        // time.
        if(UnityEngine.Random.value > 0.25f)
        {
            return;
        }
        // The buff adds half the current attack rounded up, built with count 2 and
        // ACTIONTYPE.afterPlayerHit.
        HeroClass.Instance._AT.AddBuff(new baseVitalBuff(2, Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.5f), ACTIONTYPE.afterPlayerHit, string.Empty));
    }

    public void contrStrike()
    {
        // Adds +5% critical chance for one battle step, and throws a knife from hero to monster
        // purely for show; contrStrike_end does nothing.
        HeroClass.Instance.AllRates["CriticalChance"].AddBuff(new baseRateBuff(1, 0.05f, ACTIONTYPE.battle, string.Empty));
        GameObject _kn = res.pools["kniveThroughing"].Spawn(creatureGUI.POS_HEROICON - new Vector3(0, 0, 80), Quaternion.identity);
        gameController.Instance.StartCoroutine(tween.use.moveAndrot(_kn.transform, creatureGUI.POS_MONSTERICON - new Vector3(0, 0, 80), 0.45f, new Action(contrStrike_end), tween.OBJSTATE.None));
    }

    private void contrStrike_end()
    {
    }

    public void dirtyStrike()
    {
        GameObject _kn = res.pools["kniveThroughing"].Spawn(creatureGUI.POS_HEROICON - new Vector3(0, 0, 80), Quaternion.identity);
        // Damage is dealt in dirtyStrike_end when the 0.45 second knife tween finishes.
        gameController.Instance.StartCoroutine(tween.use.moveAndrot(_kn.transform, creatureGUI.POS_MONSTERICON - new Vector3(0, 0, 80), 0.45f, new Action(dirtyStrike_end), tween.OBJSTATE.None));
    }

    private void dirtyStrike_end()
    {
        // Half the hero's current attack, rounded up, goes to whichever monster
        // MonsterClass.Instance points to when the tween ends.
        int damage = Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.5f);
        MonsterClass.Instance.ApplyDamage(damage);
    }

    public void critHeal()
    {
        // Heals 5% of base HP rounded up: a base of 30 gives 2.
        int val = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.05f);
        res.pools["efx_heal"].Spawn(creatureGUI.POS_HEROICON - new Vector3(-2, 10, 40), Quaternion.identity);
        HeroClass.Instance.ApplyHeal(val,null,true);
    }

    private void dungeonTrait_treasures()
    {
        // Assignment rather than an increase, so repeated calls keep the multiplier at 3.
        GOLDRATE_DUNGEONTRAIT = 3;
    }

    private void dungeonTrait_blackPool()
    {
        // Returns unless Random.value is above 0.85, so the pool heals the monster about 15% of
        // the time.
        if (UnityEngine.Random.value <= 0.85f)
        {
            return;
        }
        // RoundToInt rounds halves to the even number, so a base of 10 gives 2.5, which becomes 2,
        // and a base of 14 gives 3.5, which becomes 4.
        int _val = Mathf.RoundToInt(MonsterClass.Instance._HP.baseVal * 0.25f);
        MonsterClass.Instance.UpdateHP(_val);
        res.pools["efx_healMonster"].Spawn(MonsterClass.Instance.transform.position - new Vector3(-6, 10, 10),Quaternion.identity);
    }

    private void dungeonTrait_goblinSmith()
    {
        // Adds 1 shield to the monster MonsterClass.Instance points to each time the trait's event
        // fires.
        MonsterClass.Instance.UpdateSH(1);
    }

    private void dungeonTrait_dynamite()
    {
        // Counts down by one per call; the 9999-damage blast fires only when the timer is exactly
        // 0, then the timer restarts at dungeonTraitTime_max.
        dungeonTraitTimer--;
        if(dungeonTraitTimer == 0)
        {
            int _val = 9999;
            HeroClass.Instance.ApplyDamage(_val, true);
            res.pools["trapDamage"].Spawn(HeroClass.Instance.gameObject.transform.position - new Vector3(0, 10, 41), Quaternion.identity);
            dungeonTraitTimer = dungeonTraitTime_max;
        }
        guiController.Instance.DungeonTrait_timeHandler(dungeonTraitTimer);
    }

    private void dungeonTrait_healPool()
    {
        // At full HP nothing happens. Otherwise the red flow plays and dungeonTrait_addHeal runs
        // 0.5 seconds later through Unity's Invoke.
        if (HeroClass.Instance._HP.current_val == HeroClass.Instance._HP.maxVal)
        {
            return;
        }
        GameObject go = res.pools["efx_redFlow"].Spawn(gameController.Instance.selectedBlock.selfObject.transform.position - new Vector3(0, 0, -2), Quaternion.identity);
        go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROHEART, "healthBlastEffect");
        Invoke("dungeonTrait_addHeal", 0.5f);
    }

    private void dungeonTrait_addHeal()
    {
        // Heals 1% of base HP rounded up, so any positive base heals at least 1.
        int val = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.01f);
        HeroClass.Instance.ApplyHeal(val,null,true);
    }

    private void dungeonTrait_heroTomb()
    {
        // Adds shield equal to 5% of base HP rounded up, and tagged +0.1 buffs to magic resist and
        // durability.
        HeroClass.Instance.UpdateSH(Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.05f));
        HeroClass.Instance.AllRates["HeroMagicResist"].AddBuff(new baseRateBuff(999,0.1f,ACTIONTYPE.perlevel,"dungeonTrait_heroTombMagic"));
        HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(999, 0.1f, ACTIONTYPE.perlevel, "dungeonTrait_heroTombDurability"));
    }

    private void dungeonTrait_mana()
    {
        // Each activation raises the mana granted per exploration by one.
        BuffListener.EXTRA_MANAPOINTS++;
    }

    private void dungeonTrait_noMana()
    {
        // Each activation lowers the mana granted per exploration by one.
        BuffListener.EXTRA_MANAPOINTS--;
    }

    private void dungeonTrait_blackBlood()
    {
        MonsterClass m = MonsterClass.Instance;
        // Adds 25% of base HP rounded up to both base and current HP: a base of 20 gains 5.
        int val = Mathf.CeilToInt(m._HP.baseVal * 0.25f);
        m._HP.AddBaseVal(val);
        m.UpdateHP(val);
        // The shuffle animation runs on this component, and the effect spawns at the monster's x
        // and y at depth 21.
        StartCoroutine(MonsterClass.Instance._gui.shuffleMonster());
        res.pools["efx_bers"].Spawn(new Vector3(MonsterClass.Instance.transform.position.x, MonsterClass.Instance.transform.position.y, 21), Quaternion.identity);
    }

    private void dungeonTrait_dragonGas()
    {
        // Same countdown as dungeonTrait_dynamite, but the hit is 3% of base HP rounded up instead
        // of 9999.
        dungeonTraitTimer--;
        if (dungeonTraitTimer == 0)
        {
            int _val = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.03f);
            HeroClass.Instance.ApplyDamage(_val, true);
            res.pools["efx_poisoned"].Spawn(HeroClass.Instance.gameObject.transform.position - new Vector3(0, 10, 41), Quaternion.identity);
            dungeonTraitTimer = dungeonTraitTime_max;
        }
        guiController.Instance.DungeonTrait_timeHandler(dungeonTraitTimer);
    }

    private void dungeonTrait_stoneGolem()
    {
        MonsterClass m = MonsterClass.Instance;
        // With no current monster there is no target, so the stone is not thrown.
        if (m == null)
        {
            return;
        }
        GameObject _stone = res.pools["weapon"].Spawn(guiController.Instance.dungeonTraitPic.transform.position - new Vector3(0, 0, 35), Quaternion.identity);
        _stone.GetComponent<tk2dSprite>().SetSprite("weapon_stone");
        Tween.Scale<GameObject>(_stone, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
        // The 0.35 second stone flight calls end_stoneGolemAttack on arrival.
        gameController.Instance.StartCoroutine(tween.use.moveAndrot(_stone.transform, creatureGUI.POS_MONSTERICON - new Vector3(0, 0, 1), 0.35f, new Action(end_stoneGolemAttack), tween.OBJSTATE.None));
        soundManager.playSound(res.music["stone"], 0.9f);
    }

    private void end_stoneGolemAttack()
    {
        // MonsterClass.Instance is read again on arrival and checked for null, since the monster
        // can change during the flight.
        MonsterClass m = MonsterClass.Instance;
        if (m == null)
        {
            return;
        }
        // Wounds for 20% of base HP rounded up: a base of 12 gives 3.
        int damage = Mathf.CeilToInt(m._HP.baseVal * 0.2f);
        m.ApplyWound(damage);
    }

    private void h_leader(Hashtable hash)
    {
        // Records the perk with its hashtable, then runs INI on every ally in Ally.all_allies.
        HeroClass.Instance.activatedPerks.Add(new BasePerk("h_leader", hash));
        foreach (Ally a in Ally.all_allies)
        {
            a.INI();
        }
    }

    private void h_spikes(Hashtable hash)
    {
        // Appends the spikes wrapper to the static MonsterStartEvents chain. Each activation
        // appends another copy.
        MonsterClass.MonsterStartEvents = (MonsterDel)Delegate.Combine(MonsterClass.MonsterStartEvents, new MonsterDel(MonsterClass.wrapper_perkSpikes));
    }

    private void h_looter(Hashtable hash)
    {
        // Adds 0.25 Luck and records the looter perk together with its hashtable.
        HeroClass.Instance.AllRates["Luck"].AddVal(0.25f);
        HeroClass.Instance.activatedPerks.Add(new BasePerk("h_looter", STATETYPE.perk_looter, hash));
    }

    private void h_endurance(Hashtable hash)
    {
        // Raises max HP by 25% of base rounded up and adds the same amount through UpdateHP: a
        // base of 40 adds 10.
        int val = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.25f);
        HeroClass.Instance._HP.maxVal += val;
        HeroClass.Instance.UpdateHP(val);
        res.pools["efx_heal"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);
    }

    private void h_superstition(Hashtable hash)
    {
        // Adds 0.3 to the hero's magic resist rate.
        HeroClass.Instance.AllRates["HeroMagicResist"].AddVal(0.3f);
    }

    private void h_dualWeapon(Hashtable hash)
    {
        // Records the dual-weapon perk; the hashtable is not kept.
        HeroClass.Instance.activatedPerks.Add(new BasePerk("h_dualWeapon", STATETYPE.perk_dualweapons, null));
    }

    private void h_ironSkin(Hashtable hash)
    {
        // Adds 0.15 to the hero's durability rate.
        HeroClass.Instance.AllRates["Durability"].AddVal(0.15f);
    }

    private void h_survivability(Hashtable hash)
    {
        // Adds 8 to aidsFrequentcy and 0.25 to healHeartFloat on gameVals.
        gameVals.Instance.aidsFrequentcy += 8f;
        gameVals.Instance.healHeartFloat += 0.25f;
    }

    private void h_duelMaster(Hashtable hash)
    {
        // The handler runs both when a monster starts and when one is killed, so the last
        // remaining monster is hit however the count reached one.
        MonsterClass.MonsterStartEvents = (MonsterDel)Delegate.Combine(MonsterClass.MonsterStartEvents, new MonsterDel(h_duelMasterHandler));
        Messenger.AddListener<MonsterClass>("event_MonsterKilled", new Callback<MonsterClass>(h_duelMasterHandler));
    }

    private void h_duelMasterHandler(MonsterClass m)
    {
        // Acts only when monstersAmount is exactly 1.
        if (gameController.Instance.monstersAmount != 1)
        {
            return;
        }
        MonsterClass last_m = null;
        if (gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count > 0)
        {
            last_m = gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor][0].MonsterClass;
        }
        if (last_m == null)
        {
            return;
        }
        Instantiate(res.gamePrefabs["efx_conterBlow"], last_m.transform.position - new Vector3(0, 0, 1), Quaternion.identity);
        // Wounds for a third of current HP rounded up: 20 HP gives 7.
        int dmg = Mathf.CeilToInt(last_m._HP.current_val * 0.33f);
        last_m.ApplyWound(dmg);
    }
    //tank

    private void h_tank(Hashtable hash)
    {
        // Runs h_tankHandler each time the hero takes a critical hit.
        Messenger.AddListener("event_GetCriticalHitHero", new Callback(h_tankHandler));
    }

    private void h_tankHandler()
    {
        // Adds shield equal to 5% of max HP rounded up, then a durability buff of 90 built with
        // count 1 and ACTIONTYPE.battle.
        int val = Mathf.CeilToInt(HeroClass.Instance._HP.maxVal * 0.05f);
        HeroClass.Instance.UpdateSH(val);
        soundManager.playSound(res.music["armor_boost"]);
        res.pools["efx_shieldAdded"].Spawn(creatureGUI.POS_HEROARMOR, Quaternion.identity);
        HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(1, 90f, ACTIONTYPE.battle, "h_tankHandler"));
    }

    private void h_hardBlow(Hashtable hash)
    {
        // Appends the bash wrapper to MonsterStartEvents, in the same way as h_spikes.
        MonsterClass.MonsterStartEvents = (MonsterDel)Delegate.Combine(MonsterClass.MonsterStartEvents, new MonsterDel(MonsterClass.wrawpper_perk_bash));
    }

    private void h_eagleEye(Hashtable hash)
    {
        // Records the perk and adds 1 to Accuracy.
        HeroClass.Instance.activatedPerks.Add(new BasePerk("h_eagleEye", STATETYPE.perk_eagleEye, null));
        HeroClass.Instance.AllRates["Accuracy"].AddVal(1);
    }

    private void h_marader(Hashtable hash)
    {
        // Runs h_maraderHandler for every killed monster.
        Messenger.AddListener<MonsterClass>("event_MonsterKilled", new Callback<MonsterClass>(h_maraderHandler));
    }

    private void h_maraderHandler(MonsterClass m)
    {
        // Ghosts give 2 gold and every other monster type gives 5, added through AddGold with a
        // 0.7 second delay argument.
        int val = 2;
        if (m.monster_type != MONSTERTYPE.ghost)
        {
            val = 5;
        }
        res.pools["efx_coinClicked"].Spawn(m.transform.position, Quaternion.identity);
        GameObject go = res.pools["efx_coinsMove"].Spawn(new Vector3(m.transform.position.x, m.transform.position.y, 10), Quaternion.identity);
        go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_COINS, "showCoinChange", 0.7f);
        soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]]);
        gameState.Instance.StartCoroutine(guiController.Instance.AddGold(val,0.7f));
    }

    private void h_piercing(Hashtable hash)
    {
        // Grants the pierce state the same way as dagger_pierce.
        BaseState _s = new BaseState(STATETYPE.pierceMode, ACTIONTYPE.world, -1, ref HeroClass.Instance.States, null, null, null);
    }

    private void h_dirtyStrike(Hashtable hash)
    {
        // On each block opening, throws daggers at opened monster blocks next to the block just
        // opened.
        Messenger.AddListener("event_BlockOpen",new Callback(h_dirtyStrikeHandler));
    }

    private void h_dirtyStrikeHandler()
    {
        block cur_block = gameVals.Instance.lastOpenedBlock;
        if(cur_block == null)
        {
            return;
        }
        // An empty list means no opened monster block is adjacent, so nothing is thrown.
        List<MonsterClass> m_list = checkNearestBlocksForMonster(cur_block);
        if(m_list.Count == 0)
        {
            return;
        }
        foreach(MonsterClass m in m_list)
        {
            if(m != null)
            {
                GameObject go = res.pools["weapon"].Spawn(cur_block.selfObject.transform.position - new Vector3(0, 0, 1), Quaternion.identity);
                go.GetComponent<tk2dSprite>().SetSprite("weapon_dagger");
                // Each dagger flies 0.4 seconds and calls that monster's ApplyBackstabDamage when
                // it lands.
                gameController.Instance.StartCoroutine(tween.use.moveAndrot(go.transform, m.transform.position - new Vector3(0, 0, 1), 0.4f, new Action(m.ApplyBackstabDamage), tween.OBJSTATE.None));
                Tween.Scale<GameObject>(go, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
        }
    }

    public List<MonsterClass> checkNearestBlocksForMonster(block b)
    {
        dungeonGenerator dG = gameController.Instance.dGenerator;
        // crossBitMask is a 3x3 grid centred on b, where entries equal to 1 mark the neighbours to
        // check.
        int[,] crossMask = gameController.Instance.dGenerator.crossBitMask;
        List<MonsterClass> monsterList = new List<MonsterClass>();

        int tempX = 0;
        int tempY = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (crossMask[i, j] == 1)
                {
                    tempX = b.current_piece_xpos + i - 1;
                    tempY = b.current_piece_ypos + j - 1;
                    // The index is y * num_x_blocks + x. A neighbour is skipped if its index falls
                    // outside the list, or if x is -1 or num_x_blocks, which would wrap into the
                    // next row. With num_x_blocks 5 and b at (4,2), x = 5 is skipped instead of
                    // reading index 15, which is (0,3).
                    if (dG.dungeonBlocksDict[0].Count <= tempY * dG.num_x_blocks + tempX || tempY * dG.num_x_blocks + tempX < 0 || tempX == dG.num_x_blocks || tempX == -1)
                    {
                        continue;
                    }
                    // Looks up blocks on floor 0 only. Only monster blocks that are opened and
                    // still have an object are returned.
                    block cur_b = dG.dungeonBlocksDict[0][Mathf.Clamp(tempY * dG.num_x_blocks + tempX, 0, dG.dungeonBlocksDict[0].Count - 1)];
                    if (cur_b.blockType == block.BLOCKTYPE.monster && cur_b.opened && cur_b.blockObject != null)
                    {
                        monsterList.Add(cur_b.blockObject.GetComponent<monsterPrefab>().MonsterClass);
                    }
                }
            }
        }
        return monsterList;
    }

    private void h_manaeater(Hashtable h)
    {
        Messenger.AddListener<MonsterClass>("event_MonsterKilled", new Callback<MonsterClass>(h_manaeaterHandler));
    }

    private void h_manaeaterHandler(MonsterClass m)
    {
        // returnSuccessChance(1) succeeds about 1 time in 5, so a kill grants mana about 20% of
        // the time.
        if (!returnSuccessChance(1))
        {
            return;
        }
        int _val = 1;
        Vector3 pos = new Vector3(m.transform.position.x, m.transform.position.y, 55);
        // The mana flow starts at the killed monster's position at depth 55.
        Instance.exploreBlock_addMana(pos, _val);
    }

    private void h_spellExpert(Hashtable h)
    {
        // Each floor start sets Scroll_spell.isFree, and at event_preEnd every held spell is sold.
        HeroClass.Instance.activatedPerks.Add(new BasePerk("h_spellExpert", STATETYPE.h_spellExpert, null));
        Messenger.AddListener("event_EachFloor", new Callback(h_spellExpertHandle));
        Messenger.AddListener("event_preEnd", new Callback(coSellAllSpells));
    }

    private void coSellAllSpells()
    {
        for(int i = 0; i < Scroll_spell.spells.Count; i++)
        {
            if(Scroll_spell.spells[i] != null)
            {
                Scroll_spell.spells[i].Sell();
            }
        }
    }

    private void h_spellExpertHandle()
    {
        // Sets the static Scroll_spell.isFree flag to true; this method does not set it back to
        // false.
        Scroll_spell.isFree = true;
    }

    private void h_warlock(Hashtable h)
    {
        // Runs on every menu scroll cast, receiving the card info and the spell.
        Messenger.AddListener<deck_cardInfo, Scroll_spell>("menuScrollSpell_cast", new Callback<deck_cardInfo, Scroll_spell>(h_warlockHandler));
    }

    private void h_warlockHandler(deck_cardInfo dInfo, Scroll_spell spell)
    {
        if(gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count == 0)
        {
            return;
        }
        // returnSuccessChance(3) succeeds for draws 1 to 3 of 1 to 5, about 60% of the time.
        if(!returnSuccessChance(3))
        {
            return;
        }
        // Picks a random monster on the current floor and reduces its HP by 20% of current HP
        // rounded up through UpdateHP: 14 HP loses 3.
        MonsterClass mc = gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor][UnityEngine.Random.Range(0, gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count)].MonsterClass;
        mc.UpdateHP(-Mathf.CeilToInt(mc._HP.current_val * 0.2f));
        res.pools["efx_weakness"].Spawn(mc.gameObject.transform.position - new Vector3(0, 0, 1), Quaternion.identity);
    }

    private void h_protectionWave(Hashtable h)
    {
        Messenger.AddListener("event_GetCriticalHitHero", new Callback(h_protectionWaveHandler));
    }

    private void h_protectionWaveHandler()
    {
        // Loops over a copy of the list, so wounding monsters does not disturb the loop if the
        // list changes.
        foreach(monsterPrefab mp in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
        {
            MonsterClass m = mp.MonsterClass;
            if(m != null)
            {
                Instantiate(res.gamePrefabs["efx_ice"], m.gameObject.transform.position - new Vector3(0, 0, 10), Quaternion.identity);
                // Each monster is wounded for 10% of base HP rounded up, with the armor-crushing
                // flag set, and gets a -0.1 Accuracy buff.
                m.ApplyWound(Mathf.CeilToInt(m._HP.baseVal * 0.1f), true);
                m.AllRates["Accuracy"].AddBuff(new baseRateBuff(999, -0.1f, ACTIONTYPE.battle, string.Empty));
            }
        }
    }

    private void h_cautious(Hashtable hash)
    {
        // Reveals traps now and again at every event_EachFloor.
        Messenger.AddListener("event_EachFloor", new Callback(RevealTraps));
        RevealTraps();
    }

    private void h_alchemy(Hashtable hash)
    {
        // Grants the alchemy state, built with ACTIONTYPE.perDungeon.
        BaseState _s = new BaseState(STATETYPE.alchemy, ACTIONTYPE.perDungeon, -1, ref HeroClass.Instance.States, null, null, null);
    }

    private void h_traveller(Hashtable hash)
    {
        gameVals.Instance.mod_tevernPrice = 0.5f;
        // Multiplies the current tavern price, rounding up: 7 becomes 4. A second activation would
        // halve the already halved price.
        Menu_tavern.priceVal = Mathf.CeilToInt(Menu_tavern.priceVal * gameVals.Instance.mod_tevernPrice);
        // At event_preEnd the hero is paid for unexplored blocks.
        Messenger.AddListener("event_preEnd", new Callback(GetCoinsForBlocks));
    }

    private void GetCoinsForBlocks()
    {
        int amount = 0;
        // Counts unopened blocks on floor 0; each one is worth 1 gold.
        foreach(block b in dungeonGenerator.Instance.dungeonBlocksDict[0])
        {
            if(!b.opened)
            {
                amount += 1;
            }
        }
        gameState.Instance.StartCoroutine(guiController.Instance.AddGold(amount,0.1f));
    }

    private void h_bloodMage(Hashtable hash)
    {
        // baseVal is read again on the second line after AddBaseVal has run, so the current HP
        // grows by the base value as it is after that change.
        HeroClass.Instance._HP.AddBaseVal(HeroClass.Instance._HP.baseVal);
        HeroClass.Instance._HP.AddVal(HeroClass.Instance._HP.baseVal);
        // The healPerLevel state runs healNextLevel_Handler, built with ACTIONTYPE.perDungeon. Max
        // mana is then set to 8.
        BaseState _s = new BaseState(STATETYPE.healPerLevel, ACTIONTYPE.perDungeon, -1, ref HeroClass.Instance.States, null, null, new Action<ItemSpoil>(healNextLevel_Handler));
        gameVals.Instance.maxMana = 8;
        gameVals.Instance.mana = gameVals.Instance.mana;
        res.pools["efx_broke_bottle"].Spawn(creatureGUI.POS_HEROMANABAR, Quaternion.identity);
    }

    private void healNextLevel_Handler(ItemSpoil item)
    {
        // Heals ceil(level / 10) * 2: level 10 gives 2, and level 11 gives 4.
        int val = Mathf.CeilToInt(gameController.Instance.currentDungeonLevel / 10f) * 2;
        Instance.AddHealth_Amount(val);
    }

    private void h_manaProtection(Hashtable hash)
    {
        // The durability bonus follows mana: 1% per point, capped at 0.15. The handler recomputes
        // it on every event_manaChange.
        Messenger.AddListener("event_manaChange",new Callback(h_manaProtectionHandler));
        int curmana = gameVals.Instance.mana;
        // 7 mana gives 0.07, and 20 mana gives 0.2, capped to 0.15.
        float val = curmana * 0.01f;
        val = Mathf.Clamp(val,0,0.15f);
        HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(-1, val, ACTIONTYPE.world, "h_manaProtection"));
    }

    private void h_manaProtectionHandler()
    {
        int curmana = gameVals.Instance.mana;
        float val = curmana * 0.01f;
        val = Mathf.Clamp(val, 0, 0.15f);
        // Updates the tagged buff in place and recalculates; if the buff is gone, a new one is
        // added instead.
        baseRateBuff br = HeroClass.Instance.AllRates["Durability"].rateBuffs.Find((baseRateBuff item) => { return item.ID == "h_manaProtection"; });
        if(br != null)
        {
            br._value = val;
            HeroClass.Instance.AllRates["Durability"].reCalculateBuffs();
        }
        else
        {
            HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(-1, val, ACTIONTYPE.world, "h_manaProtection"));
        }
    }

    private void h_fireballMaster(Hashtable hash)
    {
        Messenger.AddListener("event_BlockOpen", new Callback(h_fireBallMasterHandler));
    }

    private void h_fireBallMasterHandler()
    {
        // Needs at least one monster on the floor and a 1-in-5 roll from returnSuccessChance(1).
        if (gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count == 0)
        {
            return;
        }
        if (!returnSuccessChance(1))
        {
            return;
        }
        // Only one fireball is in flight at a time. The flag is cleared after the flight, whether
        // or not the monster is gone by then.
        if (isFireBallMasterWork)
        {
            return;
        }
        Vector3 startPos = gameVals.Instance.lastBlockPos;
        MonsterClass m = gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor][UnityEngine.Random.Range(0, gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count)].MonsterClass;

        // No fireball is launched at a monster on the block just opened. This return happens
        // before the in-flight flag is set.
        if(m.monsterPrefabParent.parentBlock == gameVals.Instance.lastOpenedBlock)
        {
            return;
        }
        isFireBallMasterWork = true;
        GameObject _fireball = Instantiate(res.gamePrefabs["efx_fireball"], startPos, Quaternion.identity) as GameObject;
        // The fireball moves from the last opened block to the monster. Damage is applied after
        // the 0.7 second wait in coH_fireballMesterHandler.
        tween.use.StartCoroutine(tween.use.moveTo(_fireball.transform, m.transform.position, 0.2f, 0.7f));
        soundManager.playSound(res.music["fireball"]);
        StartCoroutine(coH_fireballMesterHandler(m));
    }

    private IEnumerator coH_fireballMesterHandler(MonsterClass m)
    {
        yield return new WaitForSeconds(0.7f);
        // The flag is cleared before the null check, so a target destroyed mid-flight does not
        // block later fireballs.
        isFireBallMasterWork = false;
        if (m == null)
        {
            yield break;
        }
        // Wounds for 20% of base HP rounded up.
        m.ApplyWound(Mathf.CeilToInt(m._HP.baseVal * 0.2f));
    }

    //Items

    private void staff_removeAllTotems(ButtonInventory item)
    {
        // Closes the inventory and removes the staff before the 0.2 second wait, so the item is
        // gone before the totems are destroyed.
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
        StartCoroutine(staff_removeAllTotems_Handle());
    }

    private IEnumerator staff_removeAllTotems_Handle()
    {
        yield return new WaitForSeconds(0.2f);
        // Loops over a copy, so DestroyIdol can change the list; every idol on the current floor
        // is destroyed, then the hero's suddenAttack state is removed.
        foreach(idol _idol in gameVals.Instance.idols[gameController.Instance.currentFLoor].ToArray())
        {
            _idol.DestroyIdol();
        }
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.suddenAttack; }));
    }
    private void crossbow_Attack(ButtonInventory item)
    {
        // Subscribes the kill handler and stores the item on a splashHit state; the handler reads
        // the item back from that state.
        Messenger.AddListener<MonsterClass>("event_MonsterKilled", new Callback<MonsterClass>(crossbow_attackHandler));
        BaseState _s = new BaseState(STATETYPE.splashHit,ACTIONTYPE.world,-1,ref HeroClass.Instance.States, null, item.child_objLoot.ref_item,(Action<ItemSpoil>)null);
    }

    private void remove_crossbow_Attack(ButtonInventory item)
    {
        // A new delegate matches the registered one because C# delegate equality compares target
        // and method.
        Messenger.RemoveListener<MonsterClass>("event_MonsterKilled", new Callback<MonsterClass>(crossbow_attackHandler));
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.splashHit; }));
        Debug.Log("REMOVED");
    }

    private void crossbow_attackHandler(MonsterClass m)
    {
        Debug.Log("ATTACK_CROSSBOW");
        MonsterClass tempMonster = null;
        int count = 0;
        // Draws random monsters until one differs from the killed monster, for at most 11 draws.
        // An empty list leaves tempMonster null, and the check below then skips the throw.
        do
        {
            if (gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count != 0)
            {
                tempMonster = gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor][UnityEngine.Random.Range(0, gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Count)].MonsterClass;
            }
            count++;
            if(count > 10)
            {
                break;
            }
        } while (tempMonster == m);
        if(tempMonster != null && tempMonster != m)
        {
            ItemSpoil item = null;
            BaseState state = HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.splashHit; });
            if(state != null && state.item != null)
            {
                item = state.item;
            }
            if(item == null)
            {
                return;
            }
            GameObject _flyWeapon = res.pools["damageFlow"].Spawn(m.monsterPrefabParent.transform.position - new Vector3(0, 0, 5), Quaternion.identity);
            Tween.MoveSlerp(_flyWeapon.transform, _flyWeapon.transform.position, tempMonster.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
            // The bolt flies from the killed monster's prefab to the other monster and deals the
            // item's final_passiveVal when it lands.
            StartCoroutine(coGItems_MonsterThrowAttackHandle(tempMonster, item.final_passiveVal));
        }
    }

    private void dagger_pierce(ButtonInventory item)
    {
        // Grants the pierce state, which remove_dagger_pierce, dagger_hitEnemies25 and h_piercing
        // also look up by type.
        BaseState _s = new BaseState(STATETYPE.pierceMode, ACTIONTYPE.world, -1, ref HeroClass.Instance.States, null, null, null) ;
    }

    private void remove_dagger_pierce(ButtonInventory item)
    {
        // Removes the first pierce state found.
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.pierceMode; }));
    }

    private void dagger_hitEnemies25(ButtonInventory item)
    {
        // Removes the pierce state, removes the dagger from the inventory, then hits every monster
        // for the item's final_activeVal, starting from the hero icon.
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.pierceMode; }));
        item.child_objLoot.removeFromInventory();
        Messenger.Broadcast("inventory_close");
        StartCoroutine(item_SplashDamage(creatureGUI.POS_HEROICON, item.child_objLoot.ref_item.final_activeVal));
    }

    private IEnumerator item_SplashDamage(Vector3 pos, int perDamage)
    {
        yield return new WaitForSeconds(0.2f);
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
        {
            MonsterClass m = _m.MonsterClass;
            // Unlike CogItems_SplashDamage, the 0.35 second wait runs only after an actual hit, so
            // skipped monsters add no delay.
            if (m != null)
            {
                GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0, 0, 5), Quaternion.identity);
                Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
                pos = _m.transform.position;
                StartCoroutine(coGItems_MonsterThrowAttackHandle(m, perDamage));
                yield return new WaitForSeconds(0.35f);
            }
        }
    }

    private void sword_suddenAttack(ButtonInventory item)
    {
        // Grants the suddenAttack state with the item attached.
        BaseState _s = new BaseState(STATETYPE.suddenAttack, ACTIONTYPE.world, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, (Action<ItemSpoil>)null);
    }

    private void remove_sword_suddenAttack(ButtonInventory item)
    {
        // Removes the first suddenAttack state found.
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.suddenAttack; }));
    }

    private void sword_hitEnemy(ButtonInventory item)
    {
        Messenger.Broadcast("inventory_close");
        // Sends the handler through the ChooseEnemy message; the handler reads its target from
        // MonsterClass.tempInstance.
        Messenger.Broadcast<Action<ItemSpoil>, ButtonInventory>("ChooseEnemy", new Action<ItemSpoil>(sword_hitEnemyHandle), item);
    }

    private void sword_hitEnemyHandle(ItemSpoil item)
    {
        GameObject go = res.pools["damageFlow"].Spawn(creatureGUI.POS_HEROICON - new Vector3(0, 0, 5), Quaternion.identity);
        Tween.MoveSlerp(go.transform, creatureGUI.POS_HEROICON, MonsterClass.tempInstance.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
        // The suddenAttack state is removed as soon as the strike is launched.
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.suddenAttack; }));
        StartCoroutine(sword_hitEnemyHandle_end(item));
    }

    private IEnumerator sword_hitEnemyHandle_end(ItemSpoil item)
    {
        yield return new WaitForSeconds(0.35f);
        // tempInstance is read again after 0.35 seconds, and the wound uses the item's
        // final_activeVal.
        MonsterClass.tempInstance.ApplyWound(item.final_activeVal);
    }

    private void item_heal(ButtonInventory item)
    {
        // Heals by the item's final_activeVal, closes the inventory and removes the item.
        Instance.AddHealth_Amount(item.child_objLoot.ref_item.final_activeVal);
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_healNextLevel(ButtonInventory item)
    {
        // The healPerLevel state carries the item, so its handler can read final_passiveVal.
        BaseState _s = new BaseState(STATETYPE.healPerLevel, ACTIONTYPE.perDungeon, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, new Action<ItemSpoil>(item_healNextLevel_Handler));
    }

    private void item_healNextLevel_Handler(ItemSpoil item)
    {
        // Heals by the stored item's final_passiveVal.
        int val = item.final_passiveVal;
        Instance.AddHealth_Amount(val);
    }

    private void remove_item_healNextLevel(ButtonInventory item)
    {
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.healPerLevel; }));
    }
    
    private void item_manaNextLevel(ButtonInventory item)
    {
        // The manaPerLevel state's handler adds 1 mana.
        BaseState _s = new BaseState(STATETYPE.manaPerLevel,ACTIONTYPE.perDungeon,-1,ref HeroClass.Instance.States,null,item.child_objLoot.ref_item,new Action<ItemSpoil>(item_manaNextLevel_Handler));
    }

    private void item_manaNextLevel_Handler(ItemSpoil item)
    {
        gameVals.Instance.mana += 1;
    }

    private void remove_item_manaNextLevel(ButtonInventory item)
    {
        HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.manaPerLevel; }));
    }

    private void item_agility(ButtonInventory item)
    {
        // +0.25 Dodge, built with -1 and perlevel, and the item is consumed.
        HeroClass.Instance.AllRates["Dodge"].AddBuff(new baseRateBuff(-1, 0.25f,ACTIONTYPE.perlevel,"item_agility"));
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_magicResist(ButtonInventory item)
    {
        // +1 magic resist, built with -1 and perlevel, and the item is consumed.
        HeroClass.Instance.AllRates["HeroMagicResist"].AddBuff(new baseRateBuff(-1,1f,ACTIONTYPE.perlevel,"item_magicResist"));
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_heartsMoreHeal(ButtonInventory item)
    {
    // Grants heartHealBonus with the item attached; remove_item_heartsMoreHeal takes it away
    // again.
    BaseState _s = new BaseState(STATETYPE.heartHealBonus,ACTIONTYPE.world,-1,ref HeroClass.Instance.States,null,item.child_objLoot.ref_item,(Action<ItemSpoil>)null);
    }

    private void remove_item_heartsMoreHeal(ButtonInventory item)
    {
    HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.heartHealBonus; }));
    }

    private void item_poison(ButtonInventory item)
    {
        Messenger.Broadcast("inventory_close");
        // Poisons through the ChooseEnemy message instead of the chooseEnemy coroutine.
        Messenger.Broadcast<Action<ItemSpoil>,ButtonInventory>("ChooseEnemy",new Action<ItemSpoil>(item_poisonHandle),item);
    }

    private void item_poisonHandle(ItemSpoil item)
    {
        MonsterClass _m = MonsterClass.tempInstance;
        // Same poison setup as gItems_MonsterPoisonHandler, on the monster stored in tempInstance.
        _m.TimeBuffs.Add(new BuffWrapper(1, 10, new Action(_m.GetPoisoned), SPELL_TYPE.monsterPoisoned, null, null, null));
        gameController.Instance.event_openBlock += _m.TimeBuffs[_m.TimeBuffs.Count - 1].checkTime;
        gameController.Instance.preTurn_event += _m.TimeBuffs[_m.TimeBuffs.Count - 1].checkTime;
        _m.SetPoisoned();
    }

    private void item_sell(ButtonInventory item)
    {
        // Pays the item's base_activeVal through the int cast, then closes the inventory and
        // removes the item.
        int val = (int)item.child_objLoot.ref_item.base_activeVal;
        gameState.Instance.StartCoroutine(guiController.Instance.AddGold(val, 0.2f));
        Messenger.Broadcast("showCoinChange", creatureGUI.POS_COINS);
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_magicResistPassive(ButtonInventory item)
    {
        // The rate is base_passiveVal / 100, and the ID includes the value, so 12 gives +0.12
        // under ID item_magicResistPassive12.
        HeroClass.Instance.AllRates["HeroMagicResist"].AddBuff(new baseRateBuff(-1,item.child_objLoot.ref_item.base_passiveVal * 0.01f,ACTIONTYPE.world,"item_magicResistPassive" + item.child_objLoot.ref_item.base_passiveVal));
    }

    private void remove_item_magicResistPassive(ButtonInventory item)
    {
        // The removal rebuilds that ID, so it must see the same base_passiveVal. Two items with
        // equal values share the ID, and one call removes the first match.
        baseRateBuff b = HeroClass.Instance.AllRates["HeroMagicResist"].rateBuffs.Find((baseRateBuff _item) => { return _item.ID == "item_magicResistPassive" + item.child_objLoot.ref_item.base_passiveVal; });
        HeroClass.Instance.AllRates["HeroMagicResist"].RemoveBuff(b);
    }

    private void item_invisible(ButtonInventory item)
    {
        BaseState _s = new BaseState(STATETYPE.invisible, ACTIONTYPE.perlevel, -1, ref HeroClass.Instance.States, null, null, null);
        foreach (monsterPrefab mp in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
        {
            mp.HideCrossesStun();
        }
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_agilityPassive(ButtonInventory item)
    {
        // Same scheme as the magic resist passive, but the ID has an underscore before the value.
        HeroClass.Instance.AllRates["Dodge"].AddBuff(new baseRateBuff(-1, item.child_objLoot.ref_item.base_passiveVal * 0.01f, ACTIONTYPE.world, "item_agilityPassive_"+item.child_objLoot.ref_item.base_passiveVal));
    }

    private void remove_item_agilityPassive(ButtonInventory item)
    {
        baseRateBuff b = HeroClass.Instance.AllRates["Dodge"].rateBuffs.Find((baseRateBuff _item) => { return _item.ID == "item_agilityPassive_"+item.child_objLoot.ref_item.base_passiveVal; });
        HeroClass.Instance.AllRates["Dodge"].RemoveBuff(b);
    }

    private void item_trapImmune(ButtonInventory item)
    {
        // The local is never read; the trap save takes hold only through what the baseBuff
        // constructor does.
        baseBuff b = new baseBuff(-1, 0f, "SaveFromTrap", ACTIONTYPE.perDungeon);
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_revealTraps(ButtonInventory item)
    {
        // Reveals traps now and on every later floor; remove_item_revealTraps detaches the floor
        // listener.
        Messenger.AddListener("event_EachFloor", new Callback(RevealTraps));
        RevealTraps();
    }

    private void RevealTraps()
    {
        // Works on floor 0 only: reveals every trap block, then every idol block.
        Dictionary<int, List<block>> idolBlocks = new Dictionary<int, List<block>>();
        idolBlocks.Add(0, dungeonGenerator.Instance.dungeonBlocksDict[0].FindAll((block _item) => { return _item.blockType == block.BLOCKTYPE.idol; }));
        Dictionary<int, List<block>> trapBlocks = new Dictionary<int, List<block>>();
        trapBlocks.Add(0, dungeonGenerator.Instance.dungeonBlocksDict[0].FindAll((block _item) => { return _item.blockType == block.BLOCKTYPE.trap; }));
        foreach (block _b in trapBlocks[0])
        {
            _b.RevealTrap();
        }
        foreach (block _i in idolBlocks[0])
        {
            _i.RevealIdol(false);
        }
    }

    private void remove_item_revealTraps(ButtonInventory item)
    {
        // The new delegate equals the registered RevealTraps, so this removes it; traps already
        // revealed stay revealed.
        Messenger.RemoveListener("event_EachFloor", new Callback(RevealTraps));
    }

    private void item_revealTreasures(ButtonInventory item)
    {
        // Reveals treasures now and on every floor until remove_item_revealTreasures detaches the
        // listener.
        Messenger.AddListener("event_EachFloor", new Callback(RevealTreasures));
        RevealTreasures();
    }

    private void RevealTreasures()
    {
        Dictionary<int, List<block>> treasureBlocks = new Dictionary<int, List<block>>();
        treasureBlocks.Add(0, dungeonGenerator.Instance.dungeonBlocksDict[0].FindAll((block _item) => { return _item.blockType == block.BLOCKTYPE.treasure; }));
        foreach (block _b in treasureBlocks[0])
        {
            _b.RevealTreasures(false);
        }
    }

    private void remove_item_revealTreasures(ButtonInventory item)
    {
        Messenger.RemoveListener("event_EachFloor", new Callback(RevealTreasures));
    }

    private void item_armor(ButtonInventory item)
    {
        // Adds shield equal to final_activeVal, and the item is consumed.
        HeroClass.Instance.UpdateSH(item.child_objLoot.ref_item.final_activeVal);
        Messenger.Broadcast("inventory_close");
        item.child_objLoot.removeFromInventory();
    }

    private void item_toghness(ButtonInventory item)
    {
        // Durability bonus of final_passiveVal / 100, tagged with the value so removal can find
        // it.
        HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(-1,item.child_objLoot.ref_item.final_passiveVal * 0.01f,ACTIONTYPE.world,"item_toghness" +item.child_objLoot.ref_item.final_passiveVal));
    }

    private void remove_item_toghness(ButtonInventory item)
    {
        // The ID is rebuilt from final_passiveVal, so the value must be unchanged since the item
        // was equipped for Find to match.
        HeroClass.Instance.AllRates["Durability"].RemoveBuff(HeroClass.Instance.AllRates["Durability"].rateBuffs.Find((baseRateBuff _item) => { return _item.ID == "item_toghness" + item.child_objLoot.ref_item.final_passiveVal; }));
    }

    private void item_vampiric(ButtonInventory item)
    {
        // vampiricHero is built with ACTIONTYPE.afterGlobalMonsterDead, and the item is attached.
        BaseState _s = new BaseState(STATETYPE.vampiricHero, ACTIONTYPE.afterGlobalMonsterDead, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, (Action<ItemSpoil>)null);
    }

    private void remove_item_vampiric(ButtonInventory item)
    {
        // Uses the state's own RemoveState(true) rather than taking it out of the list directly.
        BaseState state = HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.vampiricHero; });
        state.RemoveState(true);
    }

    private void item_mazahizm(ButtonInventory item)
    {
        BaseState _s = new BaseState(STATETYPE.mazahizmHero, ACTIONTYPE.world, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, (Action<ItemSpoil>)null);
    }

    private void remove_item_mazahizm(ButtonInventory item)
    {
        BaseState state = HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.mazahizmHero; });
        state.RemoveState(true);
    }

    private void item_hammerBash(ButtonInventory item)
    {
        BaseState _s = new BaseState(STATETYPE.bashHero, ACTIONTYPE.world, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, (Action<ItemSpoil>)null);
    }

    private void remove_item_hammerBash(ButtonInventory item)
    {
        BaseState state = HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.bashHero; });
        state.RemoveState(true);
    }

    private void item_crushArmorAll(ButtonInventory item)
    {
        // Consumes the item, then hits every monster for final_activeVal.
        item.child_objLoot.removeFromInventory();
        Messenger.Broadcast("inventory_close");
        StartCoroutine(item_SplashDamagePiercing(creatureGUI.POS_HEROICON, item.child_objLoot.ref_item.final_activeVal));
    }

    private IEnumerator item_SplashDamagePiercing(Vector3 pos, int perDamage)
    {
        yield return new WaitForSeconds(0.2f);
        foreach (monsterPrefab _m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
        {
            MonsterClass m = _m.MonsterClass;
            if (m != null)
            {
                GameObject go = res.pools["damageFlow"].Spawn(pos - new Vector3(0, 0, 5), Quaternion.identity);
                Tween.MoveSlerp(go.transform, go.transform.position, m.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
                pos = _m.transform.position;
                bool crushArmor = false;
                // The crushing flag is set only for monsters that currently have armor.
                if(m._SH.current_val != 0)
                {
                    crushArmor = true;
                }
                StartCoroutine(coGItems_MonsterThrowAttackHandle(m, perDamage, crushArmor));
                yield return new WaitForSeconds(0.35f);
            }
        }
    }

    private void item_armorChance(ButtonInventory item)
    {
        // pikeArmorHero is built with ACTIONTYPE.perBlock and the item attached.
        BaseState _s = new BaseState(STATETYPE.pikeArmorHero, ACTIONTYPE.perBlock, -1, ref HeroClass.Instance.States, null, item.child_objLoot.ref_item, (Action<ItemSpoil>)null);
    }

    private void remove_item_armorChance(ButtonInventory item)
    {
        BaseState state = HeroClass.Instance.States.Find((BaseState _item) => { return _item.stateType == STATETYPE.pikeArmorHero; });
        state.RemoveState(true);
    }

    private void item_blockCash(ButtonInventory item)
    {
        // Queues the same (1, 3) gold wrapper as gItems_GoldMining, then consumes the item.
        HeroClass.Instance.TimeBuffs.Add(new BuffWrapper(1, 3, new Action(Instance.gItems_AddGoldBlocks_Handler), SPELL_TYPE.none, null, null, null));
        item.child_objLoot.removeFromInventory();
        Messenger.Broadcast("inventory_close");
    }

    private bool returnSuccessChance(int chance,int maxVal = 6)
    {
        // The int overload of Random.Range excludes maxVal, so the default draws 1 to 5. A draw at
        // or below chance succeeds: chance 1 gives 20%, chance 3 gives 60%, and chance 5 or more
        // always succeeds.
        if(UnityEngine.Random.Range(1,maxVal) > chance)
        {
            return false;
        }
        return true;
    }

    //flaws
    private void flaw_dumhead(Hashtable hash)
    {
        // Every card in res.deck_cardInfos costs one more, clamped to 1..10: 10 stays 10, and 0
        // becomes 1.
        foreach(deck_cardInfo d in res.deck_cardInfos.Values)
        {
            d.priceVal++;
            d.priceVal = Mathf.Clamp(d.priceVal,1,10);
        }
    }

    private void flaw_badArmor(Hashtable hash)
    {
        // Grants the badArmor flaw state, built with ACTIONTYPE._global.
        BaseState _s = new BaseState(STATETYPE.badArmor, ACTIONTYPE._global, -1,ref HeroClass.Instance.States,null,null,null);
    }

    private void flaw_arrogance(Hashtable hash)
    {
        // Grants the arrogance flaw state, built with ACTIONTYPE._global.
        BaseState _s = new BaseState(STATETYPE.arrogance, ACTIONTYPE._global, -1, ref HeroClass.Instance.States,null,null,null);
    }

}

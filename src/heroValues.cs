/*
 * Holds one hero's base stats, class and persisted progress. Each class gets a table of seven
 * level bonuses, indexed by hero level. Construction parses the class name, builds that table,
 * then LoadData restores availability, level and extra stats from ES2 and replays every bonus up
 * to the current level. Availability is keyed by hIconId, but level and progress are keyed by
 * class name, so heroes of the same class share them. The bonus actions change fields of this
 * object in place. Replaying them or calling LoadData twice therefore stacks their effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class heroValues
{
    /// <summary>
    /// Defines the values available for reqTYPE.
    /// </summary>
    public enum REQUIREMENTS
    {
        none,
        dungeon,
        crystals,
    }
    /// <summary>
    /// The explicit values 1–3 are what the constructor's name lookup produces.
    /// </summary>
    public enum TYPE
    {
        warrior = 1,
        rogue = 2,
        mage = 3,
    }
    //VARIABLES
    public REQUIREMENTS reqTYPE;
    public TYPE type;



    public int reqAmount;
    public string hDescription;
    public string hName;
    public string hIconId;
    public string hCardIconID;
    public string heroShadowID;
    public string sprClassIconID;
    public string barrier;
    public int hero_level = 1;
    public int level;

    int _level_progress;
    public int level_progress
    {
        get { return _level_progress; }
        // Clamps to 0–5, so assigning 7 stores 5 and -1 stores 0.
        set { _level_progress = Mathf.Clamp(value, 0, 5); }
    }

    public List<heroSkill> heroSkills = new List<heroSkill>();
    public List<string> heroPerksID = new List<string>();
    public List<string> heroFlawsID = new List<string>();
    public List<string> heroTraits_activeStack = new List<string>();

    public List<Hashtable> passiveHeroPerks = new List<Hashtable>();

    public int mana;
    public int hp;
    public int at;
    public int armor;
    public float sp;
    public float durability;
    public float accuracy;
    public float crit;
    public float magicResist;
    public int HEROID;
    public int hpMOD;
    public int atMOD;
    public int hpFREQ;
    public int atFREQ;
    public float luck;

    public int extra_hp;
    public int extra_sh;
    public int extra_mn;

    public bool isCharacterAvailableToPlay;
    public bool isStashUpgraded;

    public string heroStartPerk = string.Empty;

    /// <summary>
    /// Seven entries per class. Index i is applied when the hero reaches level i, and index 0 is
    /// applied on every load.
    /// </summary>
    public List<levelBonus> list_levelBonuses = new List<levelBonus>();

    /// <summary>
    /// Pairs a bonus action with the value passed to it, plus an id and a sprite id for display.
    /// </summary>
    public struct levelBonus
    {
        public float val;
        public string actionID;
        public Action<float> _action;
        public string sprID;
        public levelBonus(float val, Action<float> _action,string actionID,string sprID="none")
        {
            this.val = val;
            this._action = _action;
            this.actionID = actionID;
            this.sprID = sprID;
        }
    }

    public string SPELLID;
    public string heroFlawID;

    /// <summary>
    /// Bonus actions set this to 8.
    /// </summary>
    public int TempleDuratation = 10;
    /// <summary>
    /// Perk bonuses raise this by one.
    /// </summary>
    public int maxSkills = 3;


    //CONSTRUCTOR
    public heroValues()
    { }
    
    public heroValues(string hName, string hIconId ,string sprClassIconID, string heroShadowID,int hp,int at,float sp,int mana,int armor,float durability,float accuracy,float crit, float magicResist,string type,int ID,string hCardIconID,string hDescription, string heroFlaw,string barrier)
    {
        heroFlawID = heroFlaw;
        this.mana = mana;
        this.barrier = barrier;
        // Enum.Parse takes the class name ("warrior", "rogue" or "mage"). Any other text throws
        // ArgumentException.
        this.type = (TYPE)(int)Enum.Parse(typeof(TYPE), type); ;
        this.armor = armor;
        this.durability = durability;
        this.sprClassIconID = sprClassIconID;
        this.hName = hName;
        this.hIconId = hIconId;
        this.hCardIconID = hCardIconID;
        this.hp = hp;
        this.at = at;
        this.sp = sp;
        this.magicResist = magicResist;
        this.accuracy = accuracy;
        this.crit = crit;
        this.HEROID = ID;
        this.hDescription = hDescription;
        this.heroShadowID = heroShadowID;
        this.SPELLID = SPELLID;

       
        switch (this.type)
        {
            case TYPE.warrior:
                list_levelBonuses.Add(new levelBonus(0,perk_none,"none","none"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                // At level 2 every class gets the stash upgrade.
                list_levelBonuses.Add(new levelBonus(0, upgradeStash, "upgradeStash", "dTrait_heroTomb"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));

                // At level 4 this adds 0.15 durability (15 × 0.01).
                list_levelBonuses.Add(new levelBonus(15, AddDurability,"AddDurability","sk_ironSkin"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                // At level 6 the class perk is applied.
                list_levelBonuses.Add(new levelBonus(0, perk_survivability,"h_survivability","w_1"));
                break;
                case TYPE.rogue:
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, upgradeStash, "upgradeStash", "dTrait_heroTomb"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));

               // At level 4 this adds 0.15 to sp.
               list_levelBonuses.Add(new levelBonus(15, AddDodge,"AddDodge","r_1"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, perk_cautious,"h_cautious", "HPerk_Cautious"));
                break;
                case TYPE.mage:
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, upgradeStash, "upgradeStash", "dTrait_heroTomb"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));

                // At level 4 this adds 0.25 magic resist (25 × 0.01).
                list_levelBonuses.Add(new levelBonus(25, AddMagicResist,"AddMagicResist","sk_Adept"));
                list_levelBonuses.Add(new levelBonus(0, perk_none, "none", "none"));
                list_levelBonuses.Add(new levelBonus(0, perk_warlock,"h_warlock", "m_4"));
                break;
        }

        // Must follow the table being built, because LoadData replays its entries.
        LoadData();
        // Set after LoadData, so a hero whose barrier is "none" is available even if the save says
        // otherwise.
        if (barrier == "none")
            isCharacterAvailableToPlay = true;
        
    }

    public void SaveLevelProgress()
    {
        // Format is "progress_hp_sh_mn", e.g. "3_10_2_0", read back by LoadData.
        string fullString = level_progress + "_" + extra_hp + "_" + extra_sh + "_" + extra_mn;
        ES2.Save(fullString, "ginfo.rw?tag=hLevelProgress" + type.ToString());
    }
    /// <summary>
    /// Level progress and extra stats are not written here; SaveLevelProgress handles them.
    /// </summary>
    public void SaveData()
    {
        ES2.Save(isCharacterAvailableToPlay, "ginfo.rw?tag=hAvailable" + hIconId);
        ES2.Save(hero_level, "ginfo.rw?tag=hLevel" + type.ToString());
    }
    public void LoadData()
    {
        if (ES2.Exists("ginfo.rw?tag=hAvailable" + hIconId))
        {
            isCharacterAvailableToPlay = ES2.Load<bool>("ginfo.rw?tag=hAvailable" + hIconId);
        }


        if (ES2.Exists("ginfo.rw?tag=hLevel" + type.ToString()))
        {
            hero_level = ES2.Load<int>("ginfo.rw?tag=hLevel" + type.ToString());
            // Clamps to 1–6, which keeps calculateAllLevels within the seven-entry table.
            hero_level = Mathf.Clamp(hero_level, 1, 6);
        }

        string value = string.Empty;
        if (ES2.Exists("ginfo.rw?tag=hLevelProgress" + type.ToString()))
        {
            value = ES2.Load<string>("ginfo.rw?tag=hLevelProgress" + type.ToString());
            // Fewer than four parts throws IndexOutOfRangeException.
            string[] s = value.Split('_');
            level_progress = Convert.ToInt32(s[0]);
            extra_hp = Convert.ToInt32(s[1]);
            extra_sh = Convert.ToInt32(s[2]);
            extra_mn = Convert.ToInt32(s[3]);

            // Extras are added onto the base stats set by the constructor, so this must run once
            // per fresh object.
            hp += extra_hp;
            armor += extra_sh;
            mana += extra_mn;
        }
        calculateAllLevels();


    }

    /// <summary>
    /// Raises the level by one and applies only the new level's bonus; earlier bonuses are assumed
    /// already applied.
    /// </summary>
    public void AddLevel()
    {
        hero_level++;
        // For example, going from 3 to 4 runs index 4, the class's stat bonus.
        list_levelBonuses[hero_level]._action(list_levelBonuses[hero_level].val);

        // Uses the same key as SaveData, so this call alone persists the new level.
        ES2.Save(hero_level, "ginfo.rw?tag=hLevel" + type.ToString());
    }

    /// <summary>
    /// Runs indices 0 through hero_level inclusive. At level 2 that is indices 0, 1 and 2, which
    /// turns on the stash upgrade.
    /// </summary>
    public void calculateAllLevels()
    {
        for (int i = 0; i < hero_level + 1; i++)
        {
            list_levelBonuses[i]._action(list_levelBonuses[i].val);
        }
    }

    //------ACTIONS
    void perk_none(float val)
    {

    }

    
    void upgradeStash(float val)
    {
        isStashUpgraded = true;
        Debug.Log("TRUE");
    }

    void warriorStatsUpgrade(float val)
    {

    }

    void rogueStatsUpgrade(float val)
    {
        
    }

    void mageStatsUpgrade(float val)
    {
       
    }

    /// <summary>
    /// Sets the start perk and raises maxSkills, e.g. from 3 to 4.
    /// </summary>
    void perk_survivability(float val)
    {
        heroStartPerk = "h_survivability";
        maxSkills++;
    }

    void AddHp(float val)
    {
        // Truncates toward zero, so 2.7 adds 2.
        hp += (int)val;
    }

    void AddArmor(float val)
    {
        armor += (int)val;
    }

    public int extraArmorBonus;

    void AddArmorBonus(float val)
    {
        extraArmorBonus += (int)val;
    }

    /// <summary>
    /// Ignores val.
    /// </summary>
    void AddTemples(float val)
    {
        TempleDuratation = 8;
    }

    void AddDurability(float val)
    {
        // Treats val as a percentage: 15 becomes 0.15.
        durability += val * 0.01f;
        extraArmorBonus++;
        TempleDuratation = 8;
    }

    void AddExtraSkill(float val)
    {
        maxSkills++;
    }



    void perk_cautious(float val)
    {
        heroStartPerk = "h_cautious";
        maxSkills++;
    }

    void AddAccuracy(float val)
    {
        accuracy += val * 0.01f;
    }

    public int coinBonus;

    /// <summary>
    /// Ignores val and always adds exactly one.
    /// </summary>
    void AddGoldBonus(float val)
    {
        coinBonus++;
    }
    void AddDodge(float val)
    {
        // Despite the name, it raises sp by val percent and also adds one coinBonus.
        sp += val * 0.01f;
        coinBonus++;
        TempleDuratation = 8;
    }

    void perk_warlock(float val)
    {
        heroStartPerk = "h_warlock";
        maxSkills++;
    }

    public int extraManaBonus;
    public int extraMana;

    void AddMana(float val)
    {
        extraMana += (int)val;
    }

    void AddMagicResist(float val)
    {
        // For example, 25 adds 0.25 and one extraManaBonus.
        magicResist += val * 0.01f;
        extraManaBonus++;
        TempleDuratation = 8;
    }

    void AddManaBonus(float val)
    {
        extraManaBonus += (int)val;
    }
}

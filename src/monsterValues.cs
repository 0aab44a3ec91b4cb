/*
 * Describes monster types and playing cards. monsterValues copies its constructor inputs into its
 * own lists, splitting the biome and weapon strings. It keeps a per-monster int dictionary that is
 * loaded and saved through ES2 only when globalVals.saveType is local. deck_cardInfo holds a
 * card's data with a mana price clamped to 0–10. Its constructor parses the type name and an
 * "action_moves" string. changePrice and ResetPrice raise the price or restore the base value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class monsterValues
{
    /// <summary>
    /// Defaults to isOpened = 0, but a successful Load replaces the whole dictionary with the saved
    /// one.
    /// </summary>
    public Dictionary<string, int> Values = new Dictionary<string, int>();
    public string mName;
    public string accusativeName;
    public string mIconId;
    public string mID;
    public float modSH;
    public int level;
    public string Description;
    public float modHP;
    public float modAT;
    public float levelAppear;
    /// <summary>
    /// Starts equal to levelAppear.
    /// </summary>
    public float chance;
    public List<float> attributeList = new List<float>();
    public List<string> traitsIDs = new List<string>();
    public List<string> workingTraits = new List<string>();
    public List<string> monsterBioms = new List<string>();
    public List<string> weaponsID = new List<string>();
    public List<string> soundsID = new List<string>();
    public DAMAGETYPE damageType;

    public monsterValues(string mID, string mName, string mIconId,float modHP,float modAT,DAMAGETYPE damageType, float modSH, List<float> attributesList, float levelAppear,string MonsterBiom, ref List<string> traitsIDs,string weaponsID,List<string> soundsID)
    {
        // Keeps the caller's list object, so later changes to it show up here.
        this.soundsID = soundsID;
        this.mID = mID;
        this.mName = mName;
        this.mIconId = mIconId;
        this.modHP = modHP;
        this.modAT = modAT;
        this.modSH = modSH;
        this.levelAppear = levelAppear;
        this.damageType = damageType;
        chance = levelAppear;
        // Read item by item into this object's own list; the ref argument itself is not changed.
        foreach (string s in traitsIDs)
        {
            this.traitsIDs.Add(s);
        }
        // Biomes are underscore-separated, e.g. "forest_cave" gives two entries.
        string[] s2 = MonsterBiom.Split('_');
        foreach (string s in s2)
        {
            monsterBioms.Add(s);
        }


        // Copies into a new list, so the caller's list stays separate.
        attributeList = new List<float>(attributesList);
        // An empty weapon string gives the single default weapon; otherwise the ids are
        // '#'-separated.
        if (weaponsID == string.Empty)
        {
            this.weaponsID.Add("DamageFlowEnemy");
        }
        else
        {
            string[] s3 = weaponsID.Split('#');
            foreach (string s in s3)
            {
                this.weaponsID.Add(s);
            }
        }
        // Set before Load so an unsaved monster still has the key.
        Values["isOpened"] = 0;
        Load();
    }

    public void Load()
    {
        // For any other save type the defaults set by the constructor stay.
        if (globalVals.saveType == SAVETYPE.local)
        {
            string tag = "ginfo.rw?tag=monsterInfo_" + mIconId;
            if (ES2.Exists(tag))
            {
                Values = ES2.LoadDictionary <string,int>("ginfo.rw?tag=monsterInfo_" + mIconId);
            }
        }
    }

    public void Save()
    {
        if (globalVals.saveType == SAVETYPE.local)
        {
            ES2.Save<string, int>(Values, "ginfo.rw?tag=monsterInfo_" + mIconId);
        }
    }
}


public class deck_cardInfo
{
    public enum ACTIONTYPE
    {
        world,
        battle,
        normal,
        firstDamage,
    }
    public enum PRICETYPE
    {
        mana,
        money,
    }
    public enum TYPE
    {
        Action = 0,
        Spell = 1,
        Loot = 2,
        Debuff = 3,
        Buff = 4,
    }
    //VARIABLES
    public Hashtable Values = new Hashtable();
    public List<string> effectActionsId = new List<string>();
    public string id;
    public string cardName;
    public string cardType;
    public string sprID;
    public string description;
    public string usedOn;
    public string actionTYPE;
    
    int _priceVal;
    /// <summary>
    /// Every assignment is clamped to 0–10.
    /// </summary>
    public int priceVal { get { return _priceVal; } set { _priceVal = Mathf.Clamp(value, 0, 10); }  }

    public int basePrice;
    public PRICETYPE priceType;

    public TYPE type;
    public ACTIONTYPE actionType;

    public int maxMove;

    public bool monsterisKilled = true;
    public bool enabled;

    public bool isTimeLined;

    public void changePrice()
    {
        // Adds onto the current price, so repeated calls accumulate until ResetPrice. The clamp
        // caps the total at 10.
        priceVal += gameVals.Instance.extraManaPrice;
    }

    public void ResetPrice()
    {
        priceVal = basePrice;
    }

    public int goldPrice;

    public int baseActivationTime;
    public int baseAtivationTime_temp;
    public deck_cardInfo(string id, string cardName, string cardType, string sprID, string description, int price, string usedOn, Hashtable Values, List<string> effectActionsId, string actionTYPE,bool monsterisKilled,bool enabled ,bool isTimeLined,int goldPrice, int timeHold)
    {
        baseAtivationTime_temp = timeHold;
        baseActivationTime = timeHold;
        this.goldPrice = goldPrice;
        this.id = id;
        this.cardName = cardName;
        this.cardType = cardType;
        this.sprID = sprID;
        this.description = description;
        this.priceVal = price;
        // Reads back the clamped value, so a price of 12 gives basePrice 10.
        basePrice = priceVal;
        // The constructor always starts cards on mana pricing.
        this.priceType = PRICETYPE.mana;
        // cardType must be an enum name such as "Spell", which gives 1.
        this.type = (deck_cardInfo.TYPE)(int)Enum.Parse(typeof(deck_cardInfo.TYPE), cardType);
        this.usedOn = usedOn;
        // Stores the caller's hashtable and list themselves, not copies.
        this.Values = Values;
        this.effectActionsId = effectActionsId;
        this.isTimeLined = isTimeLined;
        this.enabled = enabled;
        // Expects "<action>_<moves>", e.g. "battle_2", which gives actionType battle and maxMove
        // 2. Without an underscore, s[1] throws IndexOutOfRangeException.
        string[] s = actionTYPE.Split('_');
        maxMove = Convert.ToInt32(s[1]);

        this.actionType = (ACTIONTYPE)(int)Enum.Parse(typeof(ACTIONTYPE), s[0]);
        this.monsterisKilled = monsterisKilled;
    }
}

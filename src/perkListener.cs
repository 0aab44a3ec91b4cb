/*
 * Applies hero perks by id, changing hero stats, game values and event subscriptions. Create fills
 * the id table and must run first. Invoke records the perk in perks before it looks up the action.
 * The dictionary indexer throws on an unknown id, so the perk stays recorded even when no action
 * runs. Each action changes state directly or adds a handler, so invoking the same perk again
 * stacks its effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class perkListener : MonoBehaviour {
    #region Singleton
    private static perkListener instance;
    public static perkListener Instance{
        get{
            if(instance == null){
                instance = new GameObject("perkListener").AddComponent<perkListener>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Keyed by perk.actionID; keys are added only by Create, which throws if called twice.
    /// </summary>
    public Dictionary<string,Action> actions = new Dictionary<string, Action>();
    public List<perk> perks = new List<perk>();

    public void Create(){
        actions.Add("ExtraHealth",endurance);
        actions.Add("Vitality",Vitality);
        actions.Add("ShieldExpert",ShieldExpert);
        actions.Add("ironSkin",ironSkin);
        actions.Add("ironFist",IronFist);
        actions.Add("bloodMania",bloodMania);
        actions.Add("cautious",cautious);
        actions.Add("dirtyStrike",dirtyStrike);
        actions.Add("swifty",swifty);
        actions.Add("contrstrike",contrstrike);
        actions.Add("Gifted",gifted);
        actions.Add("mazohism",mazohism);
        actions.Add("powerlifting",powerlifting);
        actions.Add("rage",rage);
        actions.Add("Rogue",Rogue);
        actions.Add("Mage",Mage);
    }

    public void Invoke(perk p){
        perks.Add(p);
        actions[p.actionID]();
    }

    void endurance(){
        // Adds a quarter of base HP, rounded up, e.g. base 30 gives 8, then rebuilds max HP and
        // heals by the same amount so current HP rises too.
        int value = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal*0.25f);
        HeroClass.Instance._HP.AddBaseVal(value);
        HeroClass.Instance._HP.RecalculateMaxStrictStat();
        HeroClass.Instance.UpdateHP(value);

    }
    void Vitality(){
        gameVals.Instance.healHeartFloat += 0.02f;
        gameVals.Instance.aidsFrequentcy += 2;
    }
    void ShieldExpert(){
        gameVals.Instance.shieldValue += 2;
        // When a shield is equipped (tier not zero), its value is raised as well as the base
        // shield value.
        if(controller_inventory.Instance.shieldTIER != 0){
            controller_inventory.Instance.lootDictionary["Shield"].sh += 2;
        }
    }
    void ironSkin(){
        HeroClass.Instance.AllRates["PhisProtection"].AddVal(0.15f);
    }
    void IronFist(){
        // Raises attack by 15% of current attack rounded up, e.g. 10 gives 2.
        HeroClass.Instance.UpdateAT(Mathf.CeilToInt(HeroClass.Instance._AT.current_val*0.15f));
    }
    void swifty(){
        gameVals.Instance.heroAgility += 0.05f;
    }
    void bloodMania(){
        HeroClass.Instance.event_criticalHit += BuffListener.Instance.critHeal;
    }
    void cautious(){
        gameVals.Instance.cautiousBuff = 0.5f;
    }
    void contrstrike(){
        gameVals.Instance._monsterMissDelegate += BuffListener.Instance.contrStrike;
    }
    void dirtyStrike(){
        gameController.Instance.event_startBattle += BuffListener.Instance.dirtyStrike;
    }
    void Rogue(){
        // Removes the other class perks from the offered list so only one class can be taken; Find
        // and Remove take out at most one entry per id.
        string[] perkIDs = new string[]{"Warrior","Mage"};
        foreach (var item in perkIDs){
            var toRemove = gameVals.Instance.perkList.Find(i=>i.actionID == item);
            if(toRemove != null){
                gameVals.Instance.perkList.Remove(toRemove);
            }
        }
        HeroClass.Instance.heroProf = HEROPROF.rogue;
        gameVals.Instance.heroAgility += 0.02f;
        gameVals.Instance.heroLuck += 0.02f;
    }
    void Mage(){
        string[] perkIDs = new string[]{"Warrior","Rogue"};
        foreach (var item in perkIDs){
            var toRemove = gameVals.Instance.perkList.Find(i=>i.actionID == item);
            if(toRemove != null){
                gameVals.Instance.perkList.Remove(toRemove);
            }
        }
        HeroClass.Instance.heroProf = HEROPROF.mage;
        gameVals.Instance.heroCrit += 0.02f;
        cardController.Instance.card_names.Add("card_attack");
    }
    void gifted(){
        foreach (deck_cardInfo dI in res.deck_cardInfos.Values){
            dI.priceVal--;
            // Prices drop by one and are clamped to 1..10, e.g. 1 stays 1 and 12 becomes 10.
            dI.priceVal = Mathf.Clamp(dI.priceVal,1,10);
        }
    }
    void mazohism(){
    }
    void powerlifting(){
        // Attack gain is 1% of base HP rounded up, e.g. base 120 gives 2, so any positive base HP
        // adds at least 1.
        int value = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal*0.01f);
        HeroClass.Instance.UpdateAT(value);
        res.pools["efx_swordBright"].Spawn(new Vector3(128,730,-0.5f),Quaternion.identity);
    }
    void rage(){
        HeroClass.Instance.event_win += BuffListener.Instance.RagePerk;
    }
}

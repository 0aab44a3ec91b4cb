/*
 * Base component for the hero and monsters. It holds HP, attack and shield vitals, rates, timed
 * buffs and states, and exposes delegate events that subclasses and other components invoke or
 * subscribe to. Awake forwards to ChildAwake, and checkAllBuffs ticks each timed buff and drops
 * finished ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreatureClass : MonoBehaviour
{
    public delegate void CreatureDelegateMonsterAttack(MonsterClass monster);
    /// <summary>
    /// Every event starts as an empty lambda, so it can be invoked without a null check even when
    /// nothing is subscribed.
    /// </summary>
    public CreatureDelegateMonsterAttack event_monsterAttacked = (MonsterClass a) => { };

    public delegate void CreatureDelegate();
    public CreatureDelegate event_changeHP = () => { };
    public CreatureDelegate event_start = () => { };
    public CreatureDelegate event_dead = () => { };
    public CreatureDelegate event_win = () => { };
    public CreatureDelegate event_criticalHit = () => { };
    public CreatureDelegate event_preAttack = () => { };
    public CreatureDelegate event_Attack = () => { };
    public CreatureDelegate event_endTurn = () => { };

    public delegate void CreatureDelegateT1(ref int val);
    public CreatureDelegateT1 event_attackDamage = (ref int val) => { };
    public CreatureDelegateT1 event_getDamage = (ref int val) => { };

    public delegate IEnumerator coCreatureDelegate();
    /// <summary>
    /// The coroutine events default to returning null rather than an enumerator.
    /// </summary>
    public coCreatureDelegate coEvent_start = () => { return null; };
    public coCreatureDelegate coEvent_focusMonster = () => { return null; };

    public creatureGUI _cgui;

    public List<BuffWrapper> TimeBuffs = new List<BuffWrapper>();
    public Dictionary<string, BaseRate> AllRates = new Dictionary<string, BaseRate>();
    public List<BaseState> States = new List<BaseState>();

    public Vital _HP;
    public Vital _AT;
    public Vital _SH;

    public bool isDead;

    public void checkAllBuffs()
    {
        // Iterating a copy lets finished buffs be removed from the list inside the loop.
        foreach (var item in TimeBuffs.ToArray())
        {
            item.checkTime();

            if (item.repeatTime == 0)
                TimeBuffs.Remove(item);
        }
    }

    void Awake()
    {
        ChildAwake();
    }

    public virtual void ChildAwake(){}
    public virtual void UpdateHP(int val, bool noDeath = false, bool isSplash = true){}
    public virtual void UpdateSH(int val){}
    public virtual void UpdateAT(int val){}
    public virtual void ApplyHeal( int val , System.Action act = null , bool isEffectPlaying = false){}

    public IEnumerator coNullEvent()
    {
        yield return 0;
    }
    public virtual float calculateCritical()
    {
        float val = 1;
        
        // Requires a CriticalChance entry in AllRates; a value of 0.25 checked against
        // Random.value in 0..1 doubles damage about a quarter of the time.
        float chance = AllRates["CriticalChance"]._curVal;
        
        if (UnityEngine.Random.value <= chance) {
            
            val = 2;   
        }	

        return val;
    }

    public virtual void UpdateAT_GUI(){}
}

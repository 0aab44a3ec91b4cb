/*
 * Models a state on a monster or the hero. The constructor adds it to the owner's list and,
 * depending on its action and state type, subscribes handlers to game-controller events or
 * Messenger messages. Handlers roll a chance, then change armor, health or a monster's HP, some
 * after a 0.3 second coroutine delay. RemoveState undoes those subscriptions, and makeTurn counts
 * the timer down and drops the state when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseState
{
    public MonsterClass monster;

    public STATETYPE stateType;

    public ACTIONTYPE actionType;

    public int timer;

    public List<BaseState> parentList = new List<BaseState>();

	public ItemSpoil item;

	public System.Action<ItemSpoil> itemAction;

    /// <summary>
    /// parentList is the owner's state list and the state adds itself to it here, so callers must
    /// not add it again. The per-turn hookup only happens when timer is positive, so a timer of 0
    /// or -1 never ticks.
    /// </summary>
    public BaseState(STATETYPE stateType, ACTIONTYPE actionType, int timer, ref List<BaseState> parentList ,MonsterClass monster = null,ItemSpoil item = null,System.Action<ItemSpoil> itemAction = null)
    {
        this.itemAction = itemAction;
        this.monster = monster;
        this.stateType = stateType;
        this.actionType = actionType;
        this.timer = timer;
        this.parentList = parentList;
		this.item = item;

        if (this.parentList != null)
            this.parentList.Add(this);

        if (timer > 0 && actionType == ACTIONTYPE.perTurn)
            gameController.Instance.turn_event += makeTurn;

        // Each subscription below is mirrored in RemoveState; a new pairing of action and state
        // type needs an entry in both, or its handler keeps firing.
        if (actionType == ACTIONTYPE.perBlock)
        {
            if (stateType == STATETYPE.pikeArmorHero)
                gameController.Instance.event_openBlock += item_armorAddChance;
        }
        if (actionType == ACTIONTYPE.afterGlobalMonsterDead)
        {
            if(stateType == STATETYPE.cannibal)
                Messenger.AddListener("event_LocalMonsterKilled" , caniblism);

            if(stateType == STATETYPE.vampiricHero)
                Messenger.AddListener<MonsterClass>("event_MonsterKilled" , vampiricHeroHandle);
        }
        if (actionType == ACTIONTYPE.perlevel)
        {
            Messenger.AddListener("event_EachFloor" , RemoveState);
        }
    }

	void item_armorAddChance()
	{
        // Random.Range with integers excludes the upper bound, so this draws 1 to 10 and succeeds
        // one time in ten.
        if (!returnSuccessChance(1, 11))
            return;

        gameController.Instance.StartCoroutine(coItem_armorAddChance());
    }

    IEnumerator coItem_armorAddChance()
    {
        // item must be set for this state type; its final_passiveVal is both the shown bonus and
        // the armor added 0.3 seconds later.
        int val = item.final_passiveVal;
        GameObject o = MonoBehaviour.Instantiate(res.gamePrefabs["buff_show"], gameController.Instance.selectedBlock.selfObject.transform.position - new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
        o.GetComponent<ShowBuffVal>().INI("iconGUI_shield", "+" + val, 25f);

        GameObject eff = res.pools["efx_greyFlow"].Spawn(gameVals.Instance.lastBlockPos, Quaternion.identity);
        eff.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROARMOR, "efx_shieldAddedEffect");
        soundManager.playSound(res.music["armor_boost"], 1, 1, false);

        yield return new WaitForSeconds(0.3f);
        HeroClass.Instance.UpdateSH(val);
    }

    void vampiricHeroHandle(MonsterClass m)
    {
        if (!returnSuccessChance(1, 11))
            return;

        GameObject eff = res.pools["efx_redFlow"].Spawn(m.transform.position, Quaternion.identity);
        eff.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_HEROHEART - new Vector3(0,0,1) , "healthBlastEffect");

        gameController.Instance.StartCoroutine(coVampiricHeroHandle());
    }

    IEnumerator coVampiricHeroHandle()
    {
        yield return new WaitForSeconds(0.3f);
        int val = item.final_passiveVal;
        BuffListener.Instance.AddHealth_Amount(val);
    }

    // The form the per-floor event handler takes.
    public void RemoveState() { RemoveState(true); }

    /// <summary>
    /// Unhooks whatever the constructor subscribed for this action and state type; passing false
    /// leaves the entry in parentList, for callers that are walking or clearing that list
    /// themselves.
    /// </summary>
    public void RemoveState(bool doRemove = true)
    {
        if (actionType == ACTIONTYPE.perBlock)
        {
            if (stateType == STATETYPE.pikeArmorHero)
                gameController.Instance.event_openBlock -= item_armorAddChance;
        }
        if (actionType == ACTIONTYPE.afterGlobalMonsterDead)
        {
            if(stateType == STATETYPE.cannibal)
                Messenger.RemoveListener("event_LocalMonsterKilled" , caniblism);

            if(stateType == STATETYPE.vampiricHero)
                Messenger.RemoveListener<MonsterClass>("event_MonsterKilled" , vampiricHeroHandle);
        }
        if (stateType == STATETYPE.archer)
            gameController.Instance.event_openBlock -= monster.ArcherPreparation;

        if (actionType == ACTIONTYPE.perlevel)
        {
            Messenger.RemoveListener("event_EachFloor" , RemoveState);
        }
        if (doRemove)
            parentList.Remove(this);
    }

    public void makeTurn()
    {
        if (timer == -1)
            return;

        timer--;

        // Example: a timer of 3 is removed on the third call, after unhooking from the turn event.
        if (timer == 0)
        {
            if (actionType == ACTIONTYPE.perTurn)
                gameController.Instance.turn_event -= makeTurn;

            parentList.Remove(this);
        }
    }
    
    void caniblism()
	{
        if (!monster.isDead)
        {
            // Example: a base HP of 25 gives ceil(2.5) = 3, which is added to both maximum and
            // base HP before the heal is shown.
            int healAmount = Mathf.CeilToInt(monster._HP.baseVal * .1f);
            
            monster._HP.maxVal += healAmount;
            
            monster._HP.baseVal += healAmount;
            
            monster.UpdateHP(healAmount , false , true);
            
            monster._AT.AddBuff(new baseVitalBuff(99 , 1 , ACTIONTYPE.perlevel , "cannibal"));
            
			res.pools["efx_healMonster"].Spawn(monster.monsterPrefabParent.transform.position - new Vector3(-6 , 10 , 5) , Quaternion.identity);
        }
    }

    /// <summary>
    /// Succeeds when a roll in 1..maxVal-1 is at most chance; with the defaults, a chance of 1
    /// succeeds one time in five.
    /// </summary>
    bool returnSuccessChance(int chance, int maxVal = 6)
    {
        if (UnityEngine.Random.Range(1, maxVal) <= chance)
            return true;
        else
            return false;
    }
}

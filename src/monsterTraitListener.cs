/*
 * Turns monster trait names into changes on a MonsterClass, such as added states, curses, event
 * handlers, stat changes and effects. Create fills the trait table, and it has to run before
 * ActivateTrait, which looks a name up and runs its handler on the given monster. Most handlers
 * only add a state or hook a monster method to a game event. The actual work then runs later, when
 * those events fire. Handlers that roll chances, such as the double strike, deadly curse and mana
 * burn ones, run on this shared singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class monsterTraitListener : MonoBehaviour {

	#region Singleton
	/// <summary>
	/// Created lazily by Instance and kept across scene loads, so every caller shares one trait
	/// table.
	/// </summary>
	private static monsterTraitListener instance;
	public static monsterTraitListener Instance{
		get{
			if(instance == null){
				instance = new GameObject("monsterTraitListener").AddComponent<monsterTraitListener>();
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Maps trait ids to handlers; ids not added here are ignored by ActivateTrait.
	/// </summary>
	Dictionary<string,Action<MonsterClass>> TraitActions = new Dictionary<string, Action<MonsterClass>>();

	/// <summary>
	/// Dictionary.Add throws on a key that is already present, so this must run only once per
	/// instance.
	/// </summary>
	public void Create(){
		TraitActions.Add("poison",traitWrapper_poison);
		TraitActions.Add("weaken",traitWrapper_weaken);
		TraitActions.Add("resurection",traitWrapper_resurection);
		TraitActions.Add("toxic",traitWrapper_toxic);
		TraitActions.Add("coward",traitWrapper_coward);
		TraitActions.Add("berseker",traitWrapper_berseker);
		TraitActions.Add("horrendous",traitWrapper_horrendous);
		TraitActions.Add("phisProtection",phisProtection);
		TraitActions.Add("mDoubleStrike",mDoubleStrike);
		TraitActions.Add("mVampirism",mVampirism);
		TraitActions.Add("mDangerous",mDangerous);
		TraitActions.Add("manaBurner",manaBurner);
		TraitActions.Add("cannibalism",traitWrapper_cannibalism);
		TraitActions.Add("undead",undead);
		TraitActions.Add("physImun",physImun);
		TraitActions.Add("archer",archer);
		TraitActions.Add("spiked",spiked);
		TraitActions.Add("ambush",ambush);
		TraitActions.Add("slow",slow);
		TraitActions.Add("regen",regen_wrapper);
		TraitActions.Add("dirty",dirty);
		TraitActions.Add("rage",rage);
		TraitActions.Add("leader",leader);
		TraitActions.Add("manaEater",manaEater);
		TraitActions.Add("magicResist",magicResist);
		TraitActions.Add("fighter",fighter);
		TraitActions.Add("tank",tank);
		TraitActions.Add("kamikadze",kamikadze);
		TraitActions.Add("piercing",piercing);
		TraitActions.Add("mageContr",magicAttack);
		TraitActions.Add("stun",stun);
		TraitActions.Add("evilMark",evilMark);
		TraitActions.Add("ally",ally);
		TraitActions.Add("dodger",dodger);
	}

	/// <summary>
	/// Most handlers read selectedM, so the default null only suits handlers like manaEater or
	/// manaBurner that ignore it.
	/// </summary>
	public void ActivateTrait(string type,MonsterClass selectedM = null){
		if(TraitActions.ContainsKey(type)){
			TraitActions[type](selectedM);
		}
	}

	void ally(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.ally);
	}

	void dodger(MonsterClass selectedM){
		// The new state is not stored in a local here; the monster's States list is handed to its
		// constructor by ref, as in the other state-based traits.
		new BaseState(STATETYPE.dodger,ACTIONTYPE.perlevel,999,ref selectedM.States,selectedM,null,null);
	}

	void stun(MonsterClass seletedM){
		seletedM.curseToThrowList.Add(seletedM.stunEvent);
	}

	/// <summary>
	/// Adds two to the timer of every spell button whose timer is already running and that holds a
	/// card, then redraws it; idle or empty buttons are left alone.
	/// </summary>
	void stun_handler(){
		foreach(button_spell btn in SpellController.Instance.spellBtns){
			if(btn.timer == 0){continue;}
			if(btn.card == null){continue;}
			btn.timer+=2;
			btn.coRender();
		}
	}

	void magicAttack(MonsterClass selectedM){
		new BaseState(STATETYPE.magicAttacker,ACTIONTYPE.perlevel,999,ref selectedM.States,selectedM,null,null);
		// Hooks the monster's attack to the global "Perform_Magic" message, so it attacks whenever
		// that message is broadcast.
		Messenger.AddListener("Perform_Magic",selectedM.PerformMonsterAttack);
	}

	void kamikadze(MonsterClass selectedM){
		selectedM.event_dead+=selectedM.BlowUp;
	}

	void piercing(MonsterClass selectedM){
		new BaseState(STATETYPE.piercing,ACTIONTYPE.perlevel,999,ref selectedM.States,selectedM,null,null);	
	}

	void tank(MonsterClass selectedM){
		selectedM.ShieldBoost();
	}

	void fighter(MonsterClass selectedM){
		new BaseState(STATETYPE.fighter,ACTIONTYPE.perlevel,999,ref selectedM.States,selectedM,null,null);	
		selectedM.eventHeroMiss += checkFighterState;
	}
	/// <summary>
	/// Runs when the hero misses; if the fighter state is gone from the monster, the counterattack
	/// is skipped.
	/// </summary>
	public void checkFighterState(MonsterClass m){
		BaseState fState = m.States.Find(item => item.stateType == STATETYPE.fighter);
		if(fState == null){return;}
		battleManager.Instance.MonsterAttack(m);
	}

	void magicResist(MonsterClass selectedM){
		new BaseState(STATETYPE.magicresist,ACTIONTYPE.world,999,ref selectedM.States,selectedM,null,null);
	}

	/// <summary>
	/// Takes half the mana, rounded up, e.g. 7 mana loses 4 and keeps 3; the bottle effect plays
	/// even when mana is already zero.
	/// </summary>
	void manaEater(MonsterClass selectedM){
		if(gameVals.Instance.mana > 0){
			int lostMana =  Mathf.CeilToInt(gameVals.Instance.mana * 0.5f);
			gameVals.Instance.mana -= lostMana;
		}
		blowUpManaBurn();
	}

	void leader(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.leader);
	}
	public void leaderHandle(MonsterClass selectedM){
		selectedM.leader_addVals();
	}

	/// <summary>
	/// The same handler is added to both the block-open and pre-turn events, so it runs on each.
	/// </summary>
	void rage(MonsterClass selectedM){
		gameController.Instance.event_openBlock += selectedM.rage;
		gameController.Instance.preTurn_event += selectedM.rage;
	}

	void dirty(MonsterClass selectedM){
		selectedM.event_dead += selectedM.dirty;
	}

	void regen_wrapper(MonsterClass selectedM){
		selectedM.event_endTurn += selectedM.regen;
	}
		
	void slow(MonsterClass selectedM){
		new BaseState(STATETYPE.slow,ACTIONTYPE.world,99,ref selectedM.States,selectedM,null,null);
	}

	void ambush(MonsterClass selectedM){
		new BaseState(STATETYPE.ambush,ACTIONTYPE.world,99,ref selectedM.States,selectedM,null,null);
	}

	void spiked(MonsterClass selectedM){
		selectedM.event_getDamage += selectedM.Spiked;
	}

	void traitWrapper_weaken(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.weaken);
	}

	void evilMark(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.evilMark);
	}

	void physImun(MonsterClass selectedM){
		new BaseState(STATETYPE.physImun,ACTIONTYPE.world,99,ref selectedM.States,null,null,null);
		gameController.Instance.event_openBlock += selectedM.checkField;
		// Called once right away so the current field is checked without waiting for the next
		// block to open.
		selectedM.checkField();
	}

	void archer(MonsterClass selectedM){
		new BaseState(STATETYPE.archer,ACTIONTYPE.world,99,ref selectedM.States,selectedM,null,null);
		gameController.Instance.event_openBlock+= selectedM.ArcherPreparation;
		// Base, end and current AttackRate are all forced to 3 and copied to the AttackRate field
		// before it is shown.
		selectedM.AllRates["AttackRate"]._baseVal = 3;
		selectedM.AllRates["AttackRate"].endVal = 3;
		selectedM.AllRates["AttackRate"]._curVal = 3;
		selectedM.AttackRate = selectedM.AllRates["AttackRate"]._curVal;
		selectedM.revealAttackRate();
	}

	void undead(MonsterClass selectedM){
		new BaseState(STATETYPE.doubleFire,ACTIONTYPE.world,99,ref selectedM.States,null,null,null);
		new BaseState(STATETYPE.deathProtection,ACTIONTYPE.world,99,ref selectedM.States,null,null,null);
		new BaseState(STATETYPE.immuneSleep,ACTIONTYPE.world,99,ref selectedM.States,null,null,null);
	}

	void traitWrapper_poison(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.poison);
	}

	void traitWrapper_resurection(MonsterClass selectedM){
		new BaseState(STATETYPE.resurrection, ACTIONTYPE.battle, 999, ref selectedM.States,null,null,null);
	}

	void traitWrapper_cannibalism(MonsterClass selectedM){
			new BaseState(STATETYPE.cannibal, ACTIONTYPE.afterGlobalMonsterDead, 999, ref selectedM.States,selectedM,null,null);
	}

	void traitWrapper_toxic(MonsterClass selectedM){
		if(UnityEngine.Random.value < 0.25f || MonsterClass.Instance == null){return;}
	}

	void traitWrapper_coward(MonsterClass selectedM){
		selectedM.event_endTurn += coward;
	}
	/// <summary>
	/// Works on the current MonsterClass.Instance rather than the monster that took the trait.
	/// </summary>
	void coward(){
		if(MonsterClass.Instance == null || MonsterClass.Instance._HP.current_val == 0)return;
		if (MonsterClass.Instance.monster_type != MONSTERTYPE.enemy)return;
		// A roll below the hero's magic resist stops the flight for this turn.
		if(UnityEngine.Random.value < HeroClass.Instance.AllRates["HeroMagicResist"]._curVal)return;
		// Half of base HP, rounded, is the threshold; e.g. base 20 gives 10, so the monster flees
		// once it is at 10 HP or below.
		int baseVal = Mathf.RoundToInt(MonsterClass.Instance._HP.baseVal*0.5f);
		if (MonsterClass.Instance._HP.current_val <= baseVal){
			soundManager.playSound(res.music["coward"],1f,1f,false);
			gameController.Instance.StartCoroutine(gameController.Instance.changeMonster());
		}				
	}

	void thief(MonsterClass selectedM){
		// Steals 5% of the gold, rounded up, e.g. 30 gold loses 2, and sends a coin effect between
		// two fixed screen points.
		int goldAmount =  Mathf.CeilToInt(gameController.Instance.gVals.goldAmount*0.05f);
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(-goldAmount,0));
		GameObject sprite = res.pools["efx_coinsMove"].Spawn(new Vector3(555,150,30),Quaternion.identity);
		sprite.GetComponent<movingEffectHandler>().INI(new Vector3(455,820,30),"endCoinSparcles",0.6f);																	
	}										
	void traitWrapper_berseker(MonsterClass selectedM){
		selectedM.event_changeHP += selectedM.berseker;
	}

	void traitWrapper_horrendous(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.horrendous);
	}
	
	void phisProtection(MonsterClass selectedM){
		selectedM.AllRates["PhisProtection"].AddBuff(new baseRateBuff(-1,0.25f,ACTIONTYPE.world,String.Empty));
	}
	
	void mDoubleStrike(MonsterClass selectedM){
		selectedM.event_preAttack += mDoubleStrike_Handle;
	}

	/// <summary>
	/// Throws the monster's weapon from its icon to the hero icon over 0.4 seconds; a pool named
	/// after the first weapon id wins, otherwise a random weapon sprite is put on the generic pool
	/// object.
	/// </summary>
	void EnemyWeapon(){
		GameObject s_weapon = null;
		if(res.pools.ContainsKey(MonsterClass.Instance.mVals.weaponsID[0])){
			s_weapon = res.pools[MonsterClass.Instance.mVals.weaponsID[0]].Spawn(creatureGUI.POS_MONSTERICON,Quaternion.identity);
			Tween.MoveSlerp(s_weapon.transform,s_weapon.transform.position,creatureGUI.POS_HEROICON,0.4f,null,EasingType.Cubic,Easing.EaseIn);	
		}else{
			string weapon = MonsterClass.Instance.mVals.weaponsID[UnityEngine.Random.Range(0,MonsterClass.Instance.mVals.weaponsID.Count)];
			s_weapon = res.pools["weapon"].Spawn(creatureGUI.POS_MONSTERICON, Quaternion.identity);
			s_weapon.GetComponent<tk2dSprite>().SetSprite(weapon);
			if(weapon == "weapon_arrow"){
				Transform trans = s_weapon.transform;
				Quaternion q = Quaternion.LookRotation(MonsterClass.Instance.transform.position - creatureGUI.POS_HEROICON, Vector3.forward);
				// Zeroing x and y keeps only the z and w parts, so the arrow turns only in the
				// screen plane.
				q.x = 0;q.y = 0;
				trans.rotation = q;
				Tween.MoveSlerp(s_weapon.transform,s_weapon.transform.position,creatureGUI.POS_HEROICON,0.4f,null,EasingType.Cubic,Easing.EaseIn);
			}else{
				gameController.Instance.StartCoroutine(tween.use.moveAndrot(s_weapon.transform,creatureGUI.POS_HEROICON,0.4f));
			}
		}
	}

	/// <summary>
	/// One counter on the singleton, shared by every monster with the trait.
	/// </summary>
	int mDoubleStrike_Handle_amount = 0;
	/// <summary>
	/// On a one-in-three roll, it pushes an extra MonsterAttack onto the battle action stack.
	/// Because the counter toggles, a successful roll right after an extra strike only resets it,
	/// so extra strikes never chain.
	/// </summary>
	void mDoubleStrike_Handle(){
		if(UnityEngine.Random.value > 0.33f){return;}
		if(mDoubleStrike_Handle_amount > 0){mDoubleStrike_Handle_amount =0;return;}
		mDoubleStrike_Handle_amount++;
		battleManager.Instance.fighting = true;
		battleManager.Instance.actions.Push(battleManager.Instance.MonsterAttack);
	}
	void mVampirism(MonsterClass selectedM){
		// Drains 10% of the hero's current HP, e.g. 50 gives 5, and the monster's max and base HP
		// grow by that amount before it is healed by it.
		int selfHarm = Mathf.RoundToInt(HeroClass.Instance._HP.current_val * 0.1f);
		HeroClass.Instance.UpdateHP(-selfHarm);
		selectedM._HP.maxVal += selfHarm;
		selectedM._HP.baseVal += selfHarm;
		selectedM.UpdateHP(selfHarm);
		res.pools["efx_healMonster"].Spawn(selectedM.transform.position - new Vector3(-6f,10f,15f),Quaternion.identity);
	}

	void mDangerous(MonsterClass selectedM){
		selectedM.curseToThrowList.Add(selectedM.mDangerous);
	}
	public void mDangerousHandler(){
		// Fires on a 15% roll, dealing 999 damage to the hero with splash, trap effect and a red
		// shadow blink.
		if(UnityEngine.Random.value > 0.15f){return;}
		HeroClass.Instance.UpdateHP(-999);
		HeroClass.Instance.cGUI.SetDamageListener(999);
		HeroClass.Instance.cGUI.MakeSplash(HeroClass.Instance.cGUI.redCol);
		res.pools["trapDamage"].Spawn(creatureGUI.POS_HEROICON + new Vector3(0,0,-2),Quaternion.identity);
		guiController.Instance.BlinkDungeonShadow(new Color(1,0,0,0.75f));
	}
	void mDangerousHandle(){
		if(UnityEngine.Random.value > 0.15f){return;}
		HeroClass.Instance.UpdateHP(-999);
		HeroClass.Instance.cGUI.SetDamageListener(999);
		HeroClass.Instance.cGUI.MakeSplash(HeroClass.Instance.cGUI.redCol);
		res.pools["trapDamage"].Spawn(creatureGUI.POS_HEROICON + new Vector3(0,0,-2),Quaternion.identity);
		guiController.Instance.BlinkDungeonShadow(new Color(1,0,0,0.75f));
	}
	void manaBurner(MonsterClass m){
		StartCoroutine(manaBurn());
	}
	IEnumerator manaBurn(){
		System.Random rand = new System.Random();
		int value = rand.Next(0,100);
		// Values 0 to 40 cancel the burn, 41 of the 100 possible, so it goes ahead about 59% of
		// the time.
		if(value <= 40){ yield break;}

		// Drains one mana every 0.05 seconds until none is left, e.g. 20 mana takes about one
		// second, then the broken bottle effect plays.
		while(gameVals.Instance.mana > 0){
			yield return new WaitForSeconds(0.05f);
			gameVals.Instance.mana -= 1;
		}
		blowUpManaBurn();
	}
	void blowUpManaBurn(){
		GameObject obj = res.pools["efx_broke_bottle"].Spawn(creatureGUI.POS_HEROMANABAR,Quaternion.identity);
	}
	

}

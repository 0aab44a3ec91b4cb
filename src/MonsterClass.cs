using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A monster on a tile. INI_Monster sets it up from its monsterValues: stats grow with the
/// dungeon level, traits hang their handlers on it, curses are thrown when it appears. Instance
/// is the monster being fought, tempInstance the one last chosen by a targeting effect.
/// </summary>
public class MonsterClass : CreatureClass
{
	public static MonsterClass Instance;
	public static MonsterClass tempInstance;
	public static MonsterDel MonsterStartEvents = delegate { };
	public static float EXTRA_HP_RATE = 0f;
	public static float EXTRA_AT_RATE = 0f;

	public monsterValues mVals;
	public monster_struct mStruct;
	public MONSTERTYPE monster_type;
	public float AttackRate;
	public monsterPrefab monsterPrefabParent;
	public monsterGUI _gui;
	public List<Action> curseToThrowList = new List<Action>();
	public bool isThrowingCurse;
	public bool isFocusedOn;
	public string cName;
	public string cIconID;
	public string InGameLevel;
	public List<string> w_traits = new List<string>();
	public CreatureDelegateMonsterAttack eventHeroMiss = delegate { };

	int rageCount;
	bool isBerserk;

	public override void ChildAwake()
	{
		monsterPrefabParent = GetComponent<monsterPrefab>();
		if (monsterPrefabParent == null && transform.parent != null)
			monsterPrefabParent = transform.parent.GetComponent<monsterPrefab>();
		if (monsterPrefabParent != null && monsterPrefabParent.MonsterClass == null)
			monsterPrefabParent.MonsterClass = this;
		_gui = GetComponent<monsterGUI>();
		_cgui = _gui;
		coEvent_focusMonster = coFocusMonster;
	}

	#region Setup
	/// <summary>
	/// Drops everything a previous monster on this object left: handlers, states, buffs, curses.
	/// </summary>
	public void ClearData()
	{
		Unhook();
		event_monsterAttacked = delegate { };
		event_changeHP = () => { };
		event_start = () => { };
		event_dead = () => { };
		event_win = () => { };
		event_criticalHit = () => { };
		event_preAttack = () => { };
		event_Attack = () => { };
		event_endTurn = () => { };
		event_attackDamage = (ref int val) => { };
		event_getDamage = (ref int val) => { };
		eventHeroMiss = delegate { };
		States.Clear();
		TimeBuffs.Clear();
		AllRates.Clear();
		curseToThrowList.Clear();
		isThrowingCurse = false;
		isDead = false;
		isBerserk = false;
		rageCount = 0;
	}

	/// <summary>
	/// Level L = dungeon level + dungeon monsterLevel - 1 gives a base of 10 + 2(L-1) HP and
	/// 4 + (L-1)/3 attack (the growth of calculations.cs), scaled by the monster's modHP/modAT,
	/// elite (x1.5 HP, x1.25 AT) or boss (x3, x1.5) and the dungeon's rates. attributes are
	/// accuracy_critChance_physProtection, with the attack rate appended last.
	/// startEvents: the monster just appeared, so start events, guard crosses and curses run.
	/// </summary>
	public void INI_Monster(monster_struct ms, MONSTERTYPE type, bool startEvents = false)
	{
		ClearData();
		mStruct = ms;
		mVals = ms.m;
		monster_type = type;

		int L = Mathf.Max(1, gameController.Instance.currentDungeonLevel + globalVals.dInfo.monsterLevel - 1);
		float hpType = type == MONSTERTYPE.boss ? 3f : type == MONSTERTYPE.elite ? 1.5f : 1f;
		float atType = type == MONSTERTYPE.boss ? 1.5f : type == MONSTERTYPE.elite ? 1.25f : 1f;
		int hp = Mathf.Max(1, Mathf.RoundToInt((10 + 2 * (L - 1)) * mVals.modHP * hpType * globalVals.dInfo.extraRate_hp * (1f + EXTRA_HP_RATE)));
		int at = Mathf.Max(1, Mathf.RoundToInt((4 + (L - 1) / 3) * mVals.modAT * atType * globalVals.dInfo.extraRate_attack * (1f + EXTRA_AT_RATE)));
		int sh = Mathf.RoundToInt(mVals.modSH * (1 + (L - 1) / 5));
		_HP = new Vital(hp, hp, hp, 0, STAT_TYPE.health, this);
		_AT = new Vital(at, at, 999, 1, STAT_TYPE.attack, this);
		_SH = new Vital(sh, sh, 999, 0, STAT_TYPE.armor, this);

		List<float> a = mVals.attributeList;
		int n = a.Count;
		AllRates.Add("Accuracy", HeroClass.Rate(n > 1 ? a[0] : 1f, 1f, Rate_TYPE.accuracy));
		AllRates.Add("CriticalChance", HeroClass.Rate(n > 2 ? a[1] : 0f, 1f, Rate_TYPE.criticalChance));
		AllRates.Add("PhisProtection", HeroClass.Rate(n > 3 ? a[2] : 0f, 0.75f, Rate_TYPE.protectionRate));
		AllRates.Add("AttackRate", HeroClass.Rate(n > 0 ? a[n - 1] : 1f, 99f, Rate_TYPE.attack_rate));
		AttackRate = AllRates["AttackRate"]._curVal;

		cName = mVals.mName;
		cIconID = mVals.mIconId;
		InGameLevel = L.ToString();
		w_traits = new List<string>(mVals.traitsIDs);
		mVals.workingTraits.Clear();
		mVals.workingTraits.AddRange(mVals.traitsIDs);
		int seen;
		if (!mVals.Values.TryGetValue("isOpened", out seen) || seen == 0)
		{
			mVals.Values["isOpened"] = 1;
			mVals.Save();
		}

		foreach (string trait in mVals.traitsIDs)
			monsterTraitListener.Instance.ActivateTrait(trait, this);
		gameController.Instance.turn_event += onTurn;

		if (startEvents)
		{
			event_start();
			MonsterStartEvents(this);
			monsterPrefabParent.InitTraitEvents();
			if (curseToThrowList.Count > 0)
				gameController.Instance.StartCoroutine(coThrowCurses());
		}
		UpdateAll_GUI();
	}

	void Unhook()
	{
		if (gameController.Instance == null)
			return;
		gameController gc = gameController.Instance;
		gc.turn_event -= onTurn;
		gc.event_openBlock -= rage;
		gc.preTurn_event -= rage;
		gc.event_openBlock -= ArcherPreparation;
		gc.event_openBlock -= checkField;
		if (States.Exists(s => s.stateType == STATETYPE.magicAttacker) && Messenger.eventTable.ContainsKey("Perform_Magic"))
			Messenger.RemoveListener("Perform_Magic", PerformMonsterAttack);
	}

	/// <summary>
	/// End of a fight turn against this monster: its end-turn traits run and battle buffs tick.
	/// </summary>
	void onTurn()
	{
		if (isDead || battleManager.Instance.fightingMonster != this)
			return;
		event_endTurn();
		HeroClass.TickBuffs(this, ACTIONTYPE.battle);
	}

	IEnumerator coFocusMonster()
	{
		if (!isFocusedOn)
		{
			foreach (monsterPrefab p in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
				if (p != null && p != monsterPrefabParent && p.MonsterClass != null && p.MonsterClass.isFocusedOn)
					p.UnFocusOnMonster();
			isFocusedOn = true;
			monsterPrefabParent.FocusOnMonster();
			revealAttackRate();
			yield return new WaitForSeconds(0.2f);
		}
	}

	public void LeaveMonster()
	{
		isFocusedOn = false;
		monsterPrefabParent.UnFocusOnMonster();
		if (Instance == this)
			Instance = null;
	}

	public void refillRate()
	{
		AttackRate = AllRates["AttackRate"]._curVal;
		revealAttackRate();
	}
	#endregion

	#region Fight
	/// <summary>
	/// The monster's blow lands on the hero (called when its weapon arrives). It misses on a failed
	/// accuracy roll or when the hero dodges; a critical roll doubles it. Normal blows are cut by
	/// the hero's physical protection, magic ones resisted by magic resist, piercing ones skip the
	/// shield.
	/// </summary>
	public void SendAttack()
	{
		HeroClass hero = HeroClass.Instance;
		if (isDead || hero.isDead)
			return;
		event_preAttack();
		HeroClass.Fire("event_MonsterPreAttack");

		if (UnityEngine.Random.value > AllRates["Accuracy"]._curVal || UnityEngine.Random.value < hero.AllRates["Dodge"]._curVal)
		{
			HeroClass.Fire("event_MonsterMiss");
			gameVals.Instance._monsterMissDelegate();
			HeroClass.ShowText(creatureGUI.POS_HEROICON, "miss");
			HeroClass.TickBuffs(this, ACTIONTYPE.afterMonsterHit);
			return;
		}

		int dmg = _AT.current_val;
		if (calculateCritical() > 1f)
		{
			dmg *= 2;
			event_criticalHit();
			HeroClass.Fire("event_GetCriticalHitHero");
		}
		event_attackDamage(ref dmg);
		if (mVals.damageType == DAMAGETYPE.magic)
		{
			if (UnityEngine.Random.value < hero.AllRates["HeroMagicResist"]._curVal)
				dmg = 0;
		}
		else
			dmg = Mathf.CeilToInt(dmg * (1f - Mathf.Clamp01(hero.AllRates["PhisProtection"]._curVal)));
		bool pierce = mVals.damageType == DAMAGETYPE.piercing || States.Exists(s => s.stateType == STATETYPE.piercing);
		hero.ApplyDamage(dmg, pierce);
		if (hero.States.Exists(s => s.stateType == STATETYPE.evilMark))
			hero.ApplyDamage(Mathf.CeilToInt(hero._HP.baseVal * 0.05f), true);

		hero.event_monsterAttacked(this);
		event_Attack();
		HeroClass.Fire("event_MonsterAttack");
		HeroClass.TickBuffs(this, ACTIONTYPE.afterMonsterHit);
		UpdateAll_GUI();
	}

	/// <summary>
	/// The hero's blow reaches this monster: physical immunity stops it, physical protection cuts
	/// it unless the hero pierces, then the shield takes it first.
	/// </summary>
	public void GetHeroHit(int dmg, bool pierce)
	{
		if (States.Exists(s => s.stateType == STATETYPE.physImun))
		{
			dmg = 0;
			HeroClass.ShowText(transform.position, "immune");
		}
		else if (!pierce)
			dmg = Mathf.CeilToInt(dmg * (1f - AllRates["PhisProtection"]._curVal));
		event_getDamage(ref dmg);
		bool fullHP = _HP.current_val == _HP.maxVal;
		TakeDamage(dmg, pierce);
		if (isDead && fullHP)
			HeroClass.Fire("event_badge_killBlow");
	}

	void TakeDamage(int dmg, bool ignoreShield)
	{
		if (isDead || dmg <= 0)
			return;
		if (!ignoreShield && _SH.current_val > 0)
		{
			int absorbed = Mathf.Min(_SH.current_val, dmg);
			_SH.AddVal(-absorbed);
			dmg -= absorbed;
		}
		if (_gui != null)
			_gui.StartCoroutine(_gui.shuffleMonster());
		UpdateHP(-dmg);
	}

	/// <summary>
	/// Damage from spells, items, pets and traits; armorCrushing blows go past the shield.
	/// </summary>
	public void ApplyWound(int val, bool armorCrushing = false)
	{
		TakeDamage(val, armorCrushing);
	}

	/// <summary>
	/// Direct damage to HP, the shield is not asked.
	/// </summary>
	public void ApplyDamage(int val)
	{
		TakeDamage(val, true);
	}

	public void ApplyBackstabDamage()
	{
		ApplyWound(Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.5f));
	}

	public void PerformMonsterAttack()
	{
		if (!isDead)
			battleManager.Instance.MonsterAttack(this);
	}

	public override void UpdateHP(int val, bool noDeath = false, bool isSplash = true)
	{
		if (isDead)
			return;
		_HP.AddVal(val);
		event_changeHP();
		if (val < 0)
			HeroClass.Fire("event_MonsterDamaged");
		UpdateHP_GUI();
		if (_HP.current_val == 0 && !noDeath)
			Die();
	}

	public override void UpdateSH(int val)
	{
		_SH.AddVal(val);
		UpdateAll_GUI();
	}

	/// <summary>
	/// A resurrecting monster rises once; otherwise the death events run, the kill is counted and
	/// the tile's kill code (drops, key, ash) takes over.
	/// </summary>
	void Die()
	{
		isDead = true;
		BaseState ress = States.Find(s => s.stateType == STATETYPE.resurrection);
		if (ress != null)
		{
			States.Remove(ress);
			isDead = false;
			BuffListener.Instance.monsterRessurect(this);
			return;
		}
		event_dead();
		Unhook();
		gameVals.Instance.monstersKilled++;
		gameVals.Instance.monstersKilledSession++;
		if (monster_type == MONSTERTYPE.elite)
			gameVals.Instance.killed_eliteMonsters++;
		isFocusedOn = false;
		if (Instance == this)
			Instance = null;
		HeroClass.Fire("event_LocalMonsterKilled");
		monsterPrefabParent._destroy();
	}

	public void GetStunned()
	{
		monsterPrefabParent.sSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		revealAttackRate();
	}

	public void RemoveStun()
	{
		monsterPrefabParent.sSprite.color = new Color(1f, 1f, 1f, 1f);
		revealAttackRate();
	}

	/// <summary>
	/// One poison tick: 5% of base HP, past the shield.
	/// </summary>
	public void GetPoisoned()
	{
		if (isDead)
			return;
		res.pools["efx_poisoned"].Spawn(transform.position - new Vector3(0, 10, 5), Quaternion.identity);
		ApplyWound(Mathf.CeilToInt(_HP.baseVal * 0.05f), true);
	}

	public void SetPoisoned()
	{
		monsterPrefabParent.sSprite.color = new Color(0.6f, 1f, 0.6f, 1f);
	}
	#endregion

	#region GUI
	public void UpdateHP_GUI()
	{
		if (_gui != null)
			_gui.UpdateVals(this);
		if (monsterPrefabParent != null)
			monsterPrefabParent.updateHPBAR((float)_HP.current_val / Mathf.Max(1, _HP.maxVal));
	}

	public void UpdateAll_GUI()
	{
		UpdateHP_GUI();
		revealAttackRate();
	}

	public void revealAttackRate()
	{
		if (_gui != null)
			_gui.UpdateAttackRate(AttackRate);
		if (monsterPrefabParent != null)
			creatureGUI.SetText(monsterPrefabParent.tMesh_attackTime, Mathf.CeilToInt(AttackRate).ToString());
	}
	#endregion

	#region Curses
	IEnumerator coThrowCurses()
	{
		yield return new WaitForSeconds(0.5f);
		foreach (Action a in curseToThrowList.ToArray())
		{
			if (isDead || HeroClass.Instance.isDead)
				yield break;
			a();
			while (isThrowingCurse)
				yield return null;
		}
	}

	/// <summary>
	/// Sends the curse card onto a free opened tile and puts its debuff on; a debuff already
	/// active is not thrown twice. Paying for the card (gameController.clearDebuff) lifts it.
	/// </summary>
	void ThrowCurse(string cardID, Action apply)
	{
		if (SpellController._ActiveDebuffs.Contains(cardID))
			return;
		List<block> free = dungeonGenerator.Instance.dungeonBlocksDict[gameController.Instance.currentFLoor].FindAll(b =>
			b.openAction == b.free && b.opened && b.blockType != block.BLOCKTYPE.hole && b.blockType != block.BLOCKTYPE.treasure
			&& b.blockType != block.BLOCKTYPE.monster && b.blockType != block.BLOCKTYPE.curse);
		if (free.Count == 0)
			return;
		isThrowingCurse = true;
		SpellController._ActiveDebuffs.Add(cardID);
		apply();
		cardController.Instance.changeCardsToCursed(cardID, free[UnityEngine.Random.Range(0, free.Count)], transform.position, this);
	}

	public void poison()
	{
		ThrowCurse("card_heroPoison", () =>
		{
			gameController.Instance.event_openBlock += BuffListener.Instance.hero_poison;
			gameController.Instance.preTurn_event += BuffListener.Instance.hero_poison;
		});
	}

	public void weaken()
	{
		ThrowCurse("card_heroWeaken", () => new BaseState(STATETYPE.weaken, ACTIONTYPE.world, -1, ref HeroClass.Instance.States));
	}

	public void evilMark()
	{
		ThrowCurse("card_evilMark", () => new BaseState(STATETYPE.evilMark, ACTIONTYPE.world, -1, ref HeroClass.Instance.States));
	}

	public void horrendous()
	{
		ThrowCurse("card_horrendous", () => HeroClass.Instance.AllRates["Accuracy"].AddBuff(new baseRateBuff(-1, -0.2f, ACTIONTYPE.world, "horrendous")));
	}

	public void mDangerous()
	{
		ThrowCurse("card_mDangerous", () => Messenger.AddListener("event_MonsterAttack", monsterTraitListener.Instance.mDangerousHandler));
	}

	public void ally()
	{
		ThrowCurse("card_ally", () => HeroClass.Instance.event_monsterAttacked += BuffListener.Instance.event_monsterAlly);
	}

	public void stunEvent()
	{
		ThrowCurse("card_stun", () =>
		{
			new BaseState(STATETYPE.stuned, ACTIONTYPE.world, -1, ref HeroClass.Instance.States);
			BuffListener.Instance.DeactivateAllSpells();
		});
	}

	/// <summary>
	/// Leader curse: every monster on the floor, and each one that appears later, hits 25% harder.
	/// </summary>
	public void leader()
	{
		ThrowCurse("card_leader", () =>
		{
			MonsterStartEvents += monsterTraitListener.Instance.leaderHandle;
			foreach (monsterPrefab p in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
				if (p != null && p.MonsterClass != null)
					p.MonsterClass.leader_addVals();
		});
	}

	public void leader_addVals()
	{
		if (isDead || _AT.statBuffs.Exists(b => b._ID == "leader"))
			return;
		_AT.AddBuff(new baseVitalBuff(-1, Mathf.CeilToInt(_AT.baseVal * 0.25f), ACTIONTYPE._global, "leader"));
		UpdateAll_GUI();
	}

	public void leader_removeVals()
	{
		_AT.RemoveBuff(_AT.statBuffs.Find(b => b._ID == "leader"));
		UpdateAll_GUI();
	}
	#endregion

	#region Traits
	/// <summary>
	/// Kamikaze: on death it explodes into the hero for its attack.
	/// </summary>
	public void BlowUp()
	{
		res.pools["efx_enemyExplosion"].Spawn(transform.position - new Vector3(0, 0, 10), Quaternion.identity);
		HeroClass.Instance.ApplyDamage(_AT.current_val);
	}

	/// <summary>
	/// Dirty: its death splashes filth on the hero, 3% of the hero's base HP past the shield.
	/// </summary>
	public void dirty()
	{
		res.pools["efx_poisoned"].Spawn(HeroClass.Instance.transform.position - new Vector3(0, 10, 41), Quaternion.identity);
		HeroClass.Instance.ApplyDamage(Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.03f), true);
	}

	/// <summary>
	/// Regeneration: 10% of base HP back at the end of each fight turn.
	/// </summary>
	public void regen()
	{
		if (isDead || _HP.current_val >= _HP.maxVal)
			return;
		res.pools["efx_healMonster"].Spawn(transform.position - new Vector3(-6, 10, 10), Quaternion.identity);
		UpdateHP(Mathf.CeilToInt(_HP.baseVal * 0.1f));
	}

	/// <summary>
	/// Rage: every fifth opened block or turn it grows 1 attack.
	/// </summary>
	public void rage()
	{
		if (isDead || ++rageCount % 5 != 0)
			return;
		_AT.AddBuff(new baseVitalBuff(-1, 1, ACTIONTYPE._global, "rage"));
		UpdateAll_GUI();
	}

	/// <summary>
	/// Berserker: once at half of its base HP or below, its attack rises by half.
	/// </summary>
	public void berseker()
	{
		if (isBerserk || isDead || _HP.current_val > _HP.baseVal / 2)
			return;
		isBerserk = true;
		_AT.AddBuff(new baseVitalBuff(-1, Mathf.CeilToInt(_AT.current_val * 0.5f), ACTIONTYPE._global, "berseker"));
		res.pools["efx_bers"].Spawn(new Vector3(transform.position.x, transform.position.y, 21), Quaternion.identity);
		UpdateAll_GUI();
	}

	/// <summary>
	/// Spikes: a blow on it hurts the hero for a fifth of the damage (at least 1), past the shield.
	/// </summary>
	public void Spiked(ref int val)
	{
		if (val > 0)
			HeroClass.Instance.ApplyDamage(Mathf.Max(1, Mathf.CeilToInt(val * 0.2f)), true);
	}

	/// <summary>
	/// Tank: each closed tile in its cross sends it a shield point.
	/// </summary>
	public void ShieldBoost()
	{
		block b = monsterPrefabParent.parentBlock;
		int[,] bm = gameController.Instance.dGenerator.crossBitMask;
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				if (bm[i, j] == 1)
					b.CreateShield(b.current_piece_xpos + i - 1, b.current_piece_ypos + j - 1, this);
	}

	public IEnumerator coUpdateShieldBoost()
	{
		yield return new WaitForSeconds(0.5f);
		if (!isDead)
			UpdateSH(1);
	}

	/// <summary>
	/// Physical immunity lasts while a tile of its cross is still closed.
	/// </summary>
	public void checkField()
	{
		block b = monsterPrefabParent.parentBlock;
		int[,] bm = gameController.Instance.dGenerator.crossBitMask;
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				if (bm[i, j] == 1 && !b.returnOpenedBlock(b.current_piece_xpos + i - 1, b.current_piece_ypos + j - 1))
					return;
		States.RemoveAll(s => s.stateType == STATETYPE.physImun);
		gameController.Instance.event_openBlock -= checkField;
	}

	/// <summary>
	/// Archer: shoots from afar, one shot each time its attack rate runs down with opened blocks.
	/// </summary>
	public void ArcherPreparation()
	{
		if (isDead || HeroClass.Instance.isDead)
			return;
		AttackRate--;
		if (AttackRate <= 0)
		{
			refillRate();
			battleManager.Instance.MonsterAttack(this);
		}
		revealAttackRate();
	}

	/// <summary>
	/// A clean crystal weakens the monster: 1 attack and 10% of its base HP.
	/// </summary>
	public void crystallWeakness()
	{
		if (isDead)
			return;
		_AT.AddBuff(new baseVitalBuff(-1, -1, ACTIONTYPE._global, "crystall"));
		UpdateHP(-Mathf.CeilToInt(_HP.baseVal * 0.1f), true);
	}

	/// <summary>
	/// A dirty crystal feeds the monster 10% of its base HP, raising the base too.
	/// </summary>
	public void AddMonsterHP()
	{
		if (isDead)
			return;
		int val = Mathf.CeilToInt(_HP.baseVal * 0.1f);
		_HP.AddBaseVal(val);
		UpdateHP(val);
	}

	/// <summary>
	/// Item "health after boss": the hero eats 10% of base HP when this monster dies.
	/// </summary>
	public void healAfterDeath_cheese()
	{
		BuffListener.Instance.AddHealth_Amount(Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.1f));
	}

	/// <summary>
	/// Blunting armor: each blow the monster lands dulls its weapon by 1.
	/// </summary>
	public void aBlunt_hadler()
	{
		if (_AT.current_val <= 1)
			return;
		_AT.AddBuff(new baseVitalBuff(-1, -1, ACTIONTYPE._global, "aBlunt"));
		UpdateAll_GUI();
	}

	/// <summary>
	/// Hero perk spikes: every monster that appears is hurt by its own blows, a quarter of its attack.
	/// </summary>
	public static void wrapper_perkSpikes(MonsterClass m)
	{
		m.event_Attack -= m.perkSpikes;
		m.event_Attack += m.perkSpikes;
	}

	void perkSpikes()
	{
		ApplyWound(Mathf.Max(1, Mathf.CeilToInt(_AT.current_val * 0.25f)), true);
	}

	/// <summary>
	/// Hero perk hard blow: a monster that appears is bashed at once for half the hero's attack.
	/// </summary>
	public static void wrawpper_perk_bash(MonsterClass m)
	{
		m.ApplyWound(Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.5f));
	}
	#endregion
}

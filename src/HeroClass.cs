using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's hero in the dungeon. INI_hero builds the stats from globalVals.heroData and the
/// tavern's bonus at the start of a run; damage goes through the shield first, and reaching 0 HP
/// uses a queued resurrection or ends the run.
/// </summary>
public class HeroClass : CreatureClass
{
	public static HeroClass Instance;

	public heroValues tempHeroValues;
	public heroGUI cGUI;
	public HEROPROF heroProf;
	public List<BasePerk> activatedPerks = new List<BasePerk>();
	public Dictionary<string, Queue<bool>> Misc_Status = new Dictionary<string, Queue<bool>>();

	public override void ChildAwake()
	{
		Instance = this;
		cGUI = GetComponent<heroGUI>();
		_cgui = cGUI;
	}

	public void INI_hero()
	{
		tempHeroValues = globalVals.heroData;
		heroValues h = tempHeroValues;
		isDead = false;
		heroProf = HEROPROF.none;
		States.Clear();
		TimeBuffs.Clear();
		activatedPerks.Clear();
		Misc_Status.Clear();

		// The health and attack bought at the tavern (QuestClass) are added to the hero's own, and the equipped armor
		// adds its value to HP and the equipped weapon to attack, as the tavern shows them before the run.
		int hp = h.hp + globalVals.TavernData.hp + Equipped(ARTIFACT_TYPE.armor);
		int at = h.at + globalVals.TavernData.at + Equipped(ARTIFACT_TYPE.weapon);
		_HP = new Vital(hp, hp, hp, 0, STAT_TYPE.health, this);
		_AT = new Vital(at, at, 999, 1, STAT_TYPE.attack, this);
		_SH = new Vital(h.armor, h.armor, 999, 0, STAT_TYPE.armor, this);

		AllRates.Clear();
		AllRates.Add("Accuracy", Rate(h.accuracy, 1f, Rate_TYPE.accuracy));
		AllRates.Add("CriticalChance", Rate(h.crit, 1f, Rate_TYPE.criticalChance));
		AllRates.Add("Dodge", Rate(h.sp, 0.75f, Rate_TYPE.dodgeChance));
		AllRates.Add("Durability", Rate(h.durability, 999f, Rate_TYPE.armorDurability));
		AllRates.Add("HeroMagicResist", Rate(h.magicResist, 1f, Rate_TYPE.magicalProtectionRate));
		AllRates.Add("Luck", Rate(h.luck, 1f, Rate_TYPE.luck));
		AllRates.Add("PhisProtection", Rate(0f, 0.75f, Rate_TYPE.protectionRate));

		// The class perk earned by hero level and the hero's flaw are active from the first step.
		if (h.heroStartPerk != string.Empty && res.HeroPerks.ContainsKey(h.heroStartPerk))
			BuffListener.Instance.ActivateBuff(res.HeroPerks[h.heroStartPerk]);
		if (h.heroFlawID != null && BuffListener.Instance.TraitsHeroList.ContainsKey(h.heroFlawID))
			BuffListener.Instance.TraitsHeroList[h.heroFlawID](null);

		gameController.Instance.turn_event -= onTurn;
		gameController.Instance.turn_event += onTurn;
		UpdateAll_GUI();
	}

	static int Equipped(ARTIFACT_TYPE type)
	{
		Artifact a = Artifact.ArtifactsInStack.Find(item => item.artifact_type == type && item.isSelected);
		return a == null ? 0 : (int)a.artifactValue.curVal;
	}

	/// <summary>
	/// Buffs given for the battle (ACTIONTYPE.battle) last a number of fight turns.
	/// </summary>
	void onTurn()
	{
		TickBuffs(this, ACTIONTYPE.battle);
	}

	#region Stats
	public override void UpdateHP(int val, bool noDeath = false, bool isSplash = true)
	{
		if (isDead)
			return;
		_HP.AddVal(val);
		event_changeHP();
		UpdateHP_GUI();
		if (val < 0 && isSplash && cGUI != null)
			cGUI.MakeSplash(cGUI.redCol);
		if (_HP.current_val == 0 && !noDeath)
			Die();
	}

	public override void UpdateSH(int val)
	{
		_SH.AddVal(val);
		UpdateAll_GUI();
	}

	public override void UpdateAT(int val)
	{
		_AT.AddBaseVal(val);
		_AT.AddVal(val);
		UpdateAT_GUI();
	}

	/// <summary>
	/// isEffectPlaying: the caller already shows a heal effect, so none is spawned here.
	/// </summary>
	public override void ApplyHeal(int val, System.Action act = null, bool isEffectPlaying = false)
	{
		if (!isEffectPlaying)
			res.pools["efx_heal"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);
		UpdateHP(val, false, false);
		if (act != null)
			act();
	}

	/// <summary>
	/// The shield takes the hit first: each shield point soaks Durability damage (at least 1).
	/// What is left goes to HP. ignoreArmor (poison, traps, piercing blows) skips the shield.
	/// </summary>
	public void ApplyDamage(int val, bool ignoreArmor = false)
	{
		if (isDead || val <= 0)
			return;
		event_getDamage(ref val);
		if (!ignoreArmor && _SH.current_val > 0 && val > 0)
		{
			float soak = Mathf.Max(1f, AllRates["Durability"]._curVal);
			int needed = Mathf.CeilToInt(val / soak);
			if (needed <= _SH.current_val)
			{
				_SH.AddVal(-needed);
				val = 0;
			}
			else
			{
				val -= Mathf.FloorToInt(_SH.current_val * soak);
				_SH.AddVal(-_SH.current_val);
			}
			UpdateAll_GUI();
		}
		if (val <= 0)
			return;
		if (cGUI != null)
			cGUI.SetDamageListener(val);
		UpdateHP(-val);
	}

	void Die()
	{
		isDead = true;
		// A queued resurrection (ItemLoot AddRessurection) brings the hero back at half base HP.
		if (Misc_Status.ContainsKey("resurrect") && Misc_Status["resurrect"].Count > 0)
		{
			Misc_Status["resurrect"].Dequeue();
			isDead = false;
			gameVals.Instance.time_ressed++;
			UpdateHP(Mathf.CeilToInt(_HP.baseVal * 0.5f), true, false);
			Instantiate(Resources.Load("effects/efx_ressurection"), transform.position - new Vector3(0, 0, 51), Quaternion.identity);
			return;
		}
		event_dead();
		Fire("event_gameOver");
		gameController.Instance.gameOver();
		gameController.Instance.gameOverProceed();
	}
	#endregion

	#region Attack
	/// <summary>
	/// The hero's blow on m: an accuracy roll (a dodger monster slips away one time in four), then
	/// attack, halved while weakened, doubled on a critical roll, then the monster's defences.
	/// </summary>
	public void SendAttack(MonsterClass m)
	{
		if (isDead || m == null || m.isDead)
			return;
		MonsterClass.tempInstance = m;
		event_Attack();
		Fire("event_HeroAttack");

		bool dodged = m.States.Exists(s => s.stateType == STATETYPE.dodger) && Random.value < 0.25f;
		if (Random.value > AllRates["Accuracy"]._curVal || dodged)
		{
			Fire("event_HeroMiss");
			m.eventHeroMiss(m);
			ShowText(m.transform.position, "miss");
			TickBuffs(this, ACTIONTYPE.afterPlayerHit);
			return;
		}

		int dmg = _AT.current_val;
		if (States.Exists(s => s.stateType == STATETYPE.weaken))
			dmg = Mathf.CeilToInt(dmg * 0.5f);
		float crit = calculateCritical();
		if (crit > 1f)
		{
			dmg = Mathf.RoundToInt(dmg * crit);
			event_criticalHit();
			Fire("event_MakeCriticalHit");
			Fire("event_GetCriticalHit");
		}
		event_attackDamage(ref dmg);
		m.GetHeroHit(dmg, States.Exists(s => s.stateType == STATETYPE.pierceMode));
		TickBuffs(this, ACTIONTYPE.afterPlayerHit);
		if (m.isDead)
			event_win();
	}

	/// <summary>
	/// Splash weapon: every other monster on the floor takes half the hero's attack, one after
	/// another.
	/// </summary>
	public IEnumerator PerformSplashAttack()
	{
		int dmg = Mathf.CeilToInt(_AT.current_val * 0.5f);
		foreach (monsterPrefab p in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].ToArray())
		{
			if (p == null || p.MonsterClass == null || p.MonsterClass == MonsterClass.tempInstance || p.MonsterClass.isDead)
				continue;
			GameObject go = res.pools["damageFlow"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);
			Tween.MoveSlerp(go.transform, go.transform.position, p.transform.position - new Vector3(0, 0, 4), 0.35f, null, EasingType.Linear, Easing.EaseOut);
			yield return new WaitForSeconds(0.35f);
			if (p != null && p.MonsterClass != null)
				p.MonsterClass.ApplyWound(dmg);
		}
	}

	/// <summary>
	/// Counts down a creature's rate and vital buffs of one kind.
	/// </summary>
	public static void TickBuffs(CreatureClass c, ACTIONTYPE type)
	{
		foreach (BaseRate r in c.AllRates.Values)
			foreach (baseRateBuff b in r.rateBuffs.ToArray())
				if (b.act_type == type)
					b.checkTime();
		c._AT.checkBuffs(type);
		c._SH.checkBuffs(type);
		c._HP.checkBuffs(type);
	}

	/// <summary>
	/// A rate whose start value already keeps to its cap.
	/// </summary>
	public static BaseRate Rate(float baseVal, float endVal, Rate_TYPE type)
	{
		BaseRate r = new BaseRate(baseVal, endVal, type);
		r.recalculateRate();
		return r;
	}

	public static void Fire(string id)
	{
		if (Messenger.eventTable.ContainsKey(id))
			Messenger.Broadcast(id);
	}

	public static void ShowText(Vector3 pos, string id)
	{
		if (!res.pools.ContainsKey("textObject") || !res.localization.ContainsKey("ingameinfo") || !res.localization["ingameinfo"].ContainsKey(id))
			return;
		GameObject o = res.pools["textObject"].Spawn(new Vector3(pos.x, pos.y + 40f, -60f), Quaternion.identity);
		gameController.Instance.StartCoroutine(gameController.Instance.createInGameInfoSimple(o, id));
	}
	#endregion

	#region GUI and run data
	public void UpdateHP_GUI()
	{
		if (cGUI != null)
			cGUI.UpdateVals(this);
	}

	public override void UpdateAT_GUI()
	{
		UpdateHP_GUI();
	}

	public void UpdateAll_GUI()
	{
		UpdateHP_GUI();
	}

	/// <summary>
	/// Records the spoils collected in this run (globalVals.spoilsList) in the run's temp list, so
	/// the raw save writes them as "itemID$amount".
	/// </summary>
	public void DataAddSpoils()
	{
		List<Hashtable> items = gameVals.Instance.tempHashtableItems;
		foreach (Hashtable spoil in globalVals.spoilsList)
		{
			string id = (string)spoil["itemID"];
			Hashtable entry = items.Find(x => (string)x["itemID"] == id);
			if (entry == null)
			{
				entry = new Hashtable();
				entry["itemID"] = id;
				items.Add(entry);
			}
			entry["val"] = (int)spoil["amount"];
		}
	}

	/// <summary>
	/// A new level starts: buffs that last for the fight are over.
	/// </summary>
	public void ClearTempData()
	{
		foreach (BaseRate r in AllRates.Values)
			foreach (baseRateBuff b in r.rateBuffs.ToArray())
				if (b.act_type == ACTIONTYPE.battle)
					r.RemoveBuff(b);
		foreach (Vital v in new Vital[] { _HP, _AT, _SH })
			foreach (baseVitalBuff b in v.statBuffs.ToArray())
				if (b.act_type == ACTIONTYPE.battle)
					v.RemoveBuff(b);
		UpdateAll_GUI();
	}
	#endregion
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A creature stat (health, attack, armor): base value, current value held between minVal and
/// maxVal, and timed buffs that move the current value while they last.
/// </summary>
public class Vital
{
	public int baseVal;
	public int current_val;
	public int maxVal;
	public int minVal;
	public STAT_TYPE statType;
	public CreatureClass owner;
	public List<baseVitalBuff> statBuffs = new List<baseVitalBuff>();

	public Vital(int baseVal, int current_val, int maxVal, int minVal, STAT_TYPE statType, CreatureClass owner)
	{
		this.baseVal = baseVal;
		this.maxVal = maxVal;
		this.minVal = minVal;
		this.statType = statType;
		this.owner = owner;
		this.current_val = Mathf.Clamp(current_val, minVal, maxVal);
	}

	/// <summary>
	/// Health is a strict stat: its maximum follows the base, so raising the base raises the cap too.
	/// </summary>
	public void AddBaseVal(int val)
	{
		baseVal += val;
		if (statType == STAT_TYPE.health)
			maxVal += val;
	}

	public void AddVal(int val)
	{
		current_val = Mathf.Clamp(current_val + val, minVal, maxVal);
	}

	public void RecalculateMaxStrictStat()
	{
		maxVal = baseVal;
		current_val = Mathf.Clamp(current_val, minVal, maxVal);
	}

	public void AddBuff(baseVitalBuff b)
	{
		b.stat = this;
		statBuffs.Add(b);
		AddVal(b.value);
	}

	/// <summary>
	/// A buff not in the list (already ended or removed) changes nothing.
	/// </summary>
	public void RemoveBuff(baseVitalBuff b)
	{
		if (b == null || !statBuffs.Remove(b))
			return;
		AddVal(-b.value);
	}

	/// <summary>
	/// Counts down the buffs of one kind; owners call it after their own hit (afterPlayerHit,
	/// afterMonsterHit) or battle turn.
	/// </summary>
	public void checkBuffs(ACTIONTYPE type)
	{
		foreach (baseVitalBuff b in statBuffs.ToArray())
			if (b.act_type == type)
				b.checkTime();
	}
}

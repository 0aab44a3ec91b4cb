using UnityEngine;

/// <summary>
/// Timed change of a Vital, the int counterpart of baseRateBuff. A timer of -1 never runs out;
/// STEP buffs tick on each turn, world buffs on each opened block, perlevel and perDungeon buffs
/// end at the next floor; hit and battle kinds are ticked by their owner through Vital.checkBuffs.
/// </summary>
public class baseVitalBuff
{
	public Vital stat;
	public int value;
	public ACTIONTYPE act_type;
	public string _ID = "";
	public int timer = 0;

	public baseVitalBuff(int timer, int value, ACTIONTYPE act_type, string _ID = "")
	{
		this.timer = timer;
		this.value = value;
		this.act_type = act_type;
		this._ID = _ID;

		if (act_type == ACTIONTYPE.STEP)
			gameController.Instance.turn_event += checkTime;
		else if (act_type == ACTIONTYPE.world)
			gameController.Instance.event_openBlock += checkTime;
		else if (act_type == ACTIONTYPE.perlevel || act_type == ACTIONTYPE.perDungeon)
			Messenger.AddListener("event_EachFloor", endBuff);
	}

	public void endBuff()
	{
		if (stat != null)
			stat.RemoveBuff(this);

		if (act_type == ACTIONTYPE.perlevel || act_type == ACTIONTYPE.perDungeon)
			Messenger.RemoveListener("event_EachFloor", endBuff);
	}

	public void checkTime()
	{
		if (timer == -1)
			return;
		// Counts down first, so a timer of 2 ends on the second tick.
		timer--;
		if (timer == 0)
		{
			endBuff();
			if (act_type == ACTIONTYPE.STEP)
				gameController.Instance.turn_event -= checkTime;
			else if (act_type == ACTIONTYPE.world)
				gameController.Instance.event_openBlock -= checkTime;
		}
	}
}

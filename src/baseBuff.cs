/*
 * A timed value kept in the static baseBuffs list while it lasts. Depending on act_type, its
 * countdown follows turn events or block-open events, or it leaves the list on "event_EachFloor".
 */
using UnityEngine;
using System.Collections.Generic;

public class baseBuff{

	public float _value = 0;
	public string id;
	
	public ACTIONTYPE act_type;
	public int timer;
	
	
	public baseBuff(int timer, float _value, string id, ACTIONTYPE act_type){
		this._value = _value;
		this.timer = timer;
		this.act_type = act_type;
		this.id = id;

		if(act_type == ACTIONTYPE.STEP){
			gameController.Instance.turn_event += new globalDelegate(checkTime);
		} else if(act_type == ACTIONTYPE.world){
			gameController.Instance.event_openBlock += new globalDelegate(checkTime);
		}else if(act_type == ACTIONTYPE.perDungeon){
			Messenger.AddListener("event_EachFloor", endBuff);
		}

		baseBuffs.Add (this);
	}
	
	public static List<baseBuff> baseBuffs = new List<baseBuff> ();
	public void endBuff()
	{
		baseBuffs.Remove (this);
	}
	
	/// <summary>
	/// The zero check comes before the decrement, so a timer of 2 ends on the third tick (2→1, 1→0,
	/// then 0 ends the buff) and drops to -1, after which further calls return early.
	/// </summary>
	public void checkTime()
	{
		if(timer == -1){
			return;
		}
		if(timer == 0){
			endBuff ();

			if(act_type == ACTIONTYPE.STEP){
				gameController.Instance.turn_event -= new globalDelegate(checkTime);
			}else if(act_type == ACTIONTYPE.world){
				gameController.Instance.event_openBlock -= new globalDelegate(checkTime);
			}
		}
		timer--;
	}
}

/*
 * A float stat with a base part and a buff part, whose current value is their sum clamped to
 * [-999, endVal]. For example, base 10 with buffs +3 and -1 and endVal 12 gives a current value of
 * 12. Buffs are attached through AddBuff, which also tells each buff its owning stat. baseRateBuff
 * removes itself after a number of turn events, or on the next "event_EachFloor" message for
 * perDungeon buffs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseRate  {

	public float _baseVal;
	public float _curVal;
	public float _buffVal;
	public float endVal;
	public float tempVal;
	public Rate_TYPE rType;
	public List<baseRateBuff> rateBuffs = new List<baseRateBuff>();
	
	public BaseRate(float _baseVal, float endVal, Rate_TYPE rType){
		
		this._baseVal = _baseVal;
		this.endVal = endVal;
		
		this.rType = rType;
		_curVal = _baseVal;
	}
	
	/// <summary>
	/// Changes the base permanently; buffs stay as they are.
	/// </summary>
	public void AddVal(float val){
		_baseVal += val;
		recalculateRate();
	}
	
	public void AddBuff(baseRateBuff b){
		// endBuff calls RemoveBuff through this back-reference, so a buff must be added here
		// before it can end.
		b.stat = this;
		_buffVal += b._value;
		
		recalculateRate();
		
		rateBuffs.Add(b);
	}

	/// <summary>
	/// Rebuilds the buff sum from the list, for use after a listed buff's _value has changed.
	/// </summary>
	public void reCalculateBuffs(){
		_buffVal = 0;
		
		foreach(baseRateBuff bb in rateBuffs){
			_buffVal += bb._value;

		}
		recalculateRate();
	}
	
	public void RemoveBuff(baseRateBuff b){
		
		
		if (b == null)
			return;

		_buffVal -= b._value;
		recalculateRate();

		rateBuffs.Remove(b);
	}
	
	
	public void recalculateRate(){
		_curVal = Mathf.Clamp(_baseVal + _buffVal, -999, endVal);
	}
}

	
public class BaseStat{
	public int baseVal;
	public int bufVal;
	
	public BaseStat(){
	}
}

public class baseRateBuff{
	public BaseRate stat;
	public float _value;
	
	public ACTIONTYPE act_type;
	
	public string ID = "";
	public int timer = 0;
	/// <summary>
	/// The timer counts turn events; -1 means the buff never expires by time. For STEP, a timer of
	/// 3 ends the buff on the third turn event.
	/// </summary>
	public baseRateBuff(int timer, float _value, ACTIONTYPE act_type, string ID = ""){
		this.ID = ID;
		this._value = _value;
		this.timer = timer;
		this.act_type = act_type;
		
		if(act_type == ACTIONTYPE.STEP){
			gameController.Instance.turn_event += new globalDelegate(checkTime);
		}else if (act_type == ACTIONTYPE.perDungeon){
			Messenger.AddListener("event_EachFloor", endBuff);
		}
	}
	
	public void endBuff()
	{
		stat.RemoveBuff(this);
		
		if(act_type == ACTIONTYPE.perDungeon){
			Messenger.RemoveListener("event_EachFloor", endBuff);
		}
	}
	
	public void checkTime(){
		if(timer == -1){
			return;
		}
		timer--;
		if(timer == 0){

			endBuff ();
			
			if(act_type == ACTIONTYPE.STEP){
				gameController.Instance.turn_event -= new globalDelegate(checkTime);
			}
		}
			
	}
	
}

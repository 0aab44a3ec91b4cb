/*
 * Runs the tavern popup. Each purchase message charges priceVal gold and adds a fixed step to a
 * pending HP, shield or mana gain, updating the shown amount. The pending gains are applied to the
 * hero only after the close slide-out finishes, and then the object destroys itself. A random
 * localized tavern name is shown. The step sizes grow with dungeon depth, and the price rises
 * every fifth purchase.
 */
using UnityEngine;

public class Menu_tavern : MonoBehaviour
{
	[SerializeField]GameObject obj_bg;
	[SerializeField]GameObject obj_menu;
	
	Vector3 pos_start=new Vector3(0, 800, -1);
	Vector3 pos_edge=new Vector3(0, -20, -1);
	Vector3 pos_end=new Vector3(0, 0, -1);
	
	
	[SerializeField]tk2dTextMesh tMesh_leib;
	[SerializeField]tk2dTextMesh tMesh_goldVal;
	
	/// <summary>
	/// Static, so the price and purchase count carry over between tavern openings.
	/// </summary>
	public static int priceVal=50;
	public static int tavernLevel=1;
	int hpToAdd;
	int shToAdd;
	int manaToAdd;
	
	[SerializeField]tk2dTextMesh tMesh_hpVal;
	[SerializeField]tk2dTextMesh tMesh_shVal;
	[SerializeField]tk2dTextMesh tMesh_manaVal;
	
	[SerializeField]int baseHp=10;
	[SerializeField]int baseSh=2;
	[SerializeField]int baseMana=2;
	
	resIndicatorObject indicatorObj;
	
	void OnEnable()
	{
		Messenger.AddListener("Tavern_close", tavern_close);
		Messenger.AddListener("Tavern_AddHp", tavern_AddHp);
		Messenger.AddListener("Tavern_AddSh", tavern_AddSh);
		Messenger.AddListener("Tavern_AddMana", tavern_AddMana);
		
		coStart();
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("Tavern_close", tavern_close);
		Messenger.RemoveListener("Tavern_AddHp", tavern_AddHp);
		Messenger.RemoveListener("Tavern_AddSh", tavern_AddSh);
		Messenger.RemoveListener("Tavern_AddMana", tavern_AddMana);
	}
	
	void coStart()
	{
		// Scales the base gains by ceil(level / 20): levels 1 to 20 give 1 and 21 to 40 give 2.
		// The multiply writes into the fields themselves.
		int val=Mathf.CeilToInt((float)gameController.Instance.currentDungeonLevel/20f);
		Debug.Log(val);
		baseHp=baseHp*val; baseSh=baseSh*val; baseMana=baseMana*val;
		
		transform.position=new Vector3(320, 480, -10);
		// The drawn float is used as a text key; for example 3f formats as "3", so the keys run
		// "0" to "10".
		float[] names={0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f};
		float _id=Tween.Choose(names);
		tMesh_leib.text=res.localization["tavernNames"][_id.ToString()];
		tMesh_leib.maxChars=tMesh_leib.text.Length;
		tMesh_leib.Commit();
		
		indicatorObj=new resIndicatorObject(0, true, true, resIndicator.TYPE.gold);
		
		obj_bg.SetActive(true);
		
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0f, 0.7f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		// Slides in from y 800 past the resting point to -20, and SetBackPos then eases it up to
		// 0.
		Tween.MoveLerp(obj_menu.transform, pos_start, pos_edge, 0.25f, SetBackPos, EasingType.Sine, Easing.EaseOut, false);
		
		tMesh_hpVal.text="+"+0;
		tMesh_shVal.text="+"+0;
		tMesh_manaVal.text="+"+0;
		
		tMesh_goldVal.text=priceVal.ToString();
	}
	
	void SetBackPos()
	{
		Tween.MoveLerp(obj_menu.transform, pos_edge, pos_end, 0.1f, null, EasingType.Sine, Easing.EaseIn, false);
	}
	
	void tavern_close()
	{
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0.7f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.MoveLerp(obj_menu.transform, pos_end, pos_start, 0.25f, taver_closeEnd, EasingType.Sine, Easing.EaseIn, false);
	}
	
	void taver_closeEnd()
	{
		// Zero amounts skip both the stat change and the effect spawn.
		if(hpToAdd!=0)
		{
			HeroClass.Instance._HP.AddBaseVal(hpToAdd);
			HeroClass.Instance.UpdateHP(hpToAdd, false, true);
			res.pools["efx_heartHeal"].Spawn(creatureGUI.POS_HEROHEART, Quaternion.identity);
		}
		
		if(shToAdd!=0)
		{
			HeroClass.Instance.UpdateSH(shToAdd);
			res.pools["efx_shieldAdded"].Spawn(creatureGUI.POS_HEROARMOR, Quaternion.identity);
		}
		
		if(manaToAdd!=0)
		{
			gameVals.Instance.mana+=manaToAdd;
			res.pools["efx_level_less"].Spawn(creatureGUI.POS_HEROMANABAR, Quaternion.identity);
		}
		indicatorObj.rIndicator.back(false);
		
		Destroy(gameObject);
	}
	
	void tavern_AddHp()
	{
		if(!BuyHandler()) return;
		
		hpToAdd+=baseHp;
		tMesh_hpVal.text="+"+hpToAdd;
		
	}
	
	void tavern_AddSh()
	{
		if(!BuyHandler()) return;
		
		shToAdd+=baseSh;
		tMesh_shVal.text="+"+shToAdd;
	}

	void tavern_AddMana()
	{
		if(!BuyHandler()) return;
		
		manaToAdd+=baseMana;
		tMesh_manaVal.text="+"+manaToAdd;
	}
	
	/// <summary>
	/// Refuses when the price exceeds the gold; otherwise it charges through the gold indicator and
	/// counts the purchase. Whenever tavernLevel reaches a multiple of 5, the price grows by
	/// ceil(price × mod_tevernPrice), so 50 with 0.2 becomes 60. Starting from 1, the fourth
	/// purchase triggers this, after it has been charged.
	/// </summary>
	bool BuyHandler()
	{
		if(priceVal>globalVals.gold_Amount)
			return false;
		
		
		indicatorObj.rIndicator.updateVals(-priceVal, true, resIndicator.TYPE.gold);
		
		
		tavernLevel++;
		if(tavernLevel%5==0)
		{
			priceVal+=Mathf.CeilToInt(priceVal*gameVals.Instance.mod_tevernPrice);
			tMesh_goldVal.text=priceVal.ToString();	
		}	
		
		return true;
	}
}

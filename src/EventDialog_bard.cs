/*
 * Bard event. Paying goldPrice through a gold indicator adds two per-dungeon 0.35 buffs, to the
 * Durability and HeroMagicResist rates. It then shows page 1, turns button 0 into an exit and
 * locks button 1. Button 1 is already locked on enable when the player's gold is below the price.
 */
using UnityEngine;

public class EventDialog_bard : EventDialogHandler
{
	[SerializeField]
	private tk2dTextMesh text_goldVal;

	[SerializeField]
	private resIndicatorObject indicatorObj;

	private int goldPrice = 50;

	private void OnEnable()
	{
		Messenger.AddListener("eventBard_accept", eventBard_accept);
		Messenger.AddListener("eventBard_exit", eventBard_exit);
		if (globalVals.gold_Amount < goldPrice)
		{
			SetBtnDissalow(1, dissalow: true);
		}
		text_goldVal.text = goldPrice.ToString();
		text_goldVal.Commit();
		// The serialized indicatorObj is replaced here by a new gold indicator on each enable.
		// Exit calls back(true) on it.
		indicatorObj = new resIndicatorObject(0, true, true, resIndicator.TYPE.gold);
		guiController.Instance.rIndicator = indicatorObj.rIndicator;
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("eventBard_accept", eventBard_accept);
		Messenger.RemoveListener("eventBard_exit", eventBard_exit);
	}

	private void eventBard_accept()
	{
		indicatorObj.rIndicator.updateVals(-goldPrice, false, resIndicator.TYPE.gold);
		StartCoroutine(showPage(1));
		SetBtnNewAction(0, res.localization["event_bard"]["btn3"], "eventBard_exit");
		HeroClass.Instance.AllRates["Durability"].AddBuff(new baseRateBuff(999999, 0.35f, ACTIONTYPE.perDungeon, "bard_AddCritical"));
		HeroClass.Instance.AllRates["HeroMagicResist"].AddBuff(new baseRateBuff(999999, 0.35f, ACTIONTYPE.perDungeon, "bard_AddMagicalResist"));
		SetBtnDissalow(1, dissalow: true);
	}

	private void eventBard_exit()
	{
		indicatorObj.rIndicator.back(true);
		StartCoroutine(coEnd());
	}
}

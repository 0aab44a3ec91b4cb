/*
 * Caravan event driven by three Messenger events. Buy spends goldPrice through a gold indicator,
 * queues 5 bombs and closes. Attack costs hit points, queues 2 bombs and turns button 0 into an
 * exit. Exit returns the indicator and closes. Button 2 is locked from the start when the player's
 * gold is below the price.
 */
using UnityEngine;

public class EventDialog_Caravan : EventDialogHandler
{
	[SerializeField]
	private tk2dTextMesh valPrice;

	[SerializeField]
	private tk2dTextMesh valHpPrice;

	[SerializeField]
	private GameObject obj_hpLost;

	[SerializeField]
	private GameObject obj_bombs;

	private resIndicatorObject indicatorObj;

	private int hpAmount;

	private int goldPrice = 200;

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so only an enabled dialog reacts.
	/// </summary>
	private void OnEnable()
	{
		Messenger.AddListener("eventCaravan_buy", eventCaravan_buy);
		Messenger.AddListener("eventCaravan_attack", eventCaravan_attack);
		Messenger.AddListener("eventCaravan_exit", eventCaravan_exit);
		valPrice.text = goldPrice.ToString();
		valPrice.Commit();
		obj_hpLost.SetActiveRecursively(state: false);
		if (goldPrice > globalVals.gold_Amount)
		{
			SetBtnDissalow(2, dissalow: true);
		}
		// A fresh gold indicator is made on each enable. Buy deducts through it and exit calls
		// back(true) on it.
		indicatorObj = new resIndicatorObject(0, true, true, resIndicator.TYPE.gold);
		guiController.Instance.rIndicator = indicatorObj.rIndicator;
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("eventCaravan_buy", eventCaravan_buy);
		Messenger.RemoveListener("eventCaravan_attack", eventCaravan_attack);
		Messenger.RemoveListener("eventCaravan_exit", eventCaravan_exit);
	}

	private void eventCaravan_buy()
	{
		indicatorObj.rIndicator.updateVals(-goldPrice, false, resIndicator.TYPE.gold);
		guiController.Instance.AddIndicatorToQueue("bombs", 5, resIndicator.TYPE.bombs);
		SetBtnDissalow(0, dissalow: true);
		SetBtnDissalow(1, dissalow: true);
		SetBtnDissalow(2, dissalow: true);
		// Invoke finds the method by name, so eventCaravan_exit must keep that name.
		Invoke("eventCaravan_exit", 0.3f);
	}

	private void eventCaravan_attack()
	{
		SetBtnDissalow(1, dissalow: true);
		SetBtnDissalow(2, dissalow: true);
		SetBtnNewAction(0, res.localization["event_caravan"]["btn4"], "eventCaravan_exit");
		StartCoroutine(showPage(1));
		// The loss is 7.5 % of base HP, rounded up. For example, a base of 100 gives 7.5, which
		// rounds up to 8, and any positive base costs at least 1.
		hpAmount = Mathf.CeilToInt((float)HeroClass.Instance._HP.baseVal * 0.075f);
		HeroClass.Instance.UpdateHP(-hpAmount, true, true);
		valHpPrice.text = hpAmount.ToString();
		valHpPrice.Commit();
		// The bomb display is swapped for the HP-lost display that shows hpAmount.
		obj_hpLost.SetActiveRecursively(state: true);
		obj_bombs.SetActiveRecursively(state: false);
		guiController.Instance.AddIndicatorToQueue("bombs", 2, resIndicator.TYPE.bombs);
	}

	private void eventCaravan_exit()
	{
		indicatorObj.rIndicator.back(true);
		StartCoroutine(coEnd());
	}
}

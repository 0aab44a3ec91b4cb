/*
 * Rest event with three choices: sleep restores health, meditation gives mana and repair gives
 * shield. Each choice shows its page and value, turns button 0 into "away" and locks buttons 1 and
 * 2. Each also stores its reward in endAction for OnDestroy to apply, so the reward arrives only
 * when coEnd finally destroys the dialog.
 */
using System;
using UnityEngine;

public class EventDialog_Rest : EventDialogHandler
{
	[SerializeField]
	private GameObject obj_hearts;

	[SerializeField]
	private GameObject obj_swords;

	[SerializeField]
	private GameObject obj_mana;

	[SerializeField]
	private tk2dTextMesh text_hearts;

	[SerializeField]
	private tk2dTextMesh text_swords;

	[SerializeField]
	private tk2dTextMesh text_mana;

	private int increaseVal;

	private Action endAction;

	private void OnEnable()
	{
		// All reward displays stay hidden until a choice reveals one.
		obj_hearts.SetActive(value: false);
		obj_swords.SetActive(value: false);
		obj_mana.SetActive(value: false);
		Messenger.AddListener("EventDialog_Rest_repair", EventDialog_Rest_repair);
		Messenger.AddListener("EventDialog_Rest_meditation", EventDialog_Rest_meditation);
		Messenger.AddListener("EventDialog_Rest_sleep", EventDialog_Rest_sleep);
		Messenger.AddListener("EventDialog_Rest_away", EventDialog_Rest_away);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("EventDialog_Rest_repair", EventDialog_Rest_repair);
		Messenger.RemoveListener("EventDialog_Rest_meditation", EventDialog_Rest_meditation);
		Messenger.RemoveListener("EventDialog_Rest_sleep", EventDialog_Rest_sleep);
		Messenger.RemoveListener("EventDialog_Rest_away", EventDialog_Rest_away);
	}

	private void EventDialog_Rest_meditation()
	{
		StartCoroutine(showPage(2));
		// The displayed 5 matches the fixed += 5 in AddMana, so the two must change together.
		text_mana.text = "5";
		text_mana.Commit();
		SetBtnNewAction(0, res.localization["event_rest"]["btn3"], "EventDialog_Rest_away");
		SetBtnDissalow(1, dissalow: true);
		SetBtnDissalow(2, dissalow: true);
		endAction = AddMana;
		obj_mana.SetActive(value: true);
	}

	private void EventDialog_Rest_sleep()
	{
		// The gain is 15 % of base HP, rounded. For example, a base of 100 gives 15.
		increaseVal = Mathf.RoundToInt((float)HeroClass.Instance._HP.baseVal * 0.15f);
		StartCoroutine(showPage(1));
		text_hearts.text = increaseVal.ToString();
		text_hearts.Commit();
		SetBtnNewAction(0, res.localization["event_rest"]["btn3"], "EventDialog_Rest_away");
		SetBtnDissalow(1, dissalow: true);
		SetBtnDissalow(2, dissalow: true);
		// Buttons 1 and 2 are locked right after, so only one reward is stored.
		endAction = addHP;
		obj_hearts.SetActive(value: true);
	}

	private void EventDialog_Rest_repair()
	{
		// The value is ceil(level / 5 * 3). Level 7 gives 4.2, which becomes 5. Level 1 gives 0.6,
		// which becomes 1. Level 0 gives 0.
		increaseVal = Mathf.CeilToInt((float)gameController.Instance.currentDungeonLevel / 5f * 3f);
		StartCoroutine(showPage(3));
		text_swords.text = increaseVal.ToString();
		text_swords.Commit();
		SetBtnNewAction(0, res.localization["event_rest"]["btn3"], "EventDialog_Rest_away");
		SetBtnDissalow(1, dissalow: true);
		SetBtnDissalow(2, dissalow: true);
		endAction = addAT;
		obj_swords.SetActive(value: true);
	}

	private void EventDialog_Rest_away()
	{
		StartCoroutine(coEnd());
	}

	private void addHP()
	{
		// The same amount raises base HP and is also passed to BuffListener as health.
		HeroClass.Instance._HP.AddBaseVal(increaseVal);
		BuffListener.Instance.AddHealth_Amount(increaseVal);
	}

	private void addAT()
	{
		BuffListener.Instance.AddShield_Amount(increaseVal);
	}

	private void AddMana()
	{
		gameVals.Instance.mana += 5;
		guiController.Instance.manaBar.RenderManaBar();
		// A bottle effect is spawned at the hero's mana bar position.
		res.pools["efx_broke_bottle"].Spawn(creatureGUI.POS_HEROMANABAR, Quaternion.identity);
	}

	/// <summary>
	/// Applies whichever reward was chosen once the dialog is destroyed; leaving without a choice
	/// gives nothing.
	/// </summary>
	private void OnDestroy()
	{
		if (endAction != null)
		{
			endAction();
		}
	}
}

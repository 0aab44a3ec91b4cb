/*
 * Caravan guard event. It leaves at once on the last two dungeon levels. Otherwise, accepting
 * queues price gold and moves to a random level before closing, while exit alone just closes.
 */
using System;
using UnityEngine;

public class EventDialog_CaravanGuard : EventDialogHandler
{
	[SerializeField]
	private tk2dTextMesh valPrice;

	private int price = 100;

	private Action act;

	private void OnEnable()
	{
		// With dungeonStages at 10, levels 10 and 9 skip the event.
		if (gameController.Instance.currentDungeonLevel == gameController.Instance.dungeonStages || gameController.Instance.currentDungeonLevel == gameController.Instance.dungeonStages - 1)
		{
			// Awake raised the layer; a dialog that leaves at once lowers it again.
			gameState.Instance.gameLayer--;
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		Messenger.AddListener("eventCaravanGuard_accept", eventCaravanGuard_accept);
		Messenger.AddListener("eventCaravanGuard_exit", eventCaravanGuard_exit);
		valPrice.text = price.ToString();
		valPrice.Commit();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("eventCaravanGuard_accept", eventCaravanGuard_accept);
		Messenger.RemoveListener("eventCaravanGuard_exit", eventCaravanGuard_exit);
	}

	private void eventCaravanGuard_accept()
	{
		guiController.Instance.AddIndicatorToQueue("gold", price, resIndicator.TYPE.gold);
		act = gameController.Instance.ToTheRandomLevel;
		eventCaravanGuard_exit();
	}

	private void eventCaravanGuard_exit()
	{
		// act is set only by accept, so a plain exit never changes the level. act runs before
		// coEnd starts.
		if (act != null)
		{
			act();
		}
		StartCoroutine(coEnd());
	}
}

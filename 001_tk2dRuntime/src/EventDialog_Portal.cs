using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Portal event. Stepping in rolls an outcome: nothing, treasure, or a level jump.
/// </summary>
public class EventDialog_Portal : EventDialogHandler
{
	[SerializeField]
	private tk2dTextMesh name_artifact;

	[SerializeField]
	private tk2dTextMesh name_loot;

	[SerializeField]
	private tk2dTextMesh text_coinValue;

	[SerializeField]
	private GameObject obj_cash;

	[SerializeField]
	private GameObject obj_artifact;

	[SerializeField]
	private GameObject obj_loot;

	[SerializeField]
	private tk2dBaseSprite iconRarity;

	[SerializeField]
	private tk2dBaseSprite iconLoot;

	[SerializeField]
	private tk2dBaseSprite iconArtifact;

	private Action exitAction;

	private void OnEnable()
	{
		obj_cash.SetActiveRecursively(state: false);
		obj_loot.SetActiveRecursively(state: false);
		Messenger.AddListener("EventDialog_Portal_stepIn", EventDialog_Portal_stepIn);
		Messenger.AddListener("EventDialog_Portal_exit", EventDialog_Portal_exit);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("EventDialog_Portal_stepIn", EventDialog_Portal_stepIn);
		Messenger.RemoveListener("EventDialog_Portal_exit", EventDialog_Portal_exit);
	}

	private void EventDialog_Portal_stepIn()
	{
		// Outcome weights are 0.1, 0.6 and 0.3 for results 0, 1 and 2. Any other result keeps
		// actNewLevel as the default.
		float[] array = new float[3] { 0.1f, 0.6f, 0.3f };
		int num = Tween.Choose(array);
		Action action = actNewLevel;
		switch (num)
		{
		case 0:
			action = actNothing;
			break;
		case 1:
			action = actTreasures;
			break;
		case 2:
			action = actNewLevel;
			break;
		}
		action();
	}

	private void actNewLevel()
	{
		gameController.Instance.StartCoroutine(gameController.Instance.toTheLastLevel());
		EventDialog_Portal_exit();
	}

	private void actReturnToBegining()
	{
		exitAction = gameController.Instance.toTheFirstLevel_begin;
		StartCoroutine(showPage(1));
		SetBtnDissalow(1, dissalow: true);
	}

	private void actNothing()
	{
		StartCoroutine(showPage(2));
		SetBtnDissalow(1, dissalow: true);
	}

	/// <summary>
	/// Treasure is either gold (weight 0.1) or one craft loot item (weight 0.5).
	/// </summary>
	private void actTreasures()
	{
		StartCoroutine(showPage(3));
		SetBtnDissalow(1, dissalow: true);
		float[] probs2 = new float[2] { 0.1f, 0.5f };
		List<float> list = new List<float>();
		switch (Tween.Choose(probs2))
		{
		case 0:
		{
			// Gold scales with depth. Level 4 gives 40.
			int num = gameController.Instance.currentDungeonLevel * 10;
			text_coinValue.text = num.ToString();
			text_coinValue.Commit();
			guiController.Instance.AddIndicatorToQueue("gold", num, resIndicator.TYPE.gold);
			obj_cash.SetActiveRecursively(state: true);
			break;
		}
		case 1:
		{
			List<Hashtable> list3 = new List<Hashtable>();
			foreach (Hashtable value in res.craftLoot.Values)
			{
				list3.Add(value);
			}
			list = new List<float>();
			List<Hashtable> eligible = new List<Hashtable>();
			for (int i = 0; i < list3.Count; i++)
			{
				// Only loot whose biom is at or below the current loot level can drop. Its
				// "chance" field becomes the weight.
				int num3 = Convert.ToInt32(list3[i]["biom"]);
				if (num3 <= globalVals.dInfo.loot_level)
				{
					list.Add(Convert.ToSingle(list3[i]["chance"]));
					eligible.Add(list3[i]);
				}
			}
			int index = Choose(list);
			Hashtable hashtable = eligible[index];
			// Increments the count on the shared loot table entry itself. The entry is added to
			// spoilsList only once, so repeats raise amount without duplicating the entry.
			int value2 = (int)hashtable["amount"] + 1;
			hashtable["amount"] = value2;
			if (!globalVals.spoilsList.Contains(hashtable))
			{
				globalVals.spoilsList.Add(hashtable);
			}
			iconLoot.SetSprite((string)hashtable["spriteID"]);
			// The localized entry holds several fields separated by '#'. Only the first, the name,
			// is shown.
			string[] array = res.localization["dungeonSpoils"][(string)hashtable["itemID"]].Split('#');
			name_loot.text = array[0];
			name_loot.maxChars = name_loot.text.Length;
			name_loot.Commit();
			obj_loot.SetActive(value: true);
			iconLoot.gameObject.SetActive(value: true);
			name_loot.gameObject.SetActive(value: true);
			break;
		}
		}
	}

	/// <summary>
	/// Weighted pick. Weights [1, 3] sum to 4, and a roll of 0.5 gives 2. That is not below 1, so 1
	/// is subtracted, leaving 1, which is below 3, so index 1 is returned. The final return covers
	/// float rounding at the top end. An empty list returns -1.
	/// </summary>
	private int Choose(List<float> probs)
	{
		float num = 0f;
		foreach (float prob in probs)
		{
			num += prob;
		}
		float num2 = UnityEngine.Random.value * num;
		for (int i = 0; i < probs.Count; i++)
		{
			if (num2 < probs[i])
			{
				return i;
			}
			num2 -= probs[i];
		}
		return probs.Count - 1;
	}

	private void EventDialog_Portal_exit()
	{
		if (exitAction != null)
		{
			exitAction();
		}
		StartCoroutine(coEnd());
	}
}

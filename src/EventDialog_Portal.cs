/*
 * Portal event. Stepping in lets Tween.Choose pick an index from three weights, and the switch
 * maps index 0 to nothing, 1 to treasures and 2 to a jump to the last level. Treasures pick
 * between two sub-outcomes. One is gold scaled by dungeon level. The other is a craft-loot entry,
 * drawn by its chance value among entries whose biom is within the current loot level, which is
 * counted into the spoils list. Exit runs exitAction if one was set, then closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
		float[] weights = new float[3] { 0.1f, 0.6f, 0.3f };
		int outcome = Tween.Choose(weights);
		// actNewLevel is the default, so an index outside 0 to 2 also leads to the level jump.
		Action action = actNewLevel;
		switch (outcome)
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
		// The coroutine runs on gameController, so it is not tied to this dialog, which coEnd
		// destroys.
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

	private void actTreasures()
	{
		StartCoroutine(showPage(3));
		SetBtnDissalow(1, dissalow: true);
		// Index 0 gives gold and index 1 gives loot.
		float[] treasureWeights = new float[2] { 0.1f, 0.5f };
		List<float> weights = new List<float>();
		switch (Tween.Choose(treasureWeights))
		{
		case 0:
		{
			// At dungeon level 7 this gives 70 gold.
			int gold = gameController.Instance.currentDungeonLevel * 10;
			text_coinValue.text = gold.ToString();
			text_coinValue.Commit();
			guiController.Instance.AddIndicatorToQueue("gold", gold, resIndicator.TYPE.gold);
			obj_cash.SetActiveRecursively(state: true);
			break;
		}
		case 1:
		{
			List<Hashtable> allLoot = new List<Hashtable>();
			foreach (Hashtable value in res.craftLoot.Values)
			{
				allLoot.Add(value);
			}
			weights = new List<float>();
			List<Hashtable> eligible = new List<Hashtable>();
			// weights and eligible grow in step, so the index Choose returns points at the
			// matching entry.
			for (int i = 0; i < allLoot.Count; i++)
			{
				int biom = Convert.ToInt32(allLoot[i]["biom"]);
				if (biom <= globalVals.dInfo.loot_level)
				{
					weights.Add(Convert.ToSingle(allLoot[i]["chance"]));
					eligible.Add(allLoot[i]);
				}
			}
			// At least one entry must qualify. With none, Choose returns -1 and reading
			// eligible[-1] throws.
			int index = Choose(weights);
			Hashtable loot = eligible[index];
			// The Hashtable is the shared entry from res.craftLoot, so its amount changes
			// everywhere. Contains compares references, so the entry is listed only once.
			loot["amount"] = (int)loot["amount"] + 1;
			if (!globalVals.spoilsList.Contains(loot))
			{
				globalVals.spoilsList.Add(loot);
			}
			iconLoot.SetSprite((string)loot["spriteID"]);
			// Only the text before the first '#' is used as the name.
			string[] nameParts = res.localization["dungeonSpoils"][(string)loot["itemID"]].Split('#');
			name_loot.text = nameParts[0];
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
	/// Picks an index with probability proportional to its weight by walking the cumulative sums.
	/// For weights [1, 3] the total is 4. A roll of 2.5 is not below 1, leaves 1.5, which is below
	/// 3, so the result is 1.
	/// </summary>
	private int Choose(List<float> probs)
	{
		float total = 0f;
		foreach (float prob in probs)
		{
			total += prob;
		}
		float roll = UnityEngine.Random.value * total;
		for (int i = 0; i < probs.Count; i++)
		{
			if (roll < probs[i])
			{
				return i;
			}
			roll -= probs[i];
		}
		// Random.value can reach 1, so the roll can equal the total. This fallback then returns
		// the last index, and it returns -1 for an empty list.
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

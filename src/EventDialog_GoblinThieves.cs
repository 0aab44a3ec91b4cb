/*
 * Goblin thieves event that targets one random non-empty inventory slot. The dialog removes itself
 * when every slot is empty. Otherwise it shows the chosen item's icon and fades in its name.
 * Attack costs 10 % of base HP and shows page 1. Give up removes the chosen item from the
 * inventory and shows page 4. Both turn button 0 into an exit and lock button 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDialog_GoblinThieves : EventDialogHandler
{
	[SerializeField]
	private tk2dTextMesh artifactName;

	[SerializeField]
	private tk2dSprite borderSprite;

	[SerializeField]
	private tk2dSprite iconSprite;

	[SerializeField]
	private GameObject lootObj;

	[SerializeField]
	private GameObject healthInfoObj;

	[SerializeField]
	private tk2dTextMesh healthValueText;

	private ButtonInventory seletectedItem;

	private void OnEnable()
	{
		if (!checkArtifact())
		{
			// Awake raised the layer; a dialog that leaves at once lowers it again.
			gameState.Instance.gameLayer--;
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		healthInfoObj.SetActiveRecursively(state: false);
		Messenger.AddListener("EventDialog_GoblinThieves_attack", EventDialog_GoblinThieves_attack);
		Messenger.AddListener("EventDialog_GoblinThieves_giveup", EventDialog_GoblinThieves_giveup);
		Messenger.AddListener("EventDialog_GoblinThieves_exit", EventDialog_GoblinThieves_exit);
		ChooseArtifact();
	}

	private bool checkArtifact()
	{
		// Find returns null when no slot holds an item, which makes the event skip itself.
		ButtonInventory buttonInventory = InventoryController.Instance.inventory_items.Find((ButtonInventory item) => !item.isEmpty);
		if (buttonInventory == null)
		{
			return false;
		}
		return true;
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("EventDialog_GoblinThieves_attack", EventDialog_GoblinThieves_attack);
		Messenger.RemoveListener("EventDialog_GoblinThieves_giveup", EventDialog_GoblinThieves_giveup);
		Messenger.RemoveListener("EventDialog_GoblinThieves_exit", EventDialog_GoblinThieves_exit);
	}

	private void EventDialog_GoblinThieves_exit()
	{
		StartCoroutine(coEnd());
	}

	private void EventDialog_GoblinThieves_attack()
	{
		// Mathf.RoundToInt rounds halves to the even integer. A base of 150 costs 15, and a base
		// of 25 gives 2.5, which costs 2.
		int hpLoss = Mathf.RoundToInt(HeroClass.Instance._HP.baseVal * 0.1f);
		HeroClass.Instance.UpdateHP(-hpLoss, true, true);
		healthValueText.text = hpLoss.ToString();
		healthValueText.Commit();
		// The loot display is replaced by the HP-loss display.
		lootObj.SetActiveRecursively(state: false);
		healthInfoObj.SetActiveRecursively(state: true);
		StartCoroutine(showPage(1));
		SetBtnNewAction(0, res.localization["event_goblinThiefs"]["btn4"], "EventDialog_GoblinThieves_exit");
		SetBtnDissalow(1, dissalow: true);
	}

	private void EventDialog_GoblinThieves_giveup()
	{
		// seletectedItem was picked in OnEnable, so the removed item is the one shown.
		seletectedItem.child_objLoot.removeFromInventory();
		StartCoroutine(showPage(4));
		SetBtnNewAction(0, res.localization["event_goblinThiefs"]["btn4"], "EventDialog_GoblinThieves_exit");
		SetBtnDissalow(1, dissalow: true);
	}

	private void ChooseArtifact()
	{
		List<ButtonInventory> list = InventoryController.Instance.inventory_items.FindAll((ButtonInventory item) => !item.isEmpty);
		// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can
		// come up. checkArtifact has already ensured the list is not empty.
		seletectedItem = list[UnityEngine.Random.Range(0, list.Count)];
		iconSprite.SetSprite(seletectedItem.child_objLoot.ref_item.sprite_id);
		artifactName.text = seletectedItem.child_objLoot.ref_item.item_name;
		artifactName.maxChars = artifactName.text.Length;
		// The text starts fully transparent so the tween below fades it in from 0 to 1.
		artifactName.color = new Color(1f, 1f, 1f, 0f);
		artifactName.Commit();
		Tween.ChangeAlpha<tk2dTextMesh>(artifactName.gameObject, 0f, 1f, 0.4f, null, EasingType.Sine, Easing.EaseOut);
	}
}

/*
 * Shows one reagent slot of a craft recipe as an icon and an "owned/needed" count, taken from
 * res.craftLoot. INI fills the slot from a StructReagentInfo, and GetFee then takes the cost from
 * both the display and the shared table. The two Check methods report whether the slot can be paid
 * or does not block crafting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngridientClass : MonoBehaviour
{
	public tk2dSprite iconSprite;
	public tk2dTextMesh valText;
	public string sprID;
	public Color greeCol;
	public Color redCol;
	public int curVal;
	public int needVal;


	StructReagentInfo reagentInfo;



	public void INI (StructReagentInfo reagentInfo)
	{
		this.reagentInfo = reagentInfo;

		gameObject.SetActiveRecursively (true);

		// The id "none" marks an empty slot: zero counts, a blank cell sprite and no text.
		if (reagentInfo.id == "none") {
			curVal = 0;
			needVal = 0;


			iconSprite.SetSprite ("inv_cell_bg");
			valText.text = String.Empty;
			valText.Commit ();

			return;
		}

		Hashtable item = res.craftLoot [reagentInfo.id];
		sprID = (string)item ["spriteID"];
		iconSprite.SetSprite (sprID);


		curVal = 0;


		curVal = (int)res.craftLoot [reagentInfo.id] ["amount"];

		needVal = reagentInfo.amount;


		valText.text = curVal.ToString () + "/" + needVal;

		// For example, 7 owned with a need of 3 shows "7/3" in greeCol; fewer than needed shows in
		// white.
		if (curVal >= needVal) {
			valText.color = greeCol;
		} else {
			valText.color = new Color (1f, 1f, 1f, 1f);
		}

		valText.Commit ();

	}



	public void GetFee ()
	{
		// Empty slots have a need of zero and are skipped, so they cost nothing.
		if (needVal == 0)
			return;

		// For example, 7 minus 3 shows "4/3"; the same subtraction is written into res.craftLoot
		// below.
		curVal -= needVal;
		valText.text = curVal.ToString () + "/" + needVal;

		if (curVal >= needVal) {
			valText.color = greeCol;
		} else {
			valText.color = new Color (1f, 1f, 1f, 1f);
		}

		valText.Commit ();

		int ourAmount;

		ourAmount = (int)res.craftLoot [reagentInfo.id] ["amount"];
		ourAmount -= needVal;
		res.craftLoot [reagentInfo.id] ["amount"] = ourAmount;

		// Only the first pending loot entry with this reagent id is removed from
		// globalVals.tempLootToAdd.
		ItemLoot exItem = globalVals.tempLootToAdd.Find (_item => _item.lootID == reagentInfo.id) as ItemLoot;
		if (exItem != null) {
			

			globalVals.tempLootToAdd.Remove (exItem);

		}
	}


	public bool CheckReagentAmount ()
	{
		// Empty slots report false here because they have nothing to pay, but CheckReagentFilled
		// treats them as satisfied.
		if (needVal == 0)
			return false;

		if (curVal >= needVal)
			return true;

		return false;
	}

	public bool CheckReagentFilled ()
	{
		// Returns true for an empty slot so that it never blocks a recipe.
		if (needVal == 0)
			return true;

		if (curVal >= needVal)
			return true;

		return false;

	}
}

/*
 * Builds an inhibitor item from its table entry and counts it in globalVals.inhibitors_amount,
 * indexed by the number after the first underscore in its ID.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class InhibitorItem : Item
{
	public int val;
	public float chance;
	public int inh_id;

	public static List<InhibitorItem> InventoryList_inhibitors = new List<InhibitorItem>();

	public InhibitorItem(Hashtable itemHash)
	{
		itemType = ITEMTYPE.inhibitor;

		lootID = (string)itemHash["itemID"];
		// An ID such as "x_3" gives inh_id 3, which has to be a valid index into
		// inhibitors_amount.
		inh_id = Convert.ToInt32(lootID.Split('_')[1]);

		lootSpriteID = (string)itemHash["spriteID"];
		lootName = (string)itemHash["name"];
		string _description = (string)itemHash["description"];
		val = (int)itemHash["value"];
		chance = (float)itemHash["chance"];

		lootDescription = _description.Replace("#val", val.ToString());

		globalVals.inhibitors_amount[inh_id]++;
	}
}

/*
 * Base fields shared by inventory items: type, IDs, texts, slot, number, price, level, selection
 * and quality.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item
{
	public ITEMTYPE itemType;
	public string lootID;
	public string lootSpriteID;
	public string lootName;
	public string lootDescription;

	public int placeID;
	public int itemNumID;

	public int price;

	public int level;

	public bool isSelected;

	public ITEMQUALITY iQUALITY;

	public static List<Item> ItemsInStack = new List<Item>();
}

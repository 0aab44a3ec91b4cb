/*
 * Holds one dungeon item's data, loaded from its table entry and localized texts, with passive and
 * active values that scale with game level. The first two constructors read the table and differ
 * only in where level and level_game come from. The third copies another item. calculateValue then
 * derives the final values from level_game.
 */
using System;
using System.Collections;
using UnityEngine;

public class ItemSpoil
{
	public ITEMTYPE item_type;
	public ITEMSIZE item_size;

	public string lootID;
	public string actionID_passive;
	public string actionID_active;
	public string sprite_id;
	public string localizationID;

	public int level;
	public float chance;

	public float base_passiveVal;
	public int final_passiveVal;

	public float base_activeVal;
	public int final_activeVal;

	public string item_name;
	public string item_descriptionPassive;
	public string item_descriptionActive;
	public string item_desctipyionType;

	public int max_passiveVal;

	public int level_game;


	public ItemSpoil(Hashtable hash)
	{
		lootID = (string)hash["loot_id"];
		level = (int)hash["level"];
		max_passiveVal = (int)hash["maxValPassive"];
		chance = (float)hash["chance"];
		actionID_passive = (string)hash["passiveID"];
		actionID_active = (string)hash["activeID"];
		sprite_id = (string)hash["loot_spriteID"];
		base_passiveVal = (float)hash["passiveVal"];
		base_activeVal = (float)hash["activeVal"];

		string _local_id = (string)hash["loot_descr"];

		// The localized entry needs three '#'-separated parts: the name, the passive description
		// and the active description.
		string[] _arr = res.localization["dungeonItems"][_local_id].Split('#');

		// Size and type are stored as enum names and parsed here; an unknown name makes Enum.Parse
		// throw.
		item_size = (ITEMSIZE)(int)System.Enum.Parse(typeof(ITEMSIZE), (string)hash["size"]);
		item_type = (ITEMTYPE)(int)System.Enum.Parse(typeof(ITEMTYPE), (string)hash["type"]);

		item_name = _arr[0];

		item_descriptionPassive = _arr[1];
		item_descriptionActive = _arr[2];

		// The type label is looked up in the same localization table under the enum value's name.
		item_desctipyionType = res.localization["dungeonItems"][item_type.ToString()];

		level_game = 1;
	}

	/// <summary>
	/// Takes the level from iLevel instead of the table, and starts level_game at that level too.
	/// </summary>
	public ItemSpoil(Hashtable hash, int iLevel)
	{
		lootID = (string)hash["loot_id"];
		level = iLevel;
		max_passiveVal = (int)hash["maxValPassive"];
		chance = (float)hash["chance"];
		actionID_passive = (string)hash["passiveID"];
		actionID_active = (string)hash["activeID"];
		sprite_id = (string)hash["loot_spriteID"];
		base_passiveVal = (float)hash["passiveVal"];
		base_activeVal = (float)hash["activeVal"];

		string _local_id = (string)hash["loot_descr"];

		string[] _arr = res.localization["dungeonItems"][_local_id].Split('#');

		item_size = (ITEMSIZE)(int)System.Enum.Parse(typeof(ITEMSIZE), (string)hash["size"]);
		item_type = (ITEMTYPE)(int)System.Enum.Parse(typeof(ITEMTYPE), (string)hash["type"]);

		item_name = _arr[0];

		item_descriptionPassive = _arr[1];
		item_descriptionActive = _arr[2];

		item_desctipyionType = res.localization["dungeonItems"][item_type.ToString()];

		level_game = iLevel;
	}

	/// <summary>
	/// Copies the final values as already computed but resets level_game to 1, so the copy keeps
	/// those values until calculateValue runs on it.
	/// </summary>
	public ItemSpoil(ItemSpoil _cloneItem)
	{
		lootID = _cloneItem.lootID;
		level_game = 1;
		level = _cloneItem.level;
		chance = _cloneItem.chance;
		actionID_passive = _cloneItem.actionID_passive;
		actionID_active = _cloneItem.actionID_active;
		sprite_id = _cloneItem.sprite_id;
		base_passiveVal = _cloneItem.base_passiveVal;
		base_activeVal = _cloneItem.base_activeVal;
		item_size = _cloneItem.item_size;
		item_type = _cloneItem.item_type;
		item_name = _cloneItem.item_name;
		item_descriptionPassive = _cloneItem.item_descriptionPassive;
		item_descriptionActive = _cloneItem.item_descriptionActive;
		item_desctipyionType = _cloneItem.item_desctipyionType;

		final_activeVal = _cloneItem.final_activeVal;
		final_passiveVal = _cloneItem.final_passiveVal;

		max_passiveVal = _cloneItem.max_passiveVal;
	}

	/// <summary>
	/// level_game is clamped to 1..50 before scaling. With level 3, a base passive of 2.4 and a
	/// base active of 10, passive is round(7.2) = 7, capped at max_passiveVal, and active is 30,
	/// capped at 999. Both final values are at least 1.
	/// </summary>
	public void calculateValue(int level_game)
	{
		this.level_game = level_game;
		this.level_game = Mathf.Clamp(this.level_game, 1, 50);

		final_passiveVal = Mathf.RoundToInt(this.level_game * base_passiveVal);
		final_passiveVal = Mathf.Clamp(final_passiveVal, 1, max_passiveVal);

		final_activeVal = Mathf.RoundToInt(this.level_game * base_activeVal);
		final_activeVal = Mathf.Clamp(final_activeVal, 1, 999);
	}

	private void itemPassive_pierce()
	{

	}

	private void itemActivate_hitEnemies25()
	{

	}
}

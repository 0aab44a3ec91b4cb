/*
 * Builds a buff item from either a table entry or a saved ID string, and carries the effect
 * methods that item can trigger. Both constructors copy the display and balance fields, pair each
 * action ID in loot_ActionID with the value at the same index in perkValues, and call AddActions,
 * which maps each action name to its private method in BuffItemsLootList. The effect methods read
 * their strength from perkValues under their own name and change shared state on the HeroClass,
 * MonsterClass, gameController, res and dungeonGenerator singletons.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ItemLoot : Item
{
	public int duratation;
	public int maxSteps;
	public float _value;
	public float _chance;

	public BUFFTYPE bTYPE;
	public SPOILTYPE sTYPE;

	public int amount;

	public Hashtable tempHash;

	public Dictionary<string, Callback> BuffItemsLootList = new Dictionary<string, Callback>();
	public Dictionary<string, float> perkValues = new Dictionary<string, float>();
	public List<string> perkIDs = new List<string>();

	public static List<ItemLoot> ItemsLootInStack = new List<ItemLoot>();

	public ItemLoot(Hashtable itemHash, int duratation = 1, bool randomQuality = false)
	{
		itemType = ITEMTYPE.buffItem;
		price = 20;

		lootID = (string)itemHash["loot_ID"];
		lootSpriteID = (string)itemHash["loot_spriteID"];
		lootName = (string)itemHash["loot_name"];
		lootDescription = (string)itemHash["loot_descr"];

		amount = (int)itemHash["amount"];
		this.duratation = duratation;

		bTYPE = (BUFFTYPE)(int)itemHash["BuffType"];
		sTYPE = (SPOILTYPE)(int)itemHash["lootType"];

		level = (int)itemHash["level"];
		maxSteps = (int)itemHash["maxStep"];

		_chance = (float)itemHash["chance"];

		tempHash = itemHash;

		List<string> tempAction_list = (List<string>)itemHash["loot_ActionID"];
		perkIDs = new List<string>(tempAction_list);
		List<float> tempVal_list = (List<float>)itemHash["value"];
		// perkValues.Add throws if an action ID repeats, and the value list must be at least as
		// long as the action list.
		for(int i = 0; i < tempAction_list.Count; i ++)
		{
			perkValues.Add(tempAction_list[i], tempVal_list[i]);
		}

		AddActions();
	}

	/// <summary>
	/// Rebuilds an item from an underscore-separated ID. Part 1 is the key into res.items, and
	/// parts 2 to 6 hold the duration, item number, place, selection flag and charges, so the
	/// string needs at least seven parts. Part 0 is not read.
	/// </summary>
	public ItemLoot(string _itemID)
	{
		string[] _id_arr = _itemID.Split('_');

		Hashtable _ht = res.items[_id_arr[1]];

		itemType = ITEMTYPE.buffItem;
		price = 20;

		lootID = (string)_ht["loot_ID"];
		lootSpriteID = (string)_ht["loot_spriteID"];
		lootName = (string)_ht["loot_name"];
		lootDescription = (string)_ht["loot_descr"];

		duratation = Convert.ToInt32(_id_arr[2]);
		itemNumID = Convert.ToInt32(_id_arr[3]);
		placeID = Convert.ToInt32(_id_arr[4]);
		isSelected = Convert.ToBoolean(_id_arr[5]);
		amount = Convert.ToInt32(_id_arr[6]);

		level = (int)_ht["level"];

		bTYPE = (BUFFTYPE)(int)_ht["BuffType"];
		sTYPE = (SPOILTYPE)(int)_ht["lootType"];

		maxSteps = (int)_ht["maxStep"];

		_chance = (float)_ht["chance"];

		List<float> tempVal_list = (List<float>)_ht["value"];
		tempHash = _ht;

		tempHash["ItemQuality"] = iQUALITY;

		List<string> tempAction_list = (List<string>)_ht["loot_ActionID"];
		perkIDs = new List<string>(tempAction_list);
		for (int i = 0; i < tempAction_list.Count; i++)
		{
			perkValues.Add(tempAction_list[i], tempVal_list[i]);
		}

		AddActions();
	}

	/// <summary>
	/// Uses up one charge, clamped to 0..99. When none remain, the item is deselected and the
	/// first-item-lost notification flag is set if it was not already.
	/// </summary>
	public void ChangeDurability()
	{
		amount--;

		amount = Mathf.Clamp(amount, 0,99);

		if (amount <= 0)
		{
			isSelected = false;

			if (!globalVals.checkNotify("notify_firstItemToLose"))
			{
				globalVals.notifyInfo_bools["notify_firstItemToLose"] = true;
			}
		}
	}

	/// <summary>
	/// Clear runs first, so calling this again rebuilds the map instead of throwing on duplicate
	/// keys.
	/// </summary>
	private void AddActions()
	{
		BuffItemsLootList.Clear();
		BuffItemsLootList.Add("AddMaxHeroHP", AddMaxHeroHP);
		BuffItemsLootList.Add("AddHeroCrit", AddHeroCrit);
		BuffItemsLootList.Add("RevealTraps", RevealTraps);
		BuffItemsLootList.Add("RevealTreasures", RevealTreasures);
		BuffItemsLootList.Add("AddBombs", AddBombs);
		BuffItemsLootList.Add("AddHeroLuck", AddHeroLuck);
		BuffItemsLootList.Add("AddHeroDodge", AddHeroDodge);
		BuffItemsLootList.Add("AddStick", AddStick);
		BuffItemsLootList.Add("AddHeroAccuracy", AddHeroAccuracy);
		BuffItemsLootList.Add("AddHeroMagicResist", AddHeroMagicResist);
		BuffItemsLootList.Add("AddHeroHP", AddHeroHP);
		BuffItemsLootList.Add("AddHeroMana", AddHeroMana);
		BuffItemsLootList.Add("LessManaPrice", LessManaPrice);
		BuffItemsLootList.Add("ManaBonus", ManaBonus);
		BuffItemsLootList.Add("AddRessurection", AddRessurection);
		BuffItemsLootList.Add("AddHeroAttack", AddHeroAttack);
		BuffItemsLootList.Add("AddHeroFoodHealth", AddHeroFoodHealth);
		BuffItemsLootList.Add("AddHeroHealthAfterBoss", AddHeroHealthAfterBoss);
		BuffItemsLootList.Add("AddHeroScrollTimer", AddHeroScrollTimer);
		BuffItemsLootList.Add("AddAccuracy", AddAccuracy);
		BuffItemsLootList.Add("AddHeroResist", AddHeroResist);
	}

	private void AddHeroResist()
	{
		HeroClass.Instance.AllRates["PhisProtection"].AddVal(0.1f);
	}
	/// <summary>
	/// Subtracts 2 from every card's base activation time with no lower bound, so repeated calls
	/// keep stacking the reduction.
	/// </summary>
	private void AddHeroScrollTimer()
	{
		foreach (deck_cardInfo item in res.deck_cardInfos.Values)
		{
			item.baseActivationTime -= 2;
		}
	}

	private void AddAccuracy()
	{
		HeroClass.Instance.AllRates["Accuracy"].AddVal(0.05f);
	}
	/// <summary>
	/// Each call adds one more resurrection charge to the queue, creating the queue on first use.
	/// </summary>
	private void AddRessurection()
	{
		if (HeroClass.Instance.Misc_Status.ContainsKey("resurrect"))
		{
			HeroClass.Instance.Misc_Status["resurrect"].Enqueue(true);
		}
		else
		{
			Queue<bool> _queue = new Queue<bool>();
			_queue.Enqueue(true);
			HeroClass.Instance.Misc_Status.Add("resurrect", _queue);
		}
	}

	/// <summary>
	/// Grows HP by a fraction of the base value, rounded up. A base of 50 with a value of 0.2 adds
	/// 10 to both the base and current values before the maximum is recalculated.
	/// </summary>
	private void AddHeroHP()
	{
		int val = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * perkValues["AddHeroHP"]);

		HeroClass.Instance._HP.AddBaseVal(val);
		HeroClass.Instance._HP.AddVal(val);
		HeroClass.Instance._HP.RecalculateMaxStrictStat();

		HeroClass.Instance.UpdateHP_GUI();
	}

	private void AddHeroAttack()
	{
		// Raises attack by 10% of its current value, rounded up, and ignores perkValues.
		HeroClass.Instance.UpdateAT(Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.1f));
	}

	private void AddHeroMana()
	{
		int val = (int)perkValues["AddHeroMana"];

		gameController.Instance.gVals.mana += val;

		res.pools["efx_manaEnd"].Spawn(new Vector3(455f, 820f, -0.5f), Quaternion.identity);
	}

	/// <summary>
	/// Lowers every card's mana price by the perk value while keeping it within 1..10: a price of 2
	/// cut by 3 becomes 1.
	/// </summary>
	private void LessManaPrice()
	{
		int val = (int)perkValues["LessManaPrice"];

		foreach (var _cardInfo in res.deck_cardInfos.Values)
		{
			_cardInfo.priceVal -= val;
			_cardInfo.priceVal = Mathf.Clamp(_cardInfo.priceVal, 1,10);
		}
	}

	/// <summary>
	/// Adds mana only when Random.value is at most _chance, so a chance of 0.3 pays out on about
	/// 30% of calls.
	/// </summary>
	private void ManaBonus()
	{
		if (UnityEngine.Random.value > _chance)
		{
			return;
		}

		int _manaVal = (int)perkValues["ManaBonus"];

		gameController.Instance.gVals.mana += _manaVal;
	}

	private void AddHeroHealthAfterBoss()
	{
		if (MonsterClass.tempInstance != null)
		{
			MonsterClass.tempInstance.event_dead += MonsterClass.tempInstance.healAfterDeath_cheese;
		}
	}

	/// <summary>
	/// Heals by a fraction of base HP, rounded up, on every dungeon level except level 1.
	/// </summary>
	private void AddHeroFoodHealth()
	{
		if (gameController.Instance.currentDungeonLevel != 1)
		{
			float _val = perkValues["AddHeroFoodHealth"];

			int _cheeseHill = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * _val);

			BuffListener.Instance.AddHealth_Amount(_cheeseHill);
		}
	}

	/// <summary>
	/// Unlike AddHeroHP, this takes the bonus from current HP, so a wounded hero gains less.
	/// </summary>
	private void AddMaxHeroHP()
	{
		int val = Mathf.CeilToInt(HeroClass.Instance._HP.current_val * perkValues["AddMaxHeroHP"]);

		HeroClass.Instance._HP.AddBaseVal(val);
		HeroClass.Instance._HP.AddVal(val);
		HeroClass.Instance._HP.RecalculateMaxStrictStat();

		HeroClass.Instance.UpdateHP_GUI();
	}
		
	private void AddHeroCrit()
	{
		float val = perkValues["AddHeroCrit"];

		HeroClass.Instance.AllRates["CriticalChance"].AddVal(val);
	}

	private void AddHeroLuck()
	{
		float val = perkValues["AddHeroLuck"];

		HeroClass.Instance.AllRates["Luck"].AddVal(val);
	}

	private void AddHeroDodge()
	{
		float val = perkValues["AddHeroDodge"];

		HeroClass.Instance.AllRates["Dodge"].AddVal(val);
	}

	/// <summary>
	/// Does nothing when there is no current monster or the monster is a chest. Otherwise it shows
	/// the item's notification at the monster, adds an attack-rate buff, and refreshes AttackRate
	/// from that rate's current and buff values.
	/// </summary>
	private void AddStick()
	{
		if (MonsterClass.tempInstance == null)
		{
			return;
		}

		if (MonsterClass.tempInstance.monster_type == MONSTERTYPE.Chest)
		{
			return;
		}

		GameObject _notify = UnityEngine.Object.Instantiate(res.gamePrefabs["NotifyUseItem"],
			MonsterClass.Instance.transform.position - new Vector3(0f, 0f, 5f), Quaternion.identity) as GameObject;
		_notify.GetComponent<NotifyItemUsed>().INI(lootSpriteID);

		MonsterClass.Instance.AllRates["AttackRate"].AddBuff(new baseRateBuff(999, 1f, ACTIONTYPE.battle));

		MonsterClass.Instance.AttackRate = MonsterClass.Instance.AllRates["AttackRate"]._curVal + MonsterClass.Instance.AllRates["AttackRate"]._buffVal;
	}

	/// <summary>
	/// Sets the bomb count rather than adding to it: the perk value times the dungeon id plus one,
	/// so 2 bombs in dungeon id 1 gives 4.
	/// </summary>
	private void AddBombs()
	{
		int _bombs = (int) perkValues["AddBombs"];

		gameVals.Instance.bombs = _bombs * (globalVals.dInfo.id + 1);

		Debug.Log(gameVals.Instance.bombs);
	}

	private void RevealTraps()
	{
		// Both floors 0 and 1 are read up front, so dungeonBlocksDict must hold both keys. Traps
		// on the other floor are revealed too, but from floor 0 only when the dungeon has more
		// than one floor.
		Dictionary<int, List<block>> _tr_List = new Dictionary<int, List<block>>();
		_tr_List.Add(0, dungeonGenerator.Instance.dungeonBlocksDict[0].FindAll(_item => _item.blockType == block.BLOCKTYPE.trap));
		_tr_List.Add(1, dungeonGenerator.Instance.dungeonBlocksDict[1].FindAll(_item => _item.blockType == block.BLOCKTYPE.trap));


		if (gameController.Instance.currentFLoor == 0)
		{
			if (dungeonGenerator.Instance.dungeonFloors > 1)
			{
				foreach (var _item in _tr_List[1])
				{
					_item.RevealTrap();
				}
			}
		}
		else if (gameController.Instance.currentFLoor == 1)
		{
			foreach (var _item in _tr_List[0])
			{
				_item.RevealTrap();
			}
		}

		foreach (var _item in _tr_List[gameController.Instance.currentFLoor])
		{
			_item.RevealTrap();
		}
	}

	/// <summary>
	/// Works like RevealTraps. Blocks on the other floor get RevealTreasures(true), while blocks on
	/// the current floor get the call without an argument.
	/// </summary>
	private void RevealTreasures()
	{
		Dictionary<int, List<block>> _tr_List = new Dictionary<int, List<block>>();
		_tr_List.Add(0, dungeonGenerator.Instance.dungeonBlocksDict[0].FindAll(_item => _item.blockType == block.BLOCKTYPE.treasure));
		_tr_List.Add(1, dungeonGenerator.Instance.dungeonBlocksDict[1].FindAll(_item => _item.blockType == block.BLOCKTYPE.treasure));


		if (gameController.Instance.currentFLoor == 0)
		{
			if (dungeonGenerator.Instance.dungeonFloors > 1)
			{
				foreach (var _item in _tr_List[1])
				{
					_item.RevealTreasures(true);
				}
			}
		}
		else if (gameController.Instance.currentFLoor == 1)
		{
			foreach (var _item in _tr_List[0])
			{
				_item.RevealTreasures(true);
			}
		}

		foreach (var _item in _tr_List[gameController.Instance.currentFLoor])
		{
			_item.RevealTreasures();
		}
	}
		
	private void AddHeroAccuracy()
	{
		float val = perkValues["AddHeroAccuracy"];

		HeroClass.Instance.AllRates["Accuracy"].AddVal(val);
	}

	private void AddHeroMagicResist()
	{
		float val = perkValues["AddHeroMagicResist"];

		HeroClass.Instance.AllRates["HeroMagicResist"].AddVal(val);
	}
}

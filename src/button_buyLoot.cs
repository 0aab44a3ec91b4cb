using UnityEngine;

/// <summary>
/// One offer slot of the in-dungeon loot shop. loot_type is set on the slot: 0 shield, 1 weapon,
/// 2 armor. On start it draws the next item of that kind one tier above the one held; upgradeINI
/// hands it to the inventory.
/// </summary>
public class button_buyLoot : MonoBehaviour
{
	public tk2dBaseSprite bgSprite;
	public tk2dSprite iconSprite;
	public tk2dTextMesh tMesh_name;

	public int loot_type;
	public string lootName;
	public int tier;

	string lootSpriteID;

	static readonly string[] sections = { "shields", "weapons", "armors" };

	void Start()
	{
		int id;
		gameVals.Instance.GetItemToShopFromArray(sections[loot_type], out id);
		// Descriptions are "spriteID|name".
		string[] parts = res.lootDescriptions[sections[loot_type]][id].Split('|');
		lootSpriteID = parts[0];
		lootName = parts[1];
		switch (loot_type)
		{
			case 0: tier = controller_inventory.Instance.shieldTIER + 1; break;
			case 1: tier = controller_inventory.Instance.weaponTIER + 1; break;
			default: tier = controller_inventory.Instance.armorTIER + 1; break;
		}
		iconSprite.SetSprite(lootSpriteID);
		creatureGUI.SetText(tMesh_name, lootName);
		bgSprite.SetSprite("btn_inGameShopInactive");
	}

	/// <summary>
	/// Same gains as a chest: the shield adds gameVals.shieldValue, a weapon 1 attack, armor 15 hp.
	/// </summary>
	public void upgradeINI()
	{
		switch (loot_type)
		{
			case 0: controller_inventory.Instance.upgradeShield(gameVals.Instance.shieldValue, lootSpriteID, lootName); break;
			case 1: controller_inventory.Instance.upgradeSword(1, lootSpriteID, lootName); break;
			default: controller_inventory.Instance.upgradeArmor(15, lootSpriteID, lootName); break;
		}
	}
}

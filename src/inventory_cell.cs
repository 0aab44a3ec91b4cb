using UnityEngine;

/// <summary>
/// One equipment cell of the in-dungeon inventory column, showing the loot held for its kind.
/// </summary>
public class inventory_cell : MonoBehaviour
{
	public ARTIFACT_TYPE cellType;
	public tk2dSprite iconSprite;

	public void iniCell(ARTIFACT_TYPE cellType)
	{
		this.cellType = cellType;
		Render();
	}

	/// <summary>
	/// Weapon and armor cells show those loots; any other kind shows the shield.
	/// </summary>
	void Render()
	{
		string key = "Shield";
		switch (cellType)
		{
			case ARTIFACT_TYPE.weapon: key = "Weapon"; break;
			case ARTIFACT_TYPE.armor: key = "Armor"; break;
		}
		iconSprite.SetSprite(controller_inventory.Instance.lootDictionary[key].iconID);
	}
}

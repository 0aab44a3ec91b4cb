using System.Collections.Generic;

/// <summary>
/// A crafting recipe from Data/crafts: the item it makes, its reagents, gold price, success chance
/// and the saved price change.
/// </summary>
public class CraftReceiptClass
{
	public string craftID;
	public int priceMod;
	public List<StructReagentInfo> reagents;
	public int goldPrice;
	public float chance;

	public CraftReceiptClass(string craftID, int priceMod, List<StructReagentInfo> reagents, int goldPrice, float chance)
	{
		this.craftID = craftID;
		this.priceMod = priceMod;
		this.reagents = reagents;
		this.goldPrice = goldPrice;
		this.chance = chance;
	}
}

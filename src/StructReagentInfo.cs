/// <summary>
/// One reagent of a recipe: the craft_loot id ("none" for an empty slot) and the amount needed.
/// </summary>
public struct StructReagentInfo
{
	public string id;
	public int amount;

	public StructReagentInfo(string id, int amount)
	{
		this.id = id;
		this.amount = amount;
	}
}

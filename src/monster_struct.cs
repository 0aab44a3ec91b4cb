/// <summary>
/// A generated monster: its definition and the level tier it was drawn from (index into
/// dungeon_infoClass.monstersInLevels).
/// </summary>
public struct monster_struct
{
	public monsterValues m;
	public int tier;

	public monster_struct(monsterValues m, int tier = 0)
	{
		this.m = m;
		this.tier = tier;
	}
}

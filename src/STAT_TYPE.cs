/// <summary>
/// Three stat kinds: health (zero), attack and armor.
/// </summary>
public enum STAT_TYPE
{
    health,
    attack,
    armor
}

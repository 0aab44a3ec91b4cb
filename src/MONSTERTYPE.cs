/// <summary>
/// Six monster kinds; normal is zero, the default for unset fields.
/// </summary>
public enum MONSTERTYPE
{
    normal, elite, boss, ghost, enemy, Chest
}

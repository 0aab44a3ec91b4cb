/// <summary>
/// Three damage kinds; normal is zero, the default for unset fields.
/// </summary>
public enum DAMAGETYPE
{
    normal,
    magic,
    piercing
}

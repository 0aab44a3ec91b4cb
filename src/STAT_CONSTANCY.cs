/// <summary>
/// Two stat kinds; constant is zero, the default for unset fields.
/// </summary>
public enum STAT_CONSTANCY
{
    constant,
    timeBuff
}

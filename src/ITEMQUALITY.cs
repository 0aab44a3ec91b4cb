/// <summary>
/// Five quality tiers, valued zero (common) to four (legendary).
/// </summary>
public enum ITEMQUALITY
{
    common,unique,rare,epic,legendary
}

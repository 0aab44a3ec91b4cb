/// <summary>
/// Five shop states; none is last, valued four, not zero.
/// </summary>
public enum SHOP_STATE
{
    mainMenu,
    meatMenu,
    goldMenu,
    runeMenu,
    none
}

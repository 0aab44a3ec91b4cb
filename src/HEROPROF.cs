/// <summary>
/// Hero professions; none is zero, so unset fields mean none.
/// </summary>
public enum HEROPROF
{
    none, warrior, rogue, mage
}

/// <summary>
/// Enumerates eleven action kinds, valued zero to ten in declaration order.
/// </summary>
public enum ACTIONTYPE
{
    battle,
    world,
    _global,
    perlevel,
    perDungeon,

    afterPlayerHit,
    afterMonsterHit,
    afterGlobalMonsterDead,
    perBlock,
    STEP,
    perTurn,

}

public enum BUFFTYPE
{
    /// <summary>
    /// none is 0, so a buff whose type was never set reads as none.
    /// </summary>
    none,
    BeforeBattle, //перед боем
    AfterHit,//после удара противника
    MonsterDeath, //после смерти соперника
    AfterStrike,//после моего удара
    LevelStart,//при переходе на уровень
    GameStart,//при запуске игры
    AddOncreate,//при создании баффа
    event_LevelStart,
    event_EachFloor,
    event_heroAttack,
    event_FightStart,
    event_GameStart

}

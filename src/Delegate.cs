/// <summary>
/// Creature and monster delegates; CreatureDelegateT1 passes its int by ref.
/// </summary>
public delegate void CreatureDelegate();
public delegate void CreatureDelegateMonsterAttack(MonsterClass val);
public delegate void MonsterDel(MonsterClass m);
public delegate void CreatureDelegateT1(ref int val);

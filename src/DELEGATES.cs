/*
 * Declares delegate types for creature, hero, monster, click and game events, most taking no
 * arguments.
 */
using System.Collections;

public delegate void creatureDelegate();
public delegate IEnumerator coCreatureDelegate();
public delegate void mosnterPrefabDelegate();
public delegate void clickDelegate();
public delegate void heroDelegate();
public delegate void monsterDelegate();
/// <summary>
/// globalDelegateMonster handlers receive the monsterPrefab the event concerns.
/// </summary>
public delegate void globalDelegateMonster(monsterPrefab m);
public delegate void globalDelegate();
public delegate void boolDelegateHandler(string id);
public delegate void gameDelegate();

/// <summary>
/// heroDelegate&lt;T&gt; takes its argument by ref, so handlers can change the caller's value.
/// </summary>
public delegate void heroDelegate<T>(ref T arg1);
public delegate void monsterDelegate<T>(T arg1);
public delegate void preBattleStartDelegate();
public delegate void monsterMissDelegate();

/// <summary>
/// Handlers can overwrite the passed int through ref.
/// </summary>
public delegate void card_delegate(ref int _val);

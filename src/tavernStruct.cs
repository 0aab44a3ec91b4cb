using UnityEngine;
using System;

/// <summary>
/// Serializable record whose constructor takes hp, at and price and starts priceMOD at 25 and
/// buyTimes at 0.
/// </summary>
[Serializable]
public struct tavernStruct
{
    public int hp;
    public int at;
    public int price;
    public int priceMOD;
    public int buyTimes;
    public tavernStruct(int hp, int at, int price)
    {
        this.hp = hp;
        this.at = at;
        this.price = price;
        priceMOD = 25;
        buyTimes = 0;
    }
}

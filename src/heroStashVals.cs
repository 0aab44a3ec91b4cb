/*
 * Records a hero's hp, sh and stash level. It also writes them into globalVals.STASHSAVED as one
 * underscore-joined string, so constructing it is itself the save.
 */
using UnityEngine;

public class heroStashVals
{
    public int hpVal;
    public int shVal;
    public int stashLevel = -1;
    public heroStashVals(int hpVal,int shVal,int stashLevel,int dungeonID)
    {
        this.hpVal = hpVal;
        this.shVal = shVal;
        this.stashLevel = stashLevel;
        // For example, 30, 5 and 2 give "30_5_2".
        string fullString = hpVal + "_" + shVal + "_" + stashLevel;
        globalVals.STASHSAVED[dungeonID] = fullString;
    }
}

/*
 * Timed buffs that count down one step per turn, and each constructor adds the new object to the
 * caller's list. A dungeon buff runs the action keyed by its id when its count reaches zero, and a
 * cyclic one then restarts from its starting count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class buff
{
    public float val;
    public int steps;
    public string id;


    public buff(float val, int steps, ref List<buff> parentList, string id)
    { 
        this.val = val;
        this.steps = steps;
        this.id = id;
        parentList.Add(this);
    }

    public void makeTurn()
    {
        steps--;
    }
}

public class dungeonBuff
{
    public int steps;
    public int maxSteps;
    public string id;
    public bool sycle;



    public Dictionary<string, System.Action> actions = new Dictionary<string, System.Action>();


    public dungeonBuff(int steps, ref List<dungeonBuff> parentList, string id, bool sycle)
    {
        this.steps = steps;
        this.id = id;
        this.sycle = sycle;
        maxSteps = steps;
        
        parentList.Add(this);
        actions.Add("poison", poison);
    }

    

    public void makeTurn()
    {
        steps--;
        // This fires only on the exact turn the count hits zero; a non-cyclic buff keeps counting
        // below zero and never fires again.
        if(steps == 0)
        {
            // Only "poison" is registered, so any other id throws KeyNotFoundException here.
            actions[id]();
            if (sycle)
            {
                steps = maxSteps;
            }
        }
    }

    void poison()
    {

    }
}

/*
 * Holds a hero skill's display data, read from a hashtable. The hashtable's "level" entry must be
 * a boxed int and the other entries strings, or the casts throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class heroSkill
{
    public string sprID;
    public string actionID;
    public string name;
    public string description;
    public int levelReq;
    /// <summary>
    /// Starts empty with room for four entries; nothing in this class fills it.
    /// </summary>
    public Dictionary<string,Action> actionList = new Dictionary<string, Action>(4);
    public heroSkill(Hashtable hash)
    {
        sprID = (string)hash["sprID"];
        // A missing "level" key gives null, and unboxing null throws NullReferenceException.
        // Missing string keys just leave fields null.
        levelReq = (int)hash["level"];

        actionID = (string)hash["id"];
        name = (string)hash["Name"];
        description = (string)hash["description"];
    }

    void sk_powerfulStrike()
    {
       
    }

    void sk_fullDefence()
    {
        
    }
}

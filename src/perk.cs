/*
 * Holds a perk's sprite id, name, action id and description as given to the constructor.
 */
using UnityEngine;

public class perk
{
    public string sprID;
    public string name;

    public string actionID;

    public string description;

    public perk(string sprID, string name, string actionID, string description)
    {
        this.sprID = sprID;
        this.name = name;
        this.actionID = actionID;
        this.description = description;
    }

}

/*
 * Uses MenuScroll's roll-out and roll-in behaviour unchanged and adds no members.
 */
using UnityEngine;

public class MenuScrollSpells : MenuScroll
{
    

    
}

/*
 * Subclass of Inv_cell that adds no members of its own.
 */
using UnityEngine;

public class Inv_buff : Inv_cell
{
    
}

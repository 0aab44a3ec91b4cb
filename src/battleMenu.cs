/*
 * Empty component type that battleManager holds through its bM field.
 */
using UnityEngine;

public class battleMenu : MonoBehaviour 
{
    
}

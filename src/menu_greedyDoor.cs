/*
 * Declares a base_menu subclass with no members of its own.
 */
using UnityEngine;

public class menu_greedyDoor : base_menu{}

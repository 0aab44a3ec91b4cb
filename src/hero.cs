/*
 * Declares an empty MonoBehaviour named hero, with no members.
 */
using UnityEngine;

public class hero : MonoBehaviour
{
}

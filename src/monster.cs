/*
 * Declares an empty MonoBehaviour named monster, with no members.
 */
using UnityEngine;

public class monster : MonoBehaviour
{
}

/*
 * An empty MonoBehaviour subclass that adds no fields, methods or behaviour.
 */
using UnityEngine;

public class unit : MonoBehaviour
{
}

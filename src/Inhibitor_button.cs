/*
 * Holds a reference to an InhibitorItem and has no behaviour of its own.
 */
using UnityEngine;

public class Inhibitor_button : MonoBehaviour
{
	public InhibitorItem item;

}

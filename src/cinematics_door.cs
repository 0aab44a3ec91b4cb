/*
 * Exposes one call that plays the assigned particle system together with its child systems.
 */
using UnityEngine;

public class cinematics_door : MonoBehaviour {
	[SerializeField]
	private ParticleSystem ps;
	
	public void PlayEffect () {
		ps.Play(true);
	}
}

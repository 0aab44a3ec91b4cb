/*
 * Collects every ParticleSystem on this object and its children on Awake, then starts or stops
 * them all together.
 */
using UnityEngine;

public class targetSelectingEffect : MonoBehaviour {
	public ParticleSystem[] pArray = new ParticleSystem[1];
	public void Awake(){
		pArray = this.gameObject.GetComponentsInChildren<ParticleSystem>();
	}
	public void Loop(){
		foreach(ParticleSystem p in pArray){
			p.Play();
		}
	}
	public void Unloop(){
		foreach(ParticleSystem p in pArray){
			p.Stop();
		}
	}
}

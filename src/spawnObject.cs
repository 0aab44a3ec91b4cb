/*
 * Lets a pooled object return itself to its assigned pool p.
 */
using UnityEngine;

public class spawnObject : MonoBehaviour {
	public GameObjectPool p;
	public void unSpawn(){
		p.Unspawn(this.gameObject);
	}
}

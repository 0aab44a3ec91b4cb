/*
 * Controls the lifetime of a pooled particle effect. Awake strips the clone suffix from the object
 * name to use it as the pool key and collects the child particle systems. OnEnable either
 * schedules the object's return to the pool or switches the systems to looping. Setting shot to
 * true stops the looping, then hands the object back at once or after the particles finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class effectHandler : MonoBehaviour {
	public enum POOLNUMBER  : int {
		first	= 0,
		second	= 1
	}
	public POOLNUMBER poolNumber;
	public string _name;
	public string poolID;
	public ParticleSystem[] pArray = new ParticleSystem[1];
	public float extraTime;
	[SerializeField]
	private bool isLoop;
	private bool _shot;
	
	public bool killImmidiate;
	
	public void Awake () {
		// For example, an instance named "Spark(Clone)" gives "Spark", which becomes both its name
		// and its pool key.
		_name	= name.Split('(')[0];
		poolID	= _name;
		pArray	= gameObject.GetComponentsInChildren<ParticleSystem>();
		name	= _name;
	}
	
	public bool shot {
		get {
			return _shot;
		}
		set {
			_shot	= value;
			if (_shot) {
				Unloop();
			}
		}
	}
	
	private void OnEnable () {
		shot = false;
		if (!isLoop) {
			StartCoroutine(act());
		} else {
			foreach (ParticleSystem t in pArray) {
				t.loop = true;
				t.renderer.material.SetColor("_TintColor", new Color(0.5294118f, 0.5294118f, 0.5294118f, 1));
			}
		}
	}
	
	public void SetEnable () {
		gameObject.SetActiveRecursively(true);
	}
	
	private void Unloop () {
		transform.parent = null;
		foreach (ParticleSystem ps in pArray) {
			ps.loop = false;
			ps.Stop();
		}
		if (killImmidiate) {
			switch (poolNumber) {
			case POOLNUMBER.first:
				res.pools[poolID].Unspawn(gameObject);
				break;
			case POOLNUMBER.second:
				res.pools[poolID].Unspawn(gameObject);
				break;
			}
		} else {
			StartCoroutine(act());
		}
	}
	
	public IEnumerator act () {
		if (pArray.Length == 0) yield break; 
		// Only pArray[0] decides the wait: its duration plus its start lifetime, then extraTime.
		// Objects without a matching pool are destroyed instead.
		yield return new WaitForSeconds(pArray[0].duration + pArray[0].startLifetime);
		yield return new WaitForSeconds(extraTime);
		if (res.pools.ContainsKey(poolID)) {
			res.pools[poolID].Unspawn(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}

/*
 * Returns a pooled object to the pool keyed by its GameObject name, either at once or after a
 * delay; an empty ID destroys it instead. When onEnabled is true, each enable starts a delayed
 * return using the current timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class poolHandler: MonoBehaviour
{
	public enum POOLTYPE {first = 0, second = 1};
	public string poolID;
	public POOLTYPE poolType;
	public float timer = 0f;
	public bool onEnabled = true;

	public void Awake()
	{
		// Drops a suffix such as "(Clone)", so "coin(Clone)" becomes "coin".
		string name = this.name.Split('(') [0];
		this.name = name;
		poolID = name;
	}
	
	public void ReturnToPool()
	{
		if (poolID == string.Empty)
		{
			Destroy(gameObject);
			return;
		}

		res.pools[poolID].Unspawn(gameObject);
	}
	
	public void ReturnToPool(float t)
	{
		timer = t;
		StartCoroutine(coUpdate());
	}

	public void OnEnable()
	{
		if (onEnabled)
		{
			StartCoroutine(coUpdate());
		}
	}

	IEnumerator coUpdate()
	{
		yield return new WaitForSeconds(timer);
		if (poolID == string.Empty)
		{
			Destroy(gameObject);
			yield break;
		}

		switch(poolType)
		{
			case POOLTYPE.first: res.pools[poolID].Unspawn(gameObject); break;
			case POOLTYPE.second: res.pools[poolID].Unspawn(gameObject); break;
		}
	}
}

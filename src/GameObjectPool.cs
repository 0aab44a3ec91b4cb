using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one prefab, kept in res.pools under the prefab's name (poolHandler names each
/// copy after it). Copies destroyed elsewhere, e.g. by a level load, are skipped and replaced.
/// </summary>
public class GameObjectPool
{
	public GameObject prefab;
	Stack<GameObject> available = new Stack<GameObject>();

	public GameObjectPool(GameObject prefab)
	{
		this.prefab = prefab;
	}

	public GameObject Spawn(Vector3 position)
	{
		return Spawn(position, Quaternion.identity);
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation)
	{
		while (available.Count > 0)
		{
			GameObject o = available.Pop();
			if (o == null)
				continue;
			o.transform.position = position;
			o.transform.rotation = rotation;
			o.SetActive(true);
			return o;
		}
		return Create(position, rotation);
	}

	public void Unspawn(GameObject o)
	{
		o.SetActive(false);
		if (!available.Contains(o))
			available.Push(o);
	}

	// A copy of a prefab without poolHandler gets one that never returns by itself.
	GameObject Create(Vector3 position, Quaternion rotation)
	{
		GameObject o = (GameObject)Object.Instantiate(prefab, position, rotation);
		poolHandler h = o.GetComponent<poolHandler>();
		if (h == null)
		{
			h = o.AddComponent<poolHandler>();
			h.onEnabled = false;
			h.StopAllCoroutines();
		}
		o.name = h.poolID = prefab.name;
		o.SetActive(true);
		return o;
	}
}

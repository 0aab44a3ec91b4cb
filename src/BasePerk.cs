/*
 * Holds a perk's id, optional parameter table and state type; the shorter constructor leaves
 * stateType at its default.
 */
using UnityEngine;
using System.Collections;

public class BasePerk
{
	public string id;
	public Hashtable hash;

	public STATETYPE stateType;

	public BasePerk(string id , STATETYPE stateType , Hashtable hash = null)
	{
		this.id = id;
		this.hash = hash;
		this.stateType = stateType;
	}

	public BasePerk(string id , Hashtable hash = null)
	{
		this.id = id;
		this.hash = hash;
	}
}

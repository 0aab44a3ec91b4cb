/*
 * Holds a monster's trait effects: removing a share of gold with a coin effect, a chance-based
 * mana drain coroutine and a bottle-breaking flow effect. It also keeps a name-to-action
 * dictionary and a Hashtable of values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class monsterTrait
{
	monster monster;
	public Dictionary<string, System.Action> actionList = new Dictionary<string, System.Action>(4);
	public Hashtable vals = new Hashtable();

	public monsterTrait( string type )
	{		
	}

	public void sk_horrendous()
	{
		
	}
	
	public void poison()
	{
		
	}

	public void Clear()
	{
	}

	void thief()
	{
		// CeilToInt rounds up, so 30 gold gives 1.5, which becomes 2 removed.
		int amount = Mathf.CeilToInt( gameController.Instance.gVals.goldAmount * 0.05f );
		
		gameState.Instance.StartCoroutine( guiController.Instance.AddGold( -amount, 0 ) );
		GameObject ef = res.pools["efx_coinsMove"].Spawn(new Vector3(555, 150, 30), Quaternion.identity);
		ef.GetComponent<movingEffectHandler>().INI(new Vector3(455, 820, 30), "endCoinSparcles", 0.6f);
	}

	IEnumerator manaBurn()
	{
		System.Random rand = new System.Random();
		// Next(0, 100) returns 0 to 99, so 71 of 100 rolls exit and the drain runs about 29% of
		// the time.
		if (rand.Next (0, 100) <= 70)
		{
			yield break;
		}

		// Waits 0.05 seconds before each decrement, so 20 mana drains in about one second.
		while (gameVals.Instance.mana > 0) {
			yield return new WaitForSeconds(0.05f);
			gameVals.Instance.mana--;
		}
	}

	void blowUpManaBurn()
	{
		res.pools["efx_broke_bottle"].Spawn(new Vector3(42, 154, 0), Quaternion.identity);
		GameObject ef = res.pools["efx_blueFlow"].Spawn(new Vector3(42, 154, 0), Quaternion.identity);
		ef.GetComponent<movingEffectHandler>().INI(new Vector3(455, 820, -0.5f), "endBlueFlow", 0.75f);
	}

	void berseker()
	{
	}

	void coward()
	{
	}

	void toxic()
	{
	}
}

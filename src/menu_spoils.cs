/*
 * Shows the spoils screen for opened chests. On enable, ini rolls a loot type for each chest
 * (artifact or coins), darkens the background and drops the spoils panel into place. It then waits
 * for generateArtifacts, which places one icon per roll in a grid, artifacts first and then coins,
 * 0.3 s apart. Clicks are ignored until that finishes. The next press runs coDestroy, which slides
 * the panel up, fades the background and deactivates the menu. Choose is the weighted random pick
 * behind every roll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class menu_spoils : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private tk2dBaseSprite bgSprite;	
	[SerializeField]
	private Transform spoils_rawParent;
	
	/// <summary>
	/// Grid origin: y is 560 - 105 = 455, the top row. For x = 1 the -105 and 105*x terms cancel,
	/// so the first column lands at x -210.
	/// </summary>
	private static Vector2 ARTIFACT_OFFSET = new Vector2(-210f, 560-105);	
	/// <summary>
	/// Stays false while the intro and icon spawning run. coDestroy clears it first, so one press
	/// starts only one close.
	/// </summary>
	private bool availableToClick = false;	
	private List<int> differentLootTypes = new List<int>();
	#endregion
	
	#region Interface
	public void OnEnable()
	{
		StartCoroutine(ini());
	}
	
	public void OnDisable()
	{
	}
	
	public IEnumerator ini()
	{
		spoils_rawParent.gameObject.SetActiveRecursively(true);
		// Тип лута, шансы выпадения
		List<float> chanceToGetLootType = new List<float>();
		// Артефакт
		chanceToGetLootType.Add(75f);
		// Монетки
		chanceToGetLootType.Add(25f);
		// Сколько сундуков - столько итераций
		for (int i = 0; i < gameVals.Instance.chestAmount; i++)
			differentLootTypes.Add(Choose(chanceToGetLootType));
		
		// Запрещаем кликать
		availableToClick = false;
		// Затемняем
		Tween.ChangeAlpha<tk2dBaseSprite>(bgSprite.gameObject, 0f, 0.85f, 0.1f, null, EasingType.Linear, null);
		yield return new WaitForSeconds(0.2f);
		//спавним спойлы
		Tween.MoveLerp(spoils_rawParent, spoils_rawParent.transform.localPosition, new Vector3(spoils_rawParent.transform.localPosition.x, -250, 0), 0.3f, null, EasingType.Quintic,Easing.EaseOut);
		yield return new WaitForSeconds(0.3f);
		// The panel first drops to y -250, then eases back up to -235 as a small settle.
		Tween.MoveLerp(spoils_rawParent, new Vector3(spoils_rawParent.transform.localPosition.x, -250, 0), new Vector3(spoils_rawParent.transform.localPosition.x, -235, 0), 0.1f, null, EasingType.Quintic,Easing.EaseOut);
		yield return new WaitForSeconds(0.3f);
		// Waiting on generateArtifacts keeps clicks blocked until the last icon has spawned.
		yield return StartCoroutine(generateArtifacts());
		availableToClick = true;
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && availableToClick == true)
			StartCoroutine(coDestroy());
	}
	
	private IEnumerator coDestroy()
	{
		availableToClick = false;
		Tween.MoveLerp(spoils_rawParent, spoils_rawParent.transform.localPosition, new Vector3(spoils_rawParent.transform.localPosition.x, 720, 0), 0.2f, null, EasingType.Quintic,Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		Tween.ChangeAlpha<tk2dBaseSprite>(bgSprite.gameObject, 0.85f, 0f, 0.1f, null, EasingType.Linear, null);
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActiveRecursively(false);
	}
	#endregion
	
	#region Methods
	private IEnumerator generateArtifacts()
	{
		// Roll index 0, the 75% entry in ini(), is counted as artifacts here.
		int amount = differentLootTypes.FindAll(_item => _item == 0).Count;
		List<float> Artifact_type = new List<float>();
		// % типа лута ARTIFACT WEAPON
		Artifact_type.Add(40f);
		// % типа лута ARTIFACT PROTECTION (шлем, щитик)
		Artifact_type.Add(33f);
		// % типа лута ARTIFACT ARMOR
		Artifact_type.Add(75f);
		
		// x starts at 1 and wraps when it reaches 6, so each row holds five icons. The coin loop
		// carries on from the same x and y, so coins follow straight after the last artifact.
		int y = 0; int x = 1;
		
		for (int i = 0; i < amount; i ++)
		{
			if (x % 6 == 0)
			{
				y ++;
				x = 1;
			}
			// 0 - weapon, 1 - Shield (helmet), 2 - Armor 
			int type = Choose(Artifact_type);
			string typeID = string.Empty;
			switch(type)
			{
				case 0: 	typeID = "weapon"; 			break;
				case 1: 	typeID = "shield"; 			break;
				case 2: 	typeID = "armor"; 			break;
			}
			
			// Worked example: x = 1, y = 0 gives (-105 - 210 + 105, 455) = (-210, 455); x = 5
			// gives x 210; the next row sits at y 350.
			Vector3 pos_art = new Vector3(-105f + ARTIFACT_OFFSET.x + (1*105 * x), ARTIFACT_OFFSET.y - 1*105 * y, -9f);
			GameObject o = Instantiate(res.gamePrefabs["icon_spoil"], pos_art, Quaternion.identity) as GameObject;
			o.transform.parent = spoils_rawParent;
			// localPosition is set again after parenting, so the icon sits at pos_art relative to
			// the panel rather than in world space.
			o.transform.localPosition = pos_art;
			o.GetComponent<icon_spoil>().iniArtifact(typeID);
			x++;
			yield return new WaitForSeconds(0.3f);
		}
		
		int lastAmount = amount;
		// Counts the coin rolls (type 1) and adds the artifact count, so the loop index continues
		// from where the artifacts stopped.
		int toAmount = differentLootTypes.FindAll(_item => _item == 1).Count + lastAmount;
		
		List<float> Spoil_type = new List<float>();
		for (int i = lastAmount; i < toAmount; i ++)
		{
			int type = Choose(Spoil_type);
			if (x % 6 == 0)
			{
				y ++;
				x = 1;
			}
			Vector3 pos_art = new Vector3(-105f + ARTIFACT_OFFSET.x + (1*105 * x), ARTIFACT_OFFSET.y - 1*105 * y, -9f);
			GameObject o = Instantiate(res.gamePrefabs["icon_spoil"], pos_art, Quaternion.identity) as GameObject;
			o.transform.parent = spoils_rawParent;
			o.transform.localPosition = pos_art;
			o.GetComponent<icon_spoil>().iniSpoil(type);
			x++;
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	/// <summary>
	/// Roulette-wheel pick: draws a point uniformly over the sum of the weights and walks across
	/// them, returning the index whose span holds it. With weights 75 and 25, a point of 80 fails
	/// 80 &lt; 75, drops to 5, and 5 &lt; 25 returns 1.
	/// </summary>
	private int Choose(List<float> probs)
	{
		float total = 0;

        foreach (float elem in probs) 
		{
            total += elem;
        }

        float randomPoint = UnityEngine.Random.value * total;

        for (int i = 0; i < probs.Count; ++i) 
		{
            if (randomPoint < probs[i]) 
                return i;
            else                
                randomPoint -= probs[i];
        }
		
        // Random.value can be exactly 1, which puts the point at the total. It then passes every
        // span and falls through to the last index.
        return probs.Count - 1;
    }
		#endregion
}

/*
 * A loot spoil that flies to a point, draws a random craft-loot entry weighted by chance, and adds
 * it to the player's spoils when taken. INI registers the object as a temporary dungeon object,
 * keeps only the entries allowed at the current loot level, and picks one. coINI animates the
 * arrival and allows taking after 0.8 s. TakeItem raises the entry's count, and coTake flies the
 * spoil to the hero icon and deletes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class LootSpoilScript : MonoBehaviour
{
	[SerializeField] private tk2dSprite iconSprite;

	private Transform selfTransform;
	private bool allowToTake;
	private Hashtable hash;
	private Vector3 endPos;
	private dungeonGenerator.tempObject dTempObject;

	private void OnEnable(){
		selfTransform=transform;
	}

	public void INI(Vector3 endPos){
		dTempObject=new dungeonGenerator.tempObject(gameObject,"itemSpoil",2);
		dungeonGenerator.Instance.TempObjectsList[0].Add(dTempObject);
		this.endPos=endPos;

		#region LUCK GAIN
		List<Hashtable> finalLootList = new List<Hashtable>();

		// Keeps only entries whose biom value is at most the current loot_level.
		foreach (Hashtable hsh in res.craftLoot.Values){
			int level = Convert.ToInt32(hsh["biom"]);
			if (level <= globalVals.dInfo.loot_level){
				finalLootList.Add(hsh);
			}
		}

		List<float> probs = new List<float>();
		for (int i = 0; i < finalLootList.Count; i++){
			probs.Add(Convert.ToSingle(finalLootList[i]["chance"]));
		}
		int index = Choose(probs);

		hash = finalLootList [index];
		iconSprite.SetSprite((string)hash ["spriteID"]);
		#endregion

		StartCoroutine(coINI());
	}

	private IEnumerator coINI(){

		Tween.Scale(gameObject,0,1.2f,0.4f,null,EasingType.Sine,Easing.EaseOut);
		StartCoroutine(Tween._Rotate(selfTransform,0.8f,new Vector2(0,360), EasingType.Sine,Easing.EaseOut));

		#region Sound
		soundManager.playSound((AudioClip)Resources.Load("sounds/Vzmah"), 0.7f,1,false);
		#endregion

		Tween.MoveLerp(transform,transform.position,endPos, 0.8f,null,EasingType.Quadratic,Easing.EaseOut, true);

		yield return new WaitForSeconds(0.4f);
		Tween.Scale(gameObject,1.2f,1f,0.4f,null,EasingType.Sine,Easing.EaseIn);
		yield return new WaitForSeconds(0.4f);
		allowToTake=true;

	}

	public void TakeItem(){
		// allowToTake stays false until the spoil arrives and is cleared at once, so one spoil is
		// counted only once.
		if (!allowToTake) return;
		allowToTake=false;

		#region add count
		// hash is the entry taken from res.craftLoot, so the count is written into that entry;
		// Contains keeps the entry from being listed twice.
		int count = (int)hash["amount"] +1;
		hash["amount"]=count;
		if (!globalVals.spoilsList.Contains(hash)){
			globalVals.spoilsList.Add(hash);
		}
		#endregion

		StartCoroutine(coTake());
	}
	private IEnumerator coTake(){
		
		Tween.Scale(gameObject,1,0.2f,0.6f,null,EasingType.Sine,Easing.EaseIn);
		StartCoroutine(Tween._Rotate(selfTransform,0.6f,new Vector2(0,360), EasingType.Sine,Easing.EaseOut));

		Tween.MoveLerp(transform,transform.position,creatureGUI.POS_HEROICON,0.6f,null,EasingType.Quadratic,Easing.EaseOut, true);

		yield return new WaitForSeconds(0.6f);

		Vector3 pos = creatureGUI.POS_HEROICON-new Vector3(0,0,1);

		res.pools["efx_card_distraction"].Spawn(pos,Quaternion.identity);

		HeroClass.Instance.cGUI.avatarSplash();
		
		dTempObject.deleteObject();

	}

	int Choose(List<float> probs){
		float total = 0;
		
		foreach (float elem in probs) {
			total += elem;
		}
		
		// Roulette pick: with probs [1,3], total is 4; a randomPoint of 2.5 is not below 1, drops
		// to 1.5, which is below 3, so index 1 is returned.
		float randomPoint = UnityEngine.Random.value * total;
		
		for (int i= 0; i < probs.Count; i++)
		{
			if (randomPoint < probs[i])
				return i;
			else
				randomPoint -= probs[i];
		}
		
		// Returns the last index when randomPoint is never below a weight, for example when float
		// rounding leaves it at or past the last weight.
		return probs.Count -1;
	}

}

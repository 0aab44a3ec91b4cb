/*
 * A door on a dungeon block that opens a purchase prompt when clicked and, once opened, plays an
 * opening animation and throws up to three loot spoils onto neighbouring blocks. INI puts the
 * rune, both door halves and the activation flag back in their closed state, so a reused door
 * starts shut. Clicked does nothing after activation. OpenDoors sets the flag, bumps the shared
 * counter and starts coStart, which shrinks the rune, slides and fades the halves, then picks
 * cells of a 3x3 grid around the parent block using the generator's cross mask. SpawnLootToBlock
 * turns a cell into a block index and sends a spoil flying to that block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GreedyDoorHandler : MonoBehaviour
{
	public block parentBlock;
	private bool isActivated = false;
	/// <summary>
	/// Static, so it is shared by every door; this class only ever increments it, in OpenDoors.
	/// </summary>
	static public int amountOpened = 0;
	public int price = 2;
	[SerializeField] private GameObject obj_rune;
	[SerializeField] private tk2dBaseSprite door_part1;
	[SerializeField] private tk2dBaseSprite door_part2;

	// -------------------- INI FUNCTIONS --------------------
	public void INI(block parentBlock){
		this.parentBlock=parentBlock;
		//prepare
		obj_rune.transform.localScale = new Vector3(1,1,1);
		
		// Restores the closed positions, because coStart moves each half 100 units outward;
		// without this a reused door would start open.
		door_part1.transform.localPosition = new Vector3(-24.25669f,door_part1.transform.localPosition.y,door_part1.transform.localPosition.z);
		door_part2.transform.localPosition = new Vector3( 25.65071f,door_part2.transform.localPosition.y,door_part2.transform.localPosition.z);
		
		// Alpha goes back to 1 because coStart fades both halves to 0.
		door_part1.color = new Color(0,0,0,1);
		door_part2.color = new Color(0,0,0,1);

		isActivated=false;
	}

	public void Clicked(){

		// After activation, clicks are ignored so a second purchase prompt cannot be opened.
		if (isActivated) return;//guard

		GameObject notifyObj=(GameObject)Instantiate((GameObject)Resources.Load("menus/notify_greedyDoors"),new Vector3(320,480,-10),Quaternion.identity);
		notifyObj.GetComponent<BuyGreedyDoors>().INI(this);

	}

	public IEnumerator OpenDoors(){

		// Set before the 0.6 second wait, so clicks made during the delay are already ignored.
		isActivated = true;
		amountOpened++;

		yield return new WaitForSeconds(0.6f);

		StartCoroutine(coStart());

	}
	private IEnumerator coStart(){
		
		Tween.Scale(obj_rune,1,0,0.25f,null,EasingType.Sine,Easing.EaseIn);

		yield return new WaitForSeconds(0.6f);

		Tween.MoveLerp(door_part1.transform,door_part1.transform.localPosition,door_part1.transform.localPosition-new Vector3(100,0,0),0.4f,null,EasingType.Sine,Easing.EaseOut);
		Tween.MoveLerp(door_part2.transform,door_part2.transform.localPosition,door_part2.transform.localPosition+new Vector3(100,0,0),0.4f,null,EasingType.Sine,Easing.EaseOut);

		yield return new WaitForSeconds(0.2f);

		Tween.ChangeAlpha<tk2dBaseSprite>(door_part1.gameObject, 1,0, 0.2f, null,EasingType.Linear);
		Tween.ChangeAlpha<tk2dBaseSprite>(door_part2.gameObject, 1,0, 0.2f, null,EasingType.Linear);

		yield return new WaitForSeconds(0.2f);

		int extraSpoilsAmount=3;

		int[,] bitmask = gameController.Instance.dGenerator.crossBitMask;
		dungeonGenerator dG = gameController.Instance.dGenerator;

		List<Vector2> usedCombinations = new List<Vector2>();
		// A pick is always 0..2, so (-1,-1) never matches one and only pads the list; with it,
		// Count reaches 10 exactly when all nine cells are used, which ends the loop.
		usedCombinations.Add(new Vector2(-1,-1));//guard

		// Loops until three spoils land or all nine cells have been tried.
		while (extraSpoilsAmount>0 && usedCombinations.Count<10){
			int i=UnityEngine.Random.Range(0,3);
			int j=UnityEngine.Random.Range(0,3);

			Vector2 combination = new Vector2(0,0);
			bool haveFound=false;
			// Re-rolls until it finds an unused cell, yielding a frame after each try.
			do{
				i=UnityEngine.Random.Range(0,3);
				j=UnityEngine.Random.Range(0,3);
				combination = new Vector2(i,j);
				// check if it wasnt used
				haveFound=true;
				foreach (Vector2 v in usedCombinations){
					if (v==combination){
						haveFound=false;
					}
				}
				yield return 0;
			}while(!haveFound);
			usedCombinations.Add(combination);

			// Only cells marked 1 in the mask get loot; every pick is recorded, so none is tried twice.
			if (bitmask[i,j]==1){
				
				bool spawned=false;
				// The -1 offsets centre the grid on the parent block: i=0 gives x-1, i=1 gives x,
				// i=2 gives x+1.
				SpawnLootToBlock(parentBlock.current_piece_xpos+i-1, parentBlock.current_piece_ypos+j-1, ref spawned);
				if (spawned) {

					extraSpoilsAmount--;
					yield return new WaitForSeconds(0.4f);

				}
			}

			yield return 0;
		}

	}

	public void SpawnLootToBlock(int x,int y, ref bool spawned){
		
		dungeonGenerator dg = gameController.Instance.dGenerator;
		// The index is y*num_x_blocks + x; with 10 blocks per row, (3,2) gives 23. An out-of-range
		// index returns without setting spawned.
		if ((dg.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <= y * dg.num_x_blocks + x)||(y * dg.num_x_blocks + x<0)){
			return;
		}
		// Columns -1 and num_x_blocks would produce an index in the neighbouring row, so both are
		// rejected here.
		if (x==dg.num_x_blocks){
			return;
		}
		if (x==-1){
			return;
		}
		
		block b = dg.dungeonBlocksDict[gameController.Instance.currentFLoor][y * dg.num_x_blocks + x];

		// spawned is set true only here, so the caller counts only spoils that really spawned.
		spawned=true;
		
		// The spoil spawns 10 units nearer on z than the door, and INI then flies it to the target
		// block at z 20.
		GameObject spoil = (GameObject)res.pools["itemSpoil"].Spawn(transform.position-new Vector3(0,0,10),Quaternion.identity);
		spoil.GetComponent<LootSpoilScript>().INI(new Vector3(b.selfObject.transform.position.x,b.selfObject.transform.position.y,20));
	}
}

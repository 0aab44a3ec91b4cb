/*
 * Runs one monster tile on the dungeon grid, from its spawn through clicks and sleep to its kill
 * or clearing. INIT ties the monster to its parent block, registers it in the current floor's
 * monster list and starts coINIT, which plays the spawn flash, makes this monster's MonsterClass
 * the current instance and initialises it. The dungeon generator's 3x3 crossBitMask, centred on
 * the parent block, chooses the neighbouring cells passed to RemoveBlocks when the monster hides,
 * is stunned, cleared or killed, and to AddBlocks when it reveals them. Clicks go through a
 * press-and-hold check that either opens the full description or focuses the monster and starts an
 * attack. _destroy pays out and raises events, then finishes normal monsters at once and hands any
 * other type to the loot-and-explosion coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class monsterPrefab : MonoBehaviour
{
	
	/// <summary>
	/// Starts as an empty lambda, so it can be invoked without a null check.
	/// </summary>
	public globalDelegateMonster event_constantINI = (monsterPrefab a) => {};
	
	/// <summary>
	/// Handlers such as countSleepMoves are added and removed here; _destroy and clear reset it to
	/// an empty lambda, so no handler outlives the monster's tile.
	/// </summary>
	public mosnterPrefabDelegate creatureEventsBlockOpened = () => {};
	
	[SerializeField]
	tk2dBaseSprite splash_white;
	
	public GameObject obj_sandIndicator;
	public GameObject obj_AttackIndicator;
	public GameObject obj_HeartIndicator;
	public tk2dTextMesh tMesh_attackTime;
	
	public monster_struct mStruct;
	public tk2dSprite sSprite;
	public tk2dSprite borderSprite;
	
	public GameObject parObj;
	public ParticleSystem ps;
	public block parentBlock;
	
	public MONSTERTYPE mType;
	
	public bool hasKey = false;
	
	public Material additiveMaterial;
	
	public tk2dClippedSprite hpBarSprite;
	/// <summary>
	/// Set only at the end of coINIT; until then clicked and coStart do nothing.
	/// </summary>
	bool isInitialized = false;
	
	public MonsterClass MonsterClass;
	
	public bool is_Sleeping;
	/// <summary>
	/// Divisor in countSleepMoves: the monster wakes on a move count that is a multiple of this
	/// value.
	/// </summary>
	int sleepMoves;
	
	public bool spawnEgg;
	
	/// <summary>
	/// Gold taken by the thief trait; _destroy gives it back when it is non-zero.
	/// </summary>
	public int goldAmountHold;
	
	/// <summary>
	/// Captured after INIT's boss offset, so for bosses it already includes the 18-unit drop;
	/// selectedPos sits 99 units lower in z.
	/// </summary>
	public Vector3 startPos;
	public Vector3 selectedPos;
	
	public bool containterInitialised;
	
	/// <summary>
	/// Mask cell [i, j] maps to block offset (i - 1, j - 1), so bm[0, 2] == 1 removes the cell at
	/// column xpos - 1, row ypos + 1, and the centre [1, 1] is the monster's own block.
	/// </summary>
	public void _destroy(){
		
		int[,] bm = gameController.Instance.dGenerator.crossBitMask;
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++){
				if(bm[i, j] == 1){
					
					parentBlock.RemoveBlocks(parentBlock.current_piece_xpos + (i - 1),
											parentBlock.current_piece_ypos + (j - 1)
											);
					
				}
			}
		if(is_Sleeping){
			is_Sleeping = false;
			GameObject sleepEffect = transform.Find("efx_sleep").gameObject;
			if(sleepEffect != null){
				sleepEffect.GetComponent<effectHandler>().shot = true;
				sleepEffect.transform.parent = null;
			}
					
		}
		// Pointing openAction at the block's free handler and clearing blockObject detaches the
		// monster from its tile before any rewards or events run.
		parentBlock.openAction = parentBlock.free;
		parentBlock.blockObject = null;
		
		creatureEventsBlockOpened = () => {};
		containterInitialised = false;
		
		gameController.Instance.monstersAmount--;
		// The clamp keeps the count within 0 to 999 before checkLevelBonus reads it.
		gameController.Instance.monstersAmount = Mathf.Clamp(gameController.Instance.monstersAmount, 0, 999);
		gameController.Instance.checkLevelBonus();
		
		// Broadcast only when a listener is registered for the event name.
		if(Messenger.eventTable.ContainsKey("WireChest")){
			Messenger.Broadcast("WireChest");
		}
		
		// Held gold is re-added over 0.65 seconds while a coin effect flies from the monster to
		// the coin GUI position.
		if(goldAmountHold != 0){
			gameState.Instance.StartCoroutine(guiController.Instance.AddGold(goldAmountHold, 0.65f));
			GameObject go = res.pools["efx_coinsMove"].Spawn(new Vector3(transform.position.x, transform.position.y, -2f), Quaternion.identity);
			
			go.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_COINS,
														 "endCoinSparcles",
														 0.6f);
		}
		
		 // MONSTER KILLED EVENT INIT
		if(Messenger.eventTable.ContainsKey("event_MonsterKilled") && MonsterClass != null){
			Messenger.Broadcast<MonsterClass>("event_MonsterKilled", MonsterClass);
		}
		
		if(spawnEgg && !HeroClass.Instance.isDead){
			res.pools["dragon_egg"].Spawn(transform.position - new Vector3(0, 0, 10), Quaternion.identity);
			// The egg hatches the pet (AddDragon had no caller).
			gameController.Instance.AddDragon();
		}
		
		// Normal monsters are finished in this frame; every other type runs specialMonsterDeath,
		// which does the same list and TempObjectsDict cleanup after its effects.
		if(mType == MONSTERTYPE.normal){
			dropKey();
			
			gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Remove(this);
			
			res.pools["efx_monsterPrefabKilled"].Spawn(transform.position - new Vector3(0, 0, 10), Quaternion.identity);
			
			// The -= writes the lowered position back to the transform, and that new position is
			// the ash's spawn point.
			GameObject go = res.pools["sprite"].Spawn(transform.position -= new Vector3(0, 15, 0));
			go.name = "ash";
			tk2dSprite goSprite = go.GetComponent<tk2dSprite>();
			goSprite.SetSprite(res.spriteAtlas["gameCollection"],
								"hex_ashes");
			goSprite.color = new Color(0, 0, 0, 1);
			
			
			// Dictionary.Add throws if the block already holds an "Ash" entry.
			parentBlock.TempObjectsDict.Add("Ash", new block.tempObject(go, "sprite", 1));
			
			// Deleting and removing the block's "monsterPrefab" entry ends this monster's tile.
			parentBlock.TempObjectsDict["monsterPrefab"].deleteObject();
			parentBlock.TempObjectsDict.Remove("monsterPrefab");
		}else{
			StartCoroutine(specialMonsterDeath());
		}
	}
	
	/// <summary>
	/// Branches on MonsterClass.monster_type, not mType: a boss leaves a master key and adds 10000
	/// score, any other type starts the key coroutine on gameController. Resetting hasKey makes a
	/// second call do nothing, as both kill paths call this.
	/// </summary>
	public void dropKey(){
		if(hasKey){
			if(MonsterClass.monster_type == MONSTERTYPE.boss){
				gameController.Instance.GenerateMasterKey(transform.position);
				gameVals.Instance.GameScore += 10000;
				
			}else{
				gameController.Instance.StartCoroutine(gameController.Instance.createGameKey(transform.position - new Vector3(0, 0, 1)));
				soundManager.playSound(res.music["key_find"], 1);
			}
			hasKey = false;
		}
	}
	
	/// <summary>
	/// Drops 1 spoil, or 3 for a boss, on random mask cells around the block, then swells, explodes
	/// and removes the monster. The (-1, -1) seed never matches a drawn cell, so Count &lt; 10
	/// allows at most nine cells; a boss whose free cells run out stops early.
	/// </summary>
	public IEnumerator specialMonsterDeath(){
		
		int extraSpoilsAmount = 1;
		if(mType == MONSTERTYPE.boss){
			extraSpoilsAmount = 3;
		}
		
		
		Tween.Scale(obj_AttackIndicator, 1f, 0f, 0.2f);
		
		var bitmask = gameController.Instance.dGenerator.crossBitMask;
		dungeonGenerator dG = gameController.Instance.dGenerator;
		
		List<Vector2> usedCombinations = new List<Vector2>();
		usedCombinations.Add(new Vector2(-1, -1));
		while(extraSpoilsAmount > 0 && usedCombinations.Count < 10){
			
			int x = Random.Range(0, 3);
			int y = Random.Range(0, 3);
			
			Vector2 combination = new Vector2(0, 0);
			
			bool haveFound = false;
			// Redraws until the cell is not yet in usedCombinations, waiting one frame per draw.
			while(haveFound == false){
				x = Random.Range(0, 3);
				y = Random.Range(0, 3);
				
				combination = new Vector2(x, y);
				haveFound = true;
				for (int i=0; i<usedCombinations.Count; i++)
				{
					Vector2 v = usedCombinations[i];
					
					if(v == combination){
						haveFound = false;
					}
				}
				yield return 0;
			}
			usedCombinations.Add(combination);
			
			
			// Every tried cell is marked used; the outer loop runs until enough loot lands on valid
			// cells or all nine cells have been tried.
			if(bitmask[x, y] == 1){
				// SpawnLootToBlock sets spawned only when the cell lies inside the grid, so only
				// real drops count toward the total.
				bool spawned = false;
				SpawnLootToBlock(parentBlock.current_piece_xpos + (x - 1),
												parentBlock.current_piece_ypos + (y - 1),
												ref spawned);
				if(spawned){
					extraSpoilsAmount--;
					
					
					// Each successful drop flashes the sprite and waits 0.4 seconds before the
					// next.
					DizzleSplash();
					yield return new WaitForSeconds(0.4f);
				}
			}
			
			yield return 0;
		}
		
		
		// Swells from scale 1 to 1.3 over 0.5 seconds, matched by the wait, before the explosion
		// spawns.
		Tween.Scale(gameObject, 1, 1.3f, 0.5f, null,
			EasingType.Quadratic, Easing.EaseOut);
		yield return new WaitForSeconds(0.5f);
		res.pools["efx_enemyExplosion"].Spawn(transform.position - new Vector3(0, 0, 10), Quaternion.identity);
			soundManager.playSound((AudioClip) Resources.Load("sounds/mExplode") as AudioClip);
		
		// Elite monsters also drop a chest and add 500 score.
		if(mType == MONSTERTYPE.elite){
			dropChest();
			gameVals.Instance.GameScore += 500;
		}
		dropKey();
		
		
		// A 0.15-second pause before this object's list entry and tile entry are removed.
		yield return new WaitForSeconds(0.15f);
		gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Remove(this);
		parentBlock.TempObjectsDict["monsterPrefab"].deleteObject();
		parentBlock.TempObjectsDict.Remove("monsterPrefab");
		
		
	}
	
	/// <summary>
	/// Blocks are stored row by row at index y * num_x_blocks + x. The range check rejects indices
	/// outside the list, and the column checks catch off-grid x that would wrap: with num_x_blocks
	/// = 5, x = -1, y = 2 gives index 9, the last cell of row 1.
	/// </summary>
	public void SpawnLootToBlock(int x, int y, ref bool spawned){
		 
		dungeonGenerator dG = gameController.Instance.dGenerator;
		
		if(dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <= y * dG.num_x_blocks + x ||
			y * dG.num_x_blocks + x < 0){
			return;		
		}
		
		
		
		if(x == dG.num_x_blocks){
			return;
		}
		
		if(x == -1){
			return;
		}
		
		block currentSpawnBlock = dG.dungeonBlocksDict[gameController.Instance.currentFLoor][y * dG.num_x_blocks + x];
		
		spawned = true;
		// The spoil spawns at the monster and INI sends it to the target block's x and y at z 60.
		GameObject spoil = res.pools["itemSpoil"].Spawn(transform.position - new Vector3(0, 0, 10), Quaternion.identity);
		
		spoil.GetComponent<LootSpoilScript>().INI(new Vector3(currentSpawnBlock.selfObject.transform.position.x,
															currentSpawnBlock.selfObject.transform.position.y, 60));
	}
	
	public void dropChest(){
		soundManager.playSound(res.music["chest_fall"]);
		// The chest appears 10 units below the monster and is tracked in TempObjectsList[0] with
		// tag 2.
		GameObject chest = Instantiate(res.gamePrefabs["chestPrefab"], transform.position - new Vector3(0, 10, 0), Quaternion.identity) as GameObject;
		
		dungeonGenerator.Instance.TempObjectsList[0].Add(new dungeonGenerator.tempObject(chest, string.Empty, 2));
		
		chest.GetComponent<Chest>().INI(Chest.CHESTTYPE.blue, null, true, true);
	}
	
	/// <summary>
	/// Unhooks the monster like _destroy but gives no rewards: the key is discarded, the fight flag
	/// is cleared, and the monster count and floor list are left untouched.
	/// </summary>
	public void clear(){
		updateHPBAR(1);
		int[,] bm = gameController.Instance.dGenerator.crossBitMask;
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++)
				if(bm[i, j] == 1){
					parentBlock.RemoveBlocks(parentBlock.current_piece_xpos + (i - 1),
											parentBlock.current_piece_ypos + (j - 1)
											);
				}
		
		if(is_Sleeping){
			is_Sleeping = false;
			GameObject sleepEffect = transform.Find("efx_sleep").gameObject;
			if(sleepEffect != null){
				sleepEffect.GetComponent<effectHandler>().shot = true;
				sleepEffect.transform.parent = null;
			}
					
		}
		
		
		battleManager.Instance.fighting = false;
		
		parentBlock.openAction = parentBlock.free;
		parentBlock.blockObject = null;
		
		hasKey = false;
		
		containterInitialised = false;
		
		creatureEventsBlockOpened = () => {};
	}
	
	public void OnEnable(){
		// Indicators start hidden each time the object is enabled.
		obj_sandIndicator.SetActiveRecursively(false);
		obj_AttackIndicator.SetActiveRecursively(false);
	}
	
	public void OnDisable(){
		// Resets the click lock, so a click sequence cut off while the object was inactive cannot
		// leave later clicks ignored.
		clickedBool = false;
	}
	
	/// <summary>
	/// Only fields and visuals are set here; the MonsterClass setup waits 0.1 seconds in coINIT, so
	/// clicks are ignored until it finishes.
	/// </summary>
	public void INIT(MONSTERTYPE mTYPE, monster_struct mStruct, block parentBlock){
		this.mType = mTYPE;
		
		this.parentBlock = parentBlock;
		this.mStruct = mStruct;
		
		sSprite.SetSprite(mStruct.m.mIconId);
		
		switch(mType){
			case MONSTERTYPE.normal: borderSprite.SetSprite("border_enemy"); break;
			case MONSTERTYPE.elite: borderSprite.SetSprite("border_elite"); break;
			// Bosses are shifted 18 units down before startPos is taken.
			case MONSTERTYPE.boss: borderSprite.SetSprite("border_boss"); transform.position -= new Vector3(0, 18, 0); break;
		}
		
		startPos = transform.position;
		selectedPos = startPos - new Vector3(0, 0, 99);
		
		// _destroy and specialMonsterDeath remove this entry from the same floor list.
		gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor].Add(this);
		
		StartCoroutine(coINIT());
	}
	
	public void DizzleSplash(){
		StartCoroutine(MonsterClass._gui.shuffleMonster());
		// Sine flash from black to white and back over 0.4 seconds, alongside the GUI shuffle.
		Tween.ChangeColor(sSprite.gameObject, new Color(0, 0, 0, 1), new Color(1, 1, 1, 1), 0.4f, null, EasingType.Sine, Easing.EaseWithReturn);
	}
	
	public void countSleepMoves(){
		// With sleepMoves = 3 this fires on moves 3, 6, 9 and so on. The first hit removes this
		// handler before waking, so it runs once.
		if(gameVals.Instance.movesMade % sleepMoves == 0){
			
			creatureEventsBlockOpened -= countSleepMoves;
			
			// RevealCrosses also lets the sleep effect go, if a click has not already detached it.
			RevealCrosses();
			
		}
	}
	
	public void HideCrosses(){
		// The sleep effect is spawned and parented only on the first call; a monster already
		// asleep returns at once.
		if(!is_Sleeping){
			GameObject eff_sleep = res.pools["efx_sleep"].Spawn(transform.position + new Vector3(0, -10, 10));
			eff_sleep.transform.parent = transform;
		}else if(is_Sleeping)
			return;
		is_Sleeping = true;
		var bm = gameController.Instance.dGenerator.crossBitMask;
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++){
				if(bm[i, j] == 1){
					parentBlock.RemoveBlocks(parentBlock.current_piece_xpos + (i - 1),
											parentBlock.current_piece_ypos + (j - 1)
											);
				}
			}
	}
	
	/// <summary>
	/// checkSleep = false reveals the crosses but keeps the sleep flag and effect as they are.
	/// </summary>
	public void RevealCrosses(bool checkSleep = true){
		var bm = gameController.Instance.dGenerator.crossBitMask;
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++){
				if(bm[i, j] == 1){
					parentBlock.AddBlocks(parentBlock.current_piece_xpos + (i - 1),
											parentBlock.current_piece_ypos + (j - 1)
											);
				}
			}
		if(checkSleep){
			is_Sleeping = false;
			if(transform.Find("efx_sleep")){
				GameObject sleepEffect = transform.Find("efx_sleep").gameObject;
				sleepEffect.GetComponent<effectHandler>().shot = true;
				sleepEffect.transform.parent = null;
			}
		}
	}
	
	/// <summary>
	/// Removes the crosses like HideCrosses but leaves the sleep flag and effect alone.
	/// </summary>
	public void HideCrossesStun(){
		var bm = gameController.Instance.dGenerator.crossBitMask;
		for(int i = 0; i < 3; i++)
			for(int j = 0; j < 3; j++){
				if(bm[i, j] == 1){
					parentBlock.RemoveBlocks(parentBlock.current_piece_xpos + (i - 1),
											parentBlock.current_piece_ypos + (j - 1)
											);
				}
			}
	}
	
	IEnumerator coINIT(){
		parObj.animation.Play();
		ps.Play();
		
		borderSprite.color = new Color(1, 1, 1, 1);
		
		splash_white.color = new Color(1, 1, 1, 1);
		
		// Border and white splash fade over 0.2 seconds; the splash is switched off halfway, after
		// 0.1 seconds.
		Tween.ChangeColor(borderSprite.gameObject, new Color(1, 1, 1, 1), new Color(0, 0, 0, 1), 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeColor(splash_white.gameObject, new Color(1, 1, 1, 1), new Color(0, 0, 0, 0), 0.2f, null, EasingType.Sine, Easing.EaseIn);
		
		yield return new WaitForSeconds(0.1f);
		
		splash_white.gameObject.SetActive(false);
		// These shared references point at this monster before INI_Monster runs.
		gameVals.Instance.tempM = mStruct.m;
		gameVals.Instance.tempMPrefab = this;
		creatureGUI.POS_MONSTERICON = transform.position;
		
		MonsterClass.tempInstance = MonsterClass;
		MonsterClass.Instance = MonsterClass;
		
		switch(mType){
			case MONSTERTYPE.normal: MonsterClass.INI_Monster(mStruct, MONSTERTYPE.normal, true); break;
			case MONSTERTYPE.elite: MonsterClass.INI_Monster(mStruct, MONSTERTYPE.elite, true); break;
			case MONSTERTYPE.boss: MonsterClass.INI_Monster(mStruct, MONSTERTYPE.boss, true); break;
		}
		isInitialized = true;
		coStart();
	}
	
	public void InitTraitEvents(bool createCrosses = true){
		// Crosses are revealed only for a monster without physImun, ambush or slow, and only while
		// the hero is not invisible.
		if(!MonsterClass.States.Exists(item => item.stateType == STATETYPE.physImun)){
			if(!MonsterClass.States.Exists(item => item.stateType == STATETYPE.ambush)){
				if(!MonsterClass.States.Exists(item => item.stateType == STATETYPE.slow)){
					if(createCrosses && !HeroClass.Instance.States.Exists(item => item.stateType == STATETYPE.invisible)){
						RevealCrosses(false);
					}
				}
			}
		}

		
		if(mStruct.m.workingTraits.Contains("shaman")){
			// Shaman targets are blocks that are opened, free and not a hole, treasure, monster or
			// curse.
			List<block> possibleBlocksToSpawn = dungeonGenerator.Instance.dungeonBlocksDict[gameController.Instance.currentFLoor]
				.FindAll(item =>
							item.openAction == item.free
							&&
							item.opened
							&&
							item.blockType != block.BLOCKTYPE.hole
							&&
							item.blockType != block.BLOCKTYPE.treasure
							&&
							item.blockType != block.BLOCKTYPE.monster
							&&
							item.blockType != block.BLOCKTYPE.curse
						);
			
			if(possibleBlocksToSpawn.Count == 0){
				// Returning here ends the method, so the cutthroat and thief traits below are
				// skipped for this call.
				return;
			}
			
			block currBlock = possibleBlocksToSpawn[Random.Range(0, possibleBlocksToSpawn.Count)];
			
			res.pools["efx_idolSpawn"].Spawn(currBlock.selfObject.transform.position - new Vector3(0, 0, 82));
			
			StartCoroutine(coCreateIdol(currBlock));
		}
		
		if(mStruct.m.workingTraits.Contains("cutthroat")){
			GameObject throwingKnife = res.pools["kniveThroughing"].Spawn(transform.position - new Vector3(0, 0, 80));
			// The knife flies to the hero over 0.5 seconds and then runs GetKnifeDamage.
			gameController.Instance.StartCoroutine(tween.use.moveAndrot(throwingKnife.transform, HeroClass.Instance.transform.position - new Vector3(0, 0, 5), 0.5f, BuffListener.Instance.GetKnifeDamage));
		}
		
		if(mStruct.m.workingTraits.Contains("thief")){
			// Steals 5% of gold rounded up, clamped to 1 through 10: 130 gold gives 7, 500 gives
			// 10, and 0 gives 1.
			int goldLoss = Mathf.CeilToInt(gameController.Instance.gVals.goldAmount * 0.05f);
			goldLoss = Mathf.Clamp(goldLoss, 1, 10);
			goldAmountHold = goldLoss;
			
			gameState.Instance.StartCoroutine(guiController.Instance.AddGold(-goldLoss, 0));
			soundManager.playSound(res.music["coins_1"]);
			// Coins fly from a fixed screen point to the monster.
			GameObject go = res.pools["efx_coinsMove"].Spawn(new Vector3(35, 928, -2f), Quaternion.identity);
			
			go.GetComponent<movingEffectHandler>().INI(new Vector3(transform.position.x, transform.position.y, -2f),
														 "endCoinSparcles",
														 0.6f);
		}
	}
	
	IEnumerator coCreateIdol(block desiredBlock){
		// The 0.8-second wait lets the spawn effect play before the block changes.
		yield return new WaitForSeconds(0.8f);
		// Integer Random.Range excludes 3, so each of the three kinds has a one-in-three chance.
		int type = Random.Range(0, 3);
		if(type == 0){
			desiredBlock.INIT_attackIdol();
			desiredBlock.openAction = desiredBlock.openAttackIdol;
		}else if(type == 1){
			desiredBlock.INIT_idolShield();
			desiredBlock.openAction = desiredBlock.open_idolShield;
		}else if(type == 2){
			desiredBlock.INIT_randomTrap();
			desiredBlock.openAction = desiredBlock.openRandomTrap;
		}
	}
	
	void coStart(){
		if(isInitialized){
			MakeSpeech();
		}
	}
	
	void MakeSpeech(){
		// About a 35% chance of a voice clip when the monster has any; the bubble check below
		// draws a new value, about 45%.
		if(Random.value > 0.65f && MonsterClass.mVals.soundsID.Count != 0){
			soundManager.playSound(res.music[MonsterClass.mVals.soundsID[Random.Range(0, MonsterClass.mVals.soundsID.Count)]]);
		}
		if(Random.Range(0f, 1f) < 0.55f){
			return;
		}
		
		// No bubble on row 4; in the first and last columns the bubble moves 30 units inward.
		if(parentBlock.currentRow == 4){
			return;
		}
		
		Vector3 pos = new Vector3(transform.position.x, transform.position.y + 80f, transform.position.z - 10);
		
		if(parentBlock.currentColumn == 0){
			pos += new Vector3(30f, 0, 0);
		}else if(parentBlock.currentColumn == gameController.Instance.dGenerator.num_x_blocks - 1){
			pos -= new Vector3(30f, 0, 0);
		}
		
		res.pools["bubbleSpeech"].Spawn(pos, Quaternion.identity);
	}
	
	bool clickedBool = false;
	public void clicked(){
		if(!isInitialized){
			return;
		}else if(clickedBool){
			return;
		}
		clickedBool = true;
		
		if(is_Sleeping){
			is_Sleeping = false;
			GameObject sleepEffect = transform.Find("efx_sleep").gameObject;
			if(sleepEffect != null){
				sleepEffect.GetComponent<effectHandler>().shot = true;
				sleepEffect.transform.parent = null;
			}
					
		}
		
		
		StartCoroutine(coClicked());
	}
	
	/// <summary>
	/// Quits and unlocks while a fight, target choice or spell cast is in progress. Holding longer
	/// than 0.45 seconds queues the full description; a shorter press focuses the monster and then
	/// starts the attack.
	/// </summary>
	IEnumerator coClicked(){
		if(battleManager.Instance.fighting){
			clickedBool = false;
			yield break;
		}else if(SpellController.Instance.choosingTarget){
			clickedBool = false;
			yield break;
		}else if(SpellController.Instance.isSpellCasting){
			clickedBool = false;
			yield break;
		}
		Tween.Scale(gameObject, 1f, 1.05f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
		
		float timer = 0;
		
		MonsterClass.tempInstance = MonsterClass;
		MonsterClass.Instance = MonsterClass;
		creatureGUI.POS_MONSTERICON = new Vector3(transform.position.x, transform.position.y, 24f);
		while(Input.GetMouseButton(0)){
			timer += Time.deltaTime * 1f;
			if(timer > 0.45f){
				guiController.Instance.AddMenuToQueue("menu_monsterFullDescription");
				clickedBool = false;
				yield break;
			}
			yield return 0;
		}
		// GetMouseButtonUp is true only in the frame of release, so the attack runs only when the
		// hold loop ended on that same frame.
		if(Input.GetMouseButtonUp(0) && timer <= 0.45f){
			yield return StartCoroutine(MonsterClass.coEvent_focusMonster());
			battleManager.Instance.initAttack(MonsterClass);
		}
		clickedBool = false;
	}
	
	public void updateHPBAR(float to){
		
	}
	
	public void FocusOnMonster(){
		creatureGUI.POS_MONSTERICON = new Vector3(transform.position.x, transform.position.y, 24f);
		StartCoroutine(coShowMonsterBars());
	}
	
	public IEnumerator coShowMonsterBars(){
		
		// Both indicators are activated at zero scale; only the attack indicator is tweened.
		obj_sandIndicator.transform.localScale = new Vector3(0, 0, 0);
		obj_sandIndicator.SetActiveRecursively(true);
		
		obj_sandIndicator.transform.localScale = new Vector3(0, 0, 0);
		obj_AttackIndicator.SetActiveRecursively(true);
		// The attack indicator overshoots to 1.2 over 0.2 seconds, then settles to 1.
		Tween.Scale(obj_AttackIndicator, 0f, 1.2f, 0.2f);
		
		yield return new WaitForSeconds(0.2f);
		
		Tween.Scale(obj_AttackIndicator, 1.2f, 1f, 0.2f);
		
	}
	
	
	
	
	/// <summary>
	/// The indicator shrinks to zero over 0.1 seconds but stays active.
	/// </summary>
	public void UnFocusOnMonster(){
		
		MonsterClass.isFocusedOn = false;
		
		StartCoroutine(coHideMonsterBars());
	}
	
	IEnumerator coHideMonsterBars(){
		
		Tween.Scale(obj_AttackIndicator, 1f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		
		yield return 0;
		
	}
	
}

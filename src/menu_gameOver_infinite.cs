/*
 * Builds the end-of-run screen. It computes the stash reward, lays out learned perk and spoil
 * icons, shows run statistics and the final score, and records best values before saving. Start
 * runs once as a coroutine: it fades the black splash out and may then show a one-time spoils
 * notice that waits for a click. Returning to the menu goes through a messenger event guarded by
 * isEnding. That path updates dungeon data, may queue a rating notice, clears run listeners,
 * buffs, hero states and card prices, wears selected items, and loads the menu after 0.5 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class menu_gameOver_infinite : MonoBehaviour
{
	 #region Variables
		[SerializeField] private GameObject obj_newRecord;

		[SerializeField]
		private tk2dTextMesh tMesh_score;
		[SerializeField]
		private tk2dTextMesh tMesh_statistic;
		[SerializeField]
		private tk2dTextMesh tMesh_statisticValues;
		[SerializeField]
		private GameObject bg_doors;
		[SerializeField]
		private tk2dTextMesh tMesh_heroLeib;
		[SerializeField]
		private tk2dSprite sprite_heroIcon;
		[SerializeField]
		private Transform transformPerks;
		[SerializeField]
		private Transform transformSpoils;
		[SerializeField]
		private GameObject bg_splash;
		public GameObject obj_notify; 
		
		private int finalScoreAmount = 0;
		private bool isEnding;
		private List<Transform> spoilIconList = new List<Transform>();
	#endregion
		
	#region Initialization
		void Awake(){
			// The splash starts fully opaque black, hiding the screen until Start fades it out.
			bg_splash.GetComponent<tk2dBaseSprite>().color = new Color(0f, 0f, 0f, 1f);
			
			sprite_heroIcon.SetSprite(globalVals.heroData.hIconId);
			tMesh_heroLeib.text = globalVals.heroData.hName.ToLower();
		}
		
		void OnEnable(){
			Messenger.AddListener("gameOverInfinite_returnToMenu", gameOverInfinite_returnToMenu);
		}
		
		void OnDisable(){
			Messenger.RemoveListener("gameOverInfinite_returnToMenu", gameOverInfinite_returnToMenu);
		}
		
		private void CalculateStash(){
			float _val = 1;
			if(globalVals.heroData.isStashUpgraded)
				_val = 1.5f;
			
			// Gold comes to ceil(level × multiplier) and spoil to ceil(level / 5 × 1.5 ×
			// multiplier). At level 7 that is 7 gold and 3 spoil, or 11 and 4 with the stash
			// upgrade.
			int gold = Mathf.CeilToInt(Convert.ToSingle(gameController.instance.currentDungeonLevel)/5f * 5f * _val);
			int spoil = Mathf.CeilToInt(Convert.ToSingle(gameController.instance.currentDungeonLevel)/5f * 1.5f * _val);
			int dungeonLevel = gameController.instance.currentDungeonLevel;
			// Only the stored level is clamped to 1..999; gold and spoil use the raw level, so
			// level 0 gives 0 of each.
			dungeonLevel = Mathf.Clamp(dungeonLevel, 1, 999);
			
			globalVals.heroStashVals = new heroStashVals(
				gold,
				spoil,
				dungeonLevel,
				globalVals.dInfo.id
			);
		}
		
		IEnumerator Start(){
			bg_splash.gameObject.SetActive(true);
			CalculateStash();
			
			soundManager.playSound(res.music["lose"], 1f, 1.2f, false);
			#region Perks
				float size = 0f;
				float offset = 0f;
				
				if(gameVals.Instance.learnedPerksIDs.Count > 0) {
					// 490 / Count is integer division. For example, 3 perks give 163, which is
					// clamped to a spacing of 70 with an offset of 70 to centre the row.
					size = 490/gameVals.Instance.learnedPerksIDs.Count;
					size = Mathf.Clamp(size, 10f, 70f);
					offset = size*(gameVals.Instance.learnedPerksIDs.Count-1)*0.5f;
					
					for(int i = 0; i < gameVals.Instance.learnedPerksIDs.Count; i++){
						// Each icon is spawned from a pool, and its parent is set after spawning.
						GameObject o = res.pools["icon_gameOverSprite"].Spawn(new Vector3(0,0,0), Quaternion.identity);
						o.GetComponent<tk2dSprite>().SetSprite(gameVals.Instance.learnedPerksIDs[i]);
						o.transform.parent = transformPerks;
						
						SetPos(size, i, o.transform, offset);
					}
				}
			#endregion
			
			#region Spoils
				if(globalVals.spoilsList.Count > 0) {
					//loot spoils
					size = 490/globalVals.spoilsList.Count;
					size = Mathf.Clamp(size, 5f, 70f);
					offset = size*(globalVals.spoilsList.Count-1)*0.5f;
					
					for(int i = 0; i < globalVals.spoilsList.Count; i++){
						GameObject o = res.pools["icon_gameOverSprite"].Spawn(new Vector3(0,0,0), Quaternion.identity);
						o.GetComponent<tk2dSprite>().SetSprite((string)globalVals.spoilsList[i]["spriteID"]);
						spoilIconList.Add(o.transform);
						
						// Only amounts above 1 show a count on the child "t", so single items show
						// no number.
						int _val = (int)globalVals.spoilsList[i]["amount"];
						if(_val > 1){
							tk2dTextMesh t = o.transform.FindChild("t").GetComponent<tk2dTextMesh>();
							t.text = _val.ToString();
							t.gameObject.SetActive(true);
						}
						
						o.transform.parent = transformSpoils;
						
						SetPos(size, i, o.transform, offset);
					}
				}
			#endregion
			
			int val_dungeons = gameVals.Instance.levelPassed;
			int val_monsterKilled = gameVals.Instance.monstersKilled;
			int val_cellsOpened = gameVals.Instance.stepsMade;
			int val_goldGrabbed = gameVals.Instance.cashGot;
			
			// The stored best run and kill totals only ever rise.
			if(gameVals.Instance.levelPassed > globalVals.dInfo.bestDungeonRun) globalVals.dInfo.bestDungeonRun = gameVals.Instance.levelPassed;
			if(gameVals.Instance.monstersKilled > globalVals.dInfo.monstersKilled) globalVals.dInfo.monstersKilled = gameVals.Instance.monstersKilled;
			
			tMesh_statisticValues.text = val_dungeons + "\n" + val_monsterKilled + "\n" + val_cellsOpened + "\n" + val_goldGrabbed;
			tMesh_statisticValues.maxChars = tMesh_statisticValues.text.Length;
			tMesh_statisticValues.Commit();
			
			// These add to the score already held. For example, 50 cells, 30 gold, 4 monsters and
			// 2 dungeons add 500 + 600 + 400 + 2000 = 3500 before the modifier.
			gameVals.Instance.GameScore += val_cellsOpened * 10;
			gameVals.Instance.GameScore += val_goldGrabbed * 20;
			gameVals.Instance.GameScore += val_monsterKilled * 100;
			gameVals.Instance.GameScore += val_dungeons * 1000;
			
			// The score is scaled by MODIFIER_SCORE, rounded up, then kept between 0 and one
			// billion.
			finalScoreAmount = Mathf.CeilToInt(gameVals.Instance.GameScore * gameVals.Instance.MODIFIER_SCORE);
			finalScoreAmount = Mathf.Clamp(finalScoreAmount, 0, 1000000000);
			
			//apply
			tMesh_score.text = finalScoreAmount.ToString();
			tMesh_score.maxChars = tMesh_score.text.Length;
			tMesh_score.Commit();
			
			// The best-score check runs before the dInfo save below.
			coCheckRecord();
			
			globalVals.dInfo.Save();
			
			// The splash fades over 0.3 s and is then disabled, and the notice starts 0.45 s
			// later.
			Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
			
			yield return new WaitForSeconds(0.3f);
			bg_splash.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.45f);
			StartCoroutine(coShowNotify());			
		}
	#endregion

	#region Notify
		private IEnumerator coShowNotify(){
			// Shown at most once. The flag is set before the notice appears, so it stays set even
			// if the screen is left midway.
			if(spoilIconList.Count == 0) yield break;
			if(globalVals.notifyInfo_bools["notify_endSpoils"]) yield break;
			
			globalVals.notifyInfo_bools["notify_endSpoils"] = true;
			
			//raise up spoils icons
			for(int i = 0; i < spoilIconList.Count; i++)
				spoilIconList[i].transform.position -= new Vector3(0, 0, 60);
			
			//on splashscreen
			bg_splash.gameObject.SetActive(true);
			Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash, 0f, 0.6f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
			yield return new WaitForSeconds(0.3f);
			
			obj_notify.SetActive(true);
			Tween.Scale<GameObject>(obj_notify, 0f, 1.1f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
			yield return new WaitForSeconds(0.3f);
			
			Tween.Scale<GameObject>(obj_notify, 1.1f, 1f, 0.15f, null, EasingType.Sine, Easing.EaseIn);
			yield return new WaitForSeconds(0.2f);
			
			// Polls every frame for a mouse press with no timeout.
			while(true){
				if(Input.GetMouseButtonDown(0)) break;
				yield return 0;
			}
			
			Tween.Scale<GameObject>(obj_notify, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
			Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash, 0.6f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
			
			yield return new WaitForSeconds(0.3f);
			//put down spoils icons
			for(int i = 0; i < spoilIconList.Count; i++)
				spoilIconList[i].transform.position += new Vector3(0, 0, 60);
			
			bg_splash.gameObject.SetActive(false);
		}
	#endregion
	
	#region Control
		private void SetPos(float alighn, float id, Transform tr, float offset){
			// For example, a spacing of 70, index 2 and offset 70 give x = 70 and z = -4.8, since
			// z steps by 0.1 per icon.
			tr.localPosition = new Vector3(id * alighn - offset, -75, -5 + id * 0.1f);
		}
		
		private void gameOverInfinite_returnToMenu(){
			// isEnding makes every event after the first do nothing.
			if(isEnding) return;
			globalVals.dInfo.CheckIfDungeonCleared();
			// Back on the map, a run's end asks for a rating (a map notice) until the player rates or declines.
			if (!globalVals.checkNotify("notify_rateUs")) globalVals.notifyObjs.Enqueue("event_rateUs");
			isEnding = true;
			
			ClearGame();
			// Invoke calls by name, so renaming gameOver_returnToMenuEnd would stop the menu load.
			Invoke("gameOver_returnToMenuEnd", 0.5f);
		}
		
		private void gameOver_returnToMenuEnd(){
			gameState.Instance.StartCoroutine(gameState.Instance.coLoadMenu(bg_doors));
		}
		
		
		public void ClearGame(){
			// Drops every listener on these events, so none of their handlers stay registered
			// after the run.
			Messenger.RemoveAllFromEvent("event_preEnd");
			Messenger.RemoveAllFromEvent("event_gameOver");
			Messenger.RemoveAllFromEvent("event_activateShield");
			Messenger.RemoveAllFromEvent("event_activateWeapon");
			Messenger.RemoveAllFromEvent("event_GameStart");
			Messenger.RemoveAllFromEvent("event_preGameStart");
			Messenger.RemoveAllFromEvent("event_MonsterAttack");
			Messenger.RemoveAllFromEvent("event_MonsterDamaged");
			Messenger.RemoveAllFromEvent("event_HeroAttack");
			Messenger.RemoveAllFromEvent("event_MonsterMiss");
			Messenger.RemoveAllFromEvent("event_TakeCoin");
			Messenger.RemoveAllFromEvent("event_StepOnTrap");
			Messenger.RemoveAllFromEvent("event_LevelStart");
			Messenger.RemoveAllFromEvent("event_EachFloor");
			Messenger.RemoveAllFromEvent("event_BadGameOverInfinite");
			Messenger.RemoveAllFromEvent("event_HeroMiss");
			Messenger.RemoveAllFromEvent("event_MonsterPreAttack");
			Messenger.RemoveAllFromEvent("event_FightStart");
			Messenger.RemoveAllFromEvent("event_LocalMonsterKilled");
			Messenger.RemoveAllFromEvent("Perform_Magic");
			Messenger.RemoveAllFromEvent("event_MonsterKilled");
			Messenger.RemoveAllFromEvent("event_BlockOpen");
			Messenger.RemoveAllFromEvent("event_PreFightTurn");
			Messenger.RemoveAllFromEvent("event_GetCriticalHit");
			Messenger.RemoveAllFromEvent("WireChest");
			
			
			baseBuff.baseBuffs.Clear();
			foreach(deck_cardInfo c in res.deck_cardInfos.Values){
				// Prices are reset to base, then clamped to 1..10, so a base of 0 becomes 1 and a
				// base of 15 becomes 10.
				c.priceVal = c.basePrice;
				c.priceVal = Mathf.Clamp(c.priceVal, 1, 10);
			}
			
			HeroClass.Instance.States.Clear();
			HeroClass.Instance.TimeBuffs.Clear();
			HeroClass.Instance.Misc_Status.Clear();
			
			gameVals.Instance.chestAmount = 0;
			gameVals.Instance.levelPassed = 0;
			// The run spends one copy of each packed item.
			foreach(ItemLoot _v in globalVals.playerLoots.FindAll((ItemLoot _it)=>{return _it.isSelected;}).ToArray())
				_v.ChangeDurability();
			
			Messenger.Broadcast("CloseBADGES");
		}
	#endregion
	
	#region Score
		private void coCheckRecord(){
			// The comparison is strictly greater than, so an equal score shows no new-record
			// effect and keeps the stored best.
			if(globalVals.BestGameScore < finalScoreAmount) {
				coSplash();
				globalVals.BestGameScore = finalScoreAmount;
			}
		}
		
		private void coSplash(){
			obj_newRecord.SetActive(true);
			Tween.Scale<tk2dTextMesh>(obj_newRecord, 1.2f, 0.4f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		}
	#endregion	
}

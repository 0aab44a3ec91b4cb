/*
 * Runs one dungeon session. StartGame builds the perk pool, generates a two-floor dungeon,
 * restores a saved run through PossibleLoadData and broadcasts the start events. Update then turns
 * screen taps into block clicks, either at once or through a two-slot queue that coUpdate drains.
 * A level change runs nextDungeonLevel, then coNextDungeonLevel (resets per-level state and closes
 * the gates), then nextDungeonLevel_start (regenerates and opens the gates), then
 * nextDungeonLevel_Started (saves and rolls traits, events and perks). Shared input locks live in
 * globalVals.notAllowedToTap, globalVals.notAllowedToTapGlobal, dissalowClick and isInBattle. The
 * event_BadGameOverInfinite message leads to _GameOver, which tears down run state and loads the
 * GameOver scene.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public delegate void ColorDelegate(Color toConvert);

/// <summary>
/// Scene-level controller that other code reaches through the static Instance property. Most of its
/// state is per level and is reset in coNextDungeonLevel, ClearGame or CoGameOver.
/// </summary>
public class gameController : MonoBehaviour
{
	public monsterValues tempVals;
	public monsterGUI globalMonsterGui;
	/// <summary>
	/// Each delegate starts as an empty anonymous method, so it can be invoked with no subscribers
	/// and needs no null check.
	/// </summary>
	public globalDelegate globalEvent = delegate { };
	//Ebvent for Turn
	public globalDelegate turn_event = delegate { };
	//EBvent for pre-Turn
	public globalDelegate preTurn_event = delegate { };
	//THIS EVENT CALLS EACH TIME PLAYER MADE A MOVE
	public globalDelegate event_openBlock = delegate { };
	//THIS EVENT CALLES WHENEVER MONSTER GUI STARTS
	public globalDelegate event_startBattle = delegate { };
	//MONSTER INITIALIZATION
	public globalDelegate event_MonsterInitialized = delegate { };
	/// <summary>
	/// Replaced by a new gameVals at every StartGame.
	/// </summary>
	public gameVals gVals;
	public dungeonGenerator dGenerator;
	/// <summary>
	/// Cached by Instance and set back to null in OnApplicationQuit.
	/// </summary>
	public static gameController instance;

	//~~~~~BUFFS~~~~~~~
	public List<BuffWrapper> globalTimeBuffs = new List<BuffWrapper> ();
	//~~~~~~~~~~~~~~~~~
	public enum SESSION_STATE
	{
		game,
		gameOver
	}

	public SESSION_STATE sessionState;
	
	/// <summary>
	/// Looks up the object tagged "gc" only while the cache is empty. It returns null when no such
	/// object exists, and callers dereference the result directly.
	/// </summary>
	public static gameController Instance {
		get {
			if (instance == null && GameObject.FindGameObjectWithTag ("gc") != null)
				instance = GameObject.FindGameObjectWithTag ("gc").GetComponent<gameController> ();
			return instance;
		}
	}

	/// <summary>
	/// Drops the static reference so that a later access finds a component by tag instead of
	/// keeping this one.
	/// </summary>
	public void OnApplicationQuit ()
	{
		instance = null;
	}
	//~~~~~~~~~~~~~~~~~~
	//~~Prefabs
	//~~~~~~~~~~~~~~~~~~
	public GameObject dungeonBorderObj;
	public List<tk2dSprite> dungeonBorderCorners = new List<tk2dSprite> ();
	public List<tk2dSprite> dungeonBorderSides = new List<tk2dSprite> ();
	[SerializeField]
	GameObject masterKey;

	/// <summary>
	/// Overwritten from globalVals.dInfo.bossID in StartGame.
	/// </summary>
	public string bossID = "DwarvenKingBoss";
	//~~~~~~~~
	//allowed dungeon stages
	public int dungeonStages = 1;
	private int _currentDungeonLevel = 1;

	/// <summary>
	/// Every assignment, including one that keeps the same value, pushes the localized "Dungeon"
	/// word plus ": N" to the GUI. Setting the level before guiController or the localization table
	/// exists therefore fails. Level 3 shows "&lt;Dungeon word&gt;: 3".
	/// </summary>
	public int currentDungeonLevel {
		get{ return _currentDungeonLevel; }
		set {
			_currentDungeonLevel = value;
			guiController.Instance.GUI_updateGameValues (guiController.TYPEOFVAL.dungeonLevel, 
			                                             res.localization ["words"] ["Dungeon"] + ": " + currentDungeonLevel);
		}
	}

	/// <summary>
	/// checkLevelBonus fires only when this is 0 or below. coNextDungeonLevel and ClearGame reset
	/// it to 0.
	/// </summary>
	public int monstersAmount = 0;
	/// <summary>
	/// One-shot guard so that the floor-cleared reward is granted once per level.
	/// </summary>
	public bool levelBonusAchieved = false;
	/// <summary>
	/// Expected to hold an "actionID" string of the form "eventName#traitKey", which
	/// DeleteDungeonTraitEvent splits to unsubscribe the trait.
	/// </summary>
	public Hashtable DungeonTrait = null;
	//~~~~~~~
	public unit tank = null;
	public unit mage = null;
	//~~~~~~~
	public int currentFLoor = 0;
	public hero playerHero = null;
	public monster monster = null;
	//~~~~~~~~
	public bool allowAttack = false;
	/// <summary>
	/// While true, Update ignores input and nextDungeonLevel refuses to run. DeactivateBlackBg
	/// clears it.
	/// </summary>
	public bool isInBattle = false;
	public block selectedBlock = null;
	/// <summary>
	/// Set 0.15 s after the level door starts opening. Cleared on every level change, restart and
	/// ClearGame.
	/// </summary>
	public bool hasMasterKey = false;
	/// <summary>
	/// Written in coGenerateMasterKey before the notify menu can call AddMasterKey.
	/// GenerateMasterChest reads it to place the chest.
	/// </summary>
	Vector3 tempKilledBossPos;
	public void GenerateMasterKey(Vector3 pos)
	{
		StartCoroutine(coGenerateMasterKey(pos));
	}
	/// <summary>
	/// Waits 0.4 s, then polls every frame until hero HP is above zero. After that it plays a
	/// sound, spawns the key, shows a notify menu with AddMasterKey as its callback, and tweens the
	/// key to the screen centre (320, 480) while it spins 720 degrees around Y and scales over 1 s.
	/// </summary>
	IEnumerator coGenerateMasterKey(Vector3 pos)
	{
		yield return new WaitForSeconds(0.4f);
		// As long as hero HP stays at zero or below, the key drop keeps waiting here one frame at
		// a time.
		while (true)
		{
			if (HeroClass.Instance._HP.current_val > 0)
				break;
			yield return 0;
		}
		if (HeroClass.Instance._HP.current_val == 0)
			yield break;
		soundManager.playSound(res.music["sweep"], 1.0f, 1.0f, false);
		GameObject tempKey = Instantiate(masterKey, pos, Quaternion.identity) as GameObject;
		// Marks one extra queued menu for guiController. CoGameOver empties this queue.
		guiController.Instance.extraQueueMenus.Enqueue(true);
		GameObject menu = Instantiate(Resources.Load("menus/menu_simpleItemNotify") as GameObject, new Vector3(320, 480, 0f), Quaternion.identity) as GameObject;
		tempKilledBossPos = pos;
		menu.GetComponent<SimpleItemNotify>().INI(0.8f, res.localization ["words"] ["MasterKey"], string.Empty,
			tempKey, AddMasterKey);
		StartCoroutine(Tween._Rotate(tempKey.transform, 1.0f, new Vector2(0f, 720f), EasingType.Sine, Easing.EaseOut));
		Tween.Scale(tempKey, 0.5f, 1.3f, 1.0f, null, EasingType.Sine, Easing.EaseOut);
		// The end z of -10 places the key in front of the dungeon layer while the notify menu is
		// shown.
		Tween.MoveLerp(tempKey.transform, pos, new Vector3(320, 480, -10), 1.0f, null, EasingType.Sine, Easing.EaseOut, true);
	}

	/// <summary>
	/// Marks the pet as available, hooks its attack into every monster start, and persists it.
	/// StartGame adds the same hook again on later runs when the pet is available.
	/// </summary>
	public void AddDragon()
	{
		Pet.Instance.isPetAvailable = true;
		MonsterClass.MonsterStartEvents += Pet.Instance.AttackMonster;
		Pet.Instance.Save();
    }

	/// <summary>
	/// The first key ever shows the gatekeeper dialog and defers the chest until a
	/// "GenerateMasterChest" message arrives. Later keys drop the chest at once. Both paths add one
	/// to the saved key count and write it out.
	/// </summary>
	public void AddMasterKey()
	{
		if(!globalVals.checkNotify("notify_firstMasterKey"))
		{
			globalVals.notifyInfo_bools["notify_firstMasterKey"] = true;
			Messenger.AddListener("GenerateMasterChest", GenerateMasterChest);
			Instantiate(Resources.Load("menus/dialog_gateKeeperFirstKey") as GameObject,
				new Vector3(320f, 480f, 0f), Quaternion.identity);
		}else
		{
			GenerateMasterChest();
		}
		globalVals.dInfo.keys_amount++;
		globalVals.dInfo.Save();
	}
	/// <summary>
	/// Drops a red chest 30 units below the stored boss position. It is registered on floor 0 with
	/// the floor kill type so that floor cleanup removes it, and opening it calls openLevelDoor.
	/// </summary>
	private void GenerateMasterChest()
	{
		soundManager.playSound(res.music["chest_fall"], 1.0f, 1.0f, false);
		GameObject _t = Instantiate(res.gamePrefabs ["chestPrefab"], tempKilledBossPos - new Vector3(0,30,0), Quaternion.identity) as GameObject;
		dungeonGenerator.Instance.TempObjectsList [0].Add (new dungeonGenerator.tempObject (_t, string.Empty, dungeonGenerator.tempObject.KILLTYPE.floor));
		_t.GetComponent<Chest>().INI(Chest.CHESTTYPE.red, openLevelDoor, true, false);
	}

	[SerializeField]
	GameObject obj_glossary;
	/// <summary>
	/// Restores a run from one of three sources. A non-empty RawSave dictionary written by SaveRaw
	/// wins. Otherwise a LEVELSAVED entry other than -1 restores only the level and the perks.
	/// Otherwise the run starts at level 1. Dictionary indexers and Convert.ToInt32 throw when a
	/// key is missing or a value is not numeric, so the RawSave branch depends on the keys SaveRaw
	/// writes.
	/// </summary>
	private void PossibleLoadData ()
	{
		Dictionary<string,string> _raw = globalVals.dInfo.RawSave; 
		if (_raw != null && _raw.Count != 0) {
			Debug.Log ("DD");
			// The level assignment goes through the property setter, so the GUI label updates
			// here.
			Menu_tavern.tavernLevel = Convert.ToInt32 (_raw ["tavernLevel"]);
			currentDungeonLevel = Convert.ToInt32(_raw["currentLevel"]);
			gameVals.Instance.mana = Convert.ToInt32 (_raw ["manaAmount"]);
			HeroClass.Instance._SH.current_val = Convert.ToInt32 (_raw ["shieldAmount"]);
			GameObject tempObjLoot = null;
			var _item_1 = _raw ["item_1"];
			if (_item_1 != null) {
				// Items are stored as "lootID#level", or as the literal "null" when the inventory
				// slot was empty.
				var _t = _item_1.Split ('#');
				if (_t [0] != "null") {
					tempObjLoot = Instantiate (res.gamePrefabs ["objIcon"], 
						InventoryController.Instance.inventory_items [0].selfPosition + new Vector3 (2.0f, 0, 10), Quaternion.identity) as GameObject;
					Debug.Log (_t [0]);
					var _ideq = res.dungeonItems [_t [0]];
					tempObjLoot.GetComponent<ObjIcon> ().INI (new ItemSpoil (_ideq, Convert.ToInt32 (_t [1])));
					InventoryController.Instance.inventory_items [0].GrabItem (tempObjLoot, false);
				}
			}
			tempObjLoot = null;
			var _item_2 = _raw ["item_2"];
			if (_item_2 != null) {
				var _t = _item_2.Split ('#');
				if (_t [0] != "null") {
					tempObjLoot = Instantiate (res.gamePrefabs ["objIcon"], 
						InventoryController.Instance.inventory_items [1].selfPosition + new Vector3 (2.0f, 0, 10), Quaternion.identity) as GameObject;
					var _ideq = res.dungeonItems [_t [0]];
					tempObjLoot.GetComponent<ObjIcon> ().INI (new ItemSpoil (_ideq, Convert.ToInt32 (_t [1])));
					InventoryController.Instance.inventory_items [1].GrabItem (tempObjLoot, false);
				}
			}
			//CRAFT ICONS

			var _craftLoot = _raw ["usedSpoils"];
			// usedSpoils holds "itemID$amount" entries, each followed by '_'. For "bone$3_", the
			// entry "bone$3" adds 3 to craftLoot["bone"]["amount"], and the trailing empty piece
			// is skipped when craftLoot has no empty key.
			if (_craftLoot != string.Empty) {
				var _arr = _craftLoot.Split ('_');
				for (int i = 0; i < _arr.Length; i++) {
					var _j = _arr [i].Split ('$');
					if (res.craftLoot.ContainsKey (_j [0])) {
						var ss = res.craftLoot [_j [0]];
						var _val = ((int)ss ["amount"]) + (Convert.ToInt32(_j [1]));
						ss ["amount"] = _val;
						// The same craftLoot hashtable may already be in spoilsList, so it is
						// added only once even when several entries share an ID.
						if (!globalVals.spoilsList.Contains(ss))
						globalVals.spoilsList.Add (ss);
					}
				}
				HeroClass.Instance.DataAddSpoils ();
			}
			// Perk IDs are separated by '@'. Empty pieces, such as the one after a trailing '@',
			// are skipped. Each perk is activated and its sprite ID, perk ID and the learned count
			// are recorded, the same way as in the LEVELSAVED branch.
			if (_raw.ContainsKey ("learnedSkills")) {
				if (_raw ["learnedSkills"] != string.Empty) {
					var _learnedSkills = _raw ["learnedSkills"].Split ('@');
					for (int i = 0; i < _learnedSkills.Length; i++) {
						if (_learnedSkills [i] != string.Empty) {
							var _perk = res.HeroPerks [_learnedSkills [i]];
							BuffListener.Instance.ActivateBuff (_perk);
							gameVals.Instance.learnedPerksIDs.Add ((string)_perk ["spriteID"]);
							gameVals.Instance.learnedPerksIDsSave.Add ((string)_perk ["perkID"]);
							gameVals.Instance.skillsLearned++;
						}
					}
				}
			}
			foreach (var v in gameVals.Instance.tempHashtableItems)
				_craftLoot += v ["itemID"] + "$" + ((int)v ["val"]) + "_";
			
			if (_raw.ContainsKey ("maxHP"))
				Debug.Log (Convert.ToInt32 (_raw ["maxHP"]));
			HeroClass.Instance._HP.maxVal = Convert.ToInt32 (_raw ["maxHP"]);
			if (_raw.ContainsKey ("heartAmount")) {
				Debug.Log (Convert.ToInt32 (_raw ["heartAmount"]));
				// The heart value is optional in the save. When it is absent, current HP keeps
				// whatever INI_hero set.
				HeroClass.Instance._HP.current_val = Convert.ToInt32 (_raw ["heartAmount"]);
			}
			HeroClass.Instance.UpdateAll_GUI ();
			// Emptying the dictionary means a later call in the same session skips this branch.
			// StartGame reads RawSave before calling this method, so that order must stay.
			globalVals.dInfo.RawSave.Clear ();
		} else if (globalVals.LEVELSAVED[globalVals.dInfo.id] != -1)
		{
			currentDungeonLevel = globalVals.LEVELSAVED[globalVals.dInfo.id];
			// Consumes the saved level by setting the slot back to -1, so it is applied once.
			globalVals.LEVELSAVED[globalVals.dInfo.id] = -1;
			if(globalVals.PERKSSAVED[globalVals.dInfo.id] != string.Empty)
			{
				var _learnedPerks = globalVals.PERKSSAVED[globalVals.dInfo.id].Split ('@');
				for (int i = 0; i < _learnedPerks.Length; i++) {
					if (_learnedPerks [i] != string.Empty) {
						var _perk = res.HeroPerks [_learnedPerks [i]];
						BuffListener.Instance.ActivateBuff (_perk);
						gameVals.Instance.learnedPerksIDs.Add ((string)_perk ["spriteID"]);
						gameVals.Instance.learnedPerksIDsSave.Add ((string)_perk ["perkID"]);
						gameVals.Instance.skillsLearned++;
					}
				}
				// The saved perk string is consumed the same way as the level.
				globalVals.PERKSSAVED[globalVals.dInfo.id] = string.Empty;
			}
		}else
		{
			
			currentDungeonLevel = 1;
		}
		// Runs on every branch, so the gold label always reflects globalVals.gold_Amount after
		// loading.
		guiController.Instance.txt_goldAmount.text = globalVals.gold_Amount.ToString();
	}
	public List<string> card_names = new List<string> ();
	public List<string> DungeonEventIDs = new List<string> ();
	/// <summary>
	/// Fills the pool of nine dungeon event menu IDs that AddGameEvent picks from.
	/// </summary>
	void Awake()
	{
		DungeonEventIDs.Add("event_bets");
		DungeonEventIDs.Add("event_rest");
		DungeonEventIDs.Add("event_goblinThiefs");
		DungeonEventIDs.Add("event_portal");
		DungeonEventIDs.Add("event_caravanGuard");
		DungeonEventIDs.Add("event_bard");
		DungeonEventIDs.Add("event_blackSmith");
		DungeonEventIDs.Add("event_runeMaster");
		DungeonEventIDs.Add("event_caravan");
	}
	/// <summary>
	/// Listener for the "AddGameScore" message. StartGame registers it, and OnDisable and ClearGame
	/// remove it.
	/// </summary>
	void AddGameScore(int toAdd)
	{
		gameVals.Instance.GameScore += toAdd;
	}
	/// <summary>
	/// StartGame gives it a job over coFake, a routine that ends without yielding a value.
	/// CoGameOver sets it back to null.
	/// </summary>
	public CoroutineJob preEndJob = null;
	/// <summary>
	/// Coroutine that sets up a run. It clears stale kill listeners, loads the dungeon definition,
	/// creates gameVals, initializes the hero, builds the perk pool, generates the dungeon,
	/// restores saved data, starts the music and broadcasts the start events. The 0.2 s, 0.1 s and
	/// 0.2 s waits separate these phases. The first-door tutorial is shown after 1.2 s.
	/// </summary>
	public IEnumerator StartGame ()
	{
		preEndJob = CoroutineJob.Make(coFake(), false);
		// Listeners for monster kills from an earlier run are dropped before anything new
		// subscribes.
		Messenger.RemoveAllFromEvent("event_MonsterKilled");
		Messenger.AddListener<int>("AddGameScore", AddGameScore);
		//INI BADGES
		Messenger.Broadcast("INIBADGES");
		BuffListener.Instance.GetInventoryBuffs();	
		dungeonStages = globalVals.dInfo.dungeonFloors;
		bossID = globalVals.dInfo.bossID;
		gVals = new gameVals ();
		HeroClass.Instance.INI_hero ();
		yield return new WaitForSeconds (0.2f);

		res.AllowedHeroPerksId.Clear();
		int maxHeroID = -100000;
		// Loops over indices 0 to Count - 1, so res.heroes must be keyed by exactly those
		// consecutive integers. The highest HEROID among playable heroes becomes the perk cutoff.
		for (int i = 0; i < res.heroes.Keys.Count; i++)
		{
			if(res.heroes[i].isCharacterAvailableToPlay && maxHeroID < res.heroes[i].HEROID)
			{
				maxHeroID = res.heroes[i].HEROID;
			}
		}
		// Keeps only perks whose heroID does not exceed the cutoff. With playable heroes 0 and 2
		// the cutoff is 2, so perks for heroes 0, 1 and 2 stay and a perk for 3 is dropped. With
		// no playable hero the cutoff stays at -100000.
		heroPerkHashes = new List<Hashtable> (res.HeroPerks.Values)
			.FindAll((Hashtable _item)=>
				{
					return (int)_item["heroID"] <= maxHeroID;
				});
		// A resumed run is laid out for its saved level; PossibleLoadData restores the rest below.
		if (globalVals.dInfo.RawSave != null && globalVals.dInfo.RawSave.Count != 0)
			currentDungeonLevel = Convert.ToInt32 (globalVals.dInfo.RawSave ["currentLevel"]);
		else if (globalVals.LEVELSAVED[globalVals.dInfo.id] != -1)
			currentDungeonLevel = globalVals.LEVELSAVED[globalVals.dInfo.id];
		dGenerator = new dungeonGenerator (5, 6);
		yield return new WaitForSeconds(0.1f);
		//MAKES CELLS FOR GAMEPLAY
		dGenerator.generateDungeon ();
		// Marks the grid as generated before start listeners and the saved-data restore run.
		globalVals.gameDungeonInitialized = true;
		yield return new WaitForSeconds(0.2f);
		// Each Messenger broadcast in this class is made only when the event already has an entry
		// in Messenger.eventTable.
		if (Messenger.eventTable.ContainsKey ("event_preGameStart"))
			Messenger.Broadcast ("event_preGameStart");
		guiController.Instance.dungeonTraitNum.gameObject.SetActive(false);
		guiController.Instance.dungeonTraitPic.gameObject.SetActive(false);
		DungeonTrait = null;
		inGameGates.Instance.gameObject.SetActiveRecursively(false);
		// Runs after the dungeon exists and before event_GameStart, so restored perks and buffs
		// are active when start listeners fire.
		PossibleLoadData();
		soundManager.playMusic(res.music["music_dungeon"], "gameMusic", true, true, 0.0f);
		soundManager.FadeMusic("gameMusic", 0.1f, 0.8f, 1.0f, null, EasingType.Sine, Easing.EaseOut);
		if (Messenger.eventTable.ContainsKey ("event_GameStart"))
			Messenger.Broadcast ("event_GameStart");
		if (Messenger.eventTable.ContainsKey ("event_LevelStart"))
			Messenger.Broadcast ("event_LevelStart");
		if (Messenger.eventTable.ContainsKey ("event_EachFloor"))
			Messenger.Broadcast ("event_EachFloor");
		guiController.Instance.manaBar.UpdateMana();
		guiController.Instance.UpdateLevelProgressBar(currentDungeonLevel);
		// Re-hooks the pet attack for a pet unlocked in an earlier run.
		if(Pet.Instance.isPetAvailable)
			MonsterClass.MonsterStartEvents += Pet.Instance.AttackMonster;
		yield return new WaitForSeconds(1.2f);
		if(!globalVals.checkNotify("notify_firstDoor"))
		{
			// Requires a levelDoor block on floor 0, because Find returns null otherwise and the
			// next line dereferences it.
			var _door =  dungeonGenerator.Instance.dungeonBlocksDict[0].Find((block item)=>{return item.blockType == block.BLOCKTYPE.levelDoor;});
			// Subtracting (0, -100, 10) puts the hint 100 units above the door. For a door at
			// (100, 600), the y is 700, which is above 650, so it moves down 400 to 300. The door
			// (600) is then above the hint, so the arrow offset becomes (0, 220, 0). Finally x is
			// clamped from 100 to 190.
			Vector3 tempTutorPos = _door.selfObject.transform.position - new Vector3(0, -100, 10);
			Vector3 tempPos = new Vector3(0,-5,-31);
			if(tempTutorPos.y > 650)
			{
				tempTutorPos -= new Vector3(0, 400, 0);
				if(_door.selfObject.transform.position.y > tempTutorPos.y)
				{
					tempPos = new Vector3(0, 220, 0);
				}
			}
			tempTutorPos = new Vector3(Mathf.Clamp(tempTutorPos.x, 190f, 440f), Mathf.Clamp(tempTutorPos.y, 0f, 960f), 0);
			GameObject _tut = Instantiate(Resources.Load("menus/tutor_gameKey") as GameObject, tempTutorPos, Quaternion.identity) as GameObject;
			// Chains the glossary tutorial to run when this tutorial ends.
			_tut.GetComponent<TutorHandler>().endAction = ShowGlossaryTutor;
			_tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_key"], "door_key", _tut.GetComponent<TutorHandler>().End, true,
				tempPos, _door.selfSprite.transform.position + new Vector3(6f, 6f, 0));
			// Recorded right away, so the door tutorial does not appear again on later levels or
			// runs.
			globalVals.notifyInfo_bools["notify_firstDoor"] = true;
		}
	}

	private IEnumerator coFake()
	{
		yield break;
	}

	/// <summary>
	/// Points a tutorial at the hero attack bar position with the same 100-unit lift and screen
	/// clamps as the door hint.
	/// </summary>
	void ShowGlossaryTutor()
	{
		if(!globalVals.checkNotify("notify_glossary"))
		{
			var _word = creatureGUI.POS_HEROATTACKBAR;
			Vector3 tempTutorPos = _word - new Vector3(0, -100, 10);
			Vector3 tempPos = new Vector3(0,-5,-31);
			tempTutorPos = new Vector3(Mathf.Clamp(tempTutorPos.x, 190f, 440f), Mathf.Clamp(tempTutorPos.y, 0f, 960f), 0);
			GameObject _tut = Instantiate(Resources.Load("menus/tutor_idol") as GameObject, tempTutorPos, Quaternion.identity) as GameObject;
			_tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_glossary"], "t_glossary", _tut.GetComponent<TutorHandler>().End, true,
			                                          tempPos, _word + new Vector3(6f, 6f, 0));
			globalVals.notifyInfo_bools["notify_firstDoor"] = true;
		}
	}

	/// <summary>
	/// Same door tutorial as at the end of StartGame, but shown immediately when called.
	/// </summary>
	public void ShowImmidiateTutorialStart()
	{
		if(!globalVals.checkNotify("notify_firstDoor"))
		{
			var _door =  dungeonGenerator.Instance.dungeonBlocksDict[0].Find((block item)=>{return item.blockType == block.BLOCKTYPE.levelDoor;});
			Vector3 tempTutorPos = _door.selfObject.transform.position - new Vector3(0, -100, 10);
			Vector3 tempPos = new Vector3(0,-5,-31);
			if(tempTutorPos.y > 650)
			{
				tempTutorPos -= new Vector3(0, 400, 0);
				if(_door.selfObject.transform.position.y > tempTutorPos.y)
				{
					tempPos = new Vector3(0, 220, 0);
				}
			}
			tempTutorPos = new Vector3(Mathf.Clamp(tempTutorPos.x, 190f, 440f), Mathf.Clamp(tempTutorPos.y, 0f, 960f), 0);
			GameObject _tut = Instantiate(Resources.Load("menus/tutor_gameKey") as GameObject, tempTutorPos, Quaternion.identity) as GameObject;
			_tut.GetComponent<TutorHandler>().endAction = ShowGlossaryTutor;
			_tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_key"], "door_key", _tut.GetComponent<TutorHandler>().End, true,
			                                          tempPos, _door.selfSprite.transform.position + new Vector3(6f, 6f, 0));
			globalVals.notifyInfo_bools["notify_firstDoor"] = true;
		}
	}


	/// <summary>
	/// Rolls a 5 % chance for a random dungeon event menu. Random.Range with an int maximum
	/// excludes the maximum, so every index 0 to 8 can be picked. It is called once per level from
	/// nextDungeonLevel_Started.
	/// </summary>
	void AddGameEvent ()
	{
		if (UnityEngine.Random.value < 0.05f)
		{
			var _eventID = DungeonEventIDs[UnityEngine.Random.Range(0, DungeonEventIDs.Count)];
			guiController.Instance.AddMenuToQueue(_eventID);
		}
	}

	/// <summary>
	/// Subscribed to event_openBlock, so it runs whenever a block opens. It iterates over a copy so
	/// that removing expired buffs does not disturb the enumeration. A buff leaves the list once
	/// its repeatTime is 0 after checkTime.
	/// </summary>
	public void checkAllBuffs ()
	{
		foreach (BuffWrapper tempBuff in globalTimeBuffs.ToArray()) {
			tempBuff.checkTime ();
			if (tempBuff.repeatTime == 0)
				globalTimeBuffs.Remove (tempBuff);
		}
	}
	void DizzleCamera ()
	{
		// Uses 12 shake steps on the main camera.
		StartCoroutine (CoDizzleCamera (12, Camera.main.transform)); 
	}
	bool isDizzling = false;

	/// <summary>
	/// Shakes the transform around (320, 480, -100) for `amount` steps, 0.05 s apart. The random
	/// offset starts at ±12 and shrinks by one per step, so 12 steps use offsets 12 down to 1 over
	/// about 0.6 s. The camera ends at that fixed point, not at its starting position. The
	/// isDizzling flag makes a second call during a shake exit at once.
	/// </summary>
	public IEnumerator CoDizzleCamera (int amount, Transform t)
	{
		if (isDizzling)
			yield break;
		isDizzling = true;
		Vector3 pos = new Vector3 (320f, 480f, -100f);
		int dizzleAMOUNT = 12;
		while (amount > 0) {
			t.position = new Vector3 (UnityEngine.Random.Range (pos.x - dizzleAMOUNT, pos.x + dizzleAMOUNT),
				UnityEngine.Random.Range (pos.y - dizzleAMOUNT, pos.y + dizzleAMOUNT),
				pos.z);
			dizzleAMOUNT--;
			amount--;
			yield return new WaitForSeconds (0.05f);
		}
		t.position = pos;
		isDizzling = false;
	}

	/// <summary>
	/// Fade-out callback that releases the tap lock, leaves battle mode and hides the black field.
	/// </summary>
	public void DeactivateBlackBg ()
	{
		globalVals.notAllowedToTap = false;
		isInBattle = false;
		guiController.Instance.blackField_dungeon.gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves one floor down. It hides the current floor, clamps the new index to at most 1, shows
	/// it, and opens the stairs block at the same grid cell on the new floor. The cell index is x +
	/// y * num_x_blocks, so stairs at (2, 3) on a 5-wide grid use block 17. Taps unlock after 0.2 s
	/// while the 0.3 s fade is still running.
	/// </summary>
	public IEnumerator goDown_handler ()
	{
		dGenerator.showFloor (currentFLoor, false);
		currentFLoor++;
		// Only floors 0 and 1 exist, so going down from floor 1 re-shows floor 1.
		currentFLoor = Mathf.Clamp (currentFLoor, 0, 1);
		dGenerator.showFloor (currentFLoor, true);
		if (Messenger.eventTable.ContainsKey ("event_EachFloor"))
			Messenger.Broadcast ("event_EachFloor");
		block stairsB = dGenerator.dungeonBlocksDict [currentFLoor] [dGenerator.stairsBlock.current_piece_xpos + dGenerator.stairsBlock.current_piece_ypos * dGenerator.num_x_blocks];
		if (!stairsB.opened)
			stairsB.open ();
		StartCoroutine(tween.use.alpha (guiController.Instance.blackField_dungeon, 1.0f, 0f, 0.3f, DeactivateBlackBg));
		yield return new WaitForSeconds (0.2f);
		globalVals.notAllowedToTapGlobal = false;
	}

	/// <summary>
	/// Mirror of goDown_handler that clamps at floor 0. It opens no stairs block on the upper
	/// floor.
	/// </summary>
	public IEnumerator goUp_handler ()
	{
		dGenerator.showFloor (currentFLoor, false);
		currentFLoor--;
		currentFLoor = Mathf.Clamp (currentFLoor, 0, 1);
		dGenerator.showFloor (currentFLoor, true);
		if (Messenger.eventTable.ContainsKey ("event_EachFloor"))
			Messenger.Broadcast ("event_EachFloor");
		StartCoroutine(tween.use.alpha (guiController.Instance.blackField_dungeon, 1.0f, 0f, 0.3f, DeactivateBlackBg));
		yield return new WaitForSeconds (0.2f);
		globalVals.notAllowedToTapGlobal = false;
	}

	/// <summary>
	/// Runs on each enable. The two event_openBlock handlers run on every opened block, and the
	/// preTurn handler ticks the monster attack counter.
	/// </summary>
	void OnEnable ()
	{
		Messenger.AddListener ("glossaryOpen", glossaryOpen);
		Messenger.AddListener ("DizzleCamera", DizzleCamera);
		// The resurrection menu closes with this event when the hero stays dead: the run ends.
		Messenger.AddListener ("event_BadGameOverInfinite", _GameOver);
		event_openBlock += checkAllBuffs;
		preTurn_event += CountEnemyAttackRate;
		event_openBlock += checkUndiscoveredBlocks;
	}

	void OnDisable ()
	{
		Messenger.RemoveListener ("glossaryOpen", glossaryOpen);
		// Records the level reached at the moment this component is disabled.
		gameVals.Instance.levelPassed = currentDungeonLevel;
		Messenger.RemoveListener ("DizzleCamera", DizzleCamera);
		Messenger.RemoveListener ("event_BadGameOverInfinite", _GameOver);
		Messenger.RemoveListener<int>("AddGameScore", AddGameScore);
		event_openBlock -= checkAllBuffs;
		// These assignments replace the whole delegate, dropping subscribers added by any other
		// object as well.
		preTurn_event = delegate { };
		turn_event = delegate { };
	}

	void glossaryOpen ()
	{
		obj_glossary.SetActive (true);
	}

	/// <summary>
	/// Opens each pending undiscovered block whose neighbours are all open and drops it from the
	/// static list. The loop bound is rebuilt from the list on every pass, so it follows the
	/// shrinking list. Blocks still pending are checked again on the next block open.
	/// </summary>
	public void checkUndiscoveredBlocks ()
	{
		if (block.openedUndiscoveredBlocks.Count == 0)
			return;
		for (int i = 0; i < block.openedUndiscoveredBlocks.ToArray().Length; i++) {
			var v = block.openedUndiscoveredBlocks [i];
			if (v.checkNearestBlocksOpened ()) {
				v.openUndiscovered ();
				block.openedUndiscoveredBlocks.Remove (v);
			}
		}
	}

	void clearUndiscoveredBlocks ()
	{
		block.openedUndiscoveredBlocks.Clear ();
	}

	/// <summary>
	/// Runs on each pre-turn and lowers the current monster's attack counter by one. It does
	/// nothing when no monster exists.
	/// </summary>
	void CountEnemyAttackRate ()
	{
		if (MonsterClass.Instance == null)
			return;
		MonsterClass.Instance.AttackRate--;
	}

	void Start ()
	{

	}

	/// <summary>
	/// Fires once per level, when no monsters remain. It broadcasts event_floor_cleared and opens
	/// the reward menu 0.4 s later through Invoke by method name.
	/// </summary>
	public void checkLevelBonus ()
	{
		if (levelBonusAchieved || monstersAmount > 0)
			return;
		levelBonusAchieved = true;
		if (Messenger.eventTable.ContainsKey ("event_floor_cleared"))
			Messenger.Broadcast ("event_floor_cleared");
		Invoke ("openMenuReward", .4f);
	}
	void openMenuReward ()
	{
		// The reward scales with depth: level 4 gives 250 × 4 = 1000 points.
		Messenger.Broadcast<int> ("AddGameScore", 250 * currentDungeonLevel);
		guiController.Instance.AddMenuToQueue ("menu_reward");
	}

	public bool monsterChangeAnim;
	public bool mtest;
	private bool coUpdating = false;
	/// <summary>
	/// Input goes through these gates in order: the global lock, any pending entry in
	/// dissalowClick, then battle mode. When notAllowedToTap is clear, queued clicks are drained
	/// first and a direct tap is handled only when the queue is empty. When it is set, taps are
	/// queued instead.
	/// </summary>
	void Update ()
	{
		if (globalVals.notAllowedToTapGlobal)
			return;
		if (dissalowClick.Count > 0)
			return;
		if (isInBattle)
			return;
		if (!globalVals.notAllowedToTap) {
			if (moveQueue.Count != 0) {
				// Runs every frame while the queue is non-empty, and the coUpdating flag makes the
				// extra coroutines return at once.
				StartCoroutine (coUpdate ());
			} else
				tapDungeonCells ();
		} else {
			tapCellsInBattle ();
		}
	}

	/// <summary>
	/// Invokes the number of clicks that were queued when it started, 0.1 s apart. Clicks enqueued
	/// during the drain wait for the next run.
	/// </summary>
	private IEnumerator coUpdate ()
	{
		if (coUpdating == true)
			yield break;
		coUpdating = true;

		int val = moveQueue.Count;
		int i = 0;
		while (i < val) {
			moveQueue.Dequeue ().Invoke ();
			yield return new WaitForSeconds (0.1f);
			i++;
		}
		coUpdating = false;
	}

	/// <summary>
	/// Holds deferred block clicks. tapCellsInBattle keeps it at two entries at most.
	/// </summary>
	private Queue<Action> moveQueue = new Queue<Action>();
	public List<string> perkIds = new List<string> ();
	public List<Hashtable> heroPerkHashes = new List<Hashtable> ();
	/// <summary>
	/// Each entry blocks input in Update. checkPerks adds one entry for its banner and removes it
	/// afterwards.
	/// </summary>
	public Queue<bool> dissalowClick = new Queue<bool> ();
	public bool firstTime = true;
	/// <summary>
	/// Casts a ray from the tap and, when it hits a collider named "dBlock_&lt;n&gt;" while
	/// gameLayer is 0, queues a click on block n of the current floor. A third tap is dropped while
	/// two are still pending.
	/// </summary>
	void tapCellsInBattle ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, Mathf.Infinity) && gameState.Instance.gameLayer == 0) {
				string dName = hit.collider.gameObject.name;
				if (!returnBlockName (dName))
					return;
				string[] _t = dName.Split ('_');
				// The number after the first underscore is the block's index in the floor list, so
				// "dBlock_17" selects dungeonBlocksDict[currentFLoor][17].
				int t_xpos = Convert.ToInt32 (_t [1]);
				selectedBlock = dGenerator.dungeonBlocksDict [currentFLoor] [t_xpos];
				if (moveQueue.Count < 2)			
					moveQueue.Enqueue (selectedBlock.click);
			}
		}
	}

	/// <summary>
	/// Spawns the "crossFinger" pool effect 1 unit behind the tapped world point when a dungeon
	/// block was hit.
	/// </summary>
	void tapCross ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, Mathf.Infinity) && gameState.Instance.gameLayer == 0) {
				string dName = hit.collider.gameObject.name;
				if (!returnBlockName (dName))
					return;
				Vector3 tempVec = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				res.pools ["crossFinger"].Spawn (tempVec + new Vector3 (0, 0, 1f), Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Same ray test and name parsing as tapCellsInBattle, but the block is clicked at once instead
	/// of queued. A hit is ignored unless gameLayer is 0.
	/// </summary>
	void tapDungeonCells ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				if (gameState.Instance.gameLayer != 0)
					return;
				string dName = hit.collider.gameObject.name;
				if (!returnBlockName (dName))
					return;
				string[] _t = dName.Split ('_');
				int t_xpos = Convert.ToInt32 (_t [1]);
				selectedBlock = dGenerator.dungeonBlocksDict [currentFLoor] [t_xpos];
				selectedBlock.click ();
			}
		}
	}

	/// <summary>
	/// Accepts any name that contains "dBlock_" anywhere, not only at the start.
	/// </summary>
	bool returnBlockName (string name)
	{
		if (!name.Contains ("dBlock_")) {
			return false;
		}
		return true;
	}
	public void makeMove ()
	{
	}

	/// <summary>
	/// After 0.6 s it spawns a key 10 units in front of the given point on the current floor and
	/// registers it for floor cleanup.
	/// </summary>
	public IEnumerator createGameKey (Vector3 pos)
	{
		yield return new WaitForSeconds(0.6f);
		GameObject tempObj = res.pools ["DungeonKey"].Spawn (pos - new Vector3(0,0,10), Quaternion.identity);
		dungeonGenerator.Instance.TempObjectsList[currentFLoor].Add (new dungeonGenerator.tempObject (tempObj, "DungeonKey",
		                                                                                              dungeonGenerator.tempObject.KILLTYPE.floor));
		// The found key opens the level door, as the master chest does on a boss level.
		openLevelDoor ();
	}
	public void OpenMonster ()
	{
	}	
	/// <summary>
	/// Shows the localized "noRunes" text at half scale. It sets maxChars to the text length so the
	/// mesh can hold it, commits, then fades in over 0.1 s, holds for 1 s and fades out over 0.7 s.
	/// The following popup methods use the same pattern, and none of them returns the object to its
	/// pool.
	/// </summary>
	public IEnumerator createInGameNoRunes (GameObject o)
	{
			tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
			string correctString = res.localization ["ingameinfo"] ["noRunes"];
			t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
			t.text = correctString;
			t.maxChars = correctString.Length;
			t.Commit ();
			t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
			StartCoroutine (tween.use.alphaT (t, 0.0f, 1f, 0.1f));
			yield return new WaitForSeconds (1.0f);
			StartCoroutine (tween.use.alphaT (t, 1f, 0.0f, 0.7f));
	}

	public IEnumerator createInGameBattleInfoFlee (GameObject o)
	{
		tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
		string _t = res.localization ["ingameinfo"] ["coward"];
		// Replaces the token "%monsterName " (with its trailing space) by the current monster's
		// name wrapped in tk2d inline color codes. This needs MonsterClass.Instance to be
		// non-null.
		string correctString = _t.Replace ("%monsterName ", "^Cf5be00FF" + MonsterClass.Instance.mVals.mName + " ^CFFFFFFFF");
		t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
		t.text = correctString;
		t.maxChars = correctString.Length;
		t.Commit ();
		t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
		StartCoroutine (tween.use.alphaT (t, 0.0f, 1f, 0.1f));
		yield return new WaitForSeconds (1.0f);
		StartCoroutine (tween.use.alphaT (t, 1f, 0.0f, 0.7f));
	}
	
	public IEnumerator createInGameBattleInfoRessuerect (GameObject o, MonsterClass m)
	{
		tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
		string _t = res.localization ["ingameinfo"] ["ressurection"];
		// Same as the flee text, but the name comes from the monster that is passed in rather than
		// the current instance.
		string correctString = _t.Replace ("%monsterName ", "^Cf5be00FF" + m.mVals.mName + " ^CFFFFFFFF");
		t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
		t.text = correctString;
		t.maxChars = correctString.Length;
		t.Commit ();
		t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
		StartCoroutine (tween.use.alphaT (t, 0.0f, 1f, 0.1f));
		yield return new WaitForSeconds (1.0f);
		StartCoroutine (tween.use.alphaT (t, 1f, 0.0f, 0.7f));
	}

	public IEnumerator createInGameInfo (GameObject o, string id, string val1 = "", string val2 = "")
	{
		tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
		string _t = res.localization ["ingameinfo"] [id];
		// Replaces %val1 and %val2 with colored values followed by a space. A template without
		// these tokens is shown unchanged. Val1 "30" turns "%val1 gold" into "<color>30 <color>
		// gold".
		string correctString = _t.Replace ("%val1", "^Cf5be00FF" + val1 + " ^CFFFFFFFF").Replace("%val2", "^Cf5be00FF" + val2 + " ^CFFFFFFFF");
		t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
		t.text = correctString;
		t.maxChars = correctString.Length;
		t.Commit ();
		t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
		StartCoroutine (tween.use.alphaT (t, 0.0f, 1f, 0.1f));
		yield return new WaitForSeconds (1.0f);
		StartCoroutine (tween.use.alphaT (t, 1f, 0.0f, 0.7f));
	}
	public IEnumerator createInGameInfoSimple (GameObject o, string id)
	{
		tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
		string _t = res.localization ["ingameinfo"] [id];
		t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
		t.text = _t;
		t.maxChars = _t.Length;
		t.Commit ();
		t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
		StartCoroutine (tween.use.alphaT (t, 0.0f, 1f, 0.1f));
		yield return new WaitForSeconds (1.0f);
		StartCoroutine (tween.use.alphaT (t, 1f, 0.0f, 0.7f));
	}
	/// <summary>
	/// Fades the text in over 0.2 s and keeps it until the next mouse press. If it starts in the
	/// frame of a press, the first check sees that press and the text fades out at once.
	/// </summary>
	public IEnumerator createInGameBattleDebuff (GameObject o, string correctString)
	{
		tk2dTextMesh t = o.GetComponent<tk2dTextMesh> ();
		t.scale = new Vector3 (0.5f, 0.5f, 0.5f);
		t.text = correctString;
		t.maxChars = correctString.Length;
		t.Commit ();
		t.color = new Color (t.color.r, t.color.g, t.color.b, 0);
		Tween.ChangeAlpha<tk2dTextMesh>(t.gameObject, 0.0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		while (true) {
			if (Input.GetMouseButtonDown (0))
				break;
			yield return 0;
		}
		Tween.ChangeAlpha<tk2dTextMesh>(t.gameObject, 1f, 0.0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
	}
	/// <summary>
	/// Makes the current monster flee and reuses the same MonsterClass for a new "Vermin" monster
	/// generated from the session kill count. battleManager.fighting stays true for the whole swap
	/// and is cleared on every exit path. The swap is abandoned if the monster is gone or at 0 HP
	/// after the first wait, or gone after generation.
	/// </summary>
	public IEnumerator changeMonster ()
	{
		battleManager.Instance.fighting = true;
		yield return new WaitForSeconds (0.6f);
		if (MonsterClass.Instance == null) {
			battleManager.Instance.fighting = false;
			yield break;
		}
		if (MonsterClass.Instance._HP.current_val == 0) {
			battleManager.Instance.fighting = false;
			yield break;
		}
		res.pools ["efx_runaway"].Spawn (creatureGUI.POS_MONSTERICON - new Vector3 (0, 0, 25), Quaternion.identity);
		GameObject o = res.pools ["textObject"].Spawn (new Vector3 (320, 650f, 0f), Quaternion.identity);
		StartCoroutine (createInGameBattleInfoFlee (o));
		yield return new WaitForSeconds (0.1f);
		monster_struct m_struct = dGenerator.generateMonsters (gVals.monstersKilledSession, "Vermin");
		yield return new WaitForSeconds(0.1f);
		if(MonsterClass.Instance == null)
		{
			battleManager.Instance.fighting = false;
			yield break;
		}
		MonsterClass temp = MonsterClass.Instance;
		// Clears the old data before INI_Monster so that the replacement starts from a clean
		// instance. Its goldAmountHold is then set to 0.
		temp.ClearData();
		temp.INI_Monster(m_struct, MONSTERTYPE.normal);
		temp.monsterPrefabParent.FocusOnMonster();
		temp.UpdateHP_GUI ();
        temp.monsterPrefabParent.goldAmountHold = 0;
		yield return new WaitForSeconds (0.35f);
		battleManager.Instance.fighting = false;
	}

	public IEnumerator vanishMonster ()
	{
		yield return 0;
	}

	/// <summary>
	/// Used as the master chest callback and after a dungeon key spawns. It plays the unlock sound
	/// and opens the door on floor 0.
	/// </summary>
	public void openLevelDoor()
	{
		soundManager.playSound(res.music["unlock_door"], 1.0f, 1.0f, false);
		StartCoroutine(coOpenLevelDoor());
	}
	/// <summary>
	/// Needs a levelDoor block on floor 0. The effect spawns 10 units right, 50 down and 3 toward
	/// the camera from the door, and hasMasterKey is set 0.15 s after the door animation starts.
	/// </summary>
	private IEnumerator coOpenLevelDoor()
	{
			var _b = dungeonGenerator.Instance.dungeonBlocksDict [0].Find ((block _item) => {
				return _item.blockType == block.BLOCKTYPE.levelDoor;
			});
			Vector3 endPos = _b.blockObject.transform.position - new Vector3 (-10, 50, 3);
			res.pools["efx_doorOpen"].Spawn (endPos, Quaternion.identity);
			StartCoroutine (_b.coOpenDoor ());
		yield return new WaitForSeconds (0.15f);
	   hasMasterKey = true;
	}

	/// <summary>
	/// Refused while isInBattle is true, which also makes the toThe*Level jumps do nothing beyond
	/// their level assignment.
	/// </summary>
	public void nextDungeonLevel ()
	{
		if (isInBattle)
			return;
		
		StartCoroutine(coNextDungeonLevel());
	}

	/// <summary>
	/// Waits one frame, broadcasts event_preEnd, and gives the spell-expert perk an extra second.
	/// It then resets per-level listeners, traits, debuffs, modifiers and counters, adds 500 score
	/// and locks taps. The gates close before nextDungeonLevel_start continues. The tap lock is
	/// lifted later, in nextDungeonLevel_Started.
	/// </summary>
	private IEnumerator coNextDungeonLevel()
	{
		yield return 0;
		if(Messenger.eventTable.ContainsKey("event_preEnd"))
			Messenger.Broadcast("event_preEnd");
		var _temp = HeroClass.Instance.activatedPerks.Find((BasePerk _item)=>
			{return _item.stateType == STATETYPE.h_spellExpert;});
		if(_temp != null)
			yield return new WaitForSeconds(1f);
		Messenger.RemoveAllFromEvent("WireChest");
		Messenger.RemoveAllFromEvent("event_LocalMonsterKilled");
		Messenger.RemoveAllFromEvent("event_MonsterAttack");
		HeroClass.Instance.event_monsterAttacked = delegate {  };
		DeleteDungeonTraitEvent();
		clearDebuffs();
		Messenger.Broadcast<int>("AddGameScore", 500);
		// Dungeon-trait modifiers go back to neutral: no extra monster HP or attack, no extra
		// mana, and a gold multiplier of 1.
		MonsterClass.EXTRA_HP_RATE = 0f;
		MonsterClass.EXTRA_AT_RATE = 0f;
		BuffListener.EXTRA_MANAPOINTS = 0;
		BuffListener.GOLDRATE_DUNGEONTRAIT = 1;
		battleManager.Instance.fighting = false;
		levelBonusAchieved = false;
		monstersAmount = 0;
		globalVals.notAllowedToTapGlobal = true;
		firstTime = true;
		gameVals.Instance.movesMade = 1;
		gameVals.Instance.lastOpenedBlock = null;
		mage = null;
		tank = null;
		currentFLoor = 0;
		gVals.monstersKilledSession = 0;
		hasMasterKey = false;
		// Gold and runes are written under the ES2 tags _o and _r, but only when the gmisc.rw file
		// already exists.
		if(ES2.Exists("gmisc.rw"))
		{
			ES2.Save(globalVals.gold_Amount, "gmisc.rw?tag=_o");
			ES2.Save(globalVals.saveRunesAmount, "gmisc.rw?tag=_r");
		}
		StartCoroutine (inGameGates.Instance.gameGatesClose (nextDungeonLevel_start));
	}

	/// <summary>
	/// Undoes every active debuff by its card ID, then empties the list. It iterates over a copy of
	/// the list, and unknown IDs are ignored. Unlike clearDebuff, the leader case here only unhooks
	/// the handler and does not call leader_removeVals on the monsters.
	/// </summary>
	void clearDebuffs ()
	{
		foreach (string v in SpellController._ActiveDebuffs.ToArray()) {
			switch (v) {
			case "card_heroPoison":
				event_openBlock -= BuffListener.Instance.hero_poison;
				preTurn_event -= BuffListener.Instance.hero_poison;
				break;
			case "card_corrosion":
				BuffListener.Instance.RemoveCorrosion ();
				break;
			case "card_horrendous":		
				HeroClass.Instance.AllRates ["Accuracy"].RemoveBuff (HeroClass.Instance.AllRates ["Accuracy"].rateBuffs.Find ((baseRateBuff item) => {
					return item.ID == "horrendous";
				}));
				break;
			case "card_heroWeaken":
				HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find ((BaseState item) => {
					return item.stateType == STATETYPE.weaken;
				}));
				break;
			case "card_mDangerous":
				Messenger.RemoveListener ("event_MonsterAttack", monsterTraitListener.Instance.mDangerousHandler);
				break;
			case "card_leader":
				MonsterClass.MonsterStartEvents -= monsterTraitListener.Instance.leaderHandle;
				break;
			case "card_evilMark":
			   var _str = HeroClass.Instance.States.Find ((BaseState item) => {
					return item.stateType == STATETYPE.evilMark;
				});
				if(_str != null)
					_str.RemoveState(true);
				break;
			case "card_ally":
				HeroClass.Instance.event_monsterAttacked -= BuffListener.Instance.event_monsterAlly;
				break;
			case "card_stun":
					var _ss = HeroClass.Instance.States.Find ((BaseState item) => {
						return item.stateType == STATETYPE.stuned;
					});
				if(_ss != null)
					_ss.RemoveState(true);
				BuffListener.Instance.ReactivateAllSpells();
				break;
			default:
				break;
			}		
		}
		SpellController._ActiveDebuffs.Clear ();
	}
	/// <summary>
	/// Undoes a single debuff. The ID is removed from the active list even when it matches no case.
	/// </summary>
	public void clearDebuff (string type)
	{		
		switch (type) {
		case "card_heroPoison":
			event_openBlock -= BuffListener.Instance.hero_poison;
			preTurn_event -= BuffListener.Instance.hero_poison;
			break;
		case "card_corrosion":
			BuffListener.Instance.RemoveCorrosion ();
			break;
		case "card_horrendous":		
			HeroClass.Instance.AllRates ["Accuracy"].RemoveBuff (HeroClass.Instance.AllRates ["Accuracy"].rateBuffs.Find ((baseRateBuff item) => {
				return item.ID == "horrendous";
			}));
			break;
		case "card_heroWeaken":
			HeroClass.Instance.States.Remove(HeroClass.Instance.States.Find ((BaseState item) => {
				return item.stateType == STATETYPE.weaken;
			}));
			break;
		case "card_mDangerous":
			Messenger.RemoveListener ("event_MonsterAttack", monsterTraitListener.Instance.mDangerousHandler);
			break;
		case "card_leader":
			MonsterClass.MonsterStartEvents -= monsterTraitListener.Instance.leaderHandle;
			// Only monster prefabs in mPrefabs[0] have their leader values removed.
			foreach (monsterPrefab v in gameVals.Instance.mPrefabs[0])
				v.MonsterClass.leader_removeVals();
			break;
		case "card_evilMark":
			var _str = HeroClass.Instance.States.Find ((BaseState item) => {
				return item.stateType == STATETYPE.evilMark;
			});
			if(_str != null)
				_str.RemoveState(true);
			break;
		case "card_ally":
			HeroClass.Instance.event_monsterAttacked -= BuffListener.Instance.event_monsterAlly;
			break;
		case "card_stun":
			var _ss = HeroClass.Instance.States.Find ((BaseState item) => {
				return item.stateType == STATETYPE.stuned;
			});
			if(_ss != null)
				_ss.RemoveState(true);
			BuffListener.Instance.ReactivateAllSpells();
			break;
		default:
			break;
		}

		SpellController._ActiveDebuffs.Remove (type);
	}
	/// <summary>
	/// Gate-close callback. It bumps the level (which also updates its label), regenerates the
	/// grid, shows floor 0 with floor 1 hidden, dims the black field to 0.8 alpha and opens the
	/// gates. nextDungeonLevel_Started runs 0.3 s later. The first-door tutorial repeats here until
	/// it has been seen once.
	/// </summary>
	public void nextDungeonLevel_start ()
	{
		guiController.Instance.dungeonTraitNum.gameObject.SetActive(false);
		guiController.Instance.dungeonTraitPic.gameObject.SetActive(false);
		currentDungeonLevel++;
		dGenerator.regenerateDungeon ();
		dGenerator.showFloor (1, false);
		currentFLoor = 0;
		dGenerator.showFloor (0, true);
		guiController.Instance.blackField_dungeon.color = new Color (0, 0, 0, 0.8f);
		StartCoroutine (inGameGates.Instance.gameGatesOpen ());
		Invoke ("nextDungeonLevel_Started", 0.3f);
		if(!globalVals.checkNotify("notify_firstDoor"))
		{
			var _door =  dungeonGenerator.Instance.dungeonBlocksDict[0].Find((block item)=>{return item.blockType == block.BLOCKTYPE.levelDoor;});
			Vector3 tempTutorPos = _door.selfObject.transform.position - new Vector3(0, -100, 10);
			Vector3 tempPos = new Vector3(0,-5,-31);
			if(tempTutorPos.y > 650)
			{
				tempTutorPos -= new Vector3(0, 400, 0);
				if(_door.selfObject.transform.position.y > tempTutorPos.y)
				{
					tempPos = new Vector3(0, 220, 0);
				}
			}
			tempTutorPos = new Vector3(Mathf.Clamp(tempTutorPos.x, 190f, 440f), Mathf.Clamp(tempTutorPos.y, 0f, 960f), 0);
			GameObject _tut = Instantiate(Resources.Load("menus/tutor_gameKey") as GameObject, tempTutorPos, Quaternion.identity) as GameObject;
			_tut.GetComponent<TutorHandler>().endAction = ShowGlossaryTutor;
			_tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_key"], "door_key", _tut.GetComponent<TutorHandler>().End, true,
			                                          tempPos, _door.selfSprite.transform.position + new Vector3(6f, 6f, 0));
			globalVals.notifyInfo_bools["notify_firstDoor"] = true;
		}
	}
	/// <summary>
	/// Snapshots the run into string pairs and stores them as RawSave for PossibleLoadData. Items
	/// use "lootID#level" or "null". Spoils are "itemID$val" entries, each followed by '_', and
	/// perk IDs are each followed by '@'. The level is the one already incremented for the level
	/// being entered.
	/// </summary>
	void SaveRaw ()
	{
		Dictionary<string,string> _rawData = new Dictionary<string, string> ();
		int _heroID = HeroClass.Instance.tempHeroValues.HEROID;
		int _mana = gameVals.Instance.mana;
		int _heartVal = HeroClass.Instance._HP.current_val;
		int _shieldAmount = HeroClass.Instance._SH.current_val;
		int _maxHP = HeroClass.Instance._HP.maxVal;
		int _goldAmount = globalVals.gold_Amount;
		int _tavernLevel = Menu_tavern.tavernLevel;
		string _item1 = "null";
		string _item2 = "null";
		if (InventoryController.Instance.inventory_items [0].child_objLoot != null
		    && !InventoryController.Instance.inventory_items [0].isEmpty)
			_item1 = InventoryController.Instance.inventory_items [0].child_objLoot.ref_item.lootID + "#" + InventoryController.Instance.inventory_items [0].child_objLoot.ref_item.level_game;
		if (InventoryController.Instance.inventory_items [1].child_objLoot != null
		    && !InventoryController.Instance.inventory_items [1].isEmpty)
			_item2 = InventoryController.Instance.inventory_items [1].child_objLoot.ref_item.lootID + "#" + InventoryController.Instance.inventory_items [1].child_objLoot.ref_item.level_game;
		
		//get lst of craft loot	

		string _craft = string.Empty;
		foreach (var v in gameVals.Instance.tempHashtableItems)
			_craft += v ["itemID"] + "$" + ((int)v ["val"]) + "_";
		if(_craft.Length > 0)
			_craft.Remove (_craft.Length - 1);
		
		string _perks = string.Empty;

		for (int i = 0; i < gameVals.Instance.learnedPerksIDsSave.Count; i++) {
			_perks += gameVals.Instance.learnedPerksIDsSave [i] + "@";
		}
		if(_perks.Length > 0)
			_perks.Remove (_perks.Length - 1);
		int _level = currentDungeonLevel;
		_rawData.Add ("tavernLevel", _tavernLevel.ToString ());
		_rawData.Add ("ID_hero", _heroID.ToString ());
		_rawData.Add ("manaAmount", _mana.ToString ());
		_rawData.Add ("heartAmount", _heartVal.ToString ());
		_rawData.Add ("maxHP", _maxHP.ToString ());
		_rawData.Add ("shieldAmount", _shieldAmount.ToString ());
		_rawData.Add ("attackAmount", "0");
		_rawData.Add ("goldAmount", _goldAmount.ToString ());
		_rawData.Add ("item_1", _item1);
		_rawData.Add ("item_2", _item2);
		_rawData.Add ("usedSpoils", _craft);
		_rawData.Add ("learnedSkills", _perks);
		_rawData.Add ("currentLevel", _level.ToString ());
		globalVals.dInfo.RawSave = _rawData;
		// The ES2 tag includes the dungeon id, so a dungeon with id 3 is stored under
		// "lInfo_dSave3" in gmisc.rw.
		ES2.Save<string, string> (globalVals.dInfo.RawSave, "gmisc.rw?tag=lInfo_dSave" + globalVals.dInfo.id);
	}

	/// <summary>
	/// Runs the item action of every hero state marked perDungeon, once per level start. States
	/// without an action are skipped.
	/// </summary>
	void checkAllLevelEvents ()
	{
		List<BaseState> _allReqStates = HeroClass.Instance.States.FindAll((BaseState item)=> {return item.actionType == ACTIONTYPE.perDungeon;});
		for(int i = 0; i < _allReqStates.Count; i++)
		{
			var v = _allReqStates[i];
			if(v.itemAction != null)
				v.itemAction(v.item);
		}
	}
	/// <summary>
	/// Saves first so that the stored level is the new one, then unlocks taps and fires the
	/// per-level hooks. event_LevelStart is broadcast 0.3 s later and its listeners are then
	/// cleared, so they act once per level. The perk offer, the random event roll and the hero
	/// temp-data reset follow.
	/// </summary>
	void nextDungeonLevel_Started ()
	{
		SaveRaw ();
		guiController.Instance.UpdateLevelProgressBar(currentDungeonLevel);
		Add_DungeonTraitEvent ();
		globalVals.notAllowedToTapGlobal = false;
		checkAllLevelEvents();
		if (Messenger.eventTable.ContainsKey ("event_EachFloor"))
			Messenger.Broadcast ("event_EachFloor");
		StartCoroutine (ListenToEvent ("event_LevelStart", 0.3f,true));
		StartCoroutine (checkPerks ());
		AddGameEvent ();
		HeroClass.Instance.ClearTempData ();
	}

	/// <summary>
	/// For an actionID "A#B", removes handler B of BuffListener.TraitsDungeonList from event A. It
	/// does nothing when no trait is active.
	/// </summary>
	private void DeleteDungeonTraitEvent()
	{
		if (DungeonTrait == null)
			return;
		Hashtable table = DungeonTrait;
		string keyID = (string)table["actionID"];
		string[] _t = keyID.Split('#');
		Messenger.RemoveListener(_t[0], BuffListener.Instance.TraitsDungeonList[_t[1]]);
	}
	/// <summary>
	/// Broadcasts the event after `t` seconds if it has an entry in the table. When clear is true,
	/// it then removes all of that event's listeners.
	/// </summary>
	private IEnumerator ListenToEvent (string id, float t, bool clear)
	{
		yield return new WaitForSeconds (t);
		if (Messenger.eventTable.ContainsKey (id)) {
				Messenger.Broadcast (id);
			if (clear)
				Messenger.RemoveAllFromEvent (id);
		}
	}
	/// <summary>
	/// Drops the previous trait reference and, with a 15 % chance (Random.value ≤ 0.15), queues the
	/// dungeon-trait notice with a sound.
	/// </summary>
	void Add_DungeonTraitEvent ()
	{
		DungeonTrait = null;
		if (UnityEngine.Random.value <= 0.15f)
		{
			guiController.Instance.AddMenuToQueue ("notify_DungeonTrait");
			soundManager.playSound(res.music["notification"], 0.4f, 1.0f, false);
		}
	}
	/// <summary>
	/// On every fifth level (5, 10, 15 …) while perks remain, it blocks input and shows the
	/// level-up banner. The banner fades in over 0.1 s, holds 1.1 s and fades out over 0.4 s, and
	/// is unspawned after 0.41 s. Input is then released and the perk choice menu is queued.
	/// </summary>
	IEnumerator checkPerks ()
	{
		yield return new WaitForSeconds (0.4f);
		// Level 10 with three perks left passes; level 7, or level 10 with an empty perkList,
		// skips the banner.
		if (currentDungeonLevel % 5 == 0 && gameVals.Instance.perkList.Count != 0) {
			Instance.dissalowClick.Enqueue(true);
			guiController.Instance.AddBigBlackField();
			GameObject _t = res.pools ["textObject"].Spawn (new Vector3 (320f, 520f, -65f), Quaternion.identity);
			tk2dTextMesh _txt = _t.GetComponent<tk2dTextMesh> ();
			_txt.text = res.localization ["ingameinfo"] ["levelUp"];
			_txt.scale = new Vector3 (0.5f, 0.5f, 0.5f);
			_txt.maxChars = _txt.text.Length;
			_txt.Commit ();
			StartCoroutine (tween.use.alphaT (_txt, 0.0f, 1f, 0.1f));
			yield return new WaitForSeconds (1.1f);
			StartCoroutine (tween.use.alphaT (_txt, 1f, 0.0f, 0.4f));
			yield return new WaitForSeconds (0.41f);
			res.pools ["textObject"].Unspawn(_t);
			Instance.dissalowClick.Dequeue();
			guiController.Instance.DeleteBigBlackField();
			guiController.Instance.AddMenuToQueue ("menu_choosePerk");
		}
	}

	/// <summary>
	/// Resets the resurrection price to 1, refills moves, returns to level 1, closes the door icon
	/// and regenerates the grid without clearing listeners.
	/// </summary>
	public void restartGame ()
	{
		gVals.ressurectionPrice = 1;
		gVals.moves = gVals.MOVES_MAX;
		mage = null;
		tank = null;
		currentDungeonLevel = 1;
		Messenger.Broadcast<string>("levelDoor_changeSprite", "iconDoor_close");
		hasMasterKey = false;
		dGenerator.regenerateDungeon ();
		gVals.monstersKilled = 0;
	}

	public void bb()
	{
		Debug.Log ("OPA");
	}

	/// <summary>
	/// Locks all taps only when hero HP is 0 or below; otherwise it returns without effect.
	/// </summary>
	public void gameOver ()
	{// game over actions
		if (HeroClass.Instance._HP.current_val > 0)
			return;
		globalVals.notAllowedToTapGlobal = true;
	}

	/// <summary>
	/// Resets gameLayer to 0 and queues the resurrection menu.
	/// </summary>
	public void gameOverProceed (bool isWin = false)
	{
		gameState.Instance.gameLayer = 0;
		guiController.Instance.AddMenuToQueue("menu_ressurection");
	}

	/// <summary>
	/// Full reset of run state short of a scene change. It resets deck prices, destroys deck cards
	/// and inventory cells, deletes floor objects, clears debuffs, delegates and many Messenger
	/// events, zeroes gold and chests, and refills the equipment slots.
	/// </summary>
	public void ClearGame ()
	{
		currentDungeonLevel = 1;
		foreach (deck_cardInfo deckC in res.deck_cardInfos.Values) {
			deckC.priceVal = deckC.basePrice;
			// Prices are clamped to the range 1 to 10, so a base price of 12 becomes 10 and 0
			// becomes 1.
			deckC.priceVal = Mathf.Clamp (deckC.priceVal, 1, 10);
		}
		foreach (button_deckCard deckCard in cardController.Instance.deck_cards)
			Destroy (deckCard.gameObject);
		cardController.Instance.deck_cards.Clear ();
		
		foreach (inventory_cell invCell in controller_inventory.Instance.inv_cells)	
			Destroy (invCell.gameObject);
		// Both floors' spawned objects are destroyed here, and their lists are emptied a few lines
		// below.
		for (int j = 0; j < 2; j++)
			foreach (dungeonGenerator.tempObject v in dungeonGenerator.Instance.TempObjectsList[j])
			v.deleteObject ();
			
		clearDebuffs ();


		
		levelBonusAchieved = false;
		monstersAmount = 0;
		firstTime = true;
		isInBattle = false;
		dungeonGenerator.Instance.chestLevelStage.Clear ();
		HeroClass.Instance.TimeBuffs.Clear ();
		HeroClass.Instance.Misc_Status.Clear();
		SpellController.Instance.use_scrollEvent = delegate { return;};
		event_openBlock = delegate {  };
		HeroClass.Instance.event_monsterAttacked = delegate { return; };
		dungeonGenerator.Instance.TempObjectsList[0].Clear();
		dungeonGenerator.Instance.TempObjectsList[1].Clear();
		Instance.hasMasterKey = false;
		guiController.Instance.dungeonTraitNum.gameObject.SetActive(false);
		guiController.Instance.dungeonTraitPic.gameObject.SetActive(false);
		DungeonTrait = null;
				//Remove ALL listeners
		Messenger.RemoveAllFromEvent ("event_gameOver");
		Messenger.RemoveAllFromEvent("event_activateShield");
		Messenger.RemoveAllFromEvent("event_activateWeapon");
		Messenger.RemoveAllFromEvent ("event_GameStart");
		Messenger.RemoveAllFromEvent ("event_preGameStart");
		Messenger.RemoveAllFromEvent ("event_MonsterAttack");
		Messenger.RemoveAllFromEvent ("event_MonsterDamaged");
		Messenger.RemoveAllFromEvent ("event_HeroAttack");
		Messenger.RemoveAllFromEvent ("event_MonsterMiss");
		Messenger.RemoveAllFromEvent ("event_TakeCoin");
		Messenger.RemoveAllFromEvent ("event_StepOnTrap");
		Messenger.RemoveAllFromEvent ("event_LevelStart");
		Messenger.RemoveAllFromEvent ("event_EachFloor");
		Messenger.RemoveAllFromEvent ("event_BadGameOverInfinite");
		Messenger.RemoveAllFromEvent ("event_HeroMiss");
		Messenger.RemoveAllFromEvent ("event_MonsterPreAttack");
		Messenger.RemoveAllFromEvent ("event_FightStart");
		Messenger.RemoveAllFromEvent ("event_LocalMonsterKilled");
		Messenger.RemoveAllFromEvent ("Perform_Magic");
		Messenger.RemoveListener<int>("AddGameScore", AddGameScore);
		Messenger.RemoveAllFromEvent("event_MonsterKilled");
		Messenger.RemoveAllFromEvent ("event_BlockOpen");
		Messenger.RemoveAllFromEvent ("event_PreFightTurn");
		Messenger.RemoveAllFromEvent("event_GetCriticalHit");
		Messenger.RemoveAllFromEvent("event_GetCriticalHitHero");
		Messenger.RemoveAllFromEvent("WireChest");
		//REST
		gameVals.Instance.chestAmount = 0;
		//GOLD ERASE
		globalVals.gold_Amount = 0;
		//Clearing base weapon/shield
		controller_inventory.Instance.lootDictionary.Clear();
		// The Weapon, Shield and Armor slots are refilled with zeroed "loot_void" entries, so
		// later lookups by slot name still find a value.
		controller_inventory.Instance.lootDictionary.Add ("Weapon", new heroLoot(0,0,0,"loot_void"));
		controller_inventory.Instance.lootDictionary.Add ("Shield", new heroLoot(0,0,0,"loot_void"));
		controller_inventory.Instance.lootDictionary.Add ("Armor", new heroLoot(0,0,0,"loot_void"));
		Messenger.Broadcast("CloseBADGES");
		// Every selected loot item has its durability changed once at the end of a run. The loop
		// walks an array copy of the filtered list.
		foreach(ItemLoot _v in globalVals.playerLoots.FindAll((ItemLoot _it)=>{return _it.isSelected;}).ToArray())
		{
			_v.ChangeDurability();
		}

		foreach(button_spell v in SpellController.Instance.spellBtns)
			v.Clean();
		foreach (deck_cardInfo deckC in res.deck_cardInfos.Values)
			deckC.baseActivationTime = deckC.baseAtivationTime_temp; 
		baseBuff.baseBuffs.Clear();
	}

	/// <summary>
	/// After 0.6 s it sets up the jump that nextDungeonLevel's increment completes. On an uncleared
	/// dungeon with 20 stages the level becomes 19, and the next level is 20. On a cleared dungeon
	/// at level 7 it becomes 11, and the next level is 12.
	/// </summary>
	public IEnumerator toTheLastLevel ()
	{
		yield return new WaitForSeconds (0.6f);
		if (!globalVals.dInfo.cleared)
			currentDungeonLevel = dungeonStages - 1;
		else
			currentDungeonLevel += 4; 
		nextDungeonLevel ();
	}

	public void toTheFirstLevel_begin()
	{
		StartCoroutine(toTheFirstLevel());
	}
	/// <summary>
	/// Sets the level to 0 so that the next-level increment lands on 1. If nextDungeonLevel returns
	/// early, the level stays at 0.
	/// </summary>
	public IEnumerator toTheFirstLevel ()
	{
		yield return new WaitForSeconds (0.6f);
		currentDungeonLevel = 0;
		nextDungeonLevel ();
	}

	public void ToTheRandomLevel()
	{
		StartCoroutine(coToTheRandomLevel());
	}

	/// <summary>
	/// After 0.6 s it advances exactly one level and leaves currentDungeonLevel as it was
	/// beforehand.
	/// </summary>
	private IEnumerator coToTheRandomLevel()
	{
		yield return new WaitForSeconds(0.6f);
		nextDungeonLevel();
	}
	/// <summary>
	/// Reached through event_BadGameOverInfinite. It fades the camera to black and starts the
	/// teardown.
	/// </summary>
	public void _GameOver ()
	{
		cameraScript.Instance.AddBlack (1.0f, 0.2f, 25);
		StartCoroutine(CoGameOver());


	}

	/// <summary>
	/// Clears the resume save so that this run cannot be continued. It resets spells, card timings
	/// and prices, destroys cards, cells and floor objects, and clears the generator data. It waits
	/// 0.21 s before loading the GameOver scene.
	/// </summary>
	IEnumerator CoGameOver ()
	{
			preEndJob = null;
			MonsterClass.MonsterStartEvents = delegate { return; };
			globalVals.dInfo.RemoveRawSave();
			foreach(button_spell v in SpellController.Instance.spellBtns)
			v.Clean();
			foreach (deck_cardInfo deckC in res.deck_cardInfos.Values)
				deckC.baseActivationTime = deckC.baseAtivationTime_temp; 
			baseBuff.baseBuffs.Clear(); 
			foreach (deck_cardInfo deckC in res.deck_cardInfos.Values) {
				deckC.priceVal = deckC.basePrice;
				deckC.priceVal = Mathf.Clamp (deckC.priceVal, 1, 10);
			}
		foreach (button_deckCard deckCard in cardController.Instance.deck_cards)
				Destroy (deckCard.gameObject);
			cardController.Instance.deck_cards.Clear ();
			foreach (inventory_cell invCell in controller_inventory.Instance.inv_cells)		
				Destroy (invCell.gameObject);
			for (int j = 0; j < 2; j++)
			foreach (dungeonGenerator.tempObject v in dungeonGenerator.Instance.TempObjectsList[j])
				v.deleteObject ();
			dungeonGenerator.Instance.chestLevelStage.Clear ();
			HeroClass.Instance.TimeBuffs.Clear ();
			HeroClass.Instance.Misc_Status.Clear();
			SpellController.Instance.use_scrollEvent = delegate { return;};
		dungeonGenerator.Instance.TempObjectsList[0].Clear();
		dungeonGenerator.Instance.TempObjectsList[1].Clear();
			dungeonGenerator.Instance.dungeonClearData();
			gameState.Instance.gameStateType = GAMESTATE_ENUM.menu; // FREEZE HACK
			yield return new WaitForSeconds (0.21f); 
			// Menus still waiting in the extra queue are dropped so they do not carry into the
			// GameOver scene.
			guiController.Instance.extraQueueMenus.Clear();
			Application.LoadLevel ("GameOver");
	}
}

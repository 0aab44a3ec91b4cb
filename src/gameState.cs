/*
 * Acts as a single persistent game controller. On its first Awake it migrates old mobile save
 * files, loads the XML game data into the static res tables, seeds the notification flags and
 * per-dungeon save slots, then loads saved data and starts coStart. coStart plays the logo
 * cinematic, registers the listeners, and opens either the global map or the ship intro, then
 * applies the hearts that regenerated while the game was closed. AddTimer and coUpdateTimer share
 * targetTime, timer_heart and isTimerUpdating, and keep re-arming each other until the heart count
 * reaches its maximum. Switches between the "game" and "dungeon" scenes are wrapped in door close
 * and open animations, and the global tap-blocking flags are cleared once the doors have opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class gameState : MonoBehaviour
{
	/// <summary>
	/// Awake sets this from the system language: Russian gives ru, and every other language gives
	/// en.
	/// </summary>
	public enum LANG
	{
		en,
		ru
	}

	public GAMEPLATFORMTYPE gamePlatformType;

	public GAMEVER gameVersion;

	public LANG language;

	/// <summary>
	/// When true, the one-time mobile save migration in Awake still has to run. Awake reads it
	/// from, and writes it back to, the "ginfo.rw?tag=_externalUpdate" key.
	/// </summary>
	public static bool extrernal_firstUpdating = true;

	public static float GAMEVERSION = 1.3f;

	public GAMESTATE_ENUM gameStateType;

	public GameObject gameDoors;

	public AudioSource source_gameMusic;

	public GameObject mapMusic;

	/// <summary>
	/// The first gameState to reach Awake sets this field, and any later copy destroys its own
	/// GameObject. Other code reaches this object only through Instance.
	/// </summary>
	public static gameState Instance;

	/// <summary>
	/// Handlers receive a string id. Awake adds checkFirstTutorArrow, and AddFirstDungeon_gold adds
	/// removeTavernArrow. The empty delegate lets callers invoke it without a null check.
	/// </summary>
	public boolDelegateHandler boolEventHandler = delegate
	{
	};

	public gameDelegate game_StartEvents = delegate
	{
	};

	public gameDelegate globalMap_AwakeEvents = delegate
	{
	};

	public gameDelegate globalMap_StartEvents = delegate
	{
	};

	[SerializeField]
	private int _gameLayer;

	public GameObject gameScene;

	public GameObject level_pointerArrow;

	/// <summary>
	/// Holds pointer arrows keyed by notification id. AddFirstDungeon_gold stores
	/// "notify_TavernArrow" here, and DisableQuestArrow destroys that arrow and removes its key.
	/// </summary>
	public Dictionary<string, GameObject> temp_pointersObj;

	public LoaderScript loader;

	public bool started;

	/// <summary>
	/// Wall-clock time at which the next heart is due. AddTimer sets it, and both coUpdateTimer and
	/// CheckHpRestore measure the remaining gap against it.
	/// </summary>
	public DateTime targetTime;

	public DateTime currentTime;

	public TimeSpan timeGap;

	public float timer_base;

	/// <summary>
	/// Lets only one coUpdateTimer loop run at a time. A coroutine started while a loop is active
	/// exits at once, but the running loop still reads any new targetTime on each frame.
	/// </summary>
	public bool isTimerUpdating;

	/// <summary>
	/// Seconds left until the next heart. The countdown loop keeps running while this value is
	/// above zero.
	/// </summary>
	public int timer_heart;

	public bool shipIntroPlay;

	public GameObject shopRef;

	public int timer_heartTemp;

	/// <summary>
	/// Plain wrapper over the serialized _gameLayer. startGame and RestartMap reset it to 0, and
	/// SetLayer sets it after a delay.
	/// </summary>
	public int gameLayer
	{
		get
		{
			return _gameLayer;
		}
		set
		{
			_gameLayer = value;
		}
	}

	public gameState()
	{
		level_pointerArrow = null;
		temp_pointersObj = new Dictionary<string, GameObject>();
		// timer_base is the heart regen period in minutes. timer_heartTemp is the seconds per
		// minute used by CheckHpRestore, so 1 × 60 is 60 s per heart.
		timer_base = 1f;
		timer_heartTemp = 60;
	}

	/// <summary>
	/// Unibiller calls this once it is ready, because Awake subscribes it. It attaches the restore
	/// handler first and then calls clearTransactions.
	/// </summary>
	private void onBillerReady(UnibillState state)
	{
		Debug.Log("onBillerReady:" + state);
		Unibiller.onTransactionsRestored += onTransactionsRestoredBegin;
		Unibiller.clearTransactions();
	}

	/// <summary>
	/// Unsubscribes itself at the end whatever isRestored is, so it handles a single restore
	/// result. If the non-consumable "dungelot2_buyMeat03" has a purchase count of exactly 1, it
	/// sets globalVals.HCE, the same flag that a successful purchase sets.
	/// </summary>
	private void onTransactionsRestoredBegin(bool isRestored)
	{
		if (isRestored)
		{
			PurchasableItem[] allNonConsumablePurchasableItems = Unibiller.AllNonConsumablePurchasableItems;
			foreach (PurchasableItem purchasableItem in allNonConsumablePurchasableItems)
			{
				if (purchasableItem.Id == "dungelot2_buyMeat03" && Unibiller.GetPurchaseCount("dungelot2_buyMeat03") == 1)
				{
					globalVals.HCE = true;
				}
			}
		}
		Unibiller.onTransactionsRestored -= onTransactionsRestoredBegin;
	}

	/// <summary>
	/// Subscribes all three purchase outcome handlers, and each of them unsubscribes all three. It
	/// then shows the loader text. The purchase itself starts only when the item is non-consumable
	/// and its purchase count is 0.
	/// </summary>
	public void BuyMeat()
	{
		Unibiller.onPurchaseCancelled += cancelPurchase;
		Unibiller.onPurchaseFailed += errorPurchase;
		Unibiller.onPurchaseCompleteEvent += successBuy;
		loader.SetText(res.localization["words"]["RetrieveTransactionRoutine"], false);
		if (Unibiller.GetPurchasableItemById("dungelot2_buyMeat03").PurchaseType == PurchaseType.NonConsumable && Unibiller.GetPurchaseCount("dungelot2_buyMeat03") == 0)
		{
			Unibiller.initiatePurchase("dungelot2_buyMeat03");
		}
	}

	/// <summary>
	/// Starts coWaitForAction with no follow-up action, so a mouse release dismisses the message.
	/// It then shows the cancel text and detaches all three handlers, so the next BuyMeat starts
	/// with a single subscription of each.
	/// </summary>
	private void cancelPurchase(PurchasableItem item)
	{
		StartCoroutine(coWaitForAction(null));
		loader.SetText(res.localization["words"]["BuyInShopCanceled"], true);
		Unibiller.onPurchaseCancelled -= cancelPurchase;
		Unibiller.onPurchaseFailed -= errorPurchase;
		Unibiller.onPurchaseCompleteEvent -= successBuy;
	}

	private void errorPurchase(PurchasableItem item)
	{
		StartCoroutine(coWaitForAction(null));
		loader.SetText(res.localization["words"]["BuyInShopFailed"], true);
		Unibiller.onPurchaseCancelled -= cancelPurchase;
		Unibiller.onPurchaseFailed -= errorPurchase;
		Unibiller.onPurchaseCompleteEvent -= successBuy;
	}

	/// <summary>
	/// Unsubscribes first, then spawns the "successfull_buy" prefab at z -90 and passes it the
	/// purchase event. For "dungelot2_buyMeat03" it sets HCE and hides the hearts bar, and with HCE
	/// set CheckHpRestore skips heart regeneration.
	/// </summary>
	private void successBuy(PurchaseEvent item)
	{
		Unibiller.onPurchaseCancelled -= cancelPurchase;
		Unibiller.onPurchaseFailed -= errorPurchase;
		Unibiller.onPurchaseCompleteEvent -= successBuy;
		loader.RemoveText(true);
		GameObject gameObject = UnityEngine.Object.Instantiate(res.gamePrefabs["successfull_buy"], new Vector3(base.transform.position.x, base.transform.position.y, -90f), Quaternion.identity) as GameObject;
		gameObject.GetComponent<successPurchase>().INI(item);
		switch (item.PurchasedItem.Id)
		{
		case "dungelot2_buyMeat03":
			globalVals.HCE = true;
			GlobalGUI.Instance.bar_hearts.selfObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Polls once per frame until the left mouse button is released. It then removes the loader
	/// text, waits 0.2 s and runs act if one was given.
	/// </summary>
	private IEnumerator coWaitForAction(Action act)
	{
		while (true)
		{
			if (Input.GetMouseButtonUp(0))
			{
				break;
			}
			yield return 0;
		}
		loader.RemoveText(false);
		yield return new WaitForSeconds(0.2f);
		if (act != null)
		{
			act();
		}
	}

	private void Awake()
	{
		// On mobile this runs a one-time migration. If the stored flag is still true, it deletes
		// "ginfo.rw" and copies HCE, gold and rune amounts from "gmisc.rw" into globalVals before
		// deleting that file too. It then saves the flag as false, so later launches skip this
		// block.
		if (gamePlatformType == GAMEPLATFORMTYPE.mobile)
		{
			if (ES2.Exists("ginfo.rw?tag=_externalUpdate"))
			{
				extrernal_firstUpdating = ES2.Load<bool>("ginfo.rw?tag=_externalUpdate");
			}
			if (extrernal_firstUpdating)
			{
				if (ES2.Exists("ginfo.rw"))
				{
					ES2.Delete("ginfo.rw");
				}
				if (ES2.Exists("gmisc.rw"))
				{
					globalVals.HCE = ES2.Load<bool>("gmisc.rw?tag=_diff");
					globalVals.gold_Amount = ES2.Load<int>("gmisc.rw?tag=_o");
					globalVals.saveRunesAmount = ES2.Load<int>("gmisc.rw?tag=_r");
					ES2.Delete("gmisc.rw");
				}
				extrernal_firstUpdating = false;
				ES2.Save(extrernal_firstUpdating, "ginfo.rw?tag=_externalUpdate");
			}
		}
		if (gamePlatformType == GAMEPLATFORMTYPE.custom)
		{
			globalVals.HCE = true;
		}
		// The migration and the HCE settings above run before this check, so they also run for a
		// copy that is about to destroy itself here.
		if (Instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			language = LANG.ru;
		}
		else
		{
			language = LANG.en;
		}
		globalVals.profilePath = Application.dataPath;
		Instance = this;
		// The object must survive scene loads, because coLoadDungeon and coLoadMenu switch scenes
		// from coroutines running on this object.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		base.name = "GameState";
		level_pointerArrow = GameObject.FindGameObjectWithTag("levelPointArrow");
		print(Application.persistentDataPath);
		// Both prefabs are placed at (320, 480, -1) and parented to the main camera, so they move
		// with it.
		GameObject gameObject = UnityEngine.Object.Instantiate((GameObject)Resources.Load("cinematic"), new Vector3(320f, 480f, -1f), Quaternion.identity) as GameObject;
		gameObject.transform.parent = Camera.main.transform;
		gameObject = (UnityEngine.Object.Instantiate((GameObject)Resources.Load("first_start"), new Vector3(320f, 480f, -1f), Quaternion.identity) as GameObject);
		gameObject.transform.parent = Camera.main.transform;
		// Subscribes before calling Initialise, so the ready callback cannot be missed.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.Initialise();
		globalVals.saveType = SAVETYPE.file;
		// The res tables and inhibitor counts are static and are filled only while gameInitialized
		// is false. coStart sets that flag, so the XML data is not loaded again.
		if (!globalVals.gameInitialized)
		{
			res.localization = xmlParser.Instance.LoadLocalizationText();
			res.dungeonSpecs = xmlParser.Instance.Load_DungeonSpecs();
			res.dungeonTraits = xmlParser.Instance.dungeonTraitsLoad();
			globalVals.inhibitors_amount.Add(0, 0);
			globalVals.inhibitors_amount.Add(1, 0);
			globalVals.inhibitors_amount.Add(2, 0);
			globalVals.inhibitors_amount.Add(3, 0);
			res.monsters = xmlParser.Instance.LoadMonsterInfo();
			// Flattens the monster dictionary into a list, then builds per-biome lists by
			// filtering on monsterBioms. Only "Forest01" and "Forest02" get lists.
			foreach (monsterValues value in res.monsters.Values)
			{
				res.monstersList.Add(value);
			}
			res.monstersBiom.Add("Forest01", res.monstersList.FindAll((monsterValues item) => item.monsterBioms.Contains("Forest01")));
			res.monstersBiom.Add("Forest02", res.monstersList.FindAll((monsterValues item) => item.monsterBioms.Contains("Forest02")));
			res.dungeonInfos = xmlParser.Instance.LoadDungeonInfo();
			res.items = xmlParser.Instance.LoadItems();
			res.HeroPerks = xmlParser.Instance.LoadHeroPerks();
			res.quest_description = xmlParser.Instance.Load_dungeonQuests();
			res.lootDescriptions = xmlParser.Instance.LoadLoot();
			res.artifactPerks = xmlParser.Instance.LoadArtifactPerksData();
			// Called for its effects only; nothing is assigned from its result.
			xmlParser.Instance.LoadArtifactsData();
			// Indexes the artifact perks by their "perkID" entry. Two perks with the same id would
			// make Add throw.
			for (int i = 0; i < res.artifactPerks.Count; i++)
			{
				res.artifactPerks_dict.Add((string)res.artifactPerks[i]["perkID"], res.artifactPerks[i]);
			}
			res.CraftReceipts = xmlParser.Instance.LoadCraftsReceipts();
			res.craftLoot = xmlParser.Instance.LoadCraftLoot();
			res.InhibitorsHash = xmlParser.Instance.LoadInhibitors();
			res.deck_cardInfos = xmlParser.Instance.loadDeckCards();
			res.traitsDescription = xmlParser.Instance.LoadTraitsInfo();
			res.heroes = xmlParser.Instance.LoadHeroInfo();
			// The first hero is always playable. coStart also falls back to this hero when no hero
			// data is set.
			res.heroes[0].isCharacterAvailableToPlay = true;
			res.perks = xmlParser.Instance.LoadPerksInfo();
			res.dungeonItems_List = xmlParser.Instance.LoadDungeonItems();
			new Pet();
			resLoader.LoadAll();
		}
		Pet.Instance.Load();
		// Both flag tables get their default keys before globalVals.LoadData runs. Dictionary.Add
		// throws on a key that is already present.
		AddCurseBools();
		AddAllBools();
		// Gives each dungeon a save slot with level -1 and empty perk and stash strings before the
		// saved data loads.
		foreach (dungeon_infoClass dungeonInfo in res.dungeonInfos)
		{
			globalVals.LEVELSAVED.Add(dungeonInfo.id, -1);
			globalVals.PERKSSAVED.Add(dungeonInfo.id, string.Empty);
			globalVals.STASHSAVED.Add(dungeonInfo.id, string.Empty);
		}
		boolEventHandler += checkFirstTutorArrow;
		// Adds every item definition to playerLoots as an ItemLoot, built with the arguments 1 and
		// false.
		foreach (Hashtable itemHash in res.items.Values)
		{
			globalVals.playerLoots.Add(new ItemLoot(itemHash, 1, false));
		}
		globalVals.LoadData();
		// Guards the lookup below against a missing key.
		if (!globalVals.notifyInfo_bools.ContainsKey("notify_shipIntro"))
		{
			globalVals.notifyInfo_bools.Add("notify_shipIntro", false);
		}
		// When the ship intro was seen before, the ship is placed right away, and coStart then
		// goes straight to the global map.
		if (globalVals.notifyInfo_bools["notify_shipIntro"])
		{
			ShipIntroScript.Instance.SetShip();
		}
		StartCoroutine(coStart());
	}

	/// <summary>
	/// Adds nine curse-card flags, all false. Because Add throws on duplicates, this can run only
	/// once per dictionary.
	/// </summary>
	public void AddCurseBools()
	{
		globalVals.notifyInfoCurse_bools.Add("card_heroPoison", false);
		globalVals.notifyInfoCurse_bools.Add("card_corrosion", false);
		globalVals.notifyInfoCurse_bools.Add("card_horrendous", false);
		globalVals.notifyInfoCurse_bools.Add("card_heroWeaken", false);
		globalVals.notifyInfoCurse_bools.Add("card_mDangerous", false);
		globalVals.notifyInfoCurse_bools.Add("card_leader", false);
		globalVals.notifyInfoCurse_bools.Add("card_evilMark", false);
		globalVals.notifyInfoCurse_bools.Add("card_ally", false);
		globalVals.notifyInfoCurse_bools.Add("card_stun", false);
	}

	/// <summary>
	/// Adds every notification and tutorial flag as false. Like AddCurseBools, this can run only
	/// once per dictionary.
	/// </summary>
	public void AddAllBools()
	{
		globalVals.notifyInfo_bools.Add("notify_shipIntro", false);
		globalVals.notifyInfo_bools.Add("notify_rateUsLater", false);
		globalVals.notifyInfo_bools.Add("notify_rateUs", false);
		globalVals.notifyInfo_bools.Add("tutor_newGameMode01", false);
		globalVals.notifyInfo_bools.Add("notify_firstInventory", false);
		globalVals.notifyInfo_bools.Add("notify_firstStartDungeon", false);
		globalVals.notifyInfo_bools.Add("notify_firstSpoil", false);
		globalVals.notifyInfo_bools.Add("notify_firstDoor", false);
		globalVals.notifyInfo_bools.Add("notify_firstSpell", false);
		globalVals.notifyInfo_bools.Add("notify_firstDeathAppear", false);
		globalVals.notifyInfo_bools.Add("notify_firstTotem", false);
		globalVals.notifyInfo_bools.Add("notify_firstMonster", false);
		globalVals.notifyInfo_bools.Add("notify_firstally", false);
		globalVals.notifyInfo_bools.Add("notify_firstBattle", false);
		globalVals.notifyInfo_bools.Add("notify_key", false);
		globalVals.notifyInfo_bools.Add("notify_firstItemToLose", false);
		globalVals.notifyInfo_bools.Add("goblinQuest_01", false);
		globalVals.notifyInfo_bools.Add("notify_tutorBonuses", false);
		globalVals.notifyInfo_bools.Add("notify_chooseHeroTutor", false);
		globalVals.notifyInfo_bools.Add("notify_firstMasterKey", false);
		globalVals.notifyInfo_bools.Add("dialog_firstLoot", false);
		globalVals.notifyInfo_bools.Add("dialog_firstPortal", false);
		globalVals.notifyInfo_bools.Add("notify_firstStartDungeonHearts", false);
		globalVals.notifyInfo_bools.Add("notify_glossary", false);
		globalVals.notifyInfo_bools.Add("notify_totemshield", false);
		globalVals.notifyInfo_bools.Add("notify_totemheal", false);
		globalVals.notifyInfo_bools.Add("notify_totemrandomTrap", false);
		globalVals.notifyInfo_bools.Add("notify_crystals", false);
		globalVals.notifyInfo_bools.Add("notify_endSpoils", false);
	}

	/// <summary>
	/// With newTargetTime set, the target becomes now plus timer minutes; otherwise the existing
	/// targetTime is kept. timer_heart is set to minutes × 60 plus the seconds of the gap, clamped
	/// to 0..99999, so a gap of 2 min 5 s gives 125.
	/// </summary>
	public void AddTimer(float timer, bool newTargetTime = true, bool updateMeat = true)
	{
		if (newTargetTime)
		{
			targetTime = DateTime.Now.AddMinutes(timer);
		}
		currentTime = DateTime.Now;
		timeGap = targetTime - currentTime;
		timer_heart = int.Parse(timeGap.Minutes.ToString()) * 60 + int.Parse(timeGap.Seconds.ToString());
		timer_heart = Mathf.Clamp(timer_heart, 0, 99999);
		StartCoroutine(coUpdateTimer(updateMeat));
	}

	/// <summary>
	/// On each frame it recomputes the gap and formats it as "MM:SS", adding a leading zero below
	/// 10, so 3 min 7 s becomes "03:07". The text goes to the meat bar and the hearts bar only
	/// while a MeatBarHandler exists. updateMeat is only written to the log.
	/// </summary>
	public IEnumerator coUpdateTimer(bool updateMeat = true)
	{
		if (isTimerUpdating)
		{
			yield break;
		}
		isTimerUpdating = true;
		while (timer_heart > 0)
		{
			currentTime = DateTime.Now;
			timeGap = targetTime - currentTime;
			timer_heart = timeGap.Minutes * 60 + timeGap.Seconds;
			string valToSend = "#min:#sec";
			string finalValToSend = string.Empty;
			finalValToSend = ((timeGap.Minutes < 10) ? valToSend.Replace("#min", "0" + timeGap.Minutes) : valToSend.Replace("#min", timeGap.Minutes.ToString()));
			finalValToSend = ((timeGap.Seconds < 10) ? finalValToSend.Replace("#sec", "0" + timeGap.Seconds) : finalValToSend.Replace("#sec", timeGap.Seconds.ToString()));
			if (MeatBarHandler.Instance != null)
			{
				MeatBarHandler.Instance.UpdateSupplies(finalValToSend);
				GlobalGUI.Instance.bar_hearts.SetTimer(finalValToSend);
			}
			yield return 0;
		}
		// When the countdown ends, one heart is added and clamped to the maximum. Outside a
		// dungeon run the meat bar then shows the new count.
		isTimerUpdating = false;
		Debug.Log(updateMeat);
		globalVals.heartContainer_amount++;
		globalVals.heartContainer_amount = Mathf.Clamp(globalVals.heartContainer_amount, 0, globalVals.heartContainer_amountMax);
		if (Instance.gameStateType != GAMESTATE_ENUM.game)
		{
			MeatBarHandler.Instance.UpdateVal(globalVals.heartContainer_amount.ToString());
		}
		// At the maximum the chain stops. Otherwise AddTimer starts another full period of
		// timer_base minutes. Because isTimerUpdating was cleared above, that new coroutine is not
		// rejected.
		if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax)
		{
			yield break;
		}
		AddTimer(timer_base);
	}

	/// <summary>
	/// The active sound and music clip lists are cleared on every scene load.
	/// </summary>
	private void OnLevelWasLoaded(int lvl)
	{
		soundManager.activeSoundClips.Clear();
		soundManager.activeMusicClips.Clear();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Blocks global taps and moves the camera down 160 units. After 0.2 s it shows the localized
	/// "pressToStart" text.
	/// </summary>
	private IEnumerator coStart()
	{
		globalVals.notAllowedToTapGlobal = true;
		Camera.main.transform.position -= new Vector3(0f, 160f, 0f);
		yield return new WaitForSeconds(0.2f);
		start_logo.Instance.txt.SetText(res.localization["words"]["pressToStart"]);
		while (Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		// The cinematic and start_logo.coINI run one after the other, and each is awaited before
		// the next step starts.
		yield return StartCoroutine(cinematic_logo.Instance.coPlay());
		menu_globalMap.Instance.sound_land.SetActive(true);
		menu_globalMap.Instance.sound_sea.SetActive(true);
		menu_globalMap.Instance.sound_wind.SetActive(true);
		yield return StartCoroutine(start_logo.Instance.coINI());
		border_sprite.Instance.UnParent();
		// Marks the static data as loaded, so any later Awake skips the XML loading.
		globalVals.gameInitialized = true;
		BuffListener.Instance.selfcreate();
		cardListener.Instance.Create();
		monsterTraitListener.Instance.Create();
		perkListener.Instance.Create();
		if (globalVals.heroData == null)
		{
			globalVals.heroData = res.heroes[0];
		}
		// Until "notify_firstStartDungeon" is set, an "AddFirstDungeon_gold" broadcast grants gold
		// once, because the handler removes itself.
		if (!globalVals.checkNotify("notify_firstStartDungeon"))
		{
			Messenger.AddListener("AddFirstDungeon_gold", AddFirstDungeon_gold);
		}
		LoadLevels();
		// On the first run this sets the intro flag and plays the ship intro; later runs open the
		// global map directly.
		if (globalVals.notifyInfo_bools["notify_shipIntro"])
		{
			StartCoroutine(menu_globalMap.Instance.StartGlobalMap(1f));
		}
		else
		{
			globalVals.notifyInfo_bools["notify_shipIntro"] = true;
			ShipIntroScript.Instance.StartIntro();
		}
		CheckHpRestore();
	}

	private void CheckHpRestore()
	{
		// Nothing happens when HCE is set or the hearts are already full. Here timer_heart holds
		// the signed total seconds until targetTime, not the clamped countdown that AddTimer
		// computes.
		if (!globalVals.HCE && globalVals.heartContainer_amount != globalVals.heartContainer_amountMax)
		{
			currentTime = DateTime.Now;
			timeGap = targetTime - currentTime;
			timer_heart = Convert.ToInt32(timeGap.TotalSeconds);
			int gapSeconds = timer_heart;
			Debug.Log(gapSeconds + " in seconds  ");
			// Elapsed time shows up as a negative gap, so the floored quotient is negated to count
			// whole regen periods. With timer_base 1 and timer_heartTemp 60, a gap of -95 s gives
			// floor(-95/60) = -2, so 2 hearts are restored. A gap still ahead restores none and keeps its
			// whole wait.
			int heartsRestored = Mathf.Max(0, Mathf.FloorToInt(gapSeconds / (timer_base * timer_heartTemp)) * -1);
			Debug.Log(heartsRestored + " hearts restored");
			if (heartsRestored > 0)
			{
				globalVals.heartContainer_amount += heartsRestored;
				globalVals.heartContainer_amount = Mathf.Clamp(globalVals.heartContainer_amount, 0, globalVals.heartContainer_amountMax);
				GlobalGUI.Instance.bar_hearts.SetText(globalVals.heartContainer_amount.ToString());
			}
			// Once the hearts are full, the countdown is zeroed and its label hidden. Otherwise
			// AddTimer is called with newTargetTime true, so the owed time becomes a fresh target
			// measured from now.
			if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax)
			{
				timer_heart = 0;
				GlobalGUI.Instance.bar_hearts.tMesh_timer.gameObject.SetActive(false);
			}
			else
			{
				// Time still owed on the current heart, converted to minutes for AddTimer. For gap
				// -95 s with 2 hearts restored, 2*60 + (-95) = 25 s, which is about 0.42 min.
				float timeOwed = heartsRestored * (timer_base * timer_heartTemp) + gapSeconds;
				timeOwed /= 60f;
				if (timeOwed < 0f)
				{
					timeOwed *= -1f;
				}
				Debug.Log(timeOwed + " in seconds past");
				Instance.AddTimer(timeOwed, true, false);
			}
		}
	}

	/// <summary>
	/// Broadcasts 175 gold and removes itself. It then creates an arrow rotated 270° about z at
	/// (440, 190, -10), parents it to the quest menu and stores it as "notify_TavernArrow".
	/// DisableQuestArrow is hooked to both quest events, so either event clears the arrow.
	/// </summary>
	private void AddFirstDungeon_gold()
	{
		Messenger.Broadcast("global_changeGold", 175);
		Messenger.RemoveListener("AddFirstDungeon_gold", AddFirstDungeon_gold);
		GameObject value = UnityEngine.Object.Instantiate((GameObject)Resources.Load("prefabs/arrow_prefab"), new Vector3(440f, 190f, -10f), Quaternion.AngleAxis(270f, Vector3.forward)) as GameObject;
		temp_pointersObj.Add("notify_TavernArrow", value);
		boolEventHandler += removeTavernArrow;
		value.transform.parent = menu_preperation.Instance.menu_quest.transform;
		QuestClass.Instance.buyTavern_actions += DisableQuestArrow;
		QuestClass.Instance.questClass_actions += DisableQuestArrow;
	}

	/// <summary>
	/// Destroys and forgets the arrow if it is still present, then detaches from both events, so it
	/// acts only once whichever event fired.
	/// </summary>
	private void DisableQuestArrow()
	{
		if (temp_pointersObj.ContainsKey("notify_TavernArrow"))
		{
			UnityEngine.Object.Destroy(temp_pointersObj["notify_TavernArrow"]);
			temp_pointersObj.Remove("notify_TavernArrow");
		}
		QuestClass.Instance.buyTavern_actions -= DisableQuestArrow;
		QuestClass.Instance.questClass_actions -= DisableQuestArrow;
	}

	/// <summary>
	/// If any dungeon is already opened, nothing changes. Otherwise dungeon 0 is opened and dungeon
	/// 1 is marked as next, which needs at least two entries in the list.
	/// </summary>
	private void LoadLevels()
	{
		foreach (dungeon_infoClass dungeonInfo in res.dungeonInfos)
		{
			if (dungeonInfo.status == dungeon_infoClass.STATUS.opened)
			{
				return;
			}
		}
		res.dungeonInfos[0].status = dungeon_infoClass.STATUS.opened;
		res.dungeonInfos[1].status = dungeon_infoClass.STATUS.next;
	}

	/// <summary>
	/// Raises game_StartEvents, blocks taps, resets the layer, sets up the GUI and starts the game
	/// controller. coLoadDungeon calls it once the dungeon scene has loaded.
	/// </summary>
	public void startGame()
	{
		game_StartEvents();
		globalVals.notAllowedToTapGlobal = true;
		globalVals.notAllowedToTap = true;
		gameLayer = 0;
		guiController.Instance.ini(null);
		StartCoroutine(gameController.Instance.StartGame());
	}

	/// <summary>
	/// Saves every dungeon's info, blocks taps, and moves the camera back to
	/// cameraScript.currentPos_temp. It then reactivates the whole map hierarchy and starts the
	/// map.
	/// </summary>
	public void openGlobalMap()
	{
		foreach (dungeon_infoClass dungeonInfo in res.dungeonInfos)
		{
			dungeonInfo.Save();
		}
		globalVals.notAllowedToTapGlobal = true;
		globalVals.notAllowedToTap = true;
		Camera.main.transform.position = cameraScript.currentPos_temp;
		menu_globalMap.Instance.gameObject.SetActiveRecursively(true);
		StartCoroutine(menu_globalMap.Instance.StartGlobalMap(1f));
	}

	/// <summary>
	/// Yielding on the bool that Play returns only skips one frame. The real wait is the clip
	/// length minus 0.1 s, after which taps are unblocked and act runs.
	/// </summary>
	public IEnumerator openGates(Action act = null)
	{
		yield return new WaitForSeconds(0.5f);
		yield return gameDoors.animation.Play("gameDoors_open");
		soundManager.playSound(Resources.Load("sounds/Door_p2") as AudioClip, 0.5f, 1f, false);
		yield return new WaitForSeconds(gameDoors.animation.clip.length - 0.1f);
		globalVals.notAllowedToTap = false;
		globalVals.notAllowedToTapGlobal = false;
		if (act != null)
		{
			act();
		}
	}

	/// <summary>
	/// Activates the given doors, adopts them as gameDoors and keeps them across scene loads. It
	/// plays the close animation and runs act 0.1 s after the clip ends.
	/// </summary>
	public IEnumerator closeGates(Action act, GameObject doors)
	{
		doors.SetActive(true);
		gameDoors = doors;
		UnityEngine.Object.DontDestroyOnLoad(gameDoors);
		Instance.gameDoors.animation.Play("gameDoors_close");
		soundManager.playSound(Resources.Load("sounds/Door_p1") as AudioClip, 0.5f, 1f, false);
		yield return new WaitForSeconds(gameDoors.animation.clip.length + 0.1f);
		if (act != null)
		{
			act();
		}
	}

	/// <summary>
	/// Saves first, then marks the state as game before the scene changes. coUpdateTimer checks
	/// this state to skip the meat bar update during a run.
	/// </summary>
	public void LoadDungeon()
	{
		globalVals.SaveData();
		Instance.gameStateType = GAMESTATE_ENUM.game;
		StartCoroutine(coLoadDungeon());
	}

	/// <summary>
	/// The doors become a root object before the scene swap, because Unity keeps DontDestroyOnLoad
	/// objects only at the root.
	/// </summary>
	private IEnumerator coLoadDungeon()
	{
		gameDoors.transform.parent = null;
		yield return new WaitForSeconds(0.5f);
		AsyncOperation op = Application.LoadLevelAsync("dungeon");
		yield return op;
		// The broadcast is sent only when the Messenger event table has a "game_StartEvents"
		// entry.
		if (Messenger.eventTable.ContainsKey("game_StartEvents"))
		{
			Messenger.Broadcast("game_StartEvents");
		}
		Instance.startGame();
		yield return new WaitForSeconds(0.75f);
		soundManager.playSound(Resources.Load("sounds/Door_p2") as AudioClip, 0.5f, 1f, false);
		yield return gameDoors.animation.Play("gameDoors_open");
		yield return new WaitForSeconds(gameDoors.animation.clip.length - 0.1f);
		globalVals.notAllowedToTap = false;
		globalVals.notAllowedToTapGlobal = false;
		// The doors are destroyed only after they have opened and taps are unblocked.
		UnityEngine.Object.DestroyImmediate(gameDoors, false);
	}

	/// <summary>
	/// Keeps the given doors across the load, closes them and loads the "game" scene. After a 1 s
	/// wait it opens the doors and unblocks taps.
	/// </summary>
	public IEnumerator coLoadMenu(GameObject doors)
	{
		UnityEngine.Object.DontDestroyOnLoad(doors);
		gameDoors = doors;
		Instance.gameDoors.animation.Play("gameDoors_close");
		soundManager.playSound(Resources.Load("sounds/Door_p1") as AudioClip, 0.5f, 1f, false);
		yield return new WaitForSeconds(gameDoors.animation.clip.length + 0.1f);
		// The run is over: the map that loads turns its music back on (MainMenuHandler).
		Instance.gameStateType = GAMESTATE_ENUM.end;
		AsyncOperation op = Application.LoadLevelAsync("game");
		yield return op;
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.5f);
		soundManager.playSound(Resources.Load("sounds/Door_p2") as AudioClip, 0.5f, 1f, false);
		gameDoors.animation.Play("gameDoors_open");
		yield return new WaitForSeconds(gameDoors.animation.clip.length - 0.1f);
		globalVals.notAllowedToTap = false;
		globalVals.notAllowedToTapGlobal = false;
		// The state stays end for the whole load and becomes menu only after the doors have
		// opened.
		Instance.gameStateType = GAMESTATE_ENUM.menu;
		UnityEngine.Object.DestroyImmediate(gameDoors, false);
	}

	/// <summary>
	/// Marks the hearts notice as seen and queues its id in notifyObjs. It then detaches from
	/// "globalMap_StartEvents", so it runs once.
	/// </summary>
	public void notify_firstStartDungeonHearts()
	{
		globalVals.notifyInfo_bools["notify_firstStartDungeonHearts"] = true;
		globalVals.notifyObjs.Enqueue("notify_firstStartDungeonHearts");
		Messenger.RemoveListener("globalMap_StartEvents", notify_firstStartDungeonHearts);
	}

	public void ChangeHeartAmount(int amount)
	{
	}

	/// <summary>
	/// Saves the pet, the global data and each dungeon's info. It then resets the static monster
	/// start event to empty and detaches the purchase handlers.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (Pet.Instance != null)
		{
			Pet.Instance.Save();
			Pet.Instance = null;
		}
		globalVals.SaveData();
		foreach (dungeon_infoClass dungeonInfo in res.dungeonInfos)
		{
			dungeonInfo.Save();
		}
		MonsterClass.MonsterStartEvents = delegate
		{
		};
		Unibiller.onPurchaseCancelled -= cancelPurchase;
		Unibiller.onPurchaseFailed -= errorPurchase;
		Unibiller.onPurchaseCompleteEvent -= successBuy;
	}

	/// <summary>
	/// Destroys the tavern arrow only for the "notify_TavernArrow" id.
	/// </summary>
	private void removeTavernArrow(string id)
	{
		if (id == "notify_TavernArrow")
		{
			UnityEngine.Object.Destroy(temp_pointersObj["notify_TavernArrow"]);
		}
	}

	/// <summary>
	/// For "notify_afp" this drops the reference to the level pointer; the arrow object itself is
	/// not destroyed here.
	/// </summary>
	private void checkFirstTutorArrow(string id)
	{
		if (id != "notify_afp")
		{
			return;
		}
		level_pointerArrow = null;
	}

	public void RestartMap()
	{
		Instance.gameLayer = 0;
		StartCoroutine(menu_globalMap.Instance.StartGlobalMap(1f));
	}

	private void RestartMapHandle()
	{
	}

	/// <summary>
	/// Sets gameLayer after waiting the given number of seconds. It has to be started with
	/// StartCoroutine.
	/// </summary>
	public IEnumerator SetLayer(int val, float time)
	{
		yield return new WaitForSeconds(time);
		gameLayer = val;
	}
}
/// <summary>
/// Static counters for a single run. Clear sets all four counters back to zero.
/// </summary>
public static class TempGameVals
{
	public static int meatUsed;

	public static int heartsUsed;

	public static int reputationAmount;

	public static int goldAmount;

	static TempGameVals()
	{
		goldAmount = 0;
	}

	public static void Clear()
	{
		goldAmount = 0;
		meatUsed = 0;
		heartsUsed = 0;
		reputationAmount = 0;
	}
}

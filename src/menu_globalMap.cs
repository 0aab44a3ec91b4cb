/*
 * Runs the world-map screen. OnEnable registers its handlers on Messenger events, and Start sets
 * up the singleton, the GUI bar and the localized under-construction label. StartGlobalMap starts
 * the music and sets the shop button, then broadcasts "globalMap_AwakeEvents", which builds the
 * level buttons and slides in the GUI bar. It then waits and broadcasts "globalMap_StartEvents"
 * for gold, heart and notification updates, and finally clears the temporary values and saves.
 * LoadLevelProgression and coCheckForNotifications share the globalVals.notifyObjs queue: level
 * buttons are built only after that queue has been drained. Map taps are gated by
 * globalVals.notAllowedToTapGlobal and pressHolder.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class menu_globalMap : MonoBehaviour {
	public LoaderScript loader;
	/// <summary>
	/// Set in Start, or found lazily by the Instance getter if something asks for it before Start
	/// has run.
	/// </summary>
	public  static menu_globalMap instance;
	public  GameObject sound_land;
	public  GameObject sound_sea;
	public  GameObject sound_wind;
	public  GameObject obj_inDevelopement;
	public  int currentWorldID;
	public  int currentDungeonID;
	public  GameObject obj_options;
	public  GameObject btn_options;
	[SerializeField]
	private GameObject btn_shop;
	public  Transform map_parent;
	[SerializeField]
	private LayerMask globalMap_layerMask;
	[SerializeField]
	private tk2dSprite heroIcon;
	[SerializeField]
	private tk2dTextMesh constructText;
	[SerializeField]
	private  GameObject bg_black;
	public  Transform bar_gui;
	public List<button_level> listButton_levels = new List<button_level>();
	public List<ArrayList> notificationList = new List<ArrayList>();
	public GameObject obj_mainBar;
	public menu_preperation dungeonMenu;
	public GameObject shop_pref;
	private bool isExiting;
	private bool pressHolder;
	/// <summary>
	/// Static, so it persists across scenes; Start sets it back to true each time the map starts.
	/// </summary>
	public static bool allowToScroll = true;
	/// <summary>
	/// Screen position of the last mouse-down, compared with the mouse-up position in checkPress to
	/// tell a tap from a drag.
	/// </summary>
	private Vector2 posTap_down = new Vector2(0, 0);
	#region instance
	/// <summary>
	/// Falls back to finding the GameObject named "globalMap", so callers get the component even
	/// before Start has assigned instance.
	/// </summary>
	public static menu_globalMap Instance {
		get {
			if (instance == null) {
				instance = GameObject.Find("globalMap").GetComponent<menu_globalMap>();
			}
			return instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Several handlers share each event name. OnDisable removes the same pairs so disabled maps
	/// don't receive broadcasts.
	/// </summary>
	void OnEnable() {
		Messenger.AddListener("globalMap_StartEvents",ChangeHeartContainers);
		Messenger.AddListener("globalMap_StartEvents",ChangeGoldAmount);
		Messenger.AddListener("globalMap_StartEvents",CheckForNotifications);
		Messenger.AddListener("globalMap_AwakeEvents",LoadLevelProgression);
		Messenger.AddListener("globalMap_AwakeEvents",LoadGUI);
		Messenger.AddListener("prepMenu_Bag",prepMenu_Bag);
		Messenger.AddListener("prepMenu_ArmoryExit",prepMenu_ArmoryExit);
		Messenger.AddListener("press_mapMenu_options",press_mapMenu_options);
		Messenger.AddListener("press_mapMenu_gameCenter",press_mapMenu_gameCenter);
		// Stores the loader in gameState before hiding it, because a deactivated object can no
		// longer be found with GameObject.Find.
		gameState.Instance.loader = GameObject.Find("loader").GetComponent<LoaderScript>();
		gameState.Instance.loader.gameObject.SetActive(false);
	}
	void Start() {
		instance = this;
		obj_mainBar = Camera.main.transform.FindChild("main_barGUI").gameObject;
		bar_gui.gameObject.SetActiveRecursively(true);
		allowToScroll = true;
		gameState.Instance.shopRef = shop_pref;
		// The bar starts at y -230; LoadGUI later tweens it to (1.25, 0, 100).
		bar_gui.localPosition = new Vector3(0,-230f,96);
		constructText.text = res.localization["words"]["underconstruction"];
		// tk2dTextMesh renders at most maxChars characters, so this sizes the limit to the
		// localized string's full length.
		constructText.maxChars = constructText.text.Length;
		constructText.Commit();
		GlobalGUI.Instance.INI_MAP_GlobalGUI();
	}

	
	void OnDisable() {
		Messenger.RemoveListener("globalMap_StartEvents",ChangeHeartContainers);
		Messenger.RemoveListener("globalMap_StartEvents",ChangeGoldAmount);
		Messenger.RemoveListener("globalMap_AwakeEvents",LoadLevelProgression);
		Messenger.RemoveListener("globalMap_StartEvents",CheckForNotifications);
		Messenger.RemoveListener("globalMap_AwakeEvents",LoadGUI);
		Messenger.RemoveListener("prepMenu_ArmoryExit",prepMenu_ArmoryExit);
		Messenger.RemoveListener("press_mapMenu_options",press_mapMenu_options);
		Messenger.RemoveListener("press_mapMenu_gameCenter",press_mapMenu_gameCenter);
		Messenger.RemoveListener("prepMenu_Bag",prepMenu_Bag);
		
		if (bar_gui != null) {
			bar_gui.gameObject.SetActiveRecursively(false);
		}
		clearData();
	}
	#region menuInit
	#region dungeonMenu
	#region start_exit
	void prepMenu_ArmoryExit() {
		StartCoroutine(coArmoryExit());
	}

	public void press_mapMenu_options() {
		obj_options.SetActive(true);
	}

	/// <summary>
	/// Unregisters itself from "globalMap_StartEvents" so it runs once, then queues "notify_armor"
	/// for coCheckForNotifications to show.
	/// </summary>
	public void _tutFirstArtifact() {
		Messenger.RemoveListener("globalMap_StartEvents", _tutFirstArtifact);
		globalVals.notifyObjs.Enqueue("notify_armor");
	}
	IEnumerator coArmoryExit() {
		yield return 0;
	}
	#endregion
	void prepMenu_Bag() {
		StartCoroutine(coPrepMenu_Bag());
	}
	IEnumerator coPrepMenu_Bag() {
		cameraScript.Instance.AddBlack(1f, 0.3F, 25);
		// The wait is slightly longer than the 0.3 passed to AddBlack, so the scene loads after
		// that call's effect has finished.
		yield return new WaitForSeconds(0.31f);
		Application.LoadLevel("inventory");
	}
	
	void prepMenu_Armory () {
		Application.LoadLevel("armory");
	}
	#endregion dungeonMenu
	#endregion menuInit
	
	void clearData() {
	}
	
	public void Awake() {
	}

	public void LoadLevelData() {
	}

	#region levelProgress_init
	public void LoadLevelProgression() {
		StartCoroutine(coLoadLevelProgression());
	}
	IEnumerator coLoadLevelProgression() {
		// Dungeon 3 shows the in-development object; any other value hides it.
		if (globalVals.dungeon_current == 3) {
			obj_inDevelopement.SetActive(true);
		} else {
			obj_inDevelopement.SetActive(false);
		}
		// Hides every button first, so buttons that the loops below don't initialize stay hidden.
		foreach (button_level b in listButton_levels) {
			b.gameObject.SetActiveRecursively(false);	
		}
		// Blocks until coCheckForNotifications has dequeued every pending notification, so buttons
		// appear only after all popups have closed.
		while (globalVals.notifyObjs.Count > 0) {
			yield return 0;	
		}
		// Pairs dungeonInfos[i] with listButton_levels[i], so listButton_levels needs at least as
		// many entries. The other version builds only indices 0 and 1; with five dungeons, three
		// stay hidden.
		if (gameState.Instance.gameVersion == GAMEVER.full) {
			for (int i = 0; i < res.dungeonInfos.Count; i++) {
				dungeon_infoClass d = res.dungeonInfos[i];
				d.dBtn = listButton_levels[i];
				d.dBtn.INI(i);
				d.dBtn.render(false);
			}
		} else {
			for (int i = 0; i < 2; i++) {
				dungeon_infoClass d = res.dungeonInfos[i];
				d.dBtn = listButton_levels[i];
				d.dBtn.INI(i);
				d.dBtn.render(false);
			}
		}
	}
	#endregion

	#region bg_appearance
	public IEnumerator StartGlobalMap(float timer = 1f) {
		// Music starts only when no "gameMusic" clip is registered, so coming back to the map
		// doesn't restart a track that is already playing.
		if(!soundManager.clipsInDictionary.ContainsKey("gameMusic")){
		soundManager.playMusic(res.music["music_map"], "gameMusic", true, true, 0);
		soundManager.FadeMusic("gameMusic",0.1f,0.8f,1f,null,EasingType.Sine,Easing.EaseOut);
		}
		MeatBarHandler.Instance.CheckMeatSupplies();
		if(gameState.Instance.gamePlatformType == GAMEPLATFORMTYPE.local) {
			btn_shop.SetActive(false);
		}
		// With the ship intro pending the shop button keeps its current state; otherwise it is
		// shown, except on the local store where it stays hidden.
		if (globalVals.notifyInfo_bools["notify_shipIntro"]) {
			ShipIntroScript.Instance.SetShip();
		} else if (gameState.Instance.gamePlatformType != GAMEPLATFORMTYPE.local) {
			btn_shop.SetActive(true);
		}
		Instance.sound_land.SetActive(true);
		Instance.sound_sea.SetActive(true);
		Instance.sound_wind.SetActive(true);
		gameState.Instance.gameStateType = GAMESTATE_ENUM.menu;
		gameState.Instance.boolEventHandler("notify_afp");
		heroIcon.SetSprite(globalVals.heroData.hIconId);
		// Awake handlers run immediately, and start handlers run after timer seconds (one second
		// by default), so the value changes appear once the map is already up.
		if (Messenger.eventTable.ContainsKey("globalMap_AwakeEvents")) {
			Messenger.Broadcast("globalMap_AwakeEvents");
		}
		yield return new WaitForSeconds(timer);
		if (Messenger.eventTable.ContainsKey("globalMap_StartEvents")) {
			Messenger.Broadcast("globalMap_StartEvents");
		}
		// Must follow the start broadcast, because ChangeGoldAmount and ChangeHeartContainers read
		// TempGameVals; clearing earlier would show zero changes.
		TempGameVals.Clear();
		globalVals.SaveData();
	}

	public void OpenDungeon(dungeon_infoClass dInfo) {
		// Stores the info globally before broadcasting, so listeners can read it either from the
		// argument or from globalVals.dInfo.
		globalVals.dInfo = dInfo;
		Messenger.Broadcast<dungeon_infoClass>("dungeonMenu_open", globalVals.dInfo);
	}
	#endregion



	#region state_menu
	public void shutDownGlobalMap() {
		gameObject.SetActiveRecursively(false);
		dungeonMenu.gameObject.SetActiveRecursively(false);
		Camera.main.gameObject.GetComponent<AudioListener>().enabled = true;
		Camera.main.transform.position = new Vector3(0f, 0f, -100f);
	}

	public void ChangeGoldAmount() {
		// A zero gold change is skipped, while ChangeHeartContainers sends its value even when it
		// is zero.
		if (TempGameVals.goldAmount == 0) return;
		GlobalGUI.Instance.ChangeValue("ChangeGoldAmount", TempGameVals.goldAmount);
	}

	public void LostMeat() {
		if(TempGameVals.meatUsed == 0) return;
		GlobalGUI.Instance.ChangeValue("remove_meatValueGUI",TempGameVals.meatUsed);
	}

	public void ChangeHeartContainers() {
		GlobalGUI.Instance.ChangeValue("ChangeHeartAmount",TempGameVals.heartsUsed);
	}

	void CheckForNotifications() {
		StartCoroutine(coCheckForNotifications());
	}
	/// <summary>
	/// The count is taken once after a one-second delay. Entries queued during the loop wait for a
	/// later pass.
	/// </summary>
	IEnumerator coCheckForNotifications() {
		yield return new WaitForSeconds(1f);
		int amount = globalVals.notifyObjs.Count;
		for (int i = 0; i < amount; i++) {
			// Uses a preloaded prefab from res.gamePrefabs when its ID is present, otherwise loads
			// "prefabs/<id>" from Resources.
			string notifyID = globalVals.notifyObjs.Peek();
			GameObject prefab = null;
			if(res.gamePrefabs.ContainsKey(notifyID)) {
				prefab = res.gamePrefabs[globalVals.notifyObjs.Peek()];
			} else {
				prefab = (GameObject)Resources.Load("prefabs/"+notifyID);	
			}
			GameObject o = Instantiate(prefab, new Vector3(320f, 480f, 0f), Quaternion.identity) as GameObject;
			// Waits until the spawned popup destroys itself, and only then dequeues, which keeps
			// coLoadLevelProgression waiting until the last popup is gone.
			while (o != null){
				yield return 0;	
			}
			globalVals.notifyObjs.Dequeue();
			yield return new WaitForSeconds(0.2F);
		}
		globalVals.pasivePerks.Clear();
	}
	public void LoadGUI() {
		// Taps are blocked while the bar tweens. The tween callback and the 0.2s Invoke both call
		// allowToTap to unblock them.
		globalVals.notAllowedToTapGlobal = true;
		// Drops any running tween entry for bar_gui so the new move doesn't conflict with an
		// earlier one.
		Tween.transfromVals.Remove(bar_gui);
		Tween.MoveLerp(bar_gui, bar_gui.localPosition, new Vector3(1.25f, 0, 100f), 0.2F, allowToTap, EasingType.Sine, Easing.EaseOut);
		Tween.Scale(btn_options, 0f,1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		GlobalGUI.Instance.INI_UP_Stats();
		Invoke("allowToTap", 0.2f);
	}

	private void allowToTap() {
		globalVals.notAllowedToTapGlobal = false;
	}
	#endregion state_menu
	

	void press_mapMenu_gameCenter() {
	}

	#region inputHandle()
	void Update() {
	}

	/// <summary>
	/// Counts a press as a tap only if the pointer moved less than 300 in squared pixels (about
	/// 17.3 pixels). A 10,10 move gives 200 and clicks; a 15,15 move gives 450 and is ignored. The
	/// hit collider must carry a button_level, and pressHolder blocks another click for 0.15
	/// seconds.
	/// </summary>
	void checkPress() {
		if (Input.GetMouseButtonDown(0)) {
			posTap_down = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0)) {
			Vector2 posTap_up = Input.mousePosition;
			if (Vector2.SqrMagnitude(posTap_down - posTap_up) < 300) {
				Ray ray = Camera.main.ScreenPointToRay(posTap_up);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity, globalMap_layerMask)) {
					// Only layer 0 accepts map taps; an open overlay such as the idol popup sets
					// the layer to 1.
					if(gameState.Instance.gameLayer == 0) {
						if(!pressHolder && !globalVals.notAllowedToTapGlobal) {
							hit.collider.GetComponent<button_level>().click();
							pressHolder = true;
							Invoke("UnHoldPress",0.15f);
						}
					}
				}
			}
		}
	}

	void UnHoldPress() {
		pressHolder = false;
	}
	#endregion inputHandle()
}

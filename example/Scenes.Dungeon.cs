using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The dungeon menu of the map, the "dungeon" level and the prefabs a run spawns.
public static partial class Scenes
{
	// The map's dungeon panel: menu_preperation and DungeonMenu on one object, sharing the gate doors. The panel
	// (selfTransform) and the black backdrop start hidden; the menu's listeners stay on while the panel closes.
	static menu_preperation DungeonMenu()
	{
		GameObject root = new GameObject("dungeonMenu");
		menu_preperation prep = root.AddComponent<menu_preperation>();
		prep.gameDoors.AddComponent<Animation>();
		DungeonMenu menu = root.AddComponent<DungeonMenu>();
		Replace(menu, "GameDoors", prep.gameDoors);
		Get<tk2dBaseSprite>(menu, "Sprite_bgBlack").gameObject.SetActive(false);

		GameObject panel = Child("panel", root.transform, new Vector3(0, 1020, -1));
		Replace(menu, "selfTransform", panel.transform);
		GameObject progress = Child("progress", panel.transform, Vector3.zero);
		GameObject states = Child("states", panel.transform, Vector3.zero);
		Replace(menu, "obj_progress", progress);
		Replace(menu, "obj_states", states);
		Part<tk2dTextMesh>(menu, "TMesh_DungeonLeib", panel.transform, new Vector3(320, 820, 0));
		Part<tk2dTextMesh>(menu, "TMesh_Tips", panel.transform, new Vector3(320, 300, 0));
		Part<tk2dTextMesh>(menu, "TMesh_DungeonFloorAmount", progress.transform, new Vector3(320, 480, 0));
		Part<tk2dTiledSprite>(menu, "sprite_bar", progress.transform, new Vector3(156, 410, 0));
		Part<tk2dTextMesh>(menu, "TMesh_ScoreAmount", states.transform, new Vector3(320, 560, 0));
		Part<tk2dTextMesh>(menu, "TMesh_MonsterKilledAmount", states.transform, new Vector3(320, 500, 0));
		Part<tk2dTextMesh>(menu, "TMesh_maxLevels", states.transform, new Vector3(320, 440, 0));
		Button("btn_start", panel.transform, new Vector3(320, 150, 0), "dungeonMenu_start");
		Button("btn_back", panel.transform, new Vector3(100, 150, 0), "dungeonMenu_back");
		Button("btn_switch", panel.transform, new Vector3(540, 150, 0), "dungeonMenu_switchMenu");
		panel.SetActive(false);
		PrepPages(prep, panel.transform);
		return prep;
	}

	// The dungeon level. Wake-up order as the scene has it: the camera and the controllers before the HUD that
	// reads them, the gates last, as they hide themselves on waking.
	static void Dungeon()
	{
		LevelCamera();

		new GameObject("gameController") { tag = "gc" }.AddComponent<gameController>();
		GameObject game = new GameObject("game");
		GameObject gui = Child("!gui", game.transform, Vector3.zero);
		Child("val_mana", Child("hero", gui.transform, new Vector3(455, 820, 0)).transform, Vector3.zero).AddComponent<tk2dTextMesh>();
		GameObject tip = Child("chooseTargetTip", gui.transform, new Vector3(320, 880, 0));
		Set(Text(tip, "words", "chooseTarget"), "prerendered", true);
		Child("gates", gui.transform, Vector3.zero);
		guiController g = gui.AddComponent<guiController>();
		Replace(g, "chooseTargetTip", tip);
		g.txt_hero_hp.transform.localPosition = new Vector3(128, 800, 0);
		g.txt_hero_val.transform.localPosition = new Vector3(128, 765, 0);
		g.txt_hero_at.transform.localPosition = new Vector3(128, 730, 0);
		g.txt_goldAmount.transform.localPosition = new Vector3(35, 928, 0);
		g.txt_dungeon_number.transform.localPosition = new Vector3(320, 928, 0);
		g.levelDoorBtn = Button<simpleButton>("btn_nextLevel", gui.transform, new Vector3(580, 130, 0), "menu_moveNextLevel").GetComponent<simpleButton>();

		new GameObject("battleManager").AddComponent<battleManager>();
		new GameObject("SpellController").AddComponent<SpellController>();
		InventoryController inv = new GameObject("InventoryController").AddComponent<InventoryController>();
		for (int i = 0; i < 2; i++)
		{
			GameObject slot = Child("inventory_" + i, inv.transform, new Vector3(470 + 90 * i, 880, 0));
			ButtonInventory b = slot.AddComponent<ButtonInventory>();
			b.numID = i;
			b.selfPosition = slot.transform.position;
			inv.inventory_items.Add(b);
		}
		DungeonExtras(inv);
		new GameObject("cardController").AddComponent<cardController>();
		new GameObject("controller_inventory").AddComponent<controller_inventory>();
		GameObject hero = new GameObject("hero");
		hero.AddComponent<heroGUI>();
		hero.AddComponent<HeroClass>();

		GameObject gates = new GameObject("inGameGates");
		gates.AddComponent<Animation>();
		inGameGates ig = gates.AddComponent<inGameGates>();
		Set(ig, "locTxt", Text(gates.transform, "locTxt", "words", "Dungeon"));
		OptionsAndGlossary(g);
	}

	// The end of a run: its score and spoils, and the doors back to the map (a root, as they outlive the level).
	static void GameOver()
	{
		LevelCamera();
		GameObject doors = new GameObject("bg_doors");
		doors.AddComponent<Animation>();
		GameObject screen = new GameObject("gameOver");
		screen.SetActive(false);
		menu_gameOver_infinite m = screen.AddComponent<menu_gameOver_infinite>();
		Replace(m, "bg_doors", doors);
		Sprites(m, "bg_splash");
		Get<GameObject>(m, "obj_newRecord").AddComponent<tk2dTextMesh>();
		Part<tk2dTextMesh>(m, "tMesh_score", screen.transform, new Vector3(320, 700, 0));
		Part<tk2dTextMesh>(m, "tMesh_statisticValues", screen.transform, new Vector3(400, 500, 0));
		Part<Transform>(m, "transformPerks", screen.transform, new Vector3(320, 400, 0));
		Part<Transform>(m, "transformSpoils", screen.transform, new Vector3(320, 300, 0));
		m.obj_notify.SetActive(false);
		Button("btn_return", screen.transform, new Vector3(320, 120, 0), "gameOverInfinite_returnToMenu");
		BadgeSlots(screen.transform);
		GameObject spoils = Child("spoils", screen.transform, new Vector3(320, 480, -20));
		spoils.AddComponent<menu_spoils>();
		screen.SetActive(true);
	}

	// What a run spawns that its code reads after instantiating it.
	static void DungeonPrefabs()
	{
		GameObject block = Prefab("prefabs/block");
		block.AddComponent<BoxCollider>().size = new Vector3(110, 110, 1);
		GameObject sprite = Child("sprite", block.transform, Vector3.zero);
		sprite.AddComponent<MeshRenderer>();
		sprite.AddComponent<tk2dSprite>();

		// Pools whose copies the code draws or writes on; what flies or fades goes back to its pool by itself.
		foreach (string id in new[] { "sprite", "cross", "coin", "sword", "hex_heart", "hex_mana", "hex_carrot" })
			Pooled(id, 0).AddComponent<tk2dSprite>();
		foreach (string id in new[] { "weapon", "damageFlow", "DamageFlowEnemy", "box_death", "tileDieMetallPool", "trapDamage", "kniveThroughing", "dragon_egg" })
			Pooled(id, 1).AddComponent<tk2dSprite>();
		Pooled("textObject", 2).AddComponent<tk2dTextMesh>();
		GameObject bubble = Pooled("bubbleSpeech", 2);
		bubble.AddComponent<Animation>();
		bubble.AddComponent<bubblespeech>();
		Child("spr", Pooled("crystall", 0).transform, Vector3.zero).AddComponent<tk2dSprite>();
		// Every effect of the pools (resLoader's list) plays its particles for a second and goes back to its pool;
		// the altar sparks and the sleep cloud loop until the code ends them, the flows fly where the code sends them.
		foreach (string id in (string[])typeof(resLoader).GetField("poolIDs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
			if (id.StartsWith("efx_")) Effect(Pooled(id, 0));
		foreach (string id in new[] { "efx_altarHealSpark", "efx_altarManaSpark", "efx_altarSkills", "efx_sleep" })
			Set(Prefab("effects/" + id).GetComponent<effectHandler>(), "isLoop", true);
		foreach (string id in new[] { "efx_redFlow", "efx_greyFlow", "efx_blueFlow", "efx_yellowFlow", "efx_coinsMove", "efx_deadTotem" })
			Prefab("effects/" + id).AddComponent<tk2dSprite>();
		foreach (string id in new[] { "efx_redFlow", "efx_greyFlow", "efx_blueFlow", "efx_yellowFlow", "efx_coinsMove" })
			Prefab("effects/" + id).AddComponent<movingEffectHandler>();
		Effect(Prefab("effects/efx_blink_goldenBlock"));
		Effect(Prefab("effects/efx_ressurection"));

		GameObject price = Pooled("valuePriceAnimation", 1f);
		price.AddComponent<tk2dAnimationAdapter>();
		Text(price, "null", "");

		GameObject monster = Prefab("prefabs/monsterPrefab");
		monster.AddComponent<monsterGUI>();
		MonsterClass mc = monster.AddComponent<MonsterClass>();
		monsterPrefab mp = monster.AddComponent<monsterPrefab>();
		mp.parObj.AddComponent<Animation>();
		mp.MonsterClass = mc;
		mc.monsterPrefabParent = mp;
		foreach (string id in new[] { "menus/notify_enemy", "menus/notify_battle" })
			Notice(id);
		foreach (string id in new[] { "menus/tutor_gameKey", "menus/tutor_idol", "menus/tutor_firstMonster", "menus/tutor_firstAlly" })
			Texts(Prefab(id).AddComponent<TutorHandler>(), "tMesh_text");

		// What opened tiles hold. Things tapped through their tile carry no collider; a chest, a scroll and a
		// curse card take their own taps.
		foreach (string id in new[] { "hex_bag", "hex_banner", "DungeonKey" })
			Prefab("prefabs/" + id).AddComponent<tk2dSprite>();
		Prefab("prefabs/buff_show").AddComponent<ShowBuffVal>();
		Prefab("prefabs/buff_show").AddComponent<movingEffectHandler>();
		Prefab("prefabs/showVal").AddComponent<showVal>();
		Prefab("prefabs/icon_spoil").AddComponent<icon_spoil>();
		Prefab("prefabs/objIcon").AddComponent<tk2dSprite>();
		Prefab("prefabs/objIcon").AddComponent<ObjIcon>();
		Prefab("prefabs/idol").AddComponent<idol>();
		Prefab("prefabs/hex_ally").AddComponent<Ally>();
		Prefab("prefabs/hex_portal").AddComponent<tk2dSprite>();
		Prefab("prefabs/hex_portal").AddComponent<hex_portal>();
		Prefab("prefabs/prefab_traitInfo").AddComponent<TraitInfoClass>();
		Prefab("prefabs/itemSpoil").AddComponent<LootSpoilScript>();
		Tapped(Prefab("prefabs/itemSpoil"), "TakeItem");
		GameObject icon = Pooled("icon_gameOverSprite", 0);
		icon.AddComponent<tk2dSprite>();
		Child("t", icon.transform, new Vector3(20, -20, -1)).AddComponent<tk2dTextMesh>().gameObject.SetActive(false);
		Prefab("prefabs/resIndicator").AddComponent<resIndicator>();
		Prefab("prefabs/hex_scroll").AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		Prefab("prefabs/hex_scroll").AddComponent<Scroll_spell>();
		GameObject door = Pooled("greedyDoor", 0);
		door.AddComponent<GreedyDoorHandler>();
		Tapped(door, "Clicked");
		GameObject chest = Prefab("prefabs/chestPrefab");
		chest.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		Part<FallenChestCinematics>(chest.AddComponent<Chest>(), "cin", chest.transform, Vector3.zero).gameObject.AddComponent<Animation>();
		Prefab("prefabs/hex_curse").AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		Prefab("prefabs/hex_curse").AddComponent<hex_curse>();
		Notify_curse curse = Prefab("prefabs/curse_notify").AddComponent<Notify_curse>();
		Sprites(curse, "bg");
		Texts(curse, "tMesh_text");

		// The menus a run queues over the board, each closed by its own buttons or a tap.
		foreach (string id in new[] { "menus/menu_reward", "menus/notify_notEnoughMana", "menus/notify_firstSpoil", "menus/notify_crystals" })
			Notice(id);
		// Closed, the resurrection menu ends the run (the event gameController listens to for it).
		Set(Notice("menus/menu_ressurection"), "ACTIONID", "event_BadGameOverInfinite");
		Dialog<Event_savedGame>("prefabs/event_savedGame", Vector3.zero, "EventSave_continueGame", "EventSave_newGame");
		Menu_tavern tavern = Prefab("menus/menu_tavern").AddComponent<Menu_tavern>();
		Backdrop(tavern, "obj_bg");
		Transform tavernMenu = Get<GameObject>(tavern, "obj_menu").transform;
		string[] tavernIDs = { "Tavern_AddHp", "Tavern_AddSh", "Tavern_AddMana", "Tavern_close" };
		for (int i = 0; i < tavernIDs.Length; i++)
			Button("btn_" + tavernIDs[i], tavernMenu, new Vector3(-240 + 160 * i, -200, 0), tavernIDs[i]);
		PerkShop("menus/menu_goblinShop");
		PerkShop("menus/menu_choosePerk");
		SimpleItemNotify item = Prefab("menus/menu_simpleItemNotify").AddComponent<SimpleItemNotify>();
		Backdrop(item, "bg");
		DialogHandlerAnalog keeper = Prefab("menus/dialog_gateKeeperFirstKey").AddComponent<DialogHandlerAnalog>();
		Child("part_0", Get<GameObject>(keeper, "parent").transform, Vector3.zero);
		Set(keeper, "EndActionID", "GenerateMasterChest");
		Set(keeper, "actionID", "");

		Prefab("prefabs/cursor_item").AddComponent<CursorItem>();
		Dialog<Event_BuyGoldenMeat>("prefabs/event_lackOfMeat", new Vector3(320, 480, 0), "EventDialog_buyGoldenMeat", "EventDialog_exit");
		DungeonExtraPrefabs();
	}

	// A pool's prefab (res.pools[id]) whose copies (with a time) go back to the pool after it, as their animation ends.
	static GameObject Pooled(string id, float timer)
	{
		GameObject go = Prefab((id.StartsWith("efx_") ? "effects/" : "prefabs/") + id);
		if (timer > 0) go.AddComponent<poolHandler>().timer = timer;
		return go;
	}

	// The perk shop (goblinSpellShop): three perk icons taken with a tap (their tk2d items), a button that learns
	// the chosen one.
	static void PerkShop(string path)
	{
		goblinSpellShop shop = Prefab(path).AddComponent<goblinSpellShop>();
		Backdrop(shop, "bg");
		Texts(shop, "tMesh_description");
		Transform menu = Get<GameObject>(shop, "obj_shop").transform;
		for (int i = 0; i < 3; i++)
		{
			ButtonGamePerk perk = Child("perk_" + i, menu, new Vector3(-150 + 150 * i, 0, 0)).AddComponent<ButtonGamePerk>();
			Get<tk2dUIItem>(perk, "uiItem").gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			shop.skill_list.Add(perk);
		}
		speech_handler speech = Part<speech_handler>(shop, "goblinSpeech", menu, new Vector3(0, 200, 0));
		Set(speech, "LOCID", "words");
		Set(speech, "LOC_WordsID", "goblinShop");
		Button("btn_learn", menu, new Vector3(0, -200, 0), "menu_goblinShopEnd");
	}

	// A part the user taps through its tk2d item, which sends the named message to the part's behaviours.
	static void Tapped(GameObject go, string method)
	{
		go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = go;
		item.SendMessageOnClickMethodName = method;
	}

	// A particle effect that plays for a second (effectHandler returns it to its pool or destroys it).
	static void Effect(GameObject go)
	{
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.duration = ps.startLifetime = 0.5f;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<effectHandler>();
	}

	// A first-time notice (NotifyMessenger_handler): a backdrop and a page, closed by its button's next page.
	static NotifyMessenger_handler Notice(string path)
	{
		GameObject root = Prefab(path);
		Child("bg_black", root.transform, Vector3.zero).AddComponent<tk2dSprite>();
		GameObject bg = Child("bg", root.transform, new Vector3(320, 480, 0));
		Child("part_0", bg.transform, Vector3.zero);
		Button("btn_choose", bg.transform, new Vector3(0, -150, 0), "notify_nextPage");
		return root.AddComponent<NotifyMessenger_handler>();
	}

	// A paged event dialog (EventDialogHandler): a backdrop, one page and its buttons, which slide 265 down into
	// place and answer on the layer the dialog raises; origin is where the dialog's code puts it (under the camera
	// unless it moves itself).
	static T Dialog<T>(string path, Vector3 origin, params string[] actionIDs) where T : EventDialogHandler
	{
		GameObject root = Prefab(path);
		T d = root.AddComponent<T>();
		Get<GameObject>(d, "bgSplash").AddComponent<tk2dSprite>();
		Child("part_0", Get<GameObject>(d, "parent").transform, Vector3.zero);
		EventDialog_btnsController c = Child("btns", root.transform, Vector3.zero).AddComponent<EventDialog_btnsController>();
		Set(d, "btnsController", c);
		Transform send = Get<Transform>(c, "t_send");
		send.localPosition = new Vector3(-origin.x, 200 + 265 - origin.y, 0);
		for (int i = 0; i < actionIDs.Length; i++)
		{
			button_scale b = Button<button_scale>("btn_" + actionIDs[i], send, new Vector3(320 + 200 * (i - (actionIDs.Length - 1) / 2f), 0, 0), actionIDs[i]).GetComponent<button_scale>();
			b.button_layer = 1;
			c.btns.Add(b);
		}
		return d;
	}
}

using System.Collections.Generic;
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
		return prep;
	}

	// The dungeon level. Wake-up order as the scene has it: the camera and the controllers before the HUD that
	// reads them, the gates last, as they hide themselves on waking.
	static void Dungeon()
	{
		GameObject cam = NewCamera();
		cam.AddComponent<cameraScript>();
		cam.AddComponent<tween>();

		new GameObject("gameController") { tag = "gc" }.AddComponent<gameController>();
		GameObject game = new GameObject("game");
		GameObject gui = Child("!gui", game.transform, Vector3.zero);
		Child("val_mana", Child("hero", gui.transform, new Vector3(455, 820, 0)).transform, Vector3.zero).AddComponent<tk2dTextMesh>();
		Child("gates", gui.transform, Vector3.zero);
		guiController g = gui.AddComponent<guiController>();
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
		new GameObject("cardController").AddComponent<cardController>();
		new GameObject("controller_inventory").AddComponent<controller_inventory>();
		new GameObject("BadgeListener").AddComponent<BadgeListener>();
		GameObject hero = new GameObject("hero");
		hero.AddComponent<heroGUI>();
		hero.AddComponent<HeroClass>();

		GameObject gates = new GameObject("inGameGates");
		gates.AddComponent<Animation>();
		inGameGates ig = gates.AddComponent<inGameGates>();
		Set(ig, "locTxt", Text(gates.transform, "locTxt", "words", "Dungeon"));
		OptionsAndGlossary(g);
	}

	// What a run spawns that its code reads after instantiating it.
	static void DungeonPrefabs()
	{
		GameObject block = Prefab("prefabs/block");
		block.AddComponent<BoxCollider>().size = new Vector3(110, 110, 1);
		GameObject sprite = Child("sprite", block.transform, Vector3.zero);
		sprite.AddComponent<MeshRenderer>();
		sprite.AddComponent<tk2dSprite>();

		// Pools whose copies the code draws or writes on; effects go back to their pool once played.
		foreach (string id in new[] { "sprite", "cross", "coin", "weapon", "sword", "hex_heart", "hex_mana", "hex_carrot", "efx_deadTotem" })
			Pooled(id, 0).AddComponent<tk2dSprite>();
		Pooled("textObject", 0).AddComponent<tk2dTextMesh>();
		Child("spr", Pooled("crystall", 0).transform, Vector3.zero).AddComponent<tk2dSprite>();
		foreach (string id in new[] { "efx_redFlow", "efx_greyFlow", "efx_blueFlow", "efx_yellowFlow", "efx_coinsMove" })
		{
			GameObject flow = Pooled(id, 0);
			flow.AddComponent<tk2dSprite>();
			flow.AddComponent<movingEffectHandler>();
		}
		foreach (GameObject tutor in new[] { Prefab("menus/tutor_gameKey"), Prefab("menus/tutor_idol") })
			Set(tutor.AddComponent<TutorHandler>(), "tMesh_text", Text(tutor.transform, "text", "null", ""));

		GameObject price = Pooled("valuePriceAnimation", 1f);
		price.AddComponent<tk2dAnimationAdapter>();
		Text(price, "null", "");

		Prefab("prefabs/cursor_item").AddComponent<CursorItem>();
		Dialog<Event_BuyGoldenMeat>("prefabs/event_lackOfMeat", new Vector3(320, 480, 0), "EventDialog_buyGoldenMeat", "EventDialog_exit");
	}

	// A pool's prefab (res.pools[id]) whose copies (with a time) go back to the pool after it, as their animation ends.
	static GameObject Pooled(string id, float timer)
	{
		GameObject go = Prefab((id.StartsWith("efx_") ? "effects/" : "prefabs/") + id);
		if (timer > 0) go.AddComponent<poolHandler>().timer = timer;
		return go;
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

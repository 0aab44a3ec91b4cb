using System;
using UnityEngine;

// The map's menus: the hero choice (its map button and the "chooseHero" level), the tavern and pet pages of
// the dungeon menu, and the pop-ups they open.
public static partial class Scenes
{
	// On the map: the screen switcher (hero choice and shop), the hero button and the gold counter that takes the map
	// menus' global_changeGold.
	static void MapMenus(GlobalGUI gui)
	{
		new GameObject("menuState").AddComponent<menuState>();
		Button("btn_hero", null, new Vector3(300, 60, 0), "mm_openHeroMenu");
		GoldIndicator(gui.bar_gold);
	}

	// The counter that applies every global_changeGold to the gold and its label.
	static void GoldIndicator(GlobalGUIBar bar)
	{
		bar.selfObject.SetActive(false);
		Replace(bar.selfObject.AddComponent<IndicatorGold>(), "TMesh_gold", bar.tMesh_value);
		bar.selfObject.SetActive(true);
	}

	// The dungeon menu's pages (the panel is still hidden): the tavern (QuestClass, menu_preperation's
	// menu_quest, with the old preparation menu's forward and back buttons, whose ids nothing on the map
	// hears, parked hidden) and the pet menu with its button.
	static void PrepPages(menu_preperation prep, Transform panel)
	{
		GameObject quest = Child("menu_quest", panel, Vector3.zero);
		QuestClass q = quest.AddComponent<QuestClass>();
		prep.menu_quest = quest;
		GameObject old = Child("oldPrepButtons", prep.transform, Vector3.zero);
		old.SetActive(false);
		prep.btnForward = Button("btn_forward", old.transform, Vector3.zero, "none").GetComponent<button>();
		prep.btnBack = Button("btn_back", old.transform, Vector3.zero, "none").GetComponent<button>();
		Button("btn_buyHP", quest.transform, new Vector3(200, 250, 0), "tavern_buyHP");
		Button("btn_buyAT", quest.transform, new Vector3(440, 250, 0), "tavern_buyAT");
		// A picture per hero class, shown for the chosen hero.
		Transform pics = Get<GameObject>(q, "obj_heroPics").transform;
		foreach (object type in Enum.GetValues(typeof(heroValues.TYPE)))
		{
			GameObject pic = Child("hero_" + type, pics, Vector3.zero);
			pic.AddComponent<tk2dSprite>();
			Get<System.Collections.Generic.List<tk2dSpriteFromTexture>>(q, "heroPics").Add(pic.AddComponent<tk2dSpriteFromTexture>());
			pic.SetActive(false);
		}

		Menu_pet pet = Child("petMenu", panel, Vector3.zero).AddComponent<Menu_pet>();
		Replace(pet, "obj_buttonPet", Button("btn_pet", panel, new Vector3(320, 250, 0), "prepMenu_pet"));
		Sprites(pet, "obj_bgSplash");
		Get<GameObject>(pet, "obj_bgSplash").SetActive(false);
		Transform menu = Get<GameObject>(pet, "obj_menu").transform;
		Part<DragonHandler>(pet, "script_dragon", menu, Vector3.zero);
		Replace(pet, "button_carrot", Listener("btn_feed", menu, new Vector3(320, 520, 0), "pet_upgrade"));
		Listener("btn_back", menu, new Vector3(540, 820, 0), "pet_back");
		Listener("btn_attackInfo", menu, new Vector3(160, 640, 0), "pet_attackInfo");
		Listener("btn_speedInfo", menu, new Vector3(320, 640, 0), "pet_speedInfo");
		Listener("btn_critInfo", menu, new Vector3(480, 640, 0), "pet_critInfo");
		foreach (string t in new[] { "tMesh_level", "tMesh_description", "tMesh_carrotVal", "tMesh_valAttack", "tMesh_valSpeed", "tMesh_valCrit", "sprite_bar" })
			Get<Component>(pet, t).transform.parent = menu;
		menu.gameObject.SetActive(false);
	}

	// The "chooseHero" level: the hero card and name, arrows, the skills and attributes panes, the perk
	// slot pop-up's button, the choose button, and the gold bar sliding in with its global_changeGold counter.
	static void ChooseHero()
	{
		NewCamera();
		GameObject root = new GameObject("chooseHero");
		root.SetActive(false);
		Menu_ChooseHero m = root.AddComponent<Menu_ChooseHero>();
		Sprites(m, "bg_splash");
		Transform bar = Part<Transform>(m, "bar_gui", root.transform, new Vector3(0, 230, 0));
		GoldIndicator(Bar("bar_gold", bar, 60, false));
		Get<GameObject>(m, "lockInfo").transform.localPosition = new Vector3(320, 300, 0);
		Get<tk2dTextMesh>(m, "tMesh_lockInfo").transform.parent = Get<GameObject>(m, "lockInfo").transform;

		Button("btn_left", root.transform, new Vector3(80, 480, 0), "chooseHero_left");
		Button("btn_right", root.transform, new Vector3(560, 480, 0), "chooseHero_right");
		m.btn_skills = Listener("btn_skills", root.transform, new Vector3(160, 200, 0), "showHeroClassInfo");
		m.btn_skills.gameObject.AddComponent<ButtonRender>().selfSprite = m.btn_skills.gameObject.AddComponent<tk2dSprite>();
		Button("btn_atributes", root.transform, new Vector3(320, 200, 0), "showHeroAtributesInfo");
		Button("btn_perkSlot", root.transform, new Vector3(480, 200, 0), "upgrageHero_perks");
		Replace(m, "button_choose", Listener("btn_choose", root.transform, new Vector3(320, 80, 0), "ChooseHero"));

		// The skills pane: a perk icon per level that brings a perk, tapped through its tk2d item.
		GameObject skills = Get<GameObject>(m, "skillMenu");
		skills.AddComponent<Menu_Skill>();
		int x = 160;
		foreach (int level in new[] { 2, 4, 6 })
		{
			GameObject icon = Child("perk_" + level, skills.transform, new Vector3(x, 640, 0));
			x += 160;
			icon.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			tk2dUIItem item = icon.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = icon;
			item.SendMessageOnClickMethodName = "ClickIcon";
			Set(icon.AddComponent<Button_HeroPerk>(), "level", level);
		}
		skills.SetActive(false);
		Get<GameObject>(m, "atributesMenu").SetActive(false);
		Get<GameObject>(m, "atributesMenu").AddComponent<Menu_Atributes>();
		root.SetActive(true);
	}

	static void MapMenuPrefabs()
	{
		// The perk slot pop-up: the prices, the buy button (shown when affordable) and the exit, on the
		// layer the pop-up raises.
		GameObject perks = Prefab("prefabs/notify_upgradePerks");
		Menu_UpgradePerks u = perks.AddComponent<Menu_UpgradePerks>();
		Sprites(u, "bg");
		Transform menu = Get<GameObject>(u, "objMenu").transform;
		GameObject buy = Button<button_scale>("btn_upgrade", menu, new Vector3(-100, -150, 0), "bag_upgradePerk");
		Replace(u, "btn_upgrade", buy);
		GameObject exit = Button<button_scale>("btn_exit", menu, new Vector3(100, -150, 0), "bag_upgradeExit");
		buy.GetComponent<button_scale>().button_layer = exit.GetComponent<button_scale>().button_layer = 1;

		// The notices a cleared dungeon queues for the map (the hero it unlocks, the next dungeon); each closes itself.
		Prefab("prefabs/notify_newHero").AddComponent<NewHeroNotificator>();
		Prefab("prefabs/efx_towerLeib").AddComponent<globalMapNotifactorNew>();

		// The tavern's first-visit notice: one page; its button closes it and sends the first-run gold.
		GameObject note = Prefab("menus/notify_firstStartDungeon");
		NotifyMessenger_handler n = note.AddComponent<NotifyMessenger_handler>();
		Set(n, "ACTIONID", "AddFirstDungeon_gold");
		Set(n, "isCentered", false);
		Child("bg_black", note.transform, Vector3.zero).AddComponent<tk2dSprite>();
		Transform bg = Child("bg", note.transform, Vector3.zero).transform;
		Child("part_0", bg, Vector3.zero);
		Button("btn_choose", bg, new Vector3(0, -150, 0), "notify_nextPage");
	}
}

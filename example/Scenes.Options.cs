using System.Collections.Generic;
using UnityEngine;

// The options menu with its credits (map and dungeon), the dungeon's glossary, the game-over screen's badges, and the
// notices and dialogs the map shows.
public static partial class Scenes
{
	// The options pop-up (menu_options), hidden: a backdrop and a panel whose colliders carry the tag "btn_1", so a
	// tap on them keeps it open and any other tap closes it. The map's has the two social links; the dungeon's has
	// the tutorial replay box instead (the map replays the tutorial from its dungeon menu). The credits are a hidden
	// sibling, as the dungeon opens its options recursively.
	static GameObject Options(Transform parent, bool inGame)
	{
		GameObject root = Child("options", parent, Vector3.zero);
		root.SetActive(false);
		menu_options o = root.AddComponent<menu_options>();
		Get<GameObject>(o, "bg").AddComponent<tk2dSprite>();
		GameObject panel = Child("menu", root.transform, new Vector3(320, 480, -30));
		panel.AddComponent<BoxCollider>().size = new Vector3(440, 640, 1);
		panel.tag = "btn_1";
		Replace(o, "menu", panel);
		List<button_scale> btns = Get<List<button_scale>>(o, "btns");
		btns.Add(Tagged<button_scale>("btn_music", panel.transform, new Vector3(-100, 200, -1), "press_optionsMusic", "btn_1"));
		btns.Add(Tagged<button_scale>("btn_sounds", panel.transform, new Vector3(100, 200, -1), "press_optionsSounds", "btn_1"));
		if (inGame) Replace(o, "obj_checker", Child("checker", Tagged<button_scale>("btn_tutorial", panel.transform, new Vector3(0, 0, -1), "options_tutorialActivator", "btn_1").transform, Vector3.zero));
		else
		{
			Get<List<GameObject>>(o, "btns_social").Add(Tagged<button_scale>("btn_facebook", panel.transform, new Vector3(-100, 0, -1), "press_optionsOpenFacebook", "btn_1").gameObject);
			Get<List<GameObject>>(o, "btns_social").Add(Tagged<button_scale>("btn_twitter", panel.transform, new Vector3(100, 0, -1), "press_optionsTwitter", "btn_1").gameObject);
		}
		Tagged<button_scale>("btn_credits", panel.transform, new Vector3(0, -200, -1), "press_optionsCredits", "btn_1");

		// The credits: a bar of links that scrolls up by itself, and the exit, which lies over the options panel.
		GameObject credits = Child("credits", parent, new Vector3(0, 0, -40));
		credits.SetActive(false);
		creditBars c = credits.AddComponent<creditBars>();
		Replace(o, "credits", credits);
		Replace(c, "options", panel);
		Transform bar = Get<Transform>(c, "bar");
		string[] links = { "open_toolkit", "open_unity3d", "open_dravolor", "open_norvenex", "open_prime" };
		for (int i = 0; i < links.Length; i++) Tagged<button_scale>(links[i], bar, new Vector3(470, 700 - 100 * i, 0), links[i], "creditsBtn");
		Tagged<button_scale>("btn_exit", credits.transform, new Vector3(320, 200, 0), "exit_credits", "creditsBtn");
		return root;
	}

	static T Tagged<T>(string name, Transform parent, Vector3 localPosition, string actionID, string tag) where T : base_button
	{
		GameObject go = Button<T>(name, parent, localPosition, actionID);
		go.tag = tag;
		return go.GetComponent<T>();
	}

	// The dungeon's options (guiController.obj_pause) and glossary (gameController.obj_glossary), and the two HUD
	// buttons that open them.
	static void OptionsAndGlossary(guiController gui)
	{
		gui.obj_pause = Options(gui.transform, true);
		HudButton("btn_options", gui.transform, new Vector3(600, 940, 0), "press_optionsInGame");
		HudButton("btn_glossary", gui.transform, new Vector3(40, 940, 0), "glossaryOpen");

		GameObject root = Child("glossary", gui.transform.parent, Vector3.zero);
		root.SetActive(false);
		GlossaryHandler g = root.AddComponent<GlossaryHandler>();
		Replace(gameController.Instance, "obj_glossary", root);
		// A backdrop over the board, so a tap on the book opens no tile below.
		GameObject black = Get<GameObject>(g, "bg_black");
		black.AddComponent<tk2dSprite>();
		black.transform.localPosition = new Vector3(320, 480, -40);
		black.AddComponent<BoxCollider>().size = new Vector3(640, 960, 1);
		// The book: its pages (transform_scroll) in a scroll area 8200 longer than the view, a scrollbar on the right
		// whose foot is its end, the reward box and the close button.
		Transform book = Get<GameObject>(g, "bg_book").transform;
		tk2dUIScrollableArea area = Child("pages", book, Vector3.zero).AddComponent<tk2dUIScrollableArea>();
		area.ContentLength = 9000;
		area.VisibleAreaLength = 800;
		Replace(area, "contentContainer", Get<Transform>(g, "transform_scroll").gameObject);
		GameObject bar = Child("scrollbar", book, new Vector3(620, 860, -50));
		area.scrollBar = bar.AddComponent<tk2dUIScrollbar>();
		area.scrollBar.scrollBarLength = 660;
		area.scrollBar.barUIItem = bar.AddComponent<tk2dUIItem>();
		BoxCollider box = bar.AddComponent<BoxCollider>();
		box.center = new Vector3(0, -345, 0);
		box.size = new Vector3(40, 690, 1);
		Part<tk2dTextMesh>(g, "tMesh_descr_reward", Get<GameObject>(g, "obj_reward").transform, new Vector3(320, 300, -50));
		// The close button above the hand of cards (y 62, raised 30 when picked), which answers taps on any layer.
		Button<button_scale>("btn_close", book, new Vector3(320, 200, -50), "glossary_close");
	}

	// A HUD button of tk2d's UI (ButtonListener on its tk2dUIItem): it fires on the press, whatever the game layer.
	static void HudButton(string name, Transform parent, Vector3 localPosition, string actionID)
	{
		GameObject go = Child(name, parent, localPosition);
		go.SetActive(false);
		go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		ButtonListener b = go.AddComponent<ButtonListener>();
		b.ACTION_ID = actionID;
		Replace(b, "uiItem", go.AddComponent<tk2dUIItem>());
		go.SetActive(true);
	}

	// The game-over screen's badge slots (BadgeInfo): a row of five, the first showing the run's first gained badge.
	static void BadgeSlots(Transform screen)
	{
		for (int i = 0; i < 5; i++)
		{
			BadgeInfo b = Child("badge_" + i, screen, new Vector3(80 + 120 * i, 600, 0)).AddComponent<BadgeInfo>();
			b.id = i;
			Part<tk2dTextMesh>(b, "tMesh_name", b.transform, new Vector3(0, 30, 0));
			Part<tk2dTextMesh>(b, "tMesh_goldPrice", b.transform, new Vector3(0, -30, 0));
		}
	}

	// What these spawn: the rate dialog, and the map's notices by the ids the game queues.
	static void MenuPrefabs()
	{
		Event_RateUs rate = Dialog<Event_RateUs>("prefabs/event_rateUs", Vector3.zero, "EventDialog_rateNow", "EventDialog_rateLater", "EventDialog_rateNever");
		Caption(Get<GameObject>(rate, "parent").transform.Find("part_0"), "text", "rateUs", new Vector3(320, 600, 0));

		GameObject hero = Prefab("prefabs/notify_newHero");
		hero.AddComponent<NewHeroNotificator>();
		Caption(hero.transform, "text", "newHero", new Vector3(0, 250, 0));
		GameObject tower = Prefab("prefabs/efx_towerLeib");
		Replace(tower.AddComponent<globalMapNotifactorNew>(), "leib_info", Caption(tower.transform, "leib_info", "towerTaken", Vector3.zero).txt);
		Caption(Notice("prefabs/notify_armor").transform.Find("bg/part_0"), "text", "armor", new Vector3(0, 100, 0));
	}

	// A text of the notices' localization section, filled as it shows.
	static textHandler Caption(Transform parent, string name, string id, Vector3 localPosition)
	{
		textHandler t = Text(parent, name, "notices", id);
		Set(t, "prerendered", true);
		t.transform.localPosition = localPosition;
		return t;
	}
}

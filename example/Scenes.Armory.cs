using UnityEngine;

// The blacksmith of the map's dungeon menu, the "armory" level (equip and repair) and the prefabs they spawn.
public static partial class Scenes
{
	static readonly ARTIFACT_TYPE[] artifactTypes = { ARTIFACT_TYPE.weapon, ARTIFACT_TYPE.armor, ARTIFACT_TYPE.shield, ARTIFACT_TYPE.misc };

	// On the dungeon menu's panel: the relic pieces found (progress page), the blacksmith's button ("prepMenu_Armory",
	// which CraftClass answers) and the armory's tk2d item, whose send-message calls the map's prepMenu_Armory.
	// The blacksmith (CraftClass) stays on the map with its backdrop and panel hidden until it opens; its panel
	// slides to y -20.
	static void Blacksmith(menu_preperation prep, GameObject map)
	{
		Transform menuPanel = prep.transform.Find("panel");
		Part<tk2dTextMesh>(prep.GetComponent<DungeonMenu>(), "TMesh_RelicAmount", menuPanel.Find("progress"), new Vector3(320, 540, 0));
		// Clear of the map's dungeon buttons (y 330-430 from x 110), which answer under the open menu.
		Button("btn_blacksmith", menuPanel, new Vector3(580, 340, 0), "prepMenu_Armory");
		tk2dUIItem armory = UIItem("btn_armory", menuPanel, new Vector3(440, 340, 0));
		armory.sendMessageTarget = map;
		armory.SendMessageOnClickMethodName = "prepMenu_Armory";

		GameObject root = new GameObject("blacksmith");
		CraftClass craft = root.AddComponent<CraftClass>();
		// Its backdrop lies between the dungeon menu and its panel, so the menu's tk2d items take no tap while it is open.
		Backdrop(craft, "obj_bg");
		Get<GameObject>(craft, "obj_bg").transform.localPosition = new Vector3(320, 480, -20);
		Get<GameObject>(craft, "obj_bg").SetActive(false);
		GameObject panel = Get<GameObject>(craft, "obj_armory");
		panel.SetActive(false);
		string[] texts = { "TMesh_name", "TMesh_level", "TMesh_successRate", "TMesh_reagentPrice", "TMesh_goldPrice", "TMesh_DescriptionNarrow", "TMesh_DescriptionWide", "TMesh_indicator_val" };
		for (int i = 0; i < texts.Length; i++)
			Part<tk2dTextMesh>(craft, texts[i], panel.transform, new Vector3(320, 840 - 50 * i, 0));
		for (int i = 0; i < artifactTypes.Length; i++)
		{
			GameObject slot = UIItem("artifact_" + artifactTypes[i], panel.transform, new Vector3(140 + 120 * i, 720, 0)).gameObject;
			ButtonArtifact b = slot.AddComponent<ButtonArtifact>();
			b.artifactType = artifactTypes[i];
			Replace(b, "uiItem", slot.GetComponent<tk2dUIItem>());
			Get<System.Collections.Generic.List<ButtonArtifact>>(craft, "list_btnArtifacts").Add(b);
		}
		Replace(craft, "button_craft", Listener("btn_upgrade", panel.transform, new Vector3(320, 280, 0), "blackSmith_upgrade"));
		Replace(craft, "obj_addRunesButton", Listener("btn_runes", panel.transform, new Vector3(520, 480, 0), "PayRunes_ForRate").gameObject);
		Listener("btn_back", panel.transform, new Vector3(80, 880, 0), "prepMenu_Armory_Back");
		Replace(craft, "prefab_craftEnd", Prefab("prefabs/craftEnd"));
	}

	// A tk2d UI item the mouse hits (80x80).
	static tk2dUIItem UIItem(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Child(name, parent, localPosition);
		go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		return go.AddComponent<tk2dUIItem>();
	}

	// The armory level: a slot per artifact, four a row, in the tap band (y 319-770) that ArmoryClass reads,
	// its forward button ("CraftArtifact") opening the repair menu (craftObj) on layer 2, the exit to the map,
	// and the gold indicator that applies what the repair pays.
	static void Armory()
	{
		LevelCamera();
		IndicatorGold gold = new GameObject("indicatorGold").AddComponent<IndicatorGold>();
		Get<tk2dTextMesh>(gold, "TMesh_gold").transform.position = new Vector3(320, 920, 0);

		GameObject root = new GameObject("armory");
		root.SetActive(false);
		ArmoryClass armory = root.AddComponent<ArmoryClass>();
		Get<GameObject>(armory, "bg").AddComponent<tk2dSprite>();
		Set(armory, "tMesh_ArtifactDescr", Text(root.transform, "tMesh_ArtifactDescr", "null", ""));
		Set(armory, "tMesh_ArtifactTip", Text(root.transform, "tMesh_ArtifactTip", "null", ""));
		for (int i = 0; i < Artifact.ArtifactsInStack.Count; i++)
			armory.invButtons.Add(Child("slot_" + i, root.transform, new Vector3(140 + 120 * (i % 4), 650 - 200 * (i / 4), 0)).AddComponent<Button_artifactItem>());
		button_sprite forward = Button<button_sprite>("btn_forward", root.transform, new Vector3(480, 200, 0), "CraftArtifact").GetComponent<button_sprite>();
		forward.button_layer = 1;
		Set(armory, "btnForward", forward);
		Button("btn_exit", root.transform, new Vector3(160, 200, 0), "ArmoryExit").GetComponent<button>().button_layer = 1;

		GameObject repair = Child("menu_repair", root.transform, Vector3.zero);
		repair.SetActive(false);
		Menu_repair r = repair.AddComponent<Menu_repair>();
		Get<GameObject>(r, "bg").AddComponent<tk2dSprite>();
		GameObject upgrade = Button("btn_repair", repair.transform, new Vector3(420, 250, 0), "armory_repair");
		upgrade.GetComponent<button>().button_layer = 2;
		Replace(r, "btn_upgrade", upgrade);
		Button("btn_repairExit", repair.transform, new Vector3(220, 250, 0), "armory_repairExit").GetComponent<button>().button_layer = 2;
		Replace(armory, "craftObj", repair);
		root.SetActive(true);
	}

	// The upgrade's roll (CraftProcess, with its two components), the rune payment pop-up, whose buttons answer
	// on the layer the open blacksmith raises, and what the dungeon adds.
	static void ArmoryPrefabs()
	{
		GameObject end = Prefab("prefabs/craftEnd");
		CraftProcess p = end.AddComponent<CraftProcess>();
		foreach (GameObject go in new[] { p.bg, p.bg_white, p.obj_craftedItem })
			go.AddComponent<tk2dSprite>();
		for (int i = 0; i < 2; i++)
		{
			p.spr_components[i] = Child("component_" + i, end.transform, Vector3.zero).AddComponent<tk2dSprite>();
			p.t_components[i] = p.spr_components[i].transform;
		}

		// The dungeon events of the in-dungeon blacksmith and the rune master (the second button of each is the
		// one they lock), the menu of a relic's fourth piece, and the spoils a boss scatters, taken with a tap.
		Dialog<Event_BlackSmith>("menus/event_blackSmith", Vector3.zero, "EventDialog_BlackSmith_Exit", "EventDialog_BlackSmith_GetArmor");
		EventDialog_RuneMaster master = Dialog<EventDialog_RuneMaster>("menus/event_runeMaster", Vector3.zero, "eventRuneMaster_goAway", "eventRuneMaster_upgrade", "eventMasterRune_nextArtifact");
		Part<tk2dSprite>(master, "crystalSprite", Child("price", master.transform, new Vector3(320, 480, 0)).transform, Vector3.zero);
		Prefab("menus/relic_found").AddComponent<RelicFound>();
		Tapped(Prefab("prefabs/itemSpoil"), "TakeItem");

		GameObject runes = Prefab("menus/notify_payRunes");
		BlackSmithMenu_upgradeRunes pay = runes.AddComponent<BlackSmithMenu_upgradeRunes>();
		Replace(pay, "obj_btnNo", PopupButton("btn_no", runes.transform, new Vector3(-100, -230, 0), "refuseRuneBuy_blacksmith"));
		Replace(pay, "obj_btnYes", PopupButton("btn_yes", runes.transform, new Vector3(100, -230, 0), "agreeRuneBuy_blacksmith"));
	}
}

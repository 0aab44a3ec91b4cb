using UnityEngine;

// What the dungeon's cards, items, idols, portals, greedy doors, allies, events and traits need from the scene and
// their prefabs.
public static partial class Scenes
{
	// Menus that shut on a tap outside them test their colliders against this layer.
	const int MenuLayer = 8;

	// The dungeon level's part: the item slots, taken with a tap (their tk2d items send Click), and the item view
	// they open (InventoryInfoMenu), hidden until then.
	static void DungeonExtras(InventoryController inv)
	{
		foreach (ButtonInventory slot in inv.inventory_items)
			Tapped(slot.gameObject, "Click");
		GameObject view = Child("obj_inventory", inv.transform, new Vector3(320, 480, -50));
		view.SetActive(false);
		view.AddComponent<Animation>();
		InventoryInfoMenu info = view.AddComponent<InventoryInfoMenu>();
		Sprites(info, "obj_blackSplash");
		Get<GameObject>(info, "obj_blackSplash").SetActive(false);
		BoxCollider shield = Get<BoxCollider>(info, "selfCollider");
		shield.size = new Vector3(1280, 1920, 1);
		shield.center = new Vector3(0, 0, 5);
		Set(info, "button_use", Listener("btn_use", view.transform, new Vector3(-100, -180, -1), "inventory_itemUse"));
		Listener("btn_close", view.transform, new Vector3(100, -180, -1), "inventory_close");
		Replace(inv, "obj_inventory", view);
		BoxCollider extra = Part<BoxCollider>(inv, "extraCollider", inv.transform, new Vector3(320, 480, 110));
		extra.size = new Vector3(1280, 1920, 1);
		extra.enabled = false;
	}

	static void DungeonExtraPrefabs()
	{
		// The card face: a cast spell's card, and a card of the hand, taken with a tap on layer 10.
		GameObject card = Prefab("prefabs/deck_card");
		card.layer = 10;
		card.AddComponent<BoxCollider>().size = new Vector3(110, 110, 1);
		card.AddComponent<Animation>();
		button_deckCard deckCard = card.AddComponent<button_deckCard>();
		GameObject burn = Child("effectScript", card.transform, Vector3.zero);
		Effect(burn);
		deckCard.effectScript = burn.GetComponent<effectHandler>();

		menu_cardDescription cardMenu = Prefab("menus/menu_cardDescription").AddComponent<menu_cardDescription>();
		Menu(cardMenu);
		cardMenu.btn_use = MenuButton(cardMenu, "btnUse", -150, "menu_cardDescription_useCard");
		MenuButton(cardMenu, "btnFold", 0, "menu_cardDescription_foldCard");
		MenuButton(cardMenu, "btnDestroy", -150, "menu_cardDescription_useCard");
		MenuButton(cardMenu, "btnExit", 150, "menu_cardDescription_exit");

		menu_idolDescription idolMenu = Prefab("menus/menu_idolDescription").AddComponent<menu_idolDescription>();
		Menu(idolMenu);
		idolMenu.btn_use = MenuButton(idolMenu, "btnUse", -100, "menu_idolDescription_use");
		MenuButton(idolMenu, "btnExit", 100, "menu_idolDescription_exit");
		Texts(Notice("menus/notify_totem").gameObject.AddComponent<NotifyTotem>(), "tMesh_leib", "tMesh_text");

		// Paid offers over the board: a notice whose OK button buys, its own button closing it unbought.
		Offer<BuyPortal>("menus/notify_portal", "obj_buttonOk", "notify_buyDoors");
		Offer<BuyGreedyDoors>("menus/notify_greedyDoors", "obj_buttonOk", "notify_buyDoors");
		Offer<BuyMerc>("menus/notify_merc", "obj_buy", "notify_buyMerc");
		Notice("prefabs/notify_firstPortal");
		Texts(Prefab("menus/tutor_firstAlly").AddComponent<TutorHandler>(), "tMesh_text");

		// The random events of a new level, each with its pages and the buttons its code numbers.
		EventDialog_bets bets = Event<EventDialog_bets>("menus/event_bets", 4, "eventBet_goAway", "eventBet_bet");
		Set(bets, "btns", Get<EventDialog_btnsController>(bets, "btnsController").btns);
		Event<EventDialog_Rest>("menus/event_rest", 4, "EventDialog_Rest_sleep", "EventDialog_Rest_meditation", "EventDialog_Rest_repair", "EventDialog_Rest_away");
		Event<EventDialog_GoblinThieves>("menus/event_goblinThiefs", 5, "EventDialog_GoblinThieves_attack", "EventDialog_GoblinThieves_giveup");
		Event<EventDialog_Portal>("menus/event_portal", 4, "EventDialog_Portal_exit", "EventDialog_Portal_stepIn");
		Event<EventDialog_CaravanGuard>("menus/event_caravanGuard", 1, "eventCaravanGuard_exit", "eventCaravanGuard_accept");
		Event<EventDialog_bard>("menus/event_bard", 2, "eventBard_exit", "eventBard_accept");
		// The caravan (exit, attack, buy): the bombs and their price on its first page, the health an attack took on its second.
		EventDialog_Caravan caravan = Event<EventDialog_Caravan>("menus/event_caravan", 2, "eventCaravan_exit", "eventCaravan_attack", "eventCaravan_buy");
		Transform caravanPages = Get<GameObject>(caravan, "parent").transform;
		Replace(caravan, "obj_bombs", Child("obj_bombs", caravanPages.Find("part_0"), new Vector3(0, 100, 0)));
		Part<tk2dTextMesh>(caravan, "valPrice", caravanPages.Find("part_0"), new Vector3(0, 50, 0));
		GameObject hpLost = Child("obj_hpLost", caravanPages.Find("part_1"), new Vector3(0, 100, 0));
		Replace(caravan, "obj_hpLost", hpLost);
		Part<tk2dTextMesh>(caravan, "valHpPrice", hpLost.transform, new Vector3(0, -50, 0));

		// The level's trait, shown over the board until a tap.
		InfoDungeonTrait trait = Prefab("menus/notify_DungeonTrait").AddComponent<InfoDungeonTrait>();
		BoxCollider traitShield = Get<tk2dBaseSprite>(trait, "bg").gameObject.AddComponent<BoxCollider>();
		traitShield.size = new Vector3(1280, 1920, 1);
	}

	// A menu that places itself over the board, answers on layer 1 and fades out (its "fadeMenu" animation); a
	// backdrop on its own layer keeps the taps inside it from closing it.
	static void Menu(MonoBehaviour menu)
	{
		menu.gameObject.AddComponent<Animation>();
		GameObject panel = Child("panel", menu.transform, new Vector3(0, 0, 1));
		panel.layer = MenuLayer;
		panel.AddComponent<BoxCollider>().size = new Vector3(560, 500, 1);
		Set(menu, "mask", (LayerMask)(1 << MenuLayer));
	}

	static button_sprite MenuButton(MonoBehaviour menu, string name, float x, string actionID)
	{
		GameObject go = Button<button_sprite>(name, menu.transform, new Vector3(x, -180, -1), actionID);
		go.layer = MenuLayer;
		button_sprite b = go.GetComponent<button_sprite>();
		b.button_layer = 1;
		if (menu.GetType().GetField(name) != null) Replace(menu, name, go);
		return b;
	}

	static void Offer<T>(string path, string okField, string actionID) where T : MonoBehaviour
	{
		NotifyMessenger_handler notice = Notice(path);
		T offer = notice.gameObject.AddComponent<T>();
		Replace(offer, okField, Button("btn_ok", notice.transform.Find("bg"), new Vector3(-150, -150, 0), actionID));
	}

	static T Event<T>(string path, int pages, params string[] actionIDs) where T : EventDialogHandler
	{
		T d = Dialog<T>(path, Vector3.zero, actionIDs);
		Transform parent = Get<GameObject>(d, "parent").transform;
		for (int i = 1; i < pages; i++) Child("part_" + i, parent, Vector3.zero);
		// More than two buttons slide 340 down instead of 265.
		if (actionIDs.Length > 2) Get<Transform>(Get<EventDialog_btnsController>(d, "btnsController"), "t_send").localPosition += new Vector3(0, 75, 0);
		return d;
	}

	// A button of a tk2d item broadcasting actionID (ButtonListener).
	static ButtonListener Listener(string name, Transform parent, Vector3 localPosition, string actionID)
	{
		GameObject go = UIItem(name, parent, localPosition).gameObject;
		// Its tk2d item is the button's own (found on waking), not a placeholder.
		EngineHost.FillArtFields = false;
		ButtonListener b = go.AddComponent<ButtonListener>();
		EngineHost.FillArtFields = true;
		b.ACTION_ID = actionID;
		return b;
	}
}

using System.Collections.Generic;
using UnityEngine;

// The map's shop and bag buttons, the "shop" and "inventory" levels they open, the pop-ups those spawn and the stash.
public static partial class Scenes
{
	// The map's side: the loader's backdrop (its messages fade in over it). The menu state that opens the shop is
	// the hero choice's (MapMenus).
	static void ShopAndBag(LoaderScript loader)
	{
		Get<GameObject>(loader, "obj_bg").AddComponent<tk2dSprite>();
	}

	static void MapButtons(menu_globalMap map)
	{
		Replace(map, "btn_shop", Button("btn_shop", map.transform, new Vector3(60, 60, 0), "press_Shop"));
		Button("btn_bag", map.transform, new Vector3(180, 60, 0), "prepMenu_Bag");
	}

	// The shop: its main page (page buttons, restore), a page of cards per kind of product, one exit for all.
	static void Shop()
	{
		LevelCamera();
		GameObject root = new GameObject("shop");
		root.SetActive(false);
		Menu_GameShop shop = root.AddComponent<Menu_GameShop>();
		GameObject loader = Child("loader", root.transform, new Vector3(320, 480, -5));
		Set(shop, "loader", loader.AddComponent<LoaderScript>());
		// Its message's backdrop takes the taps under the message (the loader's collider).
		GameObject bg = Get<GameObject>(loader.GetComponent<LoaderScript>(), "obj_bg");
		bg.AddComponent<tk2dSprite>();
		BoxCollider shield = bg.AddComponent<BoxCollider>();
		shield.size = new Vector3(1280, 1920, 1);
		Replace(loader.GetComponent<LoaderScript>(), "collider", shield);
		loader.SetActive(false);
		Transform main = Get<GameObject>(shop, "obj_mainMenu").transform;
		Button("btn_meat", main, new Vector3(160, 600, 0), "event_openMeatShop");
		Button("btn_gold", main, new Vector3(320, 600, 0), "event_changeToGoldMenu");
		Button("btn_runes", main, new Vector3(480, 600, 0), "event_changeToRuneMenu");
		Button("btn_restore", main, new Vector3(320, 300, 0), "GameShop_Restore");
		Button("btn_exit", root.transform, new Vector3(560, 60, 0), "event_exitIMenu_Shop");
		Cards(shop, "obj_meatMenu", "buttons_shopMeat", "dungelot2_buyMeat01", "dungelot2_buyMeat02", "dungelot2_buyMeat03");
		Cards(shop, "obj_goldMenu", "buttons_shopGold", "dungelot2_buyGold01", "dungelot2_buyGold02", "dungelot2_buyGold03", "dungelot2_buyGold04", "dungelot2_buyGold05");
		Cards(shop, "obj_runesMenu", "buttons_shopRunes", "dungelot2_buyRunes01", "dungelot2_buyRunes02", "dungelot2_buyRunes_03");
		root.SetActive(true);
	}

	// A hidden page of cards, one per store item, each a tk2d item sending PressCard to its card on a tap.
	static void Cards(Menu_GameShop shop, string page, string list, params string[] itemIDs)
	{
		GameObject p = Get<GameObject>(shop, page);
		p.SetActive(false);
		for (int i = 0; i < itemIDs.Length; i++)
		{
			GameObject go = Child("card_" + i, p.transform, new Vector3(320, 800 - 130 * i, 0));
			go.AddComponent<BoxCollider>().size = new Vector3(400, 110, 1);
			ButtonShopCard card = go.AddComponent<ButtonShopCard>();
			Set(card, "itemID", itemIDs[i]);
			tk2dUIItem ui = go.AddComponent<tk2dUIItem>();
			ui.sendMessageTarget = go;
			ui.SendMessageOnClickMethodName = "PressCard";
			Get<List<ButtonShopCard>>(shop, list).Add(card);
		}
	}

	// The bag: the item buttons the menu makes in three columns from y 670, the buy button, exit and enlarge.
	static void Inventory()
	{
		LevelCamera();
		GameObject root = new GameObject("inventory");
		root.SetActive(false);
		InventoryClass inv = root.AddComponent<InventoryClass>();
		Set(inv, "tMesh_value", Text(root.transform, "tMesh_value", "null", ""));
		Set(inv, "tMesh_descr", Text(root.transform, "tMesh_descr", "null", ""));
		Get<Transform>(inv, "itemsParent").localPosition = new Vector3(0, 500, 0);
		GameObject buy = Child("btn_buyItem", root.transform, new Vector3(320, 200, 0));
		Child("spr", buy.transform, Vector3.zero).AddComponent<tk2dSprite>();
		ButtonListener b = buy.AddComponent<ButtonListener>();
		b.ACTION_ID = "buy_selected_item";
		// Off until an item without copies is shown (showInventory_buyBtn).
		b.inactive = true;
		b.uiItem.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 80, 1);
		Set(inv, "btn_buyItem", b);
		Button("btn_exit", root.transform, new Vector3(80, 60, 0), "prepMenu_exit");
		Button("btn_upgradeBag", root.transform, new Vector3(560, 60, 0), "inventory_upgradeBag");
		root.SetActive(true);
	}

	static void ShopAndBagPrefabs()
	{
		Button_inventoryItem item = Prefab("prefabs/button_Inventory").AddComponent<Button_inventoryItem>();
		item.uiItem.gameObject.AddComponent<BoxCollider>().size = new Vector3(120, 120, 1);

		Menu_UpgradeBag bag = Prefab("prefabs/notify_upgradeBag").AddComponent<Menu_UpgradeBag>();
		Get<GameObject>(bag, "bg").AddComponent<tk2dSprite>();
		Replace(bag, "btn_upgrade", PopupButton("btn_upgrade", bag.transform, new Vector3(-100, -150, 0), "bag_upgrade"));
		PopupButton("btn_exit", bag.transform, new Vector3(100, -150, 0), "bag_upgradeExit");

		// The stash found in a grave: its values, the tip that says what an upgraded stash would hold, its buttons.
		Menu_stash stash = Prefab("menus/menu_stash").AddComponent<Menu_stash>();
		Get<GameObject>(stash, "object_bg").AddComponent<tk2dSprite>();
		Replace(stash, "tMesh_tip", Text(stash.transform, "tMesh_tip", "null", "").txt);
		Button("btn_item", stash.transform, new Vector3(-100, 0, 0), "stash_descriptionItem");
		Button("btn_rune", stash.transform, new Vector3(100, 0, 0), "stash_descriptionRune");
		Button("btn_close", stash.transform, new Vector3(0, -250, 0), "close_stashMenu");
	}

	// A button of a pop-up that raises the game layer to 1.
	static GameObject PopupButton(string name, Transform parent, Vector3 localPosition, string actionID)
	{
		GameObject go = Button(name, parent, localPosition, actionID);
		go.GetComponent<button>().button_layer = 1;
		return go;
	}
}

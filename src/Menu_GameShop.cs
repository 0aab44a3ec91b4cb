/*
 * Runs the in-app shop menu through Messenger messages and Unibiller events. OnEnable resets to
 * the main menu state and subscribes to both sources. It then either starts Unibiller
 * initialisation behind a loader message or shows the main menu at once; onBillerReady shows it
 * later, or reports a failure and leaves after a tap. shopState selects the submenu, and coRender
 * shrinks the current panel, swaps panels, initialises the new panel's cards and grows it.
 * Purchases start in event_buyItem, successBuy credits currencies by product id, and failure,
 * cancel and restore results leave a loader message that coWaitForAction clears on the next tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_GameShop : MonoBehaviour {


    [SerializeField]
    private List<ButtonShopCard> buttons_shopMeat = new List<ButtonShopCard>();
    [SerializeField]
    private List<ButtonShopCard> buttons_shopGold = new List<ButtonShopCard>();
    [SerializeField]
    private List<ButtonShopCard> buttons_shopRunes = new List<ButtonShopCard>();


    [SerializeField]
    private List<GameObject> mainButtons = new List<GameObject>();

    [SerializeField]
    private GameObject obj_goldMenu;

    private PurchasableItem[] items;

    [SerializeField]
    private SHOP_STATE shopState;

    [SerializeField]
    private GameObject obj_mainMenu;

    [SerializeField]
    private GameObject obj_meatMenu;

    [SerializeField]
    private GameObject obj_runesMenu;

    /// <summary>
    /// The panel currently shown; coRender always scales this one out before swapping in the next.
    /// </summary>
    private GameObject obj_currentMenu;

    [SerializeField]
    private LoaderScript loader;

	void OnEnable ()
    {

        // The current panel starts as the main menu but hidden; RenderMainMenu later activates it.
        shopState = SHOP_STATE.mainMenu;
        obj_currentMenu = obj_mainMenu;
        obj_mainMenu.SetActive(false);
        obj_meatMenu.SetActive(false);

        Messenger.AddListener("GameShop_Restore", GameShop_Restore);
        Messenger.AddListener("event_openMeatShop", event_openMeatShop);
        Messenger.AddListener("event_exitIMenu_Shop", event_exitIMenu_Shop);

        Messenger.AddListener<string>("event_buyItem", event_buyItem);

        Messenger.AddListener("event_changeToGoldMenu", event_changeToGoldMenu);
        Messenger.AddListener("event_changeToRuneMenu", event_changeToRuneMenu);
        
        Unibiller.onBillerReady += onBillerReady;

        Unibiller.onPurchaseCancelled += cancelPurchase;
        Unibiller.onPurchaseFailed += errorPurchase;
        Unibiller.onPurchaseCompleteEvent += successBuy;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        // Before initialisation, the loader text is shown and a tap-to-dismiss wait is started
        // before Initialise is called.
        if (!Unibiller.Initialised)
        {
            loader.SetText(res.localization["words"]["internetConnectionRoutine"], false);
            StartCoroutine(coWaitForAction(() => removeText()));
            Unibiller.Initialise();
        }
        else
        {
            RenderMainMenu();
        }
    }

	void OnDisable()
	{
        Messenger.RemoveListener("GameShop_Restore", GameShop_Restore);
        Messenger.RemoveListener("event_openMeatShop", event_openMeatShop);
        Messenger.RemoveListener("event_exitIMenu_Shop", event_exitIMenu_Shop);
        Messenger.RemoveListener("event_changeToGoldMenu", event_changeToGoldMenu);
        Messenger.RemoveListener<string>("event_buyItem", event_buyItem);
        Messenger.RemoveListener("event_changeToRuneMenu", event_changeToRuneMenu);

        Unibiller.onBillerReady -= onBillerReady;

        Unibiller.onPurchaseCancelled -= cancelPurchase;
        Unibiller.onPurchaseFailed -= errorPurchase;
        Unibiller.onPurchaseCompleteEvent -= successBuy;
        Unibiller.onTransactionsRestored -= onTransactionsRestored;
	}

    void event_changeToRuneMenu()
    {
        shopState = SHOP_STATE.runeMenu;
        StartCoroutine(coRender());
    }

    void event_changeToGoldMenu()
    {
        shopState = SHOP_STATE.goldMenu;
        StartCoroutine(coRender());
    }

    void event_openMeatShop()
    {
        shopState = SHOP_STATE.meatMenu;
        StartCoroutine(coRender());
    }

    /// <summary>
    /// Waits 0.22 s, just longer than the 0.2 s shrink, so the old panel is deactivated only after
    /// its animation ends. Each card's INI runs every time a submenu is entered; returning to the
    /// main menu initialises nothing.
    /// </summary>
    IEnumerator coRender()
    {
        Tween.Scale<GameObject>(obj_currentMenu, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);

        yield return new WaitForSeconds(0.22f);

        obj_currentMenu.SetActive(false);

        switch (shopState)
        {
            case SHOP_STATE.mainMenu:
                obj_currentMenu = obj_mainMenu;
                break;
            case SHOP_STATE.goldMenu:
                obj_currentMenu = obj_goldMenu;

                for (int i = 0; i < buttons_shopGold.Count; i++)
                {
                    buttons_shopGold[i].INI();
                }

                break;
            case SHOP_STATE.meatMenu:
                obj_currentMenu = obj_meatMenu;

                for (int i = 0; i < buttons_shopMeat.Count; i++)
                {
                    buttons_shopMeat[i].INI();
                }

                break;
            case SHOP_STATE.runeMenu:
                obj_currentMenu = obj_runesMenu;

                for (int i = 0; i < buttons_shopRunes.Count; i++)
                {
                    buttons_shopRunes[i].INI();
                }
                break;
        }

        obj_currentMenu.SetActive(true);

        Tween.Scale<GameObject>(obj_currentMenu, 0, 1, 0.2f, null, EasingType.Sine, Easing.EaseOut);
    }

    /// <summary>
    /// A non-consumable is bought only when its purchase count is zero, a consumable always. Owned
    /// non-consumables and any other purchase type are ignored without a message.
    /// </summary>
    void event_buyItem(string id)
    {
        if (Unibiller.GetPurchasableItemById(id).PurchaseType == PurchaseType.NonConsumable 
            && Unibiller.GetPurchaseCount(id) == 0)
        {
            loader.SetText(res.localization["words"]["RetrieveTransactionRoutine"], false);
            Unibiller.initiatePurchase(id);
        }
        else if (Unibiller.GetPurchasableItemById(id).PurchaseType == PurchaseType.Consumable)
        {
            loader.SetText(res.localization["words"]["RetrieveTransactionRoutine"], false);
            Unibiller.initiatePurchase(id);
        }
    }

    /// <summary>
    /// From a submenu this returns to the main menu; from the main menu it leaves the shop through
    /// coEnd.
    /// </summary>
    void event_exitIMenu_Shop()
    {
        switch ( shopState)
        {
            case SHOP_STATE.mainMenu:
                StartCoroutine(coEnd());
                break;
            case SHOP_STATE.meatMenu:
                shopState = SHOP_STATE.mainMenu;
                StartCoroutine(coRender());
                break;
            case SHOP_STATE.goldMenu:
                shopState = SHOP_STATE.mainMenu;
                StartCoroutine(coRender());
                break;
            case SHOP_STATE.runeMenu:
                shopState = SHOP_STATE.mainMenu;
                StartCoroutine(coRender());
                break;
        }
    }

    void Start ()
    {
	
	}

    IEnumerator coEnd()
    {
        cameraScript.Instance.AddBlack(1, 0.2f, 25);
        yield return new WaitForSeconds(0.2f);
        // Loading the "game" scene replaces the current scene, which ends this menu.
        Application.LoadLevel("game");
    }

    void removeText()
    {
        loader.RemoveText(true);
    }

    /// <summary>
    /// Removes the loader and spawns the success popup at z -10, then credits by product id: runes
    /// +10, +20 or +35, gold +750 up to +12000, and the meat item sets HCE. An id with no case
    /// still shows the popup but credits nothing.
    /// </summary>
    void successBuy(PurchaseEvent item)
    {
        loader.RemoveText(true);
        GameObject _go = Instantiate(res.gamePrefabs["successfull_buy"], new Vector3(transform.position.x, transform.position.y, -10), Quaternion.identity) as GameObject;
        
        _go.GetComponent<successPurchase>().INI(item);
        switch (item.PurchasedItem.Id)
        {
            case "dungelot2_buyRunes01":
                globalVals.saveRunesAmount += 10;
                break;
            case "dungelot2_buyRunes02":
                globalVals.saveRunesAmount += 20;
                break;
            case "dungelot2_buyRunes_03":
                globalVals.saveRunesAmount += 35;
                break;

            case "dungelot2_buyGold01":
                globalVals.gold_Amount += 750;
                break;
            case "dungelot2_buyGold02":
                globalVals.gold_Amount += 1500;
                break;
            case "dungelot2_buyGold03":
                globalVals.gold_Amount += 3000;
                break;
            case "dungelot2_buyGold04":
                globalVals.gold_Amount += 5500;
                break;
            case "dungelot2_buyGold05":
                globalVals.gold_Amount += 12000;
                break;
            case "dungelot2_buyMeat03":
                globalVals.HCE = true;
                break;

        }
    }

    void GameShop_Restore()
    {
        // The tap wait starts right after the restore request, and onTransactionsRestored starts
        // another one when the result arrives.
        loader.SetText(res.localization["words"]["RetrieveTransactionRoutine"], false);

        Unibiller.restoreTransactions();

        StartCoroutine(coWaitForAction(null));

    }

    public void DontRestore()
    {
        
    }

    /// <summary>
    /// On success, HCE is set only if the meat item is among the non-consumables and its purchase
    /// count is exactly 1; on failure an error text is shown.
    /// </summary>
    void onTransactionsRestored(bool areRestored)
    {
        if (areRestored)
        {
            loader.SetText(res.localization["words"]["RetrieveTransactionSuccess"], true);

            PurchasableItem[] items = Unibiller.AllNonConsumablePurchasableItems;

            foreach (PurchasableItem p in items)
            {
                if (p.Id == "dungelot2_buyMeat03")
                {
                    if (Unibiller.GetPurchaseCount("dungelot2_buyMeat03") == 1)
                    {
                        globalVals.HCE = true;
                    }
                }
            }
        }
        else
        {
            loader.SetText(res.localization["words"]["RetrieveTransactionError"], true);
        }

        StartCoroutine(coWaitForAction(null));
    }

    /// <summary>
    /// Starts the meat item purchase only when it has not been bought yet.
    /// </summary>
    void event_buyGoldHam()
    {
        if (Unibiller.GetPurchaseCount("dungelot2_buyMeat03") == 0)
        {
            loader.SetText(res.localization["words"]["RetrieveTransactionRoutine"], false);
            Unibiller.initiatePurchase("dungelot2_buyMeat03");
        }
    }

    /// <summary>
    /// Failure and cancel both leave a message that stays until the player taps.
    /// </summary>
    void errorPurchase(PurchasableItem iten)
    {
        loader.SetText(res.localization["words"]["BuyInShopFailed"], true);
        StartCoroutine(coWaitForAction(null));
    }

    void cancelPurchase(PurchasableItem item)
    {
        loader.SetText(res.localization["words"]["BuyInShopCanceled"], true);
        StartCoroutine(coWaitForAction(null));
    }

    /// <summary>
    /// On a critical error, the shop exits after the player taps; in the main menu state that loads
    /// the game scene. Any other state removes the loader and shows the main menu.
    /// </summary>
    void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
        if (state == UnibillState.CRITICAL_ERROR)
        {
            loader.SetText(res.localization["words"]["internetConnectionFailed"], true);
            StartCoroutine(coWaitForAction(() => event_exitIMenu_Shop()));
        }
        else
        {
            loader.RemoveText(false);
            RenderMainMenu();
        }
    }

    void RenderMainMenu()
    {
        Tween.Scale<GameObject>(obj_mainMenu, 0, 1, 0.3f, null, EasingType.Quadratic, Easing.EaseOut);
        obj_mainMenu.SetActive(true);
    }

    /// <summary>
    /// Waits 0.1 s, then polls each frame for a press, removes the loader text, waits 0.2 s and
    /// runs act if given. Several of these can run at once.
    /// </summary>
    IEnumerator coWaitForAction(System.Action act)
    {
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return 0;
        }

        loader.RemoveText(false);
        yield return new WaitForSeconds(0.2f);

        if (act != null)
            act();
    }

}

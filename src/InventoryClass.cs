/*
 * Runs the inventory screen. Awake builds one button per alchemy, food or tech loot in
 * globalVals.playerLoots, arranged in three columns, sizes the scroll area and sets the gold
 * label. OnEnable refreshes the buttons, shows the tip and subscribes to Messenger events, and
 * OnDisable hides the buy button and unsubscribes. RenderInfo fills the side panel and records
 * both the price and the button that buy_selected_item later uses. The purchase charges gold by
 * broadcasting "global_changeGold", which lands back in AddGold to clamp the total and play
 * feedback. Exiting fades bg_splash in and loads the "game" scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryClass : MonoBehaviour
{
    public static InventoryClass Instance;
    public tk2dBaseSprite bg_splash;
    [SerializeField]
    private tk2dUIScrollableArea scrollArea;
    public List<Button_inventoryItem> invButtons = new List<Button_inventoryItem>();
    [SerializeField]
    private tk2dTextMesh tMesh_bagVal;
    
    [SerializeField]
    private tk2dTextMesh tMesh_name;
    [SerializeField]
    private textHandler tMesh_value;
    [SerializeField]
    private tk2dTextMesh tMesh_meatPrice;
    [SerializeField]
    private textHandler tMesh_descr;
    [SerializeField]
    private tk2dTextMesh tMesh_amount;
    [SerializeField]
    private Transform itemsParent;
    [SerializeField]
    private ButtonListener btn_buyItem;
    [SerializeField]
    private tk2dTextMesh btn_buyItemPrice;
    [SerializeField]
    private LayerMask mask;
    [SerializeField]
    private tk2dTextMesh TMesh_goldAmount;
    /// <summary>
    /// Set by RenderInfo and read by buy_selected_item, so a purchase uses the price from the most
    /// recent RenderInfo call.
    /// </summary>
    private int priceToBuyItem=0;
     void Start()
     {
        // Awake has already made the splash opaque black, so this fades it out over 0.3 s.
        Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseOut);
     }

    void OnEnable()
    {
        INI();
        Messenger.AddListener("AddInventory_rostbiff", AddInventory_rostbiff);
        Messenger.AddListener("inventory_upgradeBag", inventory_upgradeBag);
        Messenger.AddListener("showInventory_buyBtn", inventory_showBtn);
        Messenger.AddListener("hideInventory_buyBtn", inventory_HideBtn);
        Messenger.AddListener("buy_selected_item", buy_selected_item);
        Messenger.AddListener("prepMenu_exit", prepMenu_exit);
        Messenger.AddListener<int>("global_changeGold", AddGold);
    }
    void OnDisable()
    {
        // Broadcast before the listeners are removed, so inventory_HideBtn still receives it and
        // leaves the buy button inactive.
        Messenger.Broadcast("hideInventory_buyBtn");
        Messenger.RemoveListener("AddInventory_rostbiff", AddInventory_rostbiff);
        Messenger.RemoveListener("inventory_upgradeBag", inventory_upgradeBag);
        Messenger.RemoveListener("showInventory_buyBtn", inventory_showBtn);
        Messenger.RemoveListener("hideInventory_buyBtn", inventory_HideBtn);
        Messenger.RemoveListener("buy_selected_item", buy_selected_item);
        Messenger.RemoveListener("prepMenu_exit", prepMenu_exit);
        Messenger.RemoveListener<int>("global_changeGold", AddGold);
    }
    public void prepMenu_exit()
    {
        globalVals.notAllowedToTapGlobal = true;
        Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash.gameObject, 0, 1, 0.2f, prepMenuExit_routine, EasingType.Quadratic, Easing.EaseIn);
    }
    void prepMenuExit_routine()
    {
        Application.LoadLevel("game");
    }
    #region INVENTORY & SHOP SCRIPTS
      public void AddGold(int amount)
      {
          // A zero amount only refreshes the label, with no sound or effects; Awake uses this to
          // show the starting total.
          if (amount == 0)
          {
              TMesh_goldAmount.text = globalVals.gold_Amount.ToString(); 
              return;
          }
        soundManager.playSound((AudioClip)Resources.Load("sounds/buy"), 1, 1, false);
        int initialGoldAmount = globalVals.gold_Amount;
        globalVals.gold_Amount += amount;
        // The total is kept within 0..999999. For example, 50 gold with amount -75 gives -25,
        // clamped to 0. Because 0 < 50, the red branch runs. An addition fully absorbed by the cap
        // also takes the red branch.
        globalVals.gold_Amount = Mathf.Clamp(globalVals.gold_Amount, 0, 999999);
          if(globalVals.gold_Amount>initialGoldAmount)
          {
              new BarValue_Handler("valuePriceAnimation", "+ " , amount, new Vector3(345, 925, -20), BarValue_Handler.COLOR.Green);
              TMesh_goldAmount.text = globalVals.gold_Amount.ToString(); 
              res.pools["efx_moneyCountPoints"].Spawn(new Vector3(265, 925, -20), Quaternion.identity);
          }
          else
          {
              new BarValue_Handler("valuePriceAnimation", string.Empty, amount, new Vector3(345, 925, -20), BarValue_Handler.COLOR.Red);
              TMesh_goldAmount.text = globalVals.gold_Amount.ToString(); 
              res.pools["efx_moneyCountPoints"].Spawn(new Vector3(265, 925, -20), Quaternion.identity);
          }
      }

    void inventory_upgradeBag()
    {
        Instantiate((GameObject)Resources.Load("prefabs/notify_upgradeBag"), new Vector3(320, 480, -30), Quaternion.identity);
    }
    Button_inventoryItem tempBtn;
    void buy_selected_item()
    {
        // If gold is short, returns silently. tempBtn must already be set by a RenderInfo call
        // that passed a button.
        if(globalVals.gold_Amount<priceToBuyItem)
        {
            return;
        }
        // The charge goes through Messenger, so AddGold, subscribed in OnEnable, applies the clamp
        // and effects.
        Messenger.Broadcast("global_changeGold", -priceToBuyItem);
        tempBtn.item.amount++;
        tempBtn.render(false);
        RenderInfo(tempBtn.item.lootDescription, tempBtn.item.lootName, false, tempBtn.item.amount, tempBtn.item.level, tempBtn);
    }
    void inventory_showBtn()
    {
        btn_buyItem.inactive = false;
    }
    void AddSplashToBtn()
    {
        Tween.ChangeColor<tk2dBaseSprite>(btn_buyItem.transform.Find("spr").gameObject, new Color(0, 0, 0, 1), new Color(0.7f, 0.7f, 0.7f, 1f), 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);
    }
    void inventory_HideBtn()
    {
        btn_buyItem.inactive = true;
    }
    void AddInventory_rostbiff()
    {
        // Find returns null when no button has lootID "roastedMeat", so that button must exist.
        // The handler adds one unit, shows the first tutorial bar, and hooks RostBiffClicked to
        // the button's click.
        Button_inventoryItem btn = invButtons.Find(_item => _item.item.lootID == "roastedMeat");
        btn.item.amount++;
        btn.render(false);
        GameObject go = (Instantiate((GameObject)Resources.Load("prefabs/tutorBar"), new Vector3(0, 0, -2), Quaternion.identity)) as GameObject;
        go.GetComponent<TutorHandler>().INI(res.localization["tutors"]["txt1"], "rostbiffTut", null, true, new Vector3(0, 80, -2), new Vector3(0, 0, 0));
        go.gameObject.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, 15, -3);
        btn.click += RostBiffClicked;
    }
    /// <summary>
    /// Runs once: it ends "rostbiffTut", shows a second bar whose callback is that bar's own End,
    /// and then unsubscribes itself.
    /// </summary>
    void RostBiffClicked()
    {
        Button_inventoryItem btn = invButtons.Find(_item => _item.item.lootID == "roastedMeat");
        TutorHandler.alltutors["rostbiffTut"].End();

        GameObject go = (Instantiate((GameObject)Resources.Load("prefabs/tutorBar"), new Vector3(0, 130, -2), Quaternion.identity)) as GameObject;
        go.gameObject.transform.parent = this.transform;
        go.GetComponent<TutorHandler>().INI(res.localization["tutors"]["txt2"], "rostbiffTut2",go.GetComponent<TutorHandler>().End, true, new Vector3(0, 120, -2), new Vector3(0, 0, 0));
        go.transform.localPosition = new Vector3(0, 100, -3);
        btn.click -= RostBiffClicked;
    }
    public void RenderVals()
    {
        
        // Shows selected loots against the limit, e.g. 3 selected with spoils_MaxAmount 5 shows
        // "3/5".
        int amount = globalVals.playerLoots.FindAll(_item => _item.isSelected == true).Count;
        tMesh_amount.text = amount + "/" + globalVals.spoils_MaxAmount;
        tMesh_amount.Commit();
    }
    void SetMaxLevel()
    {
        // Starts at 1 and rises by one for each opened dungeon whose id exceeds the current level,
        // so order matters. Opened ids 1,2,3 give 3. Opened ids listed as 3,2 give 2, since 3>1
        // lifts level to 2 and then 2 is not above 2.
        int level=1;
        foreach(dungeon_infoClass dung in res.dungeonInfos)
        {
            if (dung.status == dungeon_infoClass.STATUS.opened && level<dung.id)
            {
                level++;
            }
        }
        globalVals.item_level = level;
    }
     void Awake()
    {
        Instance = this;
        // Starts hidden at scale 0; RenderInfo grows or shrinks it with tweens.
        tMesh_value.transform.localScale = new Vector3(0, 0, 0);
        bg_splash.color = new Color(0, 0, 0, 1);
        AddGold(0);
        SetMaxLevel();
        #region buttons setup
        // Tracks the longest of the three columns to size the scroll area below.
        int maxItems = 0;
        List<ItemLoot> itemList = globalVals.playerLoots.FindAll(item => item.sTYPE==SPOILTYPE.alchemy);
        if(itemList.Count>maxItems)
        {
            maxItems=itemList.Count;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject goBTN = (GameObject)Instantiate(res.gamePrefabs["button_Inventory"], new Vector3(175, 230 + i * -145, -1), Quaternion.identity);
            goBTN.transform.parent = itemsParent;
            // The localPosition set after reparenting replaces the spawn position. Rows start at
            // local y 170 and step 145 down, so i=2 sits at -120.
            goBTN.transform.localPosition = new Vector3(175, 170 + i * -145, -1);
            Button_inventoryItem btn = goBTN.GetComponent<Button_inventoryItem>();
            btn.INI(itemList[i]);
            invButtons.Add(btn);
        }

        itemList = globalVals.playerLoots.FindAll(item => item.sTYPE == SPOILTYPE.food);
        if (itemList.Count > maxItems)
        {
            maxItems = itemList.Count;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject goBTN = (GameObject)Instantiate(res.gamePrefabs["button_Inventory"], new Vector3(320, 240 + i * -145, -1), Quaternion.identity);
            goBTN.transform.parent = itemsParent;
            goBTN.transform.localPosition = new Vector3(320, 170 + i * -145, -1);
            Button_inventoryItem btn = goBTN.GetComponent<Button_inventoryItem>();
            btn.INI(itemList[i]);
            invButtons.Add(btn);
        }

        itemList = globalVals.playerLoots.FindAll(item => item.sTYPE == SPOILTYPE.tech);
        if (itemList.Count > maxItems)
        {
            maxItems = itemList.Count;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject goBTN = (GameObject)Instantiate(res.gamePrefabs["button_Inventory"], new Vector3(465, 240 + i * -145, -1), Quaternion.identity);
            goBTN.transform.parent = itemsParent;
            goBTN.transform.localPosition = new Vector3(465, 170 + i * -145, -1);
            Button_inventoryItem btn = goBTN.GetComponent<Button_inventoryItem>();
            btn.INI(itemList[i]);
            invButtons.Add(btn);
        }
        // Half of 145 per row of the longest column, e.g. 4 items give 290.
        scrollArea.ContentLength = 145 * maxItems * 0.5f;
        #endregion
    }
     void INI()
     {
         SetMaxLevel();
        foreach (Button_inventoryItem btn in invButtons)
         {
            btn.check();
         }
      // The tip view uses amount 0, level 1 and no button, so the buy price becomes 75+1*25=100.
      RenderInfo(res.localization["inventoryMenu"]["tip_text"], res.localization["inventoryMenu"]["tip"],true,0,1,null);
      // Shows the first-inventory notice only once. Its flag is stored before the notice is
      // spawned.
      if (!globalVals.checkNotify("notify_firstInventory"))
      {
          globalVals.notifyInfo_bools["notify_firstInventory"] = true;
          Instantiate((GameObject)Resources.Load("prefabs/notify_firstInventoryItem"), new Vector3(Camera.main.transform.position.x +320,Camera.main.transform.position.x+ 480, -5), Quaternion.identity);
      }
    }

    void Update()
    {
      
    }
    bool isRenderingInfo = false;
    public void RenderInfo(string descr, string name, bool isTip = false, int amount = 0, int itemLevel = 1, Button_inventoryItem btnInventory=null)
    {
        // Price is 75 plus 25 per level, e.g. level 3 costs 150. The label uses the itemLevel
        // argument. When a button is passed, the stored price is recomputed from that button's
        // item.level and the button is kept in tempBtn.
        priceToBuyItem = 75 + itemLevel * 25;
                btn_buyItemPrice.text = priceToBuyItem.ToString();
        if(btnInventory!=null)
        {
            tempBtn = btnInventory;
            priceToBuyItem = 75 + btnInventory.item.level * 25;
        }
        
        // The flag alternates. The first call sets it and renders. A later call clears it and
        // recurses once with a null button, and that inner call sets it again and renders. The
        // inner call keeps tempBtn but resets priceToBuyItem from itemLevel.
        if (isRenderingInfo)
        {
            isRenderingInfo = false;
            RenderInfo(descr, name, isTip, amount, itemLevel, null);
            return;
        }
        isRenderingInfo = true;
        int amountSelected = globalVals.playerLoots.FindAll(_item => _item.isSelected == true).Count;
        tMesh_amount.text = amountSelected + "/" + globalVals.spoils_MaxAmount;
        tMesh_amount.Commit();
     
        // A tip shrinks the amount label to 0. An item shows "x amount" with a 1 to 1.1 pulse, and
        // an amount of 0 swaps the description for the localized no-amount text.
        if (isTip)
        {
            Tween.Scale(tMesh_value.gameObject, tMesh_value.transform.localScale.x, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        }
        else
        {
            tMesh_value.SetText("x " + amount);
            Tween.Scale(tMesh_value.gameObject, 1, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
            if (amount == 0)
            {
                descr = res.localization["inventoryMenu"]["tip_noAmount"];
            }
        }
        tMesh_descr.SetText(descr);

        tMesh_name.text = name;
        tMesh_name.maxChars = name.Length;
        tMesh_name.Commit();
    }
    #endregion
}

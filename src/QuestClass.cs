/*
 * Drives a pre-dungeon tavern screen. On enable it subscribes to the two tavern purchase messages,
 * then fills text meshes with the dungeon name, key count, best score, price and hero HP and
 * attack totals, and shows the current hero's picture. Each purchase first passes through
 * checkAndPay, which deducts gold by broadcast, raises the price and fires buyTavern_actions, and
 * only then is the stat raised and redisplayed. Shown stats add the base hero value, the tavern
 * bonus and the value of the selected armor or weapon artifact. Disabling unsubscribes and runs
 * questClass_actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestClass : MonoBehaviour {
    public static List<Hashtable> QuestList;
    public static List<Hashtable> AvailableQuestList;

    public tk2dTextMesh leib_dungeonName;
    [SerializeField]
    private tk2dTextMesh tMesh_keyAmount;
    [SerializeField]
    private tk2dTextMesh tMesh_bestScore;
    [SerializeField]
    private tk2dTextMesh tMesh_hpAmount;
    [SerializeField]
    private tk2dTextMesh tMesh_atAmount;
    [SerializeField]
    private tk2dTextMesh tMesh_priceAmount;
    public static QuestClass Instance;

    [SerializeField]
    private GameObject obj_keys;

    [SerializeField]
    private GameObject obj_heroPics;
    [SerializeField]
    private List<tk2dSpriteFromTexture> heroPics = new List<tk2dSpriteFromTexture>(); 
    #region ACTIONS
    /// <summary>
    /// Run from OnDisable; the default empty lambda lets it be invoked without a null check.
    /// </summary>
    public QUEST_CLASS_ACTIONSDELEGATE questClass_actions = () => { return; };

    /// <summary>
    /// Invoked once after every successful tavern payment, after the new price is shown.
    /// </summary>
    public QUEST_CLASS_ACTIONSDELEGATE buyTavern_actions = () => { return; };
    #endregion

    public void OnEnable()
    {
        // Each listener added here is removed again in OnDisable.
        Messenger.AddListener("tavern_buyHP", tavern_buyHP);
        Messenger.AddListener("tavern_buyAT", tavern_buyAT);
        // The page opens with the map's dungeon menu.
        _INI();
    }

    public void _INI()
    {
        // The static Instance points at the most recently enabled tavern screen.
        Instance = this;

        obj_heroPics.SetActive(true);

        INI();
        coUpdate();
        RenderHero();
        handleInformation();

        //--Preperation Menu
        menu_preperation.Instance.btnForward.ACTION_ID = "prepMenu_ToInventory";
        // Sets the preparation menu's navigation button ids, so menu_preperation.Instance must
        // already exist when this runs.
        menu_preperation.Instance.btnBack.ACTION_ID = "prepMenu_exit";

    }

    private void tavern_buyHP()
    {
        // If gold is short, nothing is charged and the stat stays unchanged.
        if (!checkAndPay())
        {
            return;
        }

        // Each purchase adds 10 HP. The display then sums base hero HP, selected armor and tavern
        // HP, e.g. 100 + 20 + 10 = 130.
        globalVals.TavernData.hp += 10;

        //--UPdate Info
        int chHP = 0;

        //CHECK FOR HP
        Artifact at = Artifact.ArtifactsInStack.Find((Artifact item) => { return item.artifact_type == ARTIFACT_TYPE.armor && item.isSelected == true; });
        if (at != null)
        {
            // The cast to int truncates any fractional artifact value.
            chHP += (int)at.artifactValue.curVal;
        }
        tMesh_hpAmount.text = (globalVals.heroData.hp + chHP + globalVals.TavernData.hp) + ""; 
        tMesh_hpAmount.Commit();
    }

    private void tavern_buyAT()
    {
        if (!checkAndPay())
        {
            return;
        }

        // Each purchase adds 1 attack, shown the same way as HP.
        globalVals.TavernData.at += 1;

        //--UPdate Info
        int chAT = 0;
        
        //CHECK FOR AT
        Artifact at = Artifact.ArtifactsInStack.Find((Artifact item) => { return item.artifact_type == ARTIFACT_TYPE.weapon && item.isSelected == true; });
        if (at != null)
        {
            chAT += (int)at.artifactValue.curVal;
        }
        tMesh_atAmount.text = (globalVals.heroData.at + chAT + globalVals.TavernData.at) + ""; 
        tMesh_atAmount.Commit();
    }

    private bool checkAndPay()
    {
        // Purchase fails only when the price is strictly above current gold, so exactly equal gold
        // still pays.
        if (globalVals.TavernData.price > globalVals.gold_Amount)
        {
            return false;
        }

        // Gold is deducted by broadcasting a negative change rather than by editing the amount
        // here.
        Messenger.Broadcast("global_changeGold", -globalVals.TavernData.price);

        //--INC PRICE
        globalVals.TavernData.buyTimes++;
        // Rises by 25 every second purchase: buyTimes 1 gives priceMOD 25, buyTimes 2 and 3 give
        // 50.
        int buyTimesMOD = Mathf.FloorToInt(globalVals.TavernData.buyTimes * 0.5f) * 25;
        globalVals.TavernData.priceMOD = 25 + buyTimesMOD;

        // The price doubles per purchase and is capped at 12500, e.g. 6400 becomes 12800, which is
        // clamped to 12500.
        globalVals.TavernData.price = Mathf.CeilToInt(globalVals.TavernData.price * 2f);
        globalVals.TavernData.price = Mathf.Clamp(globalVals.TavernData.price, 0,12500);

        tMesh_priceAmount.text = globalVals.TavernData.price + "";
        tMesh_priceAmount.Commit();
        // Pulses the price text up to 1.15 scale and back over 0.2 seconds.
        Tween.Scale(tMesh_priceAmount.gameObject, 1, 1.15f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);

        buyTavern_actions();
        return true;
    }

    public void Start()
    {

    }

    public void OnDisable()
    {
        Messenger.RemoveListener("tavern_buyHP", tavern_buyHP);
        Messenger.RemoveListener("tavern_buyAT", tavern_buyAT);
        // Fires after both listeners have been removed.
        questClass_actions();
    }
    private void coUpdate()
    {
    }
    private void RenderHero()
    {
        // HEROID is used directly as an index into heroPics, so it must be within the list's
        // range.
        heroPics[globalVals.heroData.HEROID].gameObject.SetActive(true);
                Tween.ChangeAlpha<tk2dBaseSprite>(heroPics[globalVals.heroData.HEROID].gameObject, 0, 1, 0.2f, null, EasingType.Sine, Easing.EaseOut);
    }

    public void INI()
    {
        leib_dungeonName.text = globalVals.dInfo.name;
        // maxChars is set to the name's length so the whole name fits the mesh.
        leib_dungeonName.maxChars = leib_dungeonName.text.Length;
        leib_dungeonName.Commit();

        int chAT = 0;
        int chHP = 0;
        Artifact at = Artifact.ArtifactsInStack.Find((Artifact item) => { return item.artifact_type == ARTIFACT_TYPE.weapon && item.isSelected == true; });
        if (at != null)
        {
            chAT += (int)at.artifactValue.curVal;
        }

        //CHECK FOR HP
        at = Artifact.ArtifactsInStack.Find((Artifact item) => { return item.artifact_type == ARTIFACT_TYPE.armor && item.isSelected == true; });
        if (at != null)
        {
            chHP += (int)at.artifactValue.curVal;
        }

        tMesh_hpAmount.text = (globalVals.heroData.hp + globalVals.TavernData.hp + chHP) + ""; 
        tMesh_hpAmount.Commit();
        tMesh_atAmount.text = (globalVals.heroData.at + globalVals.TavernData.at + chAT) + ""; 
        tMesh_atAmount.Commit();
        tMesh_priceAmount.text = globalVals.TavernData.price + ""; 
        tMesh_priceAmount.Commit();

        //SHOW FIRST START NOTIFICATION
        if (!globalVals.checkNotify("notify_firstStartDungeon"))
        {
            // The flag is set before spawning, so the notification appears only once.
            globalVals.notifyInfo_bools["notify_firstStartDungeon"] = true;
            Object.Instantiate(Resources.Load("menus/notify_firstStartDungeon"), Vector3.right * 320 + Vector3.up * 480, Quaternion.identity);
        }
    }

    //--============================================
    //--								HANDLE INFO

    //--============================================
    private void handleInformation()
    {
        // Keys are shown as current over maximum, e.g. 3/5.
        tMesh_keyAmount.text = globalVals.dInfo.keys_amount + "/" + globalVals.dInfo.keys_amountMax;
        tMesh_keyAmount.Commit();

        tMesh_bestScore.text = globalVals.BestGameScore + "";
        tMesh_bestScore.Commit();
    }

}

/*
 * Runs a modal popup that raises globalVals.perks_MaxAmount in exchange for gold and saved runes.
 * The flow matches the bag upgrade popup: price, color the count, gate the button, animate in,
 * then subscribe. It listens for "bag_upgradePerk" to buy, and for the same "bag_upgradeExit"
 * message the bag popup uses to close. OnDisable removes both listeners and lowers gameLayer.
 */
using UnityEngine;
using System.Collections;

public class Menu_UpgradePerks : MonoBehaviour
{

    [SerializeField]
    private tk2dTextMesh tMesh_goldPrice;
    [SerializeField]
    private tk2dTextMesh tMesh_skinPrice;

    [SerializeField]
    private Color greenCol;
    [SerializeField]
    private Color redCol;
    [SerializeField]
    private GameObject bg;
    [SerializeField]
    private GameObject objMenu;

    [SerializeField]
    private GameObject btn_upgrade;

    private int goldPrice;
    private int skinPrice;

    void OnEnable()
    {
        gameState.Instance.gameLayer++;
        StartCoroutine(coStart());
    }

    void OnDisable()
    {
        Messenger.RemoveListener("bag_upgradePerk", bag_upgrade);
        Messenger.RemoveListener("bag_upgradeExit", bag_upgradeExit);
        gameState.Instance.gameLayer--;
    }

    private IEnumerator coStart()
    { 
        // Runes scale twice as fast as gold's multiplier: at perks_MaxAmount 2, gold is 750*2*2 =
        // 3000 and runes are 2*4 = 8.
        goldPrice = 750 * globalVals.perks_MaxAmount * 2;
        skinPrice = Mathf.CeilToInt(1 * globalVals.perks_MaxAmount * 4);
        int currentSkinAmount = globalVals.saveRunesAmount;
        tMesh_goldPrice.text = goldPrice.ToString();
        tMesh_goldPrice.Commit();
        tMesh_skinPrice.text = currentSkinAmount + "/" + skinPrice;
        if (skinPrice > currentSkinAmount)
        {
            tMesh_skinPrice.color = redCol;
        }
        else
        {
            tMesh_skinPrice.color = greenCol;
        }
        tMesh_skinPrice.Commit();

        // The button is shown only when saveRunesAmount and gold_Amount both reach their prices.
        bool isRepairAvailable = currentSkinAmount >= skinPrice && goldPrice <= globalVals.gold_Amount ? true : false;

        btn_upgrade.SetActiveRecursively(isRepairAvailable);

        Tween.ChangeAlpha(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        Tween.Scale(objMenu, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.21f);
        Tween.transfromVals.Remove(objMenu.transform);
        Tween.Scale(objMenu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        // Listeners are attached after the scale-in finishes, so earlier messages are not handled.
        Messenger.AddListener("bag_upgradePerk", bag_upgrade);
        Messenger.AddListener("bag_upgradeExit", bag_upgradeExit);
    }

    private void bag_upgrade()
    {
        Messenger.Broadcast<int>("global_changeGold", -goldPrice);

        // Runes are deducted directly from globalVals, using the price cached when the popup
        // opened.
        globalVals.saveRunesAmount -= skinPrice;
        // A higher perks_MaxAmount makes the next opening of this popup compute higher prices.
        globalVals.perks_MaxAmount++;
        bag_upgradeExit();
    }

    private void bag_upgradeExit()
    {
        StartCoroutine(coExit());
    }

    private IEnumerator coExit()
    {
        Tween.Scale(objMenu, 1f, 1.1f, 0.1f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.11f);
        Tween.transfromVals.Remove(objMenu.transform);
        Tween.Scale(objMenu, 1.1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        Tween.ChangeAlpha(bg, 0.8f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.31f);
        // Destroying the object runs OnDisable, which unsubscribes and decrements gameLayer.
        Destroy(gameObject);
    }
}

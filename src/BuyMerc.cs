/*
 * Displays a mercenary's gold price and shows the buy button only when current gold covers it. On
 * the notify_buyMerc message it calls the ally's Buy and moves to the next page.
 */
using UnityEngine;

public class BuyMerc : MonoBehaviour {
    [SerializeField]
    private tk2dTextMesh tMesh_goldPrice;

    [SerializeField]
    private GameObject obj_buy;

    private Ally _ally;
    private resIndicatorObject indicatorObj;

    private void OnEnable()
    {
        Messenger.AddListener("notify_buyMerc", notify_buyMerc);
    }

    public void INI (Ally ally)
    {
        indicatorObj = new resIndicatorObject(0, true, true, resIndicator.TYPE.gold);
        tMesh_goldPrice.text = ally.price.ToString();
        _ally = ally;

        // A price equal to the gold amount counts as affordable.
        if (ally.price > globalVals.gold_Amount) {
            obj_buy.SetActive(false);
        }
        else {
            obj_buy.SetActive(true);
        }
    }

    private void OnDisable()
    {
		// INI must have created indicatorObj before this runs.
		indicatorObj.rIndicator.back(true);
        Messenger.RemoveListener("notify_buyMerc", notify_buyMerc);
    }

    private void notify_buyMerc()
    {
        _ally.Buy();
        Messenger.Broadcast("notify_nextPage");
    }
}

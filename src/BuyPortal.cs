/*
 * Offers a portal for a fixed price of one save rune. INI shows that price and enables the confirm
 * button only if at least one rune is held. The notify_buyDoors message buys the portal, shows a
 * one-rune deduction on the indicator and advances the page.
 */
using UnityEngine;

public class BuyPortal : MonoBehaviour {
    [SerializeField]
    private GameObject obj_buttonOk;
    [SerializeField]
    private tk2dTextMesh tMesh_val;

    [SerializeField]
    private hex_portal portal;

    private resIndicatorObject indicatorObj;

    private void OnEnable() {
        Messenger.AddListener("notify_buyDoors", notify_buyDoors);
    }

    private void OnDisable() {
        // INI must run before the first disable, because indicatorObj is created there.
        indicatorObj.rIndicator.back(true);
        Messenger.RemoveListener("notify_buyDoors", notify_buyDoors);
    }

    public void INI(hex_portal portal) {
        indicatorObj = new resIndicatorObject(0, true, true, resIndicator.TYPE.saveRunes);
        this.portal = portal;
        tMesh_val.text = "1";

        if (1 > globalVals.saveRunesAmount) {
            obj_buttonOk.SetActive(false);
        }
        else {
            obj_buttonOk.SetActive(true);
        }
    }

    void notify_buyDoors() {
        portal.Buy();
        indicatorObj.rIndicator.updateVals(-1, true, resIndicator.TYPE.saveRunes);
        Messenger.Broadcast("notify_nextPage");
    }
}

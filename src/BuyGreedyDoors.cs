/*
 * Shows the save-rune price of a greedy door set and enables the confirm button only when the
 * player holds enough runes. On the notify_buyDoors message it opens the doors, shows the price as
 * a deduction on the rune indicator and moves to the next page.
 */
using UnityEngine;

public class BuyGreedyDoors : MonoBehaviour {
    [SerializeField]
    private GameObject obj_buttonOk;
	[SerializeField]
    private tk2dTextMesh tMesh_val;    

    private GreedyDoorHandler greedyDoor;
    private resIndicatorObject indicatorObj;

    /// <summary>
    /// The listener lives only between enable and disable, so only a showing dialog reacts to the
    /// message.
    /// </summary>
    private void OnEnable() {
        Messenger.AddListener("notify_buyDoors", notify_buyDoors);
    }

    private void OnDisable() {
        // INI must run before the first disable, because indicatorObj is created there.
        indicatorObj.rIndicator.back(true);
        Messenger.RemoveListener("notify_buyDoors", notify_buyDoors);
    }

    public void INI(GreedyDoorHandler greedyDoor) {
        indicatorObj = new resIndicatorObject(0, true, true, resIndicator.TYPE.saveRunes);
        this.greedyDoor = greedyDoor;
        tMesh_val.text = greedyDoor.price.ToString();

        // An equal amount counts as affordable: a price of 5 with 5 runes keeps the button active.
        if (greedyDoor.price > globalVals.saveRunesAmount) {
            obj_buttonOk.SetActive(false);
        }
        else {
            obj_buttonOk.SetActive(true);
        }
    }

    void notify_buyDoors () {
        // Runs on gameState's coroutine host, so the door opening is not tied to this component's
        // lifetime.
        gameState.Instance.StartCoroutine(greedyDoor.OpenDoors());
		indicatorObj.rIndicator.updateVals(-greedyDoor.price, true, resIndicator.TYPE.saveRunes);
		Messenger.Broadcast("notify_nextPage");
    }
}

/*
 * Shows the golden-meat offer at a fixed world position with the background splash pushed behind
 * it. Buying calls gameState's BuyMeat, and both buying and exiting turn off the particle object
 * before closing through coEnd.
 */
using UnityEngine;

public class Event_BuyGoldenMeat: EventDialogHandler {
    [SerializeField]
    private GameObject ps;
    void OnEnable(){
        Messenger.AddListener("EventDialog_exit",EventDialog_exit);
        Messenger.AddListener("EventDialog_buyGoldenMeat",EventDialog_buyGoldenMeat);
        transform.position = new Vector3(320,480,-65);
        bgSplash.transform.localPosition = new Vector3(0,0,8);
    }
    void OnDisable(){
        Messenger.RemoveListener("EventDialog_exit",EventDialog_exit);
        Messenger.RemoveListener("EventDialog_buyGoldenMeat",EventDialog_buyGoldenMeat);
    }
    void EventDialog_exit(){
        ps.SetActiveRecursively(false);
        StartCoroutine(coEnd());
    }
    void EventDialog_buyGoldenMeat(){
        gameState.Instance.BuyMeat();
        ps.SetActiveRecursively(false);
        StartCoroutine(coEnd());
    }
}

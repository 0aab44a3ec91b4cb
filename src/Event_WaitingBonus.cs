/*
 * Shows a waiting-bonus dialog that blocks global taps while enabled; grabbing the bonus grants
 * 1000 gold and 10 save runes, then closes the dialog.
 */
using UnityEngine;

public class Event_WaitingBonus: EventDialogHandler {
	void OnEnable(){
        globalVals.notAllowedToTapGlobal = true;
        Messenger.AddListener("EventDialog_grabBonus",EventDialog_grabBonus);
    }
    void OnDisable(){
        globalVals.notAllowedToTapGlobal = false;
        Messenger.RemoveListener("EventDialog_grabBonus",EventDialog_grabBonus);
    }
    void EventDialog_grabBonus(){
        GlobalGUI.Instance.ChangeGoldAmount(1000);
        globalVals.saveRunesAmount+=10;
        StartCoroutine(coEnd());
    }
}

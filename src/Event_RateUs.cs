/*
 * Shows the rate-us prompt and blocks global taps while it is enabled. Rating opens the store
 * review page and grants 500 gold, 5 save runes and full heart containers. Rating and declining
 * both set notify_rateUs, while postponing sets notify_rateUsLater instead. Each choice closes the
 * dialog with coEnd.
 */
using UnityEngine;

public class Event_RateUs: EventDialogHandler {
	void OnEnable(){
        globalVals.notAllowedToTapGlobal = true;
        Messenger.AddListener("EventDialog_rateNow",EventDialog_rate);
        Messenger.AddListener("EventDialog_rateNever",EventDialog_rateNever);
        Messenger.AddListener("EventDialog_rateLater",EventDialog_rateLater);
    }
    void OnDisable(){
        globalVals.notAllowedToTapGlobal = false;
        Messenger.RemoveListener("EventDialog_rateNow",EventDialog_rate);
        Messenger.RemoveListener("EventDialog_rateNever",EventDialog_rateNever);
        Messenger.RemoveListener("EventDialog_rateLater",EventDialog_rateLater);
    }
    void EventDialog_rate(){
        Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID_PLACEHOLDER");
        GlobalGUI.Instance.ChangeGoldAmount(500);
        globalVals.saveRunesAmount+=5;
        globalVals.heartContainer_amount = globalVals.heartContainer_amountMax;
        globalVals.notifyInfo_bools["notify_rateUs"] = true;
        StartCoroutine(coEnd());
    }
    void EventDialog_rateNever(){
        // Sets the same flag as rating but grants no reward.
        globalVals.notifyInfo_bools["notify_rateUs"] = true;
        StartCoroutine(coEnd());
    }
    void EventDialog_rateLater(){
        globalVals.notifyInfo_bools["notify_rateUsLater"] = true;
        StartCoroutine(coEnd());
    }

}

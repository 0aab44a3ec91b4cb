/*
 * Runs a coin-bet event dialog in which each bet either takes or gives 10 gold through a gold
 * resource indicator. A counter that starts at UgvinCashAmount decides when the prize page
 * appears. OnEnable subscribes the bet and leave messages and OnDisable removes them, so the
 * handlers only run while the dialog is active. Leaving restores the indicator and closes the
 * dialog through coEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDialog_bets: EventDialogHandler {
    [SerializeField]
    private List<button_scale> btns;
    private resIndicatorObject indicatorObj;
    /// <summary>
    /// Goes down on each win and up on each loss, so from the default 5 the player needs five more
    /// wins than losses to bring it to 0 and reach the prize page.
    /// </summary>
    public int UgvinCashAmount = 5;
    [SerializeField]
    private GameObject coinsObj, itemObj;
    void OnEnable(){
        Messenger.AddListener("eventBet_bet",eventBet_bet);
        Messenger.AddListener("eventBet_goAway",eventBet_goAway);
        itemObj.gameObject.SetActiveRecursively(false);

        indicatorObj = new resIndicatorObject(0,true,true,resIndicator.TYPE.gold);
        if (globalVals.gold_Amount < 10){
            SetBtnDissalow(1,true);
        }
    }
    void OnDisable(){
        Messenger.RemoveListener("eventBet_bet",eventBet_bet);
        Messenger.RemoveListener("eventBet_goAway",eventBet_goAway);
    }
    void eventBet_bet(){
        coinsObj.gameObject.SetActiveRecursively(true);
        if (globalVals.gold_Amount < 10){
            SetBtnDissalow(1,true);
        }else{
            // Random.value lies in [0,1], so about 45% of bets cost 10 gold and the other 55% pay
            // 10.
            float val = 0.45f;

            if (Random.value < val){
                if (globalVals.gold_Amount < 10){
                    SetBtnDissalow(1,true);
                }
                indicatorObj.rIndicator.updateVals(-10,true,resIndicator.TYPE.gold);
                StartCoroutine(showPage(1));
                UgvinCashAmount++;
            }else{
                UgvinCashAmount--;
                indicatorObj.rIndicator.updateVals(10,true,resIndicator.TYPE.gold);
                if (UgvinCashAmount > 0){
                    StartCoroutine(showPage(2));
                }else{
                    // When the counter reaches 0, page 3 is shown, the coins are swapped for the
                    // item, button 1 is locked and greyed, button 0 is relabelled, and one save
                    // rune is awarded.
                    StartCoroutine(showPage(3));
                    coinsObj.gameObject.SetActiveRecursively(false);
                    itemObj.gameObject.SetActiveRecursively(true);

                    btns[1].disallow = true;

                    btns[1].textM.color = new Color(0.3f,0.3f,0.3f,1);
                    btns[1].textM.Commit();

                    btns[0].textM.text = res.localization["event_bet"]["btn3"];
                    btns[0].textM.maxChars = btns[0].textM.text.Length;
                    btns[0].textM.Commit();

                    globalVals.saveRunesAmount++;
                }
            }
        }
    }
    void eventBet_goAway(){
        guiController.Instance.StartCoroutine( guiController.Instance.AddGold(0) );
        indicatorObj.rIndicator.back(true);
        StartCoroutine(coEnd());
    }
}

/*
 * Runs the blacksmith event, which trades 50 gold and iron from the armor_02 craft-loot entry for
 * shield points. OnEnable reads the iron stock, sizes the armor reward, colours the iron price,
 * and enables button 1 only when both costs are covered. Buying deducts the costs and stores
 * AddShields in exitAction. OnDestroy then restores the gold indicator and runs that action, so
 * shields are granted only when the dialog is destroyed after a purchase.
 */
using UnityEngine;

public class Event_BlackSmith: EventDialogHandler {
    private int ironVal;
    [SerializeField]
    private int ironPrice = 1;
    private int moneyPrice = 50, armorAmount;
    [SerializeField]
    private tk2dTextMesh textValue_armor;
    [SerializeField]
    private tk2dTextMesh textValue_goldPrice, textValue_metalPrice;
    private resIndicatorObject indicatorObj;

    System.Action exitAction;
    void OnEnable(){
        // Resets the iron cost to 1 on every enable, which overrides any value set in the
        // inspector.
        ironPrice = 1;
        Messenger.AddListener("EventDialog_BlackSmith_GetArmor",EventDialog_BlackSmith_GetArmor);
        Messenger.AddListener("EventDialog_BlackSmith_Exit",EventDialog_BlackSmith_Exit);
        ironVal = (int)res.craftLoot["armor_02"]["amount"];
        textValue_metalPrice.text = ironVal + "/" + ironPrice;
        indicatorObj = new resIndicatorObject(0,true,true,resIndicator.TYPE.gold);
        // The shield reward is 6% of base HP rounded up: a base of 100 gives 6, and a base of 120
        // gives 7.2, which rounds up to 8.
        armorAmount = Mathf.CeilToInt (HeroClass.Instance._HP.baseVal * 0.06f);
        textValue_armor.text = armorAmount.ToString();
        textValue_armor.Commit();
        textValue_goldPrice.text = moneyPrice.ToString();
        textValue_goldPrice.Commit();
        if (ironVal >= ironPrice){
            textValue_metalPrice.color = new Color(55f/255f, 1 ,0);
        }else{
            textValue_metalPrice.color = new Color(1 ,0 ,0);
        }
        if (globalVals.gold_Amount >= moneyPrice && ironVal >= ironPrice){
            SetBtnDissalow(1,false);
        
        }else{
            SetBtnDissalow(1,true);
        }
        textValue_metalPrice.Commit();
        if (globalVals.gold_Amount >= moneyPrice && ironVal >= ironPrice){
            SetBtnDissalow(1,false);
        
        }else{
            SetBtnDissalow(1,true);
        }
    }
    void OnDisable(){
        Messenger.RemoveListener("EventDialog_BlackSmith_GetArmor",EventDialog_BlackSmith_GetArmor);
        Messenger.RemoveListener("EventDialog_BlackSmith_Exit",EventDialog_BlackSmith_Exit);
    }
    void EventDialog_BlackSmith_GetArmor(){
        indicatorObj.rIndicator.updateVals(-moneyPrice,false,resIndicator.TYPE.gold);
        ironVal -= ironPrice;
        // Writes the reduced iron stock back, so the craft-loot data matches what this dialog has
        // spent.
        res.craftLoot["armor_02"]["amount"] = ironVal;
        exitAction = AddShields;
        soundManager.playSound(res.music["buy"],1f,1f,false);
        soundManager.playSound(res.music["armor_boost"],1f,1f,false);
        EventDialog_BlackSmith_Exit();
    }
    void EventDialog_BlackSmith_Exit(){
        StartCoroutine(coEnd());
    }
    void AddShields(){
        BuffListener.Instance.AddShield_Amount(armorAmount);
    }
    void OnDestroy(){
        indicatorObj.rIndicator.back(true);
        if (exitAction != null){
            exitAction();
        }
    }
}

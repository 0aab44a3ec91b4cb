/*
 * Runs a modal popup that sells one bag capacity upgrade for gold plus leather. OnEnable raises
 * gameState's gameLayer and starts coStart. coStart prices the upgrade from
 * globalVals.spoils_MaxAmount, shows the buy button only when both costs are covered, animates the
 * popup in, and only then subscribes to the Messenger events. bag_upgrade pays using the prices
 * cached at opening and then leads into coExit, which animates the popup out and destroys it.
 * OnDisable then unsubscribes and lowers gameLayer again.
 */
using UnityEngine;
using System.Collections;

public class Menu_UpgradeBag : MonoBehaviour {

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
	
	void OnEnable () {
        gameState.Instance.gameLayer++;
        StartCoroutine(coStart());
	}

    void OnDisable() {
        Messenger.RemoveListener("bag_upgrade", bag_upgrade);
        Messenger.RemoveListener("bag_upgradeExit", bag_upgradeExit);
        gameState.Instance.gameLayer--;
    }

    private IEnumerator coStart() {
        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(960f, 1200f, 1f);
        col.center = new Vector3(0f, 0f, 1f); 
        // Both prices grow with the current capacity: at spoils_MaxAmount 3, gold is 750*3*2 =
        // 4500 and leather is 3*2 = 6.
        goldPrice = 750 * globalVals.spoils_MaxAmount * 2;
        skinPrice = Mathf.CeilToInt(1 * globalVals.spoils_MaxAmount * 2);
        int currentSkinAmount = (int)res.craftLoot["leather_01"]["amount"]; 
        tMesh_goldPrice.text = goldPrice.ToString();
        tMesh_goldPrice.Commit();
        tMesh_skinPrice.text = currentSkinAmount + "/" + skinPrice;
        // The count turns red when the stash is short (for example 5/6) and green at 6/6 or more.
        if (skinPrice > currentSkinAmount) {
            tMesh_skinPrice.color = redCol;
        }
        else {
            tMesh_skinPrice.color = greenCol;
        }
        tMesh_skinPrice.Commit();

        // The buy button stays hidden unless both the leather stash and gold_Amount cover the
        // prices; being short on either one is enough to hide it.
        bool isRepairAvailable = currentSkinAmount >= skinPrice && goldPrice <= globalVals.gold_Amount ? true : false;

        btn_upgrade.SetActiveRecursively(isRepairAvailable);

        Tween.ChangeAlpha(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        Tween.Scale(objMenu, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.21f);
        // Drops objMenu's entry for the finished overshoot tween before the settle tween is queued
        // on the same transform.
        Tween.transfromVals.Remove(objMenu.transform);
        Tween.Scale(objMenu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        // Because the listeners are added only here, upgrade or exit messages sent while the popup
        // is still scaling in are not handled.
        Messenger.AddListener("bag_upgrade", bag_upgrade);
        Messenger.AddListener("bag_upgradeExit", bag_upgradeExit);
    }

    private void bag_upgrade() {
        // Charges the prices computed in coStart; the stock is not checked again at this point.
        Messenger.Broadcast<int>("global_changeGold", -goldPrice);
         
        int newValue = (int)res.craftLoot["leather_01"]["amount"];
        newValue -= skinPrice;
        res.craftLoot["leather_01"]["amount"] = newValue;
        // Raising the capacity raises the next price, because coStart derives both costs from this
        // value the next time the popup opens.
        globalVals.spoils_MaxAmount++;
        InventoryClass.Instance.RenderVals();
        bag_upgradeExit();
    }

    private void bag_upgradeExit() {
        StartCoroutine(coExit());
    }

    private IEnumerator coExit() {
        Tween.Scale(objMenu, 1f, 1.1f, 0.1f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.11f);
        Tween.transfromVals.Remove(objMenu.transform);
        Tween.Scale(objMenu, 1.1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        Tween.ChangeAlpha(bg, 0.8f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.31f);
        // Destroying the object triggers OnDisable, which removes the listeners and undoes the
        // gameLayer increment from OnEnable.
        Destroy(gameObject);
    }
}

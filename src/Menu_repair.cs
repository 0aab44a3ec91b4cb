/*
 * Runs a modal popup that repairs the artifact held by ArmoryClass.selectedArtifactButton for gold
 * plus iron. coStart prices the repair from the artifact and colors the iron count. It shows the
 * button only when gold_Amount and the stash cover both costs, animates the popup in, and then
 * subscribes to "armory_repair" and "armory_repairExit". armory_repair pays, re-renders the armory
 * button and info panel, and closes through coExit. OnDisable undoes the subscriptions and the
 * gameLayer increment.
 */
using UnityEngine;
using System.Collections;

public class Menu_repair : MonoBehaviour
{

    [SerializeField]
    private tk2dSprite iconSprite;
    [SerializeField]
    private tk2dTextMesh tMesh_goldPrice;
    [SerializeField]
    private tk2dTextMesh tMesh_metalPrice;
    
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
    private int metallPrice;

    void OnEnable()
    {
        gameState.Instance.gameLayer++;
        StartCoroutine(coStart());
    }

    void OnDisable()
    {
        Messenger.RemoveListener("armory_repair", armory_repair);
        Messenger.RemoveListener("armory_repairExit", armory_repairExit);
        gameState.Instance.gameLayer--;
    }

    private IEnumerator coStart()
    {
        // The artifact is read once at opening; the prices below are cached from it for
        // armory_repair.
        Artifact artifact = ArmoryClass.selectedArtifactButton.item; 
        // Gold is 15% of the artifact's gold price rounded up, so 1000 gives 150; iron is half the
        // progress level rounded up, so level 5 gives CeilToInt(2.5) = 3.
        goldPrice = Mathf.CeilToInt(artifact.price_gold * 0.15f);
        metallPrice = Mathf.CeilToInt(artifact.artifactProgressLevel * 0.5f); 
        int currentMetallAmount = (int)res.craftLoot["iron_01"]["amount"]; 
        tMesh_goldPrice.text = goldPrice.ToString();
        tMesh_goldPrice.Commit();
        tMesh_metalPrice.text = currentMetallAmount + "/" + metallPrice;
        if (metallPrice > currentMetallAmount)
        {
            tMesh_metalPrice.color = redCol;
        }
        else
        {
            tMesh_metalPrice.color = greenCol;
        }
        tMesh_metalPrice.Commit();
        iconSprite.SetSprite(artifact.artifactSpriteID);
        
        // The button is active only if iron and gold both cover their prices, for example 3/3 iron
        // and at least 150 gold.
        bool isRepairAvailable = currentMetallAmount >= metallPrice && goldPrice <= globalVals.gold_Amount ? true : false;

        btn_upgrade.SetActiveRecursively(isRepairAvailable);

        Tween.ChangeAlpha(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        Tween.Scale(objMenu, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.21f);
        Tween.transfromVals.Remove(objMenu.transform);
        Tween.Scale(objMenu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        // Handlers are attached after the opening animation, so messages sent during it are not
        // handled.
        Messenger.AddListener("armory_repair", armory_repair);
        Messenger.AddListener("armory_repairExit", armory_repairExit);
    }

    private void armory_repair()
    {
        // Pays with the prices cached in coStart, without checking the stock again.
        Messenger.Broadcast<int>("global_changeGold", -goldPrice);

        int newMetallValueStash = (int)res.craftLoot["iron_01"]["amount"];
        newMetallValueStash -= metallPrice;
        res.craftLoot["iron_01"]["amount"] = newMetallValueStash;
        // The selected button and the armory info panel are redrawn after payment, so they show
        // the result of the repair.
        ArmoryClass.selectedArtifactButton.render(false);
        ArmoryClass.Instance.RenderInfo(false);
        armory_repairExit();
    }

    private void armory_repairExit()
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
        // Destroying the object runs OnDisable, which removes both listeners and lowers gameLayer.
        Destroy(gameObject);
    }
}

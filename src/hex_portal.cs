/*
 * A portal placed on a dungeon block. Start hides the effect and pops in the rune. CLICK remembers
 * the block and opens a purchase menu that gets this portal. Buy saves the current dungeon level
 * and the learned perks under the current dungeon id. It then shows the portal effect and frees
 * the block. CLICK must run before Buy so that bl is set.
 */
using UnityEngine;

public class hex_portal : MonoBehaviour {

    [SerializeField] private GameObject obj_rune;
    [SerializeField] private GameObject obj_eff;
    [SerializeField] private tk2dBaseSprite portal_sprite;
    private block bl;

    void Start()
    {
        obj_eff.SetActiveRecursively(false);
        // Scales the rune to 1.1, then the holdback callback settles it back to 1.
        Tween.Scale(obj_rune, 0f, 1.1f, 0.2f, holdback, EasingType.Sine, Easing.EaseOut);
    }

    void holdback()
    {
        Tween.Scale(obj_rune, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
    }

    public void CLICK(block bl)
    {
        this.bl = bl;
        GameObject o = Instantiate(Resources.Load("menus/notify_portal"), new Vector3(320, 480, -10f), Quaternion.identity) as GameObject;
        BuyPortal script = o.GetComponent<BuyPortal>();
        script.INI(this);
    }

    public void Buy()
    {
        globalVals.LEVELSAVED[globalVals.dInfo.id] = gameController.Instance.currentDungeonLevel;

        // Perk IDs are joined with '@' and the trailing separator is cut off, so ["a","b"] becomes
        // "a@b". The count check keeps Remove from running on an empty string.
        if (gameVals.Instance.learnedPerksIDsSave.Count > 0)
        {
            string save_perks = string.Empty;
            for (int i = 0; i < gameVals.Instance.learnedPerksIDsSave.Count; i++)
                save_perks += gameVals.Instance.learnedPerksIDsSave[i] + "@";

            save_perks = save_perks.Remove(save_perks.Length - 1);
            globalVals.PERKSSAVED[globalVals.dInfo.id] = save_perks;
        }

        Tween.Scale(obj_rune, 1f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        obj_eff.SetActiveRecursively(true);
        // Sets the block's open action to its free value and drops the portal as the block's
        // object.
        bl.openAction = bl.free;
        bl.blockObject = null;
    }
}

/*
 * Shows a detail card for the monster in MonsterClass.tempInstance, covering its stats, level,
 * name, icon and traits. OnEnable pins the card in place and fills it through INI. INI then chains
 * coINI, which blocks global taps, slides the menu in and staggers one trait panel per code in
 * w_traits. coINI ends by starting coUpdate, which waits for a click and then slides the card
 * away, releases the tap lock, resets gameLayer to 0 and destroys the object. With no
 * tempInstance, the card resets the same state and destroys itself at once.
 */
using UnityEngine;
using System.Collections;

public class Menu_fullMonsterDescription : MonoBehaviour
{
    [SerializeField]
    private textHandler hpVal;
    [SerializeField]
    private textHandler speedVal;
    [SerializeField]
    private textHandler critChanceVal;
    [SerializeField]
    private textHandler attackVal;
    [SerializeField]
    private textHandler accuracyVal;
    [SerializeField]
    private textHandler armorVal;
    [SerializeField]
    private tk2dTextMesh levelVal;
    [SerializeField]
    private tk2dSprite monsterIcon;
    [SerializeField]
    private tk2dTextMesh monsterName;
    [SerializeField]
    private GameObject bg;
    [SerializeField]
    private GameObject menu;
    [SerializeField]
    private Transform menu_traits;

    private void OnEnable()
    {
        // Fixed world position of the card's root, set every time it is enabled.
        transform.position = new Vector3(320f, 690f, -5f);
        INI();
    }

    private void INI()
    {
        if (MonsterClass.tempInstance != null)
        {
            hpVal.SetText(MonsterClass.tempInstance._HP.current_val.ToString());
            speedVal.SetText(MonsterClass.tempInstance.AllRates["AttackRate"]._baseVal.ToString());
            // Stored as a fraction, so a base value of 0.15 is shown as "15%".
            critChanceVal.SetText((MonsterClass.tempInstance.AllRates["CriticalChance"]._baseVal * 100) + "%");
            attackVal.SetText(MonsterClass.tempInstance._AT.baseVal.ToString());
            // Accuracy is read from _curVal, while the other stats are read from base values.
            accuracyVal.SetText((MonsterClass.tempInstance.AllRates["Accuracy"]._curVal * 100).ToString() + "%");

            armorVal.SetText(MonsterClass.tempInstance._SH.baseVal.ToString());
            levelVal.text = res.localization["words"]["ShopLevel"] + MonsterClass.tempInstance.InGameLevel;
            levelVal.Commit();
            monsterName.text = MonsterClass.tempInstance.cName;
            // maxChars is set to the name's length so the mesh has room for the full name.
            monsterName.maxChars = MonsterClass.tempInstance.cName.Length;
            monsterName.Commit();
            monsterIcon.SetSprite(MonsterClass.tempInstance.cIconID);
            soundManager.playSound((AudioClip)Resources.Load("sounds/chains"), 1f, 1f, false);
            StartCoroutine(coINI());
        }
        else
        {
            globalVals.notAllowedToTapGlobal = false;
            gameState.Instance.gameLayer = 0;
            Destroy(gameObject);
        }
    }

    private IEnumerator coINI()
    {
        // The tap lock and gameLayer are set here and are undone by coUpdate when the card closes.
        gameState.Instance.gameLayer++;
        globalVals.notAllowedToTapGlobal = true;
        Tween.ChangeAlpha(bg, 0f, 0.8f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        // The menu drops 550 units over 0.3s, then rises 50 units, so it comes to rest 500 below
        // where it started.
        Tween.MoveLerp(menu.transform, menu.transform.localPosition, menu.transform.localPosition - new Vector3(0f,550f,0f), 0.3f, null, EasingType.Sine, Easing.EaseOut, false);
        yield return new WaitForSeconds(0.31f);
        Tween.transfromVals.Remove(menu.transform);
        Tween.MoveLerp(menu.transform, menu.transform.localPosition, menu.transform.localPosition + new Vector3(0f, 50f, 0f), 0.15f, null, EasingType.Sine, Easing.EaseIn, false);
        int _num = 0;
        foreach (string _code in MonsterClass.tempInstance.w_traits)
        {
            GameObject traitInfo = Instantiate(res.gamePrefabs["prefab_traitInfo"], new Vector3(-900f, 0, 0), Quaternion.identity) as GameObject;
            traitInfo.GetComponent<TraitInfoClass>().INI(_code);
            traitInfo.transform.parent = menu_traits;
            traitInfo.transform.localScale = new Vector3(1f, 1f, 1f);
            // Trait panels stack downward 170 units apart (y 40, -130, -300, and so on); each one
            // slides 790 units right from x -800 to x -10.
            traitInfo.transform.localPosition = new Vector3(-800, 40 - _num * 170, -3);
            Tween.MoveLerp(traitInfo.transform, traitInfo.transform.localPosition, traitInfo.transform.localPosition + new Vector3(790f, 0f, 0f), 0.30f, null, EasingType.Sine, Easing.EaseOut, false);
            // Each trait waits 0.1s before the next, giving a staggered entrance.
            yield return new WaitForSeconds(0.1f);
            _num++;
        }
        StartCoroutine(coUpdate());
    }

    private void normalizeSize()
    {
        Tween.Scale(menu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
    }

    private IEnumerator coUpdate()
    {
        // The short delay keeps the click that opened the card, or an early tap, from closing it
        // right away.
        yield return new WaitForSeconds(0.3f);
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }
        // The upward exit distance grows by 250 units per entry in workingTraits, for example 1000
        // units with two traits.
        Tween.MoveLerp(menu.transform, menu.transform.localPosition, menu.transform.localPosition + new Vector3(0f, 500f + MonsterClass.tempInstance.mVals.workingTraits.Count * 250, 0f), 0.25f, null, EasingType.Sine, Easing.EaseIn, false);
        yield return new WaitForSeconds(0.1f);
        Tween.ChangeAlpha(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.2f);
        globalVals.notAllowedToTapGlobal = false;
        // gameLayer is set to 0 outright rather than decremented, which clears any layers opened
        // beneath this card as well.
        gameState.Instance.gameLayer = 0;
        Destroy(gameObject);
    }
}

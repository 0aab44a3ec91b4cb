/*
 * Shows an item-received popup. INI stores the labels, the optional end callback and the queued
 * flag, then starts coShow. After delayTime it fades in the backdrop, pops the menu in with an
 * overshoot, plays a sound and particles, and moves the given object under the menu. coUpdate then
 * waits for any mouse press. It animates the popup out, runs the callback, removes one entry from
 * the GUI's extra menu queue if the popup was queued, and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System;
using ES2Types;

public class SimpleItemNotify : MonoBehaviour
{
    [SerializeField] private GameObject bg;
    [SerializeField] private tk2dTextMesh tMesh_leibName;
    [SerializeField] private tk2dTextMesh tMesh_name;
    [SerializeField] private ParticleSystem ps;
    public GameObject menu;
    private Action endAct;
    private bool isQueued;
    public void INI(float delayTime, string _name, string leibName, GameObject o, Action act = null, bool isQueued = false)
    {
        this.isQueued = isQueued;
        tMesh_name.text = _name;
        tMesh_name.Commit();
        // When leibName is empty the label keeps its current text.
        if (leibName != string.Empty)
        {
            tMesh_leibName.text = leibName;
            tMesh_leibName.maxChars = tMesh_leibName.text.Length;
            tMesh_leibName.Commit();
        }
        endAct = act;
        StartCoroutine(coShow(delayTime, o));
    }
    private IEnumerator coShow(float delayTime, GameObject o)
    {
        yield return new WaitForSeconds(delayTime);
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        Tween.Scale(menu, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.2f);
        Tween.Scale(menu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.1f);
        soundManager.playSound(res.music["Drop_Gem_02"]);
        ps.Play();
        yield return new WaitForSeconds(0.5f);
        // Parenting o to the menu makes it scale with the menu during the closing animation.
        // Clicks are accepted only after this point, delayTime plus 0.9 seconds after INI.
        o.transform.parent = menu.transform;
        StartCoroutine(coUpdate());
    }
    private IEnumerator coUpdate()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
                break;
            yield return 0;
        }
        Tween.Scale(menu, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.1f);
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.2f);
        // The callback runs before the popup is destroyed and after both out animations have
        // started.
        if (endAct != null)
            endAct();
        if (isQueued && guiController.Instance != null)
            guiController.Instance.extraQueueMenus.Dequeue();
        Destroy(gameObject);
    }
}

/*
 * Builds a curse card popup and animates it. INI fills in the icon, name and description, fades
 * the backdrop to 0.8 alpha and slides the bar up 180 units. end reverses both and destroys the
 * popup after 0.3 seconds. With selfUpdate, the popup closes itself on the first mouse release
 * that comes at least 0.5 seconds after it opens. Without it, the caller must call end.
 */
using UnityEngine;
using System.Collections;
using ES2Types;

public class Notify_curse : MonoBehaviour 
{
    [SerializeField] private GameObject bg;
    [SerializeField] private GameObject notifyBar;
    [SerializeField] private tk2dTextMesh tMesh_leib;
    [SerializeField] private textHandler tMesh_text;
    [SerializeField] private tk2dSprite sprite_icon;
    public void INI(deck_cardInfo card, bool selfUpdate = false)
    {
        sprite_icon.SetSprite(card.sprID);
        tMesh_leib.text = card.cardName;
        // Sets maxChars to the name length so the mesh has room for the whole name.
        tMesh_leib.maxChars = tMesh_leib.text.Length;
        tMesh_leib.Commit();
        tMesh_text.SetText(card.description);
        // Forces the bar's z to -1 and keeps its x and y.
        notifyBar.transform.position = new Vector3(notifyBar.transform.position.x, notifyBar.transform.position.y, -1f);
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        Tween.MoveLerp(notifyBar.transform, notifyBar.transform.localPosition, notifyBar.transform.localPosition + new Vector3(0f, 180f, 0f), 0.4f, null, EasingType.Sine, Easing.EaseOut, false);
        if (selfUpdate)
            StartCoroutine(coUpdate());
    }
    public void end()
    {
        StartCoroutine(coEnd());
    }
    private IEnumerator coEnd()
    {
        Tween.MoveLerp(notifyBar.transform, notifyBar.transform.localPosition, notifyBar.transform.localPosition - new Vector3(0f, 180f, 0f), 0.3f, null, EasingType.Sine, Easing.EaseOut, false);
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
    private IEnumerator coUpdate()
    {
        // The 0.5 second delay keeps the release of the click that opened the popup from closing
        // it at once.
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                end();
                break;
            }
            yield return 0;
        }
    }
}

/*
 * Shows a short floating popup with an icon and a text value, then destroys itself. The coroutine
 * scales the popup in while it rises y units. It holds the popup, pulses it to 1.15, shrinks it to
 * zero and destroys it about 0.85 seconds after INI.
 */
using UnityEngine;
using System.Collections;

public class ShowBuffVal : MonoBehaviour {

    [SerializeField] private tk2dSprite selfSprite;
    [SerializeField] private tk2dTextMesh tMesh_val;
    public void INI(string id, string text, float y = 25f)
    {
        // z of -30 draws the popup in front of the scene.
        transform.position = new Vector3(transform.position.x, transform.position.y, -30f);
        selfSprite.SetSprite(id);
        tMesh_val.text = text;
        tMesh_val.Commit();
        StartCoroutine(coINI(y));
    }
    private IEnumerator coINI(float y)
    {
        Tween.Scale(gameObject, 0f, 1f, 0.15f, null, EasingType.Sine, Easing.EaseOut);
        Tween.MoveLerp(transform, transform.position, transform.position + new Vector3(0f, y, 0f), 0.4f, null, EasingType.Sine, Easing.EaseOut, false);
        // This wait starts together with the 0.4 second rise, so the popup rests for 0.2 seconds
        // after the rise ends.
        yield return new WaitForSeconds(0.6f);
        Tween.Scale(gameObject, 1f, 1.15f, 0.15f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.15f);
        Tween.Scale(gameObject, 1.15f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }
}

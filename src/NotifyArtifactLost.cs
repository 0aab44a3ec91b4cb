/*
 * Shows a blocking notice that an artifact broke. INI fills in the message and icon, then starts
 * CoStart, which fades in the backdrop, pops the icon with a sound and particles, waits for a tap,
 * animates out and destroys the object. The game layer counter stays raised while the notice is
 * open.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class NotifyArtifactLost : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite iconSprite;
    [SerializeField] 
    private GameObject bgSprite;
    [SerializeField] 
    private GameObject Icon;
    [SerializeField]
    private tk2dTextMesh artifactName;
    [SerializeField]
    private ParticleSystem ps;
     
    /// <summary>
    /// Call once after instantiating. maxChars is set to the final message length so the full text
    /// is rendered.
    /// </summary>
    public void INI(Artifact artifact)
    {
        string _notifyMessage = res.localization["words"]["itemBroken"];
        // "#val" in the localized text is replaced by the item's loot name.
        string _finalMessage = _notifyMessage.Replace("#val", artifact.lootName);
        artifactName.text = _finalMessage;
        artifactName.maxChars = _finalMessage.Length;
        artifactName.Commit();
        iconSprite.SetSprite(artifact.artifactSpriteID);
        StartCoroutine(CoStart());
    }

    private  IEnumerator CoStart()
    {
        gameState.Instance.gameLayer++;
		Tween.ChangeAlpha(bgSprite, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
		Tween.Scale(Icon, 0f, 1.1f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.31f);
        soundManager.playSound(res.music["craft_bad"], 1f, 1f, false);
        Tween.transfromVals.Remove(Icon.transform);
		Tween.Scale(Icon, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        ps.Play();
        // Waits before accepting a tap so the notice is not dismissed instantly.
        yield return new WaitForSeconds(0.3f);
		// Polls once per frame, and a primary button press on any frame ends the wait.
		while (true)
		{
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
			yield return null;
		}
		Tween.ChangeAlpha(bgSprite, 0.8f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		Tween.Scale(Icon, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		
		// The layer raised in CoStart is lowered only here, after a tap.
		gameState.Instance.gameLayer--;
		// Destroying the object also ends this coroutine.
		Destroy(gameObject);
    }	 
}

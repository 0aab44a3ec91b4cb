/*
 * Plays the reveal for an upgraded artifact. ReceiveArtifact stores the artifact, raises
 * gameState's gameLayer and fades a white overlay in over the hidden content. The tween's
 * completion callback, Generate, starts coGenerate, which fills in the icon, name and rarity
 * badge. It then fades the white away and plays sparks with a one-shot animation. After a mouse
 * release, coEnd pops and shrinks the content, fades the background, sends the rune master event
 * away, destroys the object and lowers gameLayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventHandler_upgradeItem : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private GameObject bg;
	[SerializeField]
	private GameObject bgWhite;
	[SerializeField]
	private GameObject parentObj;
	[SerializeField]
	private tk2dSpriteAnimator anim;
	[SerializeField]
	private tk2dTextMesh artifactName;
	[SerializeField]
	private tk2dSprite iconSprite;
	[SerializeField]
	private tk2dSprite iconRaritySprite;
	[SerializeField]
	private tk2dTextMesh newAbilityText;
	[SerializeField]
	private ParticleSystem ps_sparks;
    #endregion
	
	#region Data
    Artifact artifact;
    #endregion
	
	#region Interface
    public void ReceiveArtifact(Artifact artifact)
    {
        this.artifact = artifact;
        gameState.Instance.gameLayer++;
        bg.gameObject.SetActive(false);
        parentObj.gameObject.SetActiveRecursively(false);
        // Generate is passed as the tween's completion callback, so the content is filled in only
        // once the screen is fully white.
        Tween.ChangeAlpha<tk2dBaseSprite>(bgWhite, 0, 1f, 0.25f, Generate, EasingType.Sine, Easing.EaseOut);
    }
	
	private void SetArtifactRarityPrice()
    {
		// Only unique, rare and epic set a badge; any other quality leaves the sprite as it was
		// assigned.
		if (artifact.iQUALITY == ITEMQUALITY.unique)
            iconRaritySprite.SetSprite("lootIcon_supreme");
        else if (artifact.iQUALITY == ITEMQUALITY.rare)
            iconRaritySprite.SetSprite("lootIcon_rare");
        else if (artifact.iQUALITY == ITEMQUALITY.epic)
            iconRaritySprite.SetSprite("lootIcon_epic");
    }
	
	private void Generate()
	{
		StartCoroutine(coGenerate());
	}
	
	private IEnumerator coGenerate()
	{
		bg.SetActive(true);
		parentObj.SetActiveRecursively(true);
		iconSprite.SetSprite(artifact.artifactSpriteID);
		creatureGUI.SetText(artifactName, artifact.lootName);
		SetArtifactRarityPrice();
		anim.gameObject.SetActive(false);
		ps_sparks.Stop();
		Tween.ChangeAlpha<tk2dBaseSprite>(bgWhite, 1, 0f, 0.25f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.3f);
		
		ps_sparks.Play();
		anim.gameObject.SetActive(true);
		anim.AnimationCompleted += animCompleted;
		anim.Play();
		// The click loop starts 0.1 s after the animation begins. GetMouseButtonUp is true only on
		// the frame of release, so releases before then are not seen.
		yield return new WaitForSeconds(0.1f);
		
		while(true)
		{
			if (Input.GetMouseButtonUp(0))
				break;
			yield return null;
		}
		
		StartCoroutine(coEnd());
	}
	
	private void animCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // Unsubscribing here means this handler runs once per Play. Hiding the animator leaves
        // only the static icon on screen.
        anim.AnimationCompleted -= animCompleted;
        anim.gameObject.SetActive(false);
    }
	
	private IEnumerator coEnd()
	{
		Tween.Scale(parentObj, 1, 1.2f, 0.15f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.15f);
		Tween.Scale(parentObj, 1.2f, 0, 0.15f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		EventDialog_RuneMaster.Instance.eventRuneMaster_goAway();
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame, so this decrement still runs.
		gameState.Instance.gameLayer--;
	}
	#endregion
}

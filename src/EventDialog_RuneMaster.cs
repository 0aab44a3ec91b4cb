/*
 * Rune master event that shows one unlocked artifact at a time with an inhibitor price. The "next"
 * message advances through the unlocked list. The "upgrade" message spends one inhibitor of the
 * current type and saves. The "go away" message closes. The price display also decides whether
 * button 1 is usable.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDialog_RuneMaster : EventDialogHandler
{
	public static EventDialog_RuneMaster Instance;

	[SerializeField]
	private tk2dTextMesh name_text;

	[SerializeField]
	private tk2dTextMesh priceVal_text;

	[SerializeField]
	private GameObject obj_priceText;

	[SerializeField]
	private tk2dSprite crystalSprite;

	[SerializeField]
	private tk2dSprite artifactSprite;

	[SerializeField]
	private tk2dSprite artifactRaritySprite;

	[SerializeField]
	private tk2dSpriteAnimator splashSprite;

	private int inhibitorIndex;

	private Artifact artifact;

	private int artifactIndex;

	private void OnEnable()
	{
		// The static reference points to whichever dialog was enabled most recently.
		Instance = this;
		// The splash stays hidden until played. splashCompleted hides it again and unsubscribes
		// itself, so each subscription fires once.
		splashSprite.gameObject.SetActive(value: false);
		Messenger.AddListener("eventMasterRune_nextArtifact", eventMasterRune_nextArtifact);
		Messenger.AddListener("eventRuneMaster_goAway", eventRuneMaster_goAway);
		Messenger.AddListener("eventRuneMaster_upgrade", eventRuneMaster_upgrade);
		ChooseArtifact();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("eventMasterRune_nextArtifact", eventMasterRune_nextArtifact);
		Messenger.RemoveListener("eventRuneMaster_goAway", eventRuneMaster_goAway);
		Messenger.RemoveListener("eventRuneMaster_upgrade", eventRuneMaster_upgrade);
	}

	private void eventMasterRune_nextArtifact()
	{
		// ChooseArtifact takes the counter modulo the list size, so the counter is never reset.
		artifactIndex++;
		ChooseArtifact();
	}

	private void splashCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		splashSprite.gameObject.SetActive(value: false);
		splashSprite.AnimationCompleted -= splashCompleted;
	}

	/// <summary>
	/// Offers the unlocked artifacts one at a time, in the order the data lists them, starting over
	/// after the last.
	/// </summary>
	private void ChooseArtifact()
	{
		// At least one artifact must be unblocked. With none, the modulo below divides by zero and
		// throws.
		List<Artifact> artifacts = Artifact.ArtifactsInStack.FindAll((Artifact item) => !item.isBlocked);
		// With 3 unlocked artifacts and artifactIndex at 4, 4 % 3 = 1 selects the second one.
		artifact = artifacts[artifactIndex % artifacts.Count];
		artifactSprite.SetSprite(artifact.artifactSpriteID);
		name_text.text = artifact.lootName;
		name_text.maxChars = name_text.text.Length;
		name_text.Commit();
		SetArtifactRarityPrice();
	}

	/// <summary>
	/// Every artifact costs one inhibitor of the current type.
	/// </summary>
	private void SetArtifactRarityPrice()
	{
		SetInhibitorPrice(inhibitorIndex);
	}

	private void SetInhibitorPrice(int index)
	{
		// An index of -1 means there is no price. It locks button 1 and hides the crystal and the
		// count.
		if (index == -1)
		{
			SetBtnDissalow(1, dissalow: true);
			crystalSprite.transform.parent.gameObject.SetActiveRecursively(state: false);
			priceVal_text.gameObject.SetActive(value: false);
			return;
		}
		crystalSprite.transform.parent.gameObject.SetActiveRecursively(state: true);
		priceVal_text.gameObject.SetActive(value: true);
		int owned = globalVals.inhibitors_amount[index];
		// The label shows owned over the one required, for example "3/1". It is green and unlocks
		// button 1 at one or more, and red and locked at zero.
		priceVal_text.text = owned + "/1";
		if (owned >= 1)
		{
			priceVal_text.color = new Color(0.21568628f, 1f, 0f, 1f);
			SetBtnDissalow(1, dissalow: false);
			obj_priceText.gameObject.SetActive(value: true);
		}
		else
		{
			priceVal_text.color = new Color(1f, 0f, 0f, 1f);
			SetBtnDissalow(1, dissalow: true);
			obj_priceText.gameObject.SetActive(value: false);
		}
		priceVal_text.Commit();
	}

	public void eventRuneMaster_goAway()
	{
		StartCoroutine(coEnd());
	}

	private void eventRuneMaster_upgrade()
	{
		// Spends one inhibitor of the current type and saves the counts straight away. The price is
		// shown again, which locks the button once none is left.
		globalVals.inhibitors_amount[inhibitorIndex]--;
		globalVals.SAVEINHIBITORS();
		SetInhibitorPrice(inhibitorIndex);
	}
}

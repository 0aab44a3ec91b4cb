/*
 * Represents one slot in the goblin perk shop. INI loads a perk's data by ID or marks the slot
 * empty, and a click on a filled slot broadcasts it for choosing. SendToHero flies the icon onto
 * the hero portrait, then applies and records the perk and destroys the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonGamePerk : MonoBehaviour {
	[SerializeField] tk2dUIItem uiItem;
	[SerializeField] tk2dSprite sprite_icon;

	public System.Collections.Hashtable hashPerk;
	bool inactive;
	void OnEnable()
	{
		uiItem.OnClickUIItem += Clicked;
	}
	
	void OnDisable()
	{
		uiItem.OnClickUIItem -= Clicked;
	}
	
	public void INI(string id)
	{
		// An empty ID makes an inert slot: the icon is hidden and Clicked ignores every tap.
		if (id == string.Empty){
			inactive = true;
			sprite_icon.gameObject.SetActive(false);
		}
		else{
			hashPerk = res.HeroPerks[id];
			sprite_icon.SetSprite((string)hashPerk["spriteID"]);
		}
	}
	
	void Clicked(tk2dUIItem uiItem)
	{
		if (!inactive){
			Tween.Scale<GameObject>(gameObject, 0.9f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
			Messenger.Broadcast("goblinPerkShop_choose", this);
		}
	}
	
	public void select()
	{
		sprite_icon.color = new Color(1f, 1f, 1f, 1f);
	}
	
	public void unselect()
	{
		sprite_icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	public void SendToHero()
	{
		// Detaching keeps the world position, so the flight below starts where the icon sits and
		// no longer follows the shop layout.
		transform.parent = null;
		StartCoroutine(coSendToHero());
	}

	private IEnumerator coSendToHero()
	{
		yield return new WaitForSeconds(.4f);
		gameController.Instance.heroPerkHashes.Remove(hashPerk);
		gameController.Instance.StartCoroutine(tween.use.moveAndrot(transform, creatureGUI.POS_HEROICON, .5f));
		Tween.Scale<GameObject>(gameObject, 1f, 0.2f, .5f, null, EasingType.Sine, Easing.EaseIn);

		// This 0.55 s wait outlasts the 0.5 s move and shrink, so the effect, buff and bookkeeping
		// happen after the icon arrives.
		yield return new WaitForSeconds(.55f);
		res.pools["efx_card_distraction"].Spawn(creatureGUI.POS_HEROICON - new Vector3(0f, 0f, 1f), Quaternion.identity);
		HeroClass.Instance.cGUI.avatarSplash();
		BuffListener.Instance.ActivateBuff(hashPerk);
		gameVals.Instance.learnedPerksIDs.Add((string)hashPerk["spriteID"]);
		gameVals.Instance.learnedPerksIDsSave.Add((string)hashPerk["perkID"]);
        gameVals.Instance.skillsLearned++;
		Destroy(gameObject);

	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// A card in the hand (cardController.deck_cards). It can be raised when picked, used (paid in
/// mana, then it plays its open animation and disperses, applying its effect through
/// "cardListener") or folded for 2 mana; a curse can turn it into another card.
/// </summary>
public class button_deckCard : SpellCard
{
	public enum CARDACTIONS
	{
		selected,
		faded
	}

	public tk2dTextMesh textMesh_time;
	public effectHandler effectScript;

	public bool activated;
	public bool allowToTake;

	bool isRaised;
	const float RAISE = 30f;
	const int FOLD_PRICE = 2;

	public void iniCard(deck_cardInfo card)
	{
		Render(card);
		textMesh_time.gameObject.SetActive(false);
		activated = true;
		allowToTake = true;
	}

	public void changeColor(CARDACTIONS action)
	{
		// Faded cards keep their colour at half alpha.
		Color c = sprite_card.color;
		c.a = action == CARDACTIONS.selected ? 1f : 0.5f;
		sprite_card.color = c;
		c = sprite_icon.color;
		c.a = action == CARDACTIONS.selected ? 1f : 0.5f;
		sprite_icon.color = c;
	}

	/// <summary>
	/// true raises the picked card above the hand, false puts it back.
	/// </summary>
	public void moveCard(bool up)
	{
		if (up == isRaised) return;
		isRaised = up;
		Vector3 pos = transform.position;
		Tween.transfromVals.Remove(transform);
		Tween.MoveLerp(transform, pos, pos + new Vector3(0f, up ? RAISE : -RAISE, 0f), 0.1f, null, EasingType.Sine, Easing.EaseOut, true);
	}

	/// <summary>
	/// Pays the card's mana price and hands it to cardController, which plays the open animation
	/// and then starts dispersion.
	/// </summary>
	public void useCard()
	{
		activated = false;
		gameVals.Instance.mana -= card.priceVal;
		cardController.Instance.selectedCard = this;
		cardController.Instance.cardInfo = card;
		cardController.Instance.useCard();
	}

	public void foldCard()
	{
		activated = false;
		allowToTake = false;
		gameVals.Instance.mana -= FOLD_PRICE;
		collider.enabled = false;
		cardController.Instance.deck_cards.Remove(this);
		cardController.Instance.selectedCard = null;
		cardController.Instance.resetCardFade();
		cardController.Instance.StartCoroutine(cardController.Instance.AddNewCard(0.05f));
		Tween.transfromVals.Remove(transform);
		Tween.MoveLerp(transform, transform.position, transform.position - new Vector3(0f, 150f, 0f), 0.2f, End, EasingType.Sine, Easing.EaseIn, true);
	}

	/// <summary>
	/// Fades the used card out, applies its effect (debuff cards are only destroyed) and ends the
	/// use on cardController.
	/// </summary>
	public IEnumerator dispersion()
	{
		Tween.ChangeAlpha<tk2dBaseSprite>(sprite_card.gameObject, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(sprite_icon.gameObject, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.3f);
		if (card.type != deck_cardInfo.TYPE.Debuff)
		{
			Messenger.Broadcast("cardListener", card);
		}
		cardController.Instance.StartCoroutine(cardController.Instance.useCard_End());
		Destroy(gameObject);
	}

	/// <summary>
	/// Turns the card edge-on, swaps its face to c and turns it back.
	/// </summary>
	public IEnumerator changeCard(deck_cardInfo c)
	{
		Tween.Scale<GameObject>(gameObject, 1f, 0f, 0.15f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.15f);
		Render(c);
		Tween.Scale<GameObject>(gameObject, 0f, 1f, 0.15f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.15f);
	}

	void End()
	{
		Destroy(gameObject);
	}
}

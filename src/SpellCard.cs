using UnityEngine;
using System.Collections;

/// <summary>
/// Face of a card (deck_card prefab): icon, name, description, price and level. A cast card rises
/// to the middle of the board and burns away as its spell goes off.
/// </summary>
public class SpellCard : MonoBehaviour
{
	public tk2dSprite sprite_icon;
	public tk2dBaseSprite sprite_card;
	public tk2dTextMesh tMesh_name;
	public tk2dTextMesh tMesh_description;
	public tk2dTextMesh tMesh_price;
	public tk2dTextMesh tMesh_level;

	public deck_cardInfo card;
	public int level;

	/// <summary>
	/// Where a cast card goes; the spell's effect spawns there (SpellController.CastSpell).
	/// </summary>
	static readonly Vector3 CAST_POS = new Vector3(320f, 290f, 25f);

	public void INI(deck_cardInfo card, int level, bool isCast)
	{
		this.level = level;
		Render(card);
		creatureGUI.SetText(tMesh_level, level.ToString());
		if (isCast)
		{
			StartCoroutine(coCast());
		}
		else
		{
			Tween.Scale<GameObject>(gameObject, 0f, transform.localScale.x, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		}
	}

	protected void Render(deck_cardInfo card)
	{
		this.card = card;
		sprite_icon.SetSprite(card.sprID);
		creatureGUI.SetText(tMesh_name, card.cardName);
		creatureGUI.SetText(tMesh_description, card.description);
		creatureGUI.SetText(tMesh_price, card.priceVal.ToString());
	}

	/// <summary>
	/// Rises for 0.5 s, holds until the caster's 0.7 s mark, then fades out and is removed.
	/// </summary>
	IEnumerator coCast()
	{
		Tween.MoveLerp(transform, transform.position, CAST_POS, 0.5f, null, EasingType.Sine, Easing.EaseOut, true);
		yield return new WaitForSeconds(0.7f);
		Tween.ChangeAlpha<tk2dBaseSprite>(sprite_card.gameObject, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(sprite_icon.gameObject, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}
}

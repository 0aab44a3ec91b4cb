/*
 * Shows a confirmation popup after a purchase, with the product's localized title and an icon
 * chosen from its id. INI must be called to fill the popup and start coStart, since nothing else
 * starts it. coStart fades in the background, pops the menu to 1.1 scale and settles it at 1.0,
 * and plays the particles. It then waits for a mouse click anywhere before animating out and
 * destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class successPurchase : MonoBehaviour
{
	[SerializeField] ParticleSystem ps;
	[SerializeField] GameObject obj_bg;
	[SerializeField] GameObject obj_menu;
	[SerializeField] tk2dSprite purchase_icon;
	[SerializeField] tk2dTextMesh TMesh_leib;
	PurchasableItem _product;

    public successPurchase()
    {
    }

    public void INI(PurchaseEvent item)
	{
		_product = item.PurchasedItem;

		TMesh_leib.text = _product.localizedTitle;
		TMesh_leib.maxChars = TMesh_leib.text.Length;
		TMesh_leib.Commit ();

		soundManager.playSound (res.music ["Drop_Gem_02"], 1f, 1f, false);
		// Two sounds are started together: one from res.music and one loaded from Resources at
		// "sounds/buy".
		soundManager.playSound ((AudioClip)Resources.Load ("sounds/buy"), 1f, 1f, false);

		// A product id that matches no case keeps the icon's current sprite.
		switch (_product.Id) {

		case "dungelot2_buyMeat03":
			purchase_icon.SetSprite ("meat_03");
			break;

		case "dungelot2_buyMeat02":
			purchase_icon.SetSprite ("meat_02");
			break;

		case "dungelot2_buyMeat01":
			purchase_icon.SetSprite ("meat_01");
			break;

		case "dungelot2_buyRunes_03":
			purchase_icon.SetSprite ("runes_03");
			break;

		case "dungelot2_buyRunes02":
			purchase_icon.SetSprite ("runes_02");
			break;

		case "dungelot2_buyRunes01":
			purchase_icon.SetSprite ("runes_01");
			break;

		case "dungelot2_buyGold01":
			purchase_icon.SetSprite ("gold_01");
			break;

		case "dungelot2_buyGold02":
			purchase_icon.SetSprite ("gold_02");
			break;

		case "dungelot2_buyGold03":
			purchase_icon.SetSprite ("gold_03");
			break;

		case "dungelot2_buyGold04":
			purchase_icon.SetSprite ("gold_04");
			break;

		case "dungelot2_buyGold05":
			purchase_icon.SetSprite ("gold_05");
			break;

		}

		StartCoroutine (coStart ());


	}

	IEnumerator coStart(){

		Tween.ChangeAlpha<tk2dBaseSprite> (obj_bg, 0.0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);

		yield return new WaitForSeconds (0.1f);
	
		Tween.Scale<GameObject> (obj_menu, 0.0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);

		yield return new WaitForSeconds (0.21f);
	
		Tween.Scale<GameObject> (obj_menu, 1.1f, 1.0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);

		yield return new WaitForSeconds (0.15f);

		ps.Play ();

		// The 0.25-second pause keeps the same tap that ended the purchase from closing the popup
		// right away.
		yield return new WaitForSeconds (0.25f);

		while(true){
			
			// Any left-mouse press closes the popup; the position of the tap is not checked.
			if (Input.GetMouseButtonDown (0))
				break;

			yield return 0;
		}

		Tween.ChangeAlpha<tk2dBaseSprite> (obj_bg, 0.8f, 0.0f, 0.35f, null, EasingType.Sine, Easing.EaseIn);
		Tween.Scale<GameObject> (obj_menu, 1.0f, 1.1f, 0.1f, null, EasingType.Sine, Easing.EaseOut);

		// Grows the menu to 1.1 before shrinking it to zero, which mirrors the opening pop.
		yield return new WaitForSeconds (0.11f);

		Tween.Scale<GameObject> (obj_menu, 1.1f, 0.0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);

		yield return new WaitForSeconds (0.3f);

		Destroy (gameObject);
	}


}

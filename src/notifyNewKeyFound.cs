/*
 * Plays a popup of three key slots: it lights the slots already held, fades in a backdrop, drops
 * the menu in, then lights and flashes the newest slot. After a click it slides the menu away,
 * fades the backdrop and destroys itself. gameLayer is raised at the start and lowered only at the
 * coroutine's end, so the pair must stay balanced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class notifyNewKeyFound : MonoBehaviour {
	[SerializeField] private GameObject bg;
	[SerializeField] private List<tk2dSprite> keySprites;
	[SerializeField] private Transform transform_menu;
	
	private void OnEnable() {
		StartCoroutine(coStart());
	}
	private IEnumerator coStart() {
		gameState.Instance.gameLayer++;
		
		for (int i = 0; i < 3; i++) {
			keySprites[i].SetSprite("masterKey_off");
		}
		// keys_amount is the index of the newest key, and the loop lights every earlier slot. With
		// dInfo.keys_amount 3, slots 0 and 1 light here and slot 2 lights later; a count of 1
		// lights none here.
		int keys_amount = globalVals.dInfo.keys_amount - 1;
		int prevKey = keys_amount - 1;
		if (prevKey == -1) {
			
		} else {
			for (int i = 0; i < prevKey + 1; i++) {
				keySprites[i].SetSprite("masterKey");
			}
		}

		Tween.ChangeAlpha <tk2dBaseSprite>(bg, 0, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut );
		yield return new WaitForSeconds(0.1f);
		
		Tween.MoveLerp( transform_menu, transform_menu.localPosition, new Vector3(0, 0, 0), 0.2f, null, EasingType.Sine, Easing.EaseOut );
		
		yield return new WaitForSeconds(0.21f);
		// The finished MoveLerp's entry for transform_menu is removed before the next MoveLerp on
		// it starts; the same pattern repeats on the way out.
		Tween.transfromVals.Remove( transform_menu );
		Tween.MoveLerp( transform_menu, transform_menu.localPosition, new Vector3(0, 40, 0), 0.1f, null, EasingType.Sine, Easing.EaseIn );
		yield return new WaitForSeconds(0.3f);
		keySprites[keys_amount].SetSprite("masterKey");
		Tween.ChangeColor <tk2dBaseSprite>(keySprites[keys_amount].gameObject, new Color(0.5f, 0.45f, 0.25f, 1.0f), new Color(1.0f, 0.9f, 0.666666687f, 1.0f), 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);
		Tween.ChangeColor <tk2dBaseSprite>(keySprites[keys_amount].gameObject, new Color(1.0f, 0.9f, 0.666666687f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.1f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.3f);
		
		while (true) {
			if (Input.GetMouseButtonDown(0)) break;
			yield return 0;
		}
		Tween.MoveLerp( transform_menu, transform_menu.localPosition, new Vector3(0, 0, 0), 0.1f, null, EasingType.Sine, Easing.EaseOut );
		yield return new WaitForSeconds(0.11f);
		Tween.transfromVals.Remove( transform_menu );
		Tween.MoveLerp( transform_menu, transform_menu.localPosition, new Vector3(0, 820, 0), 0.2f, null, EasingType.Sine, Easing.EaseIn );
		Tween.ChangeAlpha <tk2dBaseSprite>(bg, 0.8f, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn );
		yield return new WaitForSeconds(0.2f);
		
		gameState.Instance.gameLayer--;
		Destroy(gameObject);
	}
}

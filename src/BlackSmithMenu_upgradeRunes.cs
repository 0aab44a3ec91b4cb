/*
 * Shows a modal rune-payment menu attached to the main camera. On enable it shows the saved rune
 * count out of 3, fades in a dark backdrop and scales the menu in. It listens for the
 * "agreeRuneBuy_blacksmith" and "refuseRuneBuy_blacksmith" messages. Agreeing takes 3 runes and
 * broadcasts "PayRunes_ForRate_Success". Either answer plays the closing animation and destroys
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackSmithMenu_upgradeRunes : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private GameObject obj_btnNo;
	[SerializeField]
	private GameObject obj_btnYes;
	[SerializeField]
	private Transform transform_menu;
	[SerializeField]
	private tk2dTextMesh tMesh_number;
	[SerializeField]
	private tk2dBaseSprite bg_black;
	#endregion
	
	#region Interface
	private void OnEnable()
	{
		StartCoroutine(coStart());
		Messenger.AddListener("refuseRuneBuy_blacksmith", new Callback(refuseRuneBuy_blacksmith));
		Messenger.AddListener("agreeRuneBuy_blacksmith", new Callback(agreeRuneBuy_blacksmith));
	}
	
	private void OnDisable()
	{
		// Removing with a new Callback works because delegates compare equal by target and method,
		// so these lines undo the subscriptions made in OnEnable.
		Messenger.RemoveListener("refuseRuneBuy_blacksmith", new Callback(refuseRuneBuy_blacksmith));
		Messenger.RemoveListener("agreeRuneBuy_blacksmith", new Callback(agreeRuneBuy_blacksmith));
	}
	
	private IEnumerator coStart()
	{
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(320f, 480f, 4f);
		tMesh_number.text = globalVals.saveRunesAmount.ToString() + "/" + 3;
		// The confirm button only appears when at least 3 runes are saved; with 2 the label reads
		// "2/3" and only the refuse button is left.
		if (globalVals.saveRunesAmount < 3)
			obj_btnYes.SetActive(false);
		else
			obj_btnYes.SetActive(true);
		
		Tween.ChangeColor<tk2dBaseSprite>(bg_black.gameObject, new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.8f), 0.3f, null, EasingType.Sine, Easing.EaseOut);
		// The menu starts scaling halfway through the 0.3 s backdrop fade.
		yield return new WaitForSeconds(0.15f);
		Tween.Scale(transform_menu.gameObject, 0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
	}
	
	private void agreeRuneBuy_blacksmith()
	{
		// The cost of 3 matches the threshold checked in coStart before the confirm button is
		// shown.
		globalVals.saveRunesAmount -= 3;
		
		Messenger.Broadcast("PayRunes_ForRate_Success");
		
		StartCoroutine(coBack());
	}
	
	private void refuseRuneBuy_blacksmith()
	{
		StartCoroutine(coBack());
	}
	
	private IEnumerator coBack()
	{
		Tween.Scale(transform_menu.gameObject, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		Tween.ChangeColor<tk2dBaseSprite>(bg_black.gameObject, new Color(0, 0, 0, 0.8f), new Color(0, 0, 0, 0), 0.15f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		// Destroying the object also runs OnDisable, which drops both message listeners.
		Destroy(gameObject);
	}
	#endregion
}

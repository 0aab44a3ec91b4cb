using UnityEngine;
using System.Collections;

/// <summary>
/// Menu shown when the fourth relic piece is found: after a delay it fades in around the relic,
/// then the next tap closes it and removes the relic.
/// </summary>
public class RelicFound : MonoBehaviour
{
	public tk2dBaseSprite bg;
	public GameObject objMenu;

	GameObject relic;

	public void INI(GameObject relic, float delay)
	{
		this.relic = relic;
		objMenu.SetActive(false);
		StartCoroutine(coShow(delay));
	}

	IEnumerator coShow(float delay)
	{
		// Board taps and lower-layer buttons stay blocked until the menu closes.
		globalVals.notAllowedToTapGlobal = true;
		gameState.Instance.gameLayer++;
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0f, 0.8f, delay, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(delay);
		objMenu.SetActive(true);
		Tween.Scale<GameObject>(objMenu, 0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		// A short pause keeps the tap that found the relic from closing the menu.
		yield return new WaitForSeconds(0.5f);
		while (!Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		Tween.Scale<GameObject>(objMenu, 1f, 0f, 0.15f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		if (relic != null)
		{
			Destroy(relic);
		}
		gameState.Instance.gameLayer--;
		globalVals.notAllowedToTapGlobal = false;
		Destroy(gameObject);
	}
}

/*
 * Shows a popup for a dungeon item on a hex and runs the action the player picks. INI fills the
 * icon, title and two button labels from the item's hashtable and localization, and resolves the
 * two action IDs to callbacks. It then starts a chain of coroutines: CoStart animates the popup
 * in, coUpdate waits for a click, and coEnd animates it out, invokes the chosen callback on the
 * hex if one was picked, and destroys the popup. gameState.Instance.gameLayer is raised in CoStart
 * and lowered back in coEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameItem_Handler : MonoBehaviour
{
	[SerializeField] private GameObject bg;
	[SerializeField] private GameObject menu;
	[SerializeField] private tk2dTextMesh TMesh_leib;
	[SerializeField] private tk2dSprite iconSprite;
	[SerializeField] private textHandler TMesh_btn1;
	[SerializeField] private textHandler TMesh_btn2;

	private Hex_GameItem temp_hex;

	private Action<Hex_GameItem> btnAct_1;
	private Action<Hex_GameItem> btnAct_2;

	private Action<Hex_GameItem> btn_action;


	public void INI(Hashtable hash, Hex_GameItem temp_hex)
	{
		this.temp_hex = temp_hex;

		iconSprite.SetSprite((string)hash["loot_spriteID"]);

		// The localized entry needs at least three '#'-separated parts: the title, the first
		// button label and the second button label.
		string[] arr_texts = res.localization["dungeonItems"][(string)hash["loot_descr"]].Split('#');

		TMesh_leib.text = arr_texts[0];
		TMesh_leib.maxChars = TMesh_leib.text.Length;
		TMesh_leib.Commit();

		TMesh_btn1.SetText(arr_texts[1]);
		TMesh_btn2.SetText(arr_texts[2]);

		List<string> acts = (List<string>)hash["loot_ActionIDs"];

		btnAct_1 = BuffListener.Instance.BuffList_GameItems[acts[0]];
		btnAct_2 = BuffListener.Instance.BuffList_GameItems[acts[1]];

		StartCoroutine(CoStart());
	}

	private IEnumerator CoStart()
	{
		gameState.Instance.gameLayer++;

		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.1f);

		Tween.Scale<GameObject>(menu, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);

		Tween.transfromVals.Remove(menu.transform);
		Tween.Scale<GameObject>(menu, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);


		StartCoroutine(coUpdate());
	}

	private IEnumerator coUpdate()
	{
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// A click that hits nothing, or hits a collider with neither button tag, still
				// ends the wait with btn_action left null, so the popup closes without running an
				// action.
				if(Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					if(hit.collider.CompareTag("btn_1"))
					{
						btn_action = btnAct_1;

					}				
					else if(hit.collider.CompareTag("btn_2"))
					{
						btn_action = btnAct_2;
					
					}

					break;
				}
				else
				{
					break;
				}
			}

			yield return 0;
		}

		StartCoroutine(coEnd());
	}

	private IEnumerator coEnd()
	{
		Tween.Scale<GameObject>(menu, 1f, 1.1f, 0.1f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.11f);

		Tween.transfromVals.Remove(menu.transform);
		Tween.Scale<GameObject>(menu, 1.1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);

		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);

		if(btn_action != null)
		{
			soundManager.playSound(res.music["spell"], 1f, 1f, false);
			btn_action(temp_hex);
		}

		gameState.Instance.gameLayer--;
		// This is reset here so that the hex's Open can mark it as opened again.
		temp_hex.isOpened = false;
		Destroy(gameObject);
	}
}

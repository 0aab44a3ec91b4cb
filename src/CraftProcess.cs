/*
 * Plays the upgrade-roll animation and decides the outcome, reading the artifact selected in
 * CraftClass. On enable it moves itself into view, hides the end effects, and starts coINI. The
 * coroutine raises gameLayer, shows the reagent and artifact icons merging, rolls for success, and
 * broadcasts UpgradeSuccessfull on a win. It then fades out and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraftProcess : MonoBehaviour
{	
	public GameObject bg_white;
	public GameObject obj_glowSprite;
	public GameObject obj_craftedItem;
	public GameObject bg;

	public GameObject efx_start01;
	public GameObject efx_start02;

	public GameObject efx_endSparks;
	public GameObject efx_endRays;

	public GameObject text_fail;
	public tk2dTextMesh text_success;

	public tk2dSprite[] spr_components = new tk2dSprite[2];
	public Transform[] t_components = new Transform[2];



	public void OnEnable ()
	{
		// The offset is added to the current position, and it includes the camera's height so that
		// the overlay appears relative to the view.
		transform.position += new Vector3 (320.0f, Camera.main.transform.position.y + 480.0f, -96.0f);
		
		text_fail.SetActiveRecursively (false);
		obj_craftedItem.SetActiveRecursively (false);

		efx_endSparks.SetActiveRecursively (false);
		efx_endRays.SetActiveRecursively (false);
		text_success.gameObject.SetActiveRecursively (false);

		StartCoroutine (coINI ());

	}


	IEnumerator coINI ()
	{

		// Raises gameLayer so buttons beneath stop reacting until the overlay is destroyed.
		gameState.Instance.gameLayer++;

		bg.SetActiveRecursively (true);

		Tween.ChangeAlpha<tk2dBaseSprite> (bg, 0, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);

		efx_start01.SetActiveRecursively (true);
		efx_start02.SetActiveRecursively (true);

		soundManager.playSound (res.music ["spell"], 1.0f, 1.0f, false);

		// The two slots hold the reagent sprite in slot 0 and the artifact sprite in slot 1, so
		// both arrays need at least two entries.
		spr_components [0].SetSprite ((string)res.craftLoot [CraftClass.selected_btnArtifact.itemArtifact.reagentID] ["spriteID"]);
		spr_components [1].SetSprite (CraftClass.selected_btnArtifact.itemArtifact.artifactSpriteID);

		yield return new WaitForSeconds (0.75f);

		for(int i = 0; i < 2; i++)
		Tween.Scale<tk2dBaseSprite> (spr_components [i].gameObject, 0f, 1.2f, 0.1f, null, EasingType.Linear, null);

		yield return new WaitForSeconds (0.1f);

		for(int i = 0; i < 2; i++)
		Tween.Scale<tk2dBaseSprite> (spr_components [i].gameObject, 1.2f, 1f, 0.1f, null, EasingType.Linear, null);

		yield return new WaitForSeconds (0.5f);

		// Both icons move to the same point, but slot 1 sits 0.1 higher in z, so the sprites do
		// not share one depth.
		for (int i = 0; i < 2; i++)		
		Tween.MoveLerp (t_components [i], t_components [i].localPosition, new Vector3 (-4.5f, 12.0f, -4.0f + i * 0.1f), 0.5f, 
			null, EasingType.Cubic, Easing.EaseIn);

		yield return new WaitForSeconds (0.5f);

		Tween.ChangeAlpha<tk2dBaseSprite> (bg_white, 0.0f, 1.0f, 0.3f, null, EasingType.Cubic, Easing.EaseWithReturn);

		yield return new WaitForSeconds (0.1f);

		for (int i = 0; i < 2; i++)
			t_components [i].gameObject.SetActive (false);

		float timer = 0;


		int chance = CraftClass.selected_btnArtifact.itemArtifact.chanceToLevel;

		// Runes force the chance to 100 and are used up by this single roll.
		if (CraftClass.isRuneAdded) {
			chance = 100;
			CraftClass.isRuneAdded = false;
		}


		// Random.Range with ints returns 0 to 99, so a chance of 40 wins on rolls 0 through 40,
		// which is 41 of 100; a chance of 100 always wins, and 0 wins only on a roll of 0.
		if (chance >= UnityEngine.Random.Range (0, 100)) {



			obj_craftedItem.GetComponent<tk2dSprite> ().SetSprite (CraftClass.selected_btnArtifact.itemArtifact.artifactSpriteID);
			obj_craftedItem.SetActiveRecursively (true);

			yield return new WaitForSeconds (0.1f);

			string _text = res.localization ["words"] ["itemUpgrade"];
			// The "#val" placeholder in the localized text is replaced with the item name.
			string _reText = _text.Replace ("#val", CraftClass.selected_btnArtifact.itemArtifact.lootName);

			text_success.text = _reText;
			text_success.maxChars = _reText.Length;
			text_success.Commit ();

			soundManager.playSound (res.music ["craft_good"], 1.0f, 1.0f, false);

			efx_endRays.SetActive (true);
			efx_endSparks.SetActive (true);
			text_success.gameObject.SetActive (true);
			// A success keeps the result on screen for 1.8 seconds, and a failure for 1.0 seconds.
			timer = 1.8f;



			// CraftClass levels the item up in response to this broadcast.
			Messenger.Broadcast ("UpgradeSuccessfull");

		} else {
			soundManager.playSound (res.music ["craft_bad"], 1.0f, 1.0f, false);
			timer = 1.0f;

			text_fail.SetActiveRecursively (true);
		}



		yield return new WaitForSeconds (timer);

		Tween.ChangeAlpha<tk2dBaseSprite> (bg, 0.8f, 0.0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);




		yield return new WaitForSeconds (0.1f);

		Tween.Scale<Transform> (gameObject, 1.0f, 0.0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);

		yield return new WaitForSeconds (0.1f);

		// gameLayer is decremented just before the object is destroyed, matching the increment at
		// the start.
		gameState.Instance.gameLayer--;
		Destroy (gameObject);
	}

}

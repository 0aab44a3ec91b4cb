/*
 * Covers the dungeon with closing gates between levels and opens them again. gameGatesClose shows
 * the next level number, adds a black-field request, plays the close animation and then runs act.
 * gameGatesOpen plays the open animation, fades the black field itself and removes that request
 * before allowing taps and hiding the gates.
 */
using UnityEngine;
using System;
using System.Collections;

public class inGameGates : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh numText;
	[SerializeField]
	private textHandler locTxt;
	

	public static inGameGates Instance;
	// awake is called at the start of the game
	public void Awake () 
	{
		Instance = this;
		// Instance is set before hiding, so other scripts can reach the inactive gates.
		gameObject.SetActive (false);
	}
	
	public IEnumerator gameGatesClose(Action act)
	{
		gameObject.SetActiveRecursively(true);
		locTxt.SetText();
		// currentDungeonLevel is shown plus one, e.g. 0 displays 1.
		numText.text = (gameController.Instance.currentDungeonLevel + 1).ToString();
		numText.Commit();
		
		guiController.Instance.AddBlackField();
		
		soundManager.playSound((AudioClip)Resources.Load("sounds/doors"),0.5f,1,false);

		animation.Play("gameGates_close");
		yield return new WaitForSeconds(animation.clip.length + 0.5f);

		// act is invoked without a null check, so callers must pass one.
		act();
		
	}
	public IEnumerator gameGatesOpen()
	{
		if(!gameObject.active)yield break;
		animation.Play("gameGates_open");
				Tween.ChangeAlpha<tk2dBaseSprite>(guiController.Instance.blackField_dungeon.gameObject,0.8f,0,0.6f,null,
							EasingType.Sine,Easing.EaseOut);
		yield return new WaitForSeconds(animation.clip.length - 0.2f);
		// Removes the request gameGatesClose added, with the same 0..999 clamp as
		// DeleteBlackField.
		guiController.Instance.blackFieldRequests--;
		guiController.Instance.blackFieldRequests = Mathf.Clamp(guiController.Instance.blackFieldRequests,0,999);
		yield return new WaitForSeconds(0.5f);
		globalVals.notAllowedToTap = false;
		gameController.Instance.isInBattle = false;
		gameObject.SetActiveRecursively(false);
	}
	
}

/*
 * Runs an options popup that mutes music and sound, opens social pages and credits, and lets the
 * player turn tutorial replay on or off. OnEnable subscribes the handlers to named Messenger
 * events and starts coINI. coINI animates the popup in, waits for a tap that dismisses it,
 * animates it out and deactivates the object, which makes OnDisable unsubscribe. Mute and hint
 * flags live in globalVals, so changes made here are read elsewhere in the game. The only state
 * kept between calls is endAct, which options_tutorialActivator sets and coINI runs once at close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class menu_options : MonoBehaviour {
	/// <summary>
	/// Set to the most recently enabled instance each time OnEnable runs; OnDisable does not clear
	/// it, so it can still refer to a hidden menu.
	/// </summary>
	public static menu_options Instance;
	[SerializeField]
	private	GameObject obj_checker;
	[SerializeField]
	private GameObject credits;
	[SerializeField]
	private GameObject bg;
	[SerializeField]
	private GameObject menu;
	[SerializeField]
	private	List<button_scale>	btns		= new List<button_scale>();
	[SerializeField]
	private	List<GameObject>	btns_social	= new List<GameObject>();
	
	/// <summary>
	/// Action queued to run when the popup closes; null means nothing runs.
	/// </summary>
	private	Action	endAct;
	
	#region Setup
	public void OnEnable () {
		// Listeners are added here and removed in OnDisable, so a hidden menu gets no button
		// messages.
		Instance	= this;
		// Started before the listeners are added; a coroutine runs at once up to its first wait,
		// so the menu and button sprites are ready within this call.
		StartCoroutine(coINI());
		Messenger.AddListener("press_optionsMusic", press_optionsMusic);
		Messenger.AddListener("press_optionsSounds", press_optionsSounds);
		Messenger.AddListener("press_optionsOpenFacebook", press_optionsOpenFacebook);
		Messenger.AddListener("press_optionsTwitter", press_optionsTwitter);
		Messenger.AddListener("press_optionsCredits", press_optionsCredits);
		Messenger.AddListener("options_tutorialActivator", options_tutorialActivator);
		// In game, the social buttons are hidden and the checkbox shows whether the tutorial is
		// set to replay.
		if (gameState.Instance.gameStateType == GAMESTATE_ENUM.game) {
			foreach (GameObject o in btns_social) {
				o.SetActiveRecursively(false);
			}
			if (globalVals.notifyInfo_bools["notify_firstDoor"]) obj_checker.SetActive(false);
			else obj_checker.SetActive(true);
		}
	}
	
	public void OnDisable () {
		Messenger.RemoveListener("options_tutorialActivator", options_tutorialActivator);
		Messenger.RemoveListener("press_optionsMusic", press_optionsMusic);
		Messenger.RemoveListener("press_optionsSounds", press_optionsSounds);
		Messenger.RemoveListener("press_optionsOpenFacebook", press_optionsOpenFacebook);
		Messenger.RemoveListener("press_optionsTwitter", press_optionsTwitter);
		Messenger.RemoveListener("press_optionsCredits", press_optionsCredits);
	}
	#endregion
	
	/// <summary>
	/// Toggles tutorial replay, using notify_firstDoor as the current state: if it is set, every
	/// hint flag is cleared so hints show again and the tutorial starts once the menu closes;
	/// otherwise every flag is set so they stay hidden.
	/// </summary>
	private void options_tutorialActivator () {
		// Both branches write the same set of keys with opposite values, and notify_firstDoor is
		// one of them, so each call flips the state that the next call reads.
		if (globalVals.notifyInfo_bools["notify_firstDoor"]) {
			obj_checker.SetActive(true);
			globalVals.notifyInfoCurse_bools["card_heroPoison"]		= false;
			globalVals.notifyInfoCurse_bools["card_corrosion"]		= false;
			globalVals.notifyInfoCurse_bools["card_horrendous"]		= false;
			globalVals.notifyInfoCurse_bools["card_heroWeaken"]		= false;
			globalVals.notifyInfoCurse_bools["card_mDangerous"]		= false;
			globalVals.notifyInfoCurse_bools["card_leader"]			= false;
			globalVals.notifyInfoCurse_bools["card_evilMark"]		= false;
			globalVals.notifyInfoCurse_bools["card_ally"]			= false;
			globalVals.notifyInfoCurse_bools["card_stun"]			= false;
			globalVals.notifyInfo_bools["notify_firstInventory"]	= false;
			globalVals.notifyInfo_bools["notify_firstStartDungeon"]	= false;
			globalVals.notifyInfo_bools["notify_firstSpoil"]		= false;
			globalVals.notifyInfo_bools["notify_firstDoor"]			= false;
			globalVals.notifyInfo_bools["notify_firstSpell"]		= false;
			globalVals.notifyInfo_bools["notify_firstDeathAppear"]	= false;
			globalVals.notifyInfo_bools["notify_firstTotem"]		= false;
			globalVals.notifyInfo_bools["notify_firstMonster"]		= false;
			globalVals.notifyInfo_bools["notify_firstally"]			= false;
			globalVals.notifyInfo_bools["notify_firstBattle"]		= false;
			globalVals.notifyInfo_bools["notify_key"]				= false;
			globalVals.notifyInfo_bools["notify_firstItemToLose"]	= false;
			globalVals.notifyInfo_bools["goblinQuest_01"]			= false;
			globalVals.notifyInfo_bools["notify_tutorBonuses"]		= false;
			globalVals.notifyInfo_bools["notify_chooseHeroTutor"]	= false;
			globalVals.notifyInfo_bools["notify_firstMasterKey"]	= false;
			globalVals.notifyInfo_bools["dialog_firstLoot"]			= false;
			globalVals.notifyInfo_bools["dialog_firstPortal"]		= false;
			globalVals.notifyInfo_bools["notify_firstStartDungeonHearts"]	= false;	
			globalVals.notifyInfo_bools["notify_glossary"]			= false;
			globalVals.notifyInfo_bools["notify_totemshield"]		= false;
			globalVals.notifyInfo_bools["notify_totemheal"]			= false;
			globalVals.notifyInfo_bools["notify_totemrandomTrap"]	= false;
			
			globalVals.notifyInfo_bools["notify_crystals"]			= false;
			globalVals.notifyInfo_bools["notify_endSpoils"]			= false;
			// Runs after the menu closes, in coINI.
			endAct	= gameController.Instance.ShowImmidiateTutorialStart;
		} else {
			obj_checker.SetActive(false);
			globalVals.notifyInfo_bools["notify_crystals"]			= true;
			globalVals.notifyInfoCurse_bools["card_heroPoison"]		= true;
			globalVals.notifyInfoCurse_bools["card_corrosion"]		= true;
			globalVals.notifyInfoCurse_bools["card_horrendous"]		= true;
			globalVals.notifyInfoCurse_bools["card_heroWeaken"]		= true;
			globalVals.notifyInfoCurse_bools["card_mDangerous"]		= true;
			globalVals.notifyInfoCurse_bools["card_leader"]			= true;
			globalVals.notifyInfoCurse_bools["card_evilMark"]		= true;
			globalVals.notifyInfoCurse_bools["card_ally"]			= true;
			globalVals.notifyInfoCurse_bools["card_stun"]			= true;
			globalVals.notifyInfo_bools["notify_firstInventory"]	= true;
			globalVals.notifyInfo_bools["notify_firstStartDungeon"]	= true;
			globalVals.notifyInfo_bools["notify_firstSpoil"]		= true;
			globalVals.notifyInfo_bools["notify_firstDoor"]			= true;
			globalVals.notifyInfo_bools["notify_firstSpell"]		= true;
			globalVals.notifyInfo_bools["notify_firstDeathAppear"]	= true;
			globalVals.notifyInfo_bools["notify_firstTotem"]		= true;
			globalVals.notifyInfo_bools["notify_firstMonster"]		= true;
			globalVals.notifyInfo_bools["notify_firstally"]			= true;
			globalVals.notifyInfo_bools["notify_firstBattle"]		= true;
			globalVals.notifyInfo_bools["notify_key"]				= true;
			globalVals.notifyInfo_bools["notify_firstItemToLose"]	= true;
			globalVals.notifyInfo_bools["goblinQuest_01"]			= true;
			globalVals.notifyInfo_bools["notify_tutorBonuses"]		= true;
			globalVals.notifyInfo_bools["notify_chooseHeroTutor"]	= true;
			globalVals.notifyInfo_bools["notify_firstMasterKey"]	= true;
			globalVals.notifyInfo_bools["dialog_firstLoot"]			= true;
			globalVals.notifyInfo_bools["dialog_firstPortal"]		= true;
			globalVals.notifyInfo_bools["notify_firstStartDungeonHearts"]	= true;
			globalVals.notifyInfo_bools["notify_glossary"]			= true;
			globalVals.notifyInfo_bools["notify_totemshield"]		= true;
			globalVals.notifyInfo_bools["notify_totemheal"]			= true;
			globalVals.notifyInfo_bools["notify_totemrandomTrap"]	= true;
			globalVals.notifyInfo_bools["notify_endSpoils"]			= true;
			// Unsetting replay also cancels a tutorial start that was queued by an earlier toggle.
			endAct	= null;
		} 
	}
	
	#region MenuButtons
	private void press_optionsMusic () {
		// The else-if repeats the opposite test, so together the two branches just invert the
		// flag: true becomes false and false becomes true.
		if (!globalVals.MUTE_MUSIC) {
			globalVals.MUTE_MUSIC	= true;
		} else if (globalVals.MUTE_MUSIC) {
			globalVals.MUTE_MUSIC	= false;
		}
		if (globalVals.MUTE_MUSIC) {
			// The button face is chosen from the new flag value, so it always shows the state
			// after the press.
			btns[0].selfSprite.SetSprite("btn_musicOff");
		} else {
			btns[0].selfSprite.SetSprite("btn_musicOn");
		}
		// Only sources already playing are muted here; the flag decides what happens to later
		// ones.
		foreach (AudioSource aud in soundManager.activeMusicClips) {
			aud.mute	= globalVals.MUTE_MUSIC;
		}
	}
	
	private void press_optionsSounds () {
		if (!globalVals.MUTE_SOUND) {
			globalVals.MUTE_SOUND	= true;
		} else if (globalVals.MUTE_SOUND) {
			globalVals.MUTE_SOUND	= false;
		}
		if (globalVals.MUTE_SOUND) {
			btns[1].selfSprite.SetSprite("btn_soundsOff");
		} else {
			btns[1].selfSprite.SetSprite("btn_soundsOn");
		}
		// Sound sources are tracked apart from music sources, so this leaves music untouched.
		foreach (AudioSource aud in soundManager.activeSoundClips) {
			aud.mute	= globalVals.MUTE_SOUND;
		}
	}
	
	private void press_optionsOpenFacebook () {
		// The popup stays open while the page opens.
		Application.OpenURL("https://www.facebook.com/examplegamepage");
	}
	
	private void press_optionsTwitter () {
		Application.OpenURL("https://twitter.com/exampledeveloper");
	}
	
	private void press_optionsCredits () {
		// With menu inactive, the tap loop in coINI ignores every tap, so the popup cannot close
		// while credits are shown; coINI keeps waiting until menu is active again.
		menu.SetActive(false);
		credits.SetActive(true);
	}
	#endregion
	
	
	#region  Animations
	private IEnumerator coINI () {
		// Blocks taps to the game underneath while the menu is open.
		globalVals.notAllowedToTapGlobal	= true;
		// Re-enables menu in case an earlier visit to credits left it hidden.
		menu.SetActive(true);
		if (globalVals.MUTE_MUSIC) {
			btns[0].selfSprite.SetSprite("btn_musicOff");
		} else {
			btns[0].selfSprite.SetSprite("btn_musicOn");
		}
		if (globalVals.MUTE_SOUND) {
			btns[1].selfSprite.SetSprite("btn_soundsOff");
		} else {
			btns[1].selfSprite.SetSprite("btn_soundsOn");
		}
		// Opening overlaps three tweens: the background fades to 0.8 alpha over 0.2 s, the menu
		// starts scaling to 1.1 after 0.11 s, then settles to 1. Taps are read only after 0.11 +
		// 0.21 + 0.25 = 0.57 s, so taps during the opening animation are ignored.
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.11f);
		Tween.Scale<GameObject>(menu, 0, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);
		Tween.Scale<GameObject>(menu, 1.1f, 1, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.25f);
		
		// Closes on any tap that misses all colliders or hits one not tagged "btn_1"; taps are
		// ignored while the credits hide the menu.
		while (true) {
			if (Input.GetMouseButtonDown(0) && menu.activeSelf) {
				// Casts from the main camera through the tap position into 3D physics, so only
				// objects with 3D colliders count as hits.
				Ray r = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit rh;
				if (Physics.Raycast(r, out rh, Mathf.Infinity)) {
					// The empty branch for a btn_1 collider keeps the popup open so its own
					// buttons can be pressed.
					if (rh.collider.CompareTag("btn_1")) {} else break;
				} else break;
			}
			// Waits one frame, so GetMouseButtonDown is checked once per frame.
			yield return 0;
		}
		// Closing grows the menu to 1.2 over 0.2 s, then shrinks it to 0 while the background
		// fades out over 0.1 s, about 0.32 s in total before the queued action runs.
		Tween.Scale<GameObject>(menu, 1f, 1.2f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);
		Tween.Scale<GameObject>(menu, 1.2f, 0, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.11f);
		// Runs the queued action before taps are allowed again and the menu hides.
		if (endAct != null) endAct();
		// Cleared so that a later opening does not run the same action again.
		endAct	= null;
		globalVals.notAllowedToTapGlobal	= false;
		// Deactivating calls OnDisable, which removes the listeners; the next activation calls
		// OnEnable, which subscribes again and restarts this coroutine.
		gameObject.SetActive(false);
	}
	#endregion
}

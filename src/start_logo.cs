/*
 * Shows the title screen and waits for a click; callers reach coINI through the static Instance.
 * coINI sets the localized prompt and plays a blink animation, which Invoke switches to a second
 * particle burst after 0.22 s. It then starts the dandelion particles and a repeating text pulse
 * and polls the left mouse button. isClicked is shared by coINI, splashText and _changeAlpha, so a
 * click stops the pulse loop and any running fade before coEnd fades everything out and
 * deactivates the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class start_logo : MonoBehaviour {
	public static start_logo Instance;
	[SerializeField]
	private GameObject bg;
	[SerializeField]
	private GameObject logo;
	[SerializeField]
	private GameObject obj_blink;
	[SerializeField]
	private ParticleSystem ps_blink2;
	[SerializeField]
	private ParticleSystem ps_dandelion;
	public textHandler txt;
	
	private bool isClicked;
	
	#region INI
	public void Awake () {
		Instance = this;
	}
	#endregion
	
	public IEnumerator coINI () {
		yield return new WaitForSeconds(0.5f);
		txt.SetText(res.localization["words"]["pressToStart"]);
		obj_blink.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		obj_blink.SetActive(true);
		obj_blink.animation["logo_blink"].speed = 1.6f;
		obj_blink.animation.Play();
		Invoke("BlinkFinished", 0.22f);
		yield return new WaitForSeconds(0.3f);
		ps_dandelion.Play(true);
		StartCoroutine(splashText());
		// Polls once per frame; GetMouseButtonDown(0) is true only in the frame the left button
		// goes down.
		while (true) {
			if (Input.GetMouseButtonDown(0)) break;
			yield return 0;
		}
		isClicked = true;
		StartCoroutine(coEnd());
	}
	
	private void BlinkFinished () {
		obj_blink.SetActive(false);
		ps_blink2.gameObject.SetActive(true);
		ps_blink2.Play(true);
	}
	
	private IEnumerator coEnd () {
		GameObject t = txt.gameObject;
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(logo, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		StopCoroutine("Tween.ChangeAlpha");
		Tween.ChangeAlpha<tk2dTextMesh>(t, t.GetComponent<tk2dTextMesh>().color.a, 0, 0.2f, null, EasingType.Quadratic, Easing.EaseIn);
		ps_dandelion.Stop(true);
		// The dandelion system stops emitting and is unparented, so deactivating this object 0.2 s
		// later does not hide its remaining particles.
		ps_dandelion.loop	= false;
		ps_dandelion.transform.parent	= null;
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActiveRecursively(false);
		Instance = null;
	}
	
	private IEnumerator splashText () {
		GameObject t = txt.gameObject;
		while (!isClicked) {
			// Each pulse lasts 1.3 s and a new one starts every 1.4 s, which leaves a gap of about
			// 0.1 s between pulses.
			StartCoroutine(_changeAlpha<tk2dTextMesh>(t, 0, 1, 1.3f, null, EasingType.Sine, Easing.EaseWithReturn));
			yield return new WaitForSeconds(1.4f);
		}
	}
	
	private IEnumerator _changeAlpha<T> (GameObject o, float startA, float endA, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null) {
		// Uses Easing.EaseOut when no easing function is passed.
		easingFunction = (easingFunction ?? new Func<double, EasingType, float>(Easing.EaseOut));
		float t = 0f;
		o.SetActive(true);
		// Only text meshes are animated; for any other T the loop is skipped and act can run at
		// once.
		if (typeof(T).IsAssignableFrom(typeof(tk2dTextMesh))) {
			tk2dTextMesh temp_text = o.GetComponent<tk2dTextMesh>();
			Color temp_C = temp_text.color;
			Color temp_C2 = temp_text.color2;
			while (t < 1f) {
				// Stops early if the object was destroyed or deactivated, or once the screen is
				// clicked, and leaves the alpha at its current value.
				if (o == null || !o.active) {
					yield break;
				}
				if (isClicked) {
					yield break;
				}
				// For example, with time 1.3 and a 0.02 s frame, t grows by about 0.0154 each
				// frame, so the loop ends after roughly 65 frames; t can pass 1 on the last step.
				t += Time.deltaTime / time;
				// The RGB values come from the colors captured at the start, and only alpha is
				// lerped, on both color and color2.
				temp_text.color = new Color(temp_C.r, temp_C.g, temp_C.b, Mathf.Lerp(startA, endA, easingFunction((double)t, ease)));
				temp_text.color2 = new Color(temp_C2.r, temp_C2.g, temp_C2.b, Mathf.Lerp(startA, endA, easingFunction((double)t, ease)));
				temp_text.Commit();
				yield return null;
			}
		}
		if (o != null && o.active && act != null) {
			act();
		}
		yield break;
	}
}

/*
 * Plays the opening logo sequence as one coroutine that callers reach through the static Instance
 * set in Awake. It fades the white and logo layers and plays two sounds. It then runs the
 * first_cinematic animation and slides the main camera up, and at the end it deactivates itself
 * and clears Instance.
 */
using UnityEngine;
using System.Collections;

public class cinematic_logo : MonoBehaviour {
	public static cinematic_logo Instance;
	[SerializeField]
	private GameObject _white;
	[SerializeField]
	private GameObject bg_white;
	[SerializeField]
	private GameObject bg_logo;
	[SerializeField]
	private Animation anim;
	
	private void Awake () {
		Instance	= this;
	}
	
	public IEnumerator coPlay () {
		Tween.ChangeAlpha<tk2dBaseSprite>(_white, 1, 0, 0.5f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(1.25f);
		soundManager.playSound((AudioClip)Resources.Load("sounds/fanfare_5_dark_5"), 1f, 1f, false);
		yield return new WaitForSeconds(1.25f);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg_white, 1, 0, 1.1f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg_logo, 1, 0, 0.8f, null, EasingType.Sine, Easing.EaseIn);
		// The clip's speed is set to 1 before Play, so it runs forward at normal rate whatever
		// speed it had before.
		anim["first_cinematic"].speed = 1;
		anim.Play();
		soundManager.playSound((AudioClip)Resources.Load("sounds/intro"), 1f, 1f, false);
		yield return new WaitForSeconds(0.7f);
		Transform cam = Camera.main.transform;
		// The target is the camera's current position plus 160 on y, so the move is relative to
		// where the camera stands when this step runs.
		Tween.MoveLerp(cam, cam.transform.position, cam.transform.position + new Vector3(0f, 160, 0f), 0.9f, null, EasingType.Quintic, Easing.EaseOut, false);
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActiveRecursively(false);
		// Instance is cleared only after the object is deactivated, so a null Instance means the
		// sequence has ended.
		Instance	= null;
	}
}

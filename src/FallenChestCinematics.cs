/*
 * Drives a falling-chest effect through public calls that only start tweens and particle systems,
 * so the caller decides their order. INI parks the object at z = 99999 and plays the attached
 * Animation 0.2 s later, from coStart.
 */
using UnityEngine;
using System.Collections;

public class FallenChestCinematics : MonoBehaviour {
	[SerializeField] 	private 	tk2dSprite 			spriteChest;
	[SerializeField] 	private 	tk2dSprite 			spriteChest_shadow;
	[SerializeField] 	private 	ParticleSystem 		ps;
	public ParticleSystem ps_sparks;
	
	private void OnEnable () {}
	public void INI () {
		// The object sits at z = 99999 for the 0.2 s before coStart plays the animation.
		transform.position = new Vector3(0, 0, 99999);
		StartCoroutine(coStart());
	}
	
	public void Normal () {
		// Sets the shadow straight to full scale with no tween, the same end scale that StartFall
		// grows it toward.
		spriteChest_shadow.scale = new Vector3(1, 1, 1);
		spriteChest_shadow.gameObject.SetActive(true);
		ps_sparks.Play();
	}
	
	private IEnumerator coStart () {
		yield return new WaitForSeconds(0.2f);
		animation.Play();
	}
	
	public void StartFall () {
		// The chest fades in from 0 to 1 over 0.2 s while its shadow grows from 0.1 to 1 over 0.3
		// s, both easing out.
		Tween.ChangeAlpha<tk2dBaseSprite>(spriteChest.gameObject, 0.0f, 1.0f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		Tween.Scale<tk2dBaseSprite>(spriteChest_shadow.gameObject, 0.1f, 1f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
	}
	
	public void Splash () {
		// Flashes the chest tint from black to white and back over 0.1 s with EaseWithReturn,
		// together with the splash particles.
		Tween.ChangeColor<tk2dBaseSprite>(spriteChest.gameObject, new Color(0, 0, 0, 1), new Color(1, 1, 1, 1), 0.1f, null, EasingType.Sine, Easing.EaseWithReturn, false, 0);
		ps.Play ();
	}
	
	public void End () {
		ps_sparks.Play();
	}
}

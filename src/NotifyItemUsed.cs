/*
 * Plays a short pop-up badge with an item icon: INI sets the sprite, then coINI scales the object
 * up past full size, settles it, plays particles for 0.4 seconds, shrinks it away and destroys it.
 */
using System.Collections;
using UnityEngine;

public class NotifyItemUsed : MonoBehaviour
{
	[SerializeField] private ParticleSystem ps;

	[SerializeField] private tk2dSprite iconSprite;

	public void OnEnable()
	{
		ps.gameObject.SetActive(false);
	}

	public void INI(string sprID)
	{
		iconSprite.SetSprite(sprID);

		StartCoroutine(coINI());
	}

	private IEnumerator coINI()
	{
		Tween.Scale<Transform>(gameObject, 0f, 1.2f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.2f);

		Tween.Scale<Transform>(gameObject, 1.2f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);

		ps.gameObject.SetActive(true);
		ps.Play();
		yield return new WaitForSeconds(0.4f);

		Tween.Scale<Transform>(gameObject, 1f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);

		yield return new WaitForSeconds(0.1f);
		Destroy(gameObject);
	}
}

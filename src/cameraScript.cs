/*
 * Registers the camera as the static Instance, renames its object, and fades two full-screen
 * sprites in and out with alpha tweens for black and white transitions.
 */
using UnityEngine;
using System.Collections;


public class cameraScript : MonoBehaviour {
	public tk2dBaseSprite splashBg;
	public tk2dBaseSprite whiteSplashBg;
	public static Vector3 currentPos_temp = new Vector3(0,0,-100);

	public static cameraScript Instance;

	public void Awake () {
		Instance = this;
		gameObject.name = "MainCamera";
	}

	/// <summary>
	/// The layer switches at once, so the black overlay is on the new layer for the whole fade-in.
	/// </summary>
	public void AddBlack (float to, float t, int mask = 25)
	{
		StartCoroutine(tween.use.alpha(splashBg, 0, to, t, true));
		splashBg.gameObject.layer = mask;
	}

	public void RemoveBlack (float _from, float t, int mask = 25)
	{
		StartCoroutine(tween.use.alpha(splashBg, _from, 0, t, false));
		// The layer changes only after t seconds, once the fade-out has had its time.
		StartCoroutine(SetLayer(mask, t));
	}

	private IEnumerator SetLayer (int mask, float t)
	{
		yield return new WaitForSeconds(t);
		splashBg.gameObject.layer = mask;
	}

	public void AddBlackSplash(float t)
	{
		StartCoroutine(tween.use.alpha(splashBg, 0, 1f, t, true));
	}

	public void DeleteBlackSplash (float t)
	{
		StartCoroutine(tween.use.alpha(splashBg, 1, 0f, t, false));
	}

	public void AddWhiteSplash ()
	{
		StartCoroutine(tween.use.alpha(whiteSplashBg, 0, 1, 0.2f, true));
	}

	public void DeleteWhiteSplash ()
	{
		StartCoroutine(tween.use.alpha(whiteSplashBg, 1, 0f, 0.2f, false));
	}
}

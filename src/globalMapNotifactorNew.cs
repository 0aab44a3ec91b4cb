/*
 * Shows a global-map notice for a fixed time. On enable it attaches to the camera at (320, 480,
 * 90), plays a fanfare and blocks taps. It then scales in over 0.1 s, waits 2.1 s, reopens taps
 * and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class globalMapNotifactorNew : MonoBehaviour
{
	public tk2dTextMesh leib_info;
	public tk2dBaseSprite bgSprite;
	
	void OnEnable()
	{
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(320, 480, 90);
		
		StartCoroutine(coShow());
	}
	
	public IEnumerator coShow()
	{
		soundManager.playSound(res.music["win_fanfare_5"], 1, 1, false); 
		
		leib_info.color += new Color(0,0,0,1);

		globalVals.notAllowedToTapGlobal = true;

		yield return StartCoroutine(Tween._Scale<Transform>(gameObject, 0, 1, 0.1f, null, EasingType.Sine, Easing.EaseOut));
		
		yield return new WaitForSeconds(2);

		yield return new WaitForSeconds(0.1f);
		
		globalVals.notAllowedToTapGlobal = false;

		Destroy(gameObject);
		
	} 
}

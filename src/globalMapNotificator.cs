/*
 * Shows a localized global-map notice through coShow. It blocks taps, sets the text from
 * res.localization, scales in and holds for _timer seconds. If asked, it then fades the backdrop
 * and text out, and finally reopens taps and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class globalMapNotificator : MonoBehaviour
{
	public tk2dTextMesh leib_info;
	public tk2dBaseSprite bgSprite;
	
	public string _dictionaryID;
	public string _wordsID;
	
	void Awake()
	{
	}
	
	void SetText(string dictionaryID, string wordsID)
	{
		leib_info.text = res.localization[dictionaryID][wordsID];
		leib_info.maxChars = leib_info.text.Length;
		leib_info.Commit();
	}
	
	
	
	public IEnumerator coShow(bool fadeIn, float _timer = 2f, string dictionaryID = "", string wordsID = "")
	{
		leib_info.color += new Color(0,0,0,1);

		// Empty arguments keep the IDs already stored in _dictionaryID and _wordsID, so a caller
		// can pass only the flag.
		if (dictionaryID != string.Empty)
			_dictionaryID = dictionaryID;
	
		if (wordsID != string.Empty)
			_wordsID = wordsID;
	
		globalVals.notAllowedToTapGlobal = true;

		SetText(_dictionaryID, _wordsID);
		
		float t = 0;
		
		yield return StartCoroutine(Tween._Scale<Transform>(gameObject, 0, 1, 0.1f, null, EasingType.Sine, Easing.EaseOut));
		
		// t gains deltaTime / _timer each frame, so the loop lasts about _timer seconds; with 2 s
		// at 60 frames per second it takes about 120 frames.
		while (t < 1) 
		{
        	t += Time.deltaTime / _timer;
        	yield return null;
    	}

		if (fadeIn)
		{
			Tween.ChangeAlpha<tk2dBaseSprite>(bgSprite.gameObject, 0.7f, 0f, 0.1f, null, EasingType.Linear, null);
			yield return StartCoroutine(Tween._changeAlpha<tk2dTextMesh>(leib_info.gameObject, 1f, 0f, 0.1f, null, EasingType.Linear, null));
		}
		
		globalVals.notAllowedToTapGlobal = false;

		Destroy(gameObject);
	}
}

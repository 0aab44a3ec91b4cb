/*
 * Shows a localized speech line from res.localization and sets maxChars to the line's length. It
 * then pops obj in by scaling it from 0 to 1.1 over 0.15 s and settling it at 1 over 0.1 s.
 */
using UnityEngine;

public class speech_handler : MonoBehaviour {
	[SerializeField]
	private GameObject 	obj;
	[SerializeField]
	private tk2dTextMesh 	Tmesh_text;
	[SerializeField]
	private int maxID;
	[SerializeField]
	private string	LOCID;
	[SerializeField]
	private string LOC_WordsID;

	
	public void INI(){
		Tmesh_text.text = res.localization[LOCID][LOC_WordsID];
		Tmesh_text.maxChars = Tmesh_text.text.Length;
		
		Tmesh_text.Commit();
		Tween.Scale<GameObject>(obj,0,1.1f,0.15f,returnToNormal,EasingType.Sine,Easing.EaseOut);
	}
	void returnToNormal(){
		Tween.Scale<GameObject>(obj,1.1f,1,0.1f,null,EasingType.Sine,Easing.EaseIn);
	}
}

/*
 * Fills a tk2d text mesh, and an optional shadow copy, with localized or supplied text, setting
 * maxChars to the text length before each Commit. When isAnimated is set, the text turns fully
 * transparent on enable and fades in through the parameterless SetText. EndAnim fades the text out
 * from its current alpha.
 */
using UnityEngine;

public class textHandler : MonoBehaviour {
	[SerializeField]
	bool prerendered = false;
	
	[SerializeField]
	bool isAnimated = false;
	
	public tk2dTextMesh txt;
	public tk2dTextMesh txtShadow;
	
	[SerializeField]
	private string txtLocID;
	[SerializeField]
	private string txtID;
	[SerializeField]
	private float timeToFade = 0.15f;
	void OnEnable(){
		if(isAnimated){
			txt.color = new Color(txt.color.r,txt.color.g,txt.color.b,0);
		}
		if(prerendered){
			SetText();
		}
	}
	public void SetText(){
		
			// The literal string "null" as the localization ID leaves the text as set in the
			// scene, but the fade-in below still runs.
			if(txtLocID != "null"){
				txt.text = res.localization[txtLocID][txtID];
				txt.maxChars = txt.text.Length;
				txt.Commit();	
				
				if(txtShadow != null){
					txtShadow.text = res.localization[txtLocID][txtID];
					txtShadow.maxChars = txtShadow.text.Length;
					txtShadow.Commit();	
				}

			}
			
			if(isAnimated){
				Tween.ChangeAlpha<tk2dTextMesh>(txt.gameObject,0,1,timeToFade,null,EasingType.Linear,Easing.EaseOut);
			}

		
	}
	public void SetText(string t){
		
			txt.text = t;
			txt.maxChars = txt.text.Length;
			txt.Commit();	
			
			if(txtShadow != null){
				string shadowText;
				// The shadow receives the text with the white, red and brown color ids removed.
				shadowText = t.Replace(res.color_whiteID,string.Empty);
				shadowText = shadowText.Replace(res.color_redID,string.Empty);
				shadowText = shadowText.Replace(res.color_brownID,string.Empty);
				txtShadow.text = shadowText;
				txtShadow.maxChars = txtShadow.text.Length;
				txtShadow.Commit();	
			}
	}		
	
	public void SetText(string txtLocID,string txtID){
		txt.text = res.localization[txtLocID][txtID];
		txt.maxChars = txt.text.Length;
		txt.Commit();	
		
		if(txtShadow != null){
			txtShadow.text = res.localization[txtLocID][txtID];
			txtShadow.maxChars = txtShadow.text.Length;
			txtShadow.Commit();	
		}
	}
	public void EndAnim(float t){
		Tween.ChangeAlpha<tk2dTextMesh>(txt.gameObject,txt.color.a,0,t,null,EasingType.Sine,Easing.EaseIn);
	}
	
}

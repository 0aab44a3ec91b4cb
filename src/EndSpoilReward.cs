/*
 * Shows an end-of-run loot reward. INI picks one loot item the player's level allows, using
 * weighted random choice, adds one to its amount and fills in the icon and name. coShow plays the
 * entrance, then hands off to coUpdate, which waits for a tap, plays the exit and destroys the
 * object. gameState's gameLayer is raised in INI and lowered only at the end of coUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndSpoilReward : MonoBehaviour {
	[SerializeField] private tk2dBaseSprite sprIcon;
	[SerializeField] private GameObject objReward;
	[SerializeField] private GameObject bg;
	[SerializeField] private ParticleSystem ps;
	[SerializeField] private tk2dSpriteAnimator anim;
	
	[SerializeField] private tk2dTextMesh tMesh_name;
	
	
	public void INI(){
		gameState.Instance.gameLayer++;
		
		// The weights list runs parallel to l, so the index returned by Tween.Choose is used
		// directly on l.
		List<float>_chances=new List<float>();
		List<ItemLoot>l=globalVals.playerLoots.FindAll(delegate(ItemLoot _item) {
			return _item.level<=globalVals.item_level;
		});
		int c=l.Count;
		
		for(int i=0;i<c;i++){
			_chances.Add(l[i]._chance);
		}
		
		int ind=Tween.Choose(_chances);
		l[ind].amount++;
		sprIcon.SetSprite(l[ind].lootSpriteID);
		tMesh_name.text=l[ind].lootName;
		// maxChars is set to the name's length so the whole name is displayed.
		tMesh_name.maxChars=tMesh_name.text.Length;
		tMesh_name.Commit();
		// The completion handler is removed again in AnimEnd, so it runs once.
		anim.AnimationCompleted+=AnimEnd;
		anim.gameObject.SetActive(false);
		StartCoroutine(coShow());
	}
	
	IEnumerator coShow(){
		Tween.ChangeAlpha<tk2dBaseSprite>(bg,0.0f,0.8f,0.2f,null,EasingType.Sine,Easing.EaseOut);
		yield return new WaitForSeconds(0.1f);
		Tween.Scale(objReward,0.0f,1.1f,0.2f,null,EasingType.Sine,Easing.EaseOut);
		yield return new WaitForSeconds(0.2f);
		Tween.Scale(objReward,1.1f,1f,0.1f,null,EasingType.Sine,Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		anim.gameObject.SetActive(true);
		anim.Play();
		ps.Play();
		yield return new WaitForSeconds(0.3f);
		// The intro takes 0.1+0.2+0.1+0.3 = 0.7 s. Taps made during it are ignored, since
		// GetMouseButtonDown only reports presses in the current frame.
		StartCoroutine(coUpdate());
	}
	
	IEnumerator coUpdate(){
		while(true){
			if(Input.GetMouseButtonDown(0))break;
			yield return 0;
		}
		Tween.Scale(objReward,1.0f,0f,0.3f,null,EasingType.Sine,Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg,0.8f,0.0f,0.2f,null,EasingType.Sine,Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		gameState.Instance.gameLayer--;
		
		Destroy(gameObject);
	}
	/// <summary>
	/// Unhooks itself and hides the animator once its clip finishes.
	/// </summary>
	void AnimEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip){
		this.anim.AnimationCompleted-=AnimEnd;
		this.anim.gameObject.SetActive(false);
	}
}

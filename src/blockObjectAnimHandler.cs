/*
 * Resets a block sprite to opaque black at unit scale, optionally places it at startYPos, then
 * starts one looping animation by animType: a color pulse, a scale pulse or an endless vertical
 * bob. The pulse loops run while their object exists; the scale pulse also ends once the object is
 * inactive.
 */
using UnityEngine;
using System.Collections;

public class blockObjectAnimHandler : MonoBehaviour {
	[SerializeField] private bool isSetPos;
	public ANIMATIONTYPE animType;
	
	public tk2dSprite selfSprite;
	public float startYPos = 41f;
	public void OnEnable () {
		// Reset on every enable, so a re-enabled block restarts from the same color and scale.
		selfSprite.color = new Color(0f,0f,0f,1f);
		selfSprite.scale = new Vector3(1f,1f,1f);
		if(isSetPos) selfSprite.transform.localPosition = new Vector3(selfSprite.transform.localPosition.x,startYPos,-10f);
		switch(animType){
			case ANIMATIONTYPE.blink:
				// Pulses between black and a 15/255 gray, 0.7 s each way.
				StartCoroutine(colorBlink(selfSprite,new Color(15f/255f,15f/255f,15f/255f,1f),0.7f));
			break;
			case ANIMATIONTYPE.scale:
				StartCoroutine(scaleBlink(selfSprite,0.8f,0.7f));
			break;
			case ANIMATIONTYPE.shake:
				StartCoroutine(coShake());
			break;
		}
	}

	IEnumerator coShake()
	{
		Transform t = gameObject.transform;
		while(true)
		{
			Tween.MoveLerp(t,t.localPosition,t.localPosition + new Vector3(0f,15f,0f),1f,null,EasingType.Quadratic,Easing.EaseWithReturn);
			// Each 1 s bob up 15 units and back is followed by a 0.05 s gap; localPosition is read
			// anew each cycle.
			yield return new WaitForSeconds(1.05f);
		}
	}
	
	public IEnumerator colorBlink(tk2dBaseSprite spr,Color col1,float timer){
		Color colStart = spr.color;
		GameObject o = spr.gameObject;
		float t=0f;
		bool onFlow = false;
		while(o){
			// t grows by deltaTime/timer, so each half lasts timer seconds; at t>=1 the direction
			// flips and t restarts, giving a 1.4 s cycle for 0.7.
			t+= Time.deltaTime*(1f/timer);
			if(!onFlow){
				spr.color = Color.Lerp(colStart,col1,t);
				if(t>=1f){
					t = 0f;
					onFlow = true;
				}
			}else if(onFlow){
				spr.color = Color.Lerp(col1,colStart,t);
				if(t>=1f){
					t = 0f;
					onFlow = false;
				}
			}
			yield return true;
		}
		spr.color = new Color(0f,0f,0f,1f);
	}
	
	
	
	public IEnumerator scaleBlink(tk2dBaseSprite spr,float size,float timer){
		GameObject o = spr.gameObject;
		Vector3 startScale = spr.scale;
		float t=0f;
		bool onFlow = false;
		while(o){
			// Stops on an inactive object, leaving the scale where it was.
			if(!o.active)yield break;
			t+= Time.deltaTime*(1f/timer);
			if(!onFlow){
				spr.scale = Vector3.Lerp(startScale,new Vector3(size,size,1f),t);
				if(t>=1f){
					t = 0f;
					onFlow = true;
				}
			}else if(onFlow){
				spr.scale = Vector3.Lerp(new Vector3(size,size,1f),startScale,t);
				if(t>=1f){
					t = 0f;
					onFlow = false;
				}
			}
			yield return true;
		}
	}
	
	public enum ANIMATIONTYPE{blink,scale,shake};
}

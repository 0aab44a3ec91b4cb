/*
 * At Start, runs tween.use's alphaBlink coroutine on both ambient sprites with different arguments
 * and scaleBlink on ambient2. coUpdate yields every frame forever and is not started here.
 */
using UnityEngine;
using System.Collections;

public class torchlight : MonoBehaviour {
	[SerializeField]
	tk2dBaseSprite ambient1;
	[SerializeField]
	tk2dBaseSprite ambient2;
	public void Start(){
		tween.use.StartCoroutine(tween.use.alphaBlink(ambient1,0.05f,0.3f,1.5f));
		tween.use.StartCoroutine(tween.use.alphaBlink(ambient2,0.2f,0.35f,1f));
		tween.use.StartCoroutine(tween.use.scaleBlink(ambient2,3,2f));
	}
	public IEnumerator coUpdate(){
		while(true){
			yield return 0;
		}
	}
}

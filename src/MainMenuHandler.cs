/*
 * On load, with a gameState present, fades a black cover out and restarts the map when the fade
 * ends, unless the game is in its end state. In the end state it waits 0.35 s, switches the map
 * music back on and restarts the map. Without a gameState it does nothing.
 */
using UnityEngine;
using System.Collections;

public class MainMenuHandler : MonoBehaviour 
{
	[SerializeField] private tk2dBaseSprite blackBg;

	void Awake () {

		if (gameState.Instance != null){
			if (gameState.Instance.gameStateType != GAMESTATE_ENUM.end) {
				blackBg.gameObject.SetActive(true);
				blackBg.color=new Color(0,0,0,1);
				Tween.ChangeAlpha<tk2dBaseSprite>(blackBg.gameObject,1,0,0.3f, gameState.Instance.RestartMap, EasingType.Sine,Easing.EaseIn);
			}else {
				StartCoroutine(coEND());
			}
		}
		
	}

	IEnumerator coEND (){

		yield return new WaitForSeconds(0.35f);
		gameState.Instance.mapMusic.SetActive(true);
		gameState.Instance.RestartMap();

	}
	

}

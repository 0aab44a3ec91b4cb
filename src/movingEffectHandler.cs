/*
 * Moves its own object to a target, then announces arrival through Messenger. The INI overloads
 * tween to a fixed point and broadcast that point after moveTime; the two-argument overload keeps
 * the serialized moveTime. coINI instead chases a Transform each frame and broadcasts that
 * Transform's position.
 */
using UnityEngine;
using System.Collections;

public class movingEffectHandler : MonoBehaviour {
	[SerializeField] private Vector3 endPos;
	[SerializeField] private string extraAction;
	[SerializeField] private float moveTime;
	[SerializeField] private Transform tr;
	private void OnEnable() {
	}
	public void INI ( Vector3 endPos, string extraAction) {
		this.endPos = endPos;
		this.extraAction = extraAction;		
		StartCoroutine (coStart ());
	}
	public void INI ( Vector3 endPos, string extraAction, float moveTime) {
		this.endPos = endPos;
		this.extraAction = extraAction;		
		this.moveTime = moveTime;	
		StartCoroutine (coStart ());
	}
	public void coINI ( Transform endPos, string extraAction, float moveTime) {
		this.tr = endPos;
		this.extraAction = extraAction;					
		this.moveTime = moveTime;	
		StartCoroutine (moveTO ());
	}
	private IEnumerator moveTO () {
		float t = 0f;
		
		yield return new WaitForSeconds (0.15f);
		while (true) {
			if (t >= 1)
				break;
			// t gains twice the frame time, so the loop ends about 0.5 s after the 0.15 s delay;
			// because each lerp starts from the current position, it closes in faster than a
			// linear move.
			t += Time.deltaTime * 2f;
			transform.position = Vector3.Lerp (transform.position, tr.position, t);
			yield return 0;
		}	
		
		if (Messenger.eventTable.ContainsKey ( extraAction )) {
			Messenger.Broadcast <Vector3>( extraAction, tr.position );
		}
	}
	private IEnumerator coStart() {
		tween.use.StartCoroutine (tween.use.moveByTime (gameObject.transform, endPos, moveTime));		
		yield return new WaitForSeconds (moveTime);

		
		if (Messenger.eventTable.ContainsKey ( extraAction )) {
			Messenger.Broadcast <Vector3>( extraAction, endPos );
		}
		
	}
}

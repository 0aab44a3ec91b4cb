/*
 * Runs a click-through dialog attached to the main camera. Awake adds a box collider, gathers and
 * hides the "part" pages, shows the first one, plays a notification sound and fades the background
 * to the blackness alpha. Start slides a hero graphic in from the left and the page container up
 * from below, then polls for mouse releases that step through the pages. After the last page,
 * coEnd invokes actionID through BuffListener and reverses both slides and the fade. It then
 * broadcasts EndActionID if that message is registered and destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogHandlerAnalog : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private tk2dBaseSprite bg;
	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private GameObject parentHero;
	[SerializeField]
	private List<GameObject> pagesList = new List<GameObject>();
	[SerializeField]
	private string actionID; 
	[SerializeField]
	private string EndActionID; 
	[SerializeField]
	private float blackness = 0.8f;
	[SerializeField]
	private bool isZeroPos;
	
	private int index = 0;
	private int maxIndex;
	
	private bool isEnding = false;
	#endregion
	
	#region Interface
	private void Awake()
	{	
		
		// The collider is 960 by 1200, centred one unit behind the object on z, with a depth of 2.
		BoxCollider bc = gameObject.AddComponent<BoxCollider>();
		bc.size = new Vector3(960, 1200, 2);
		bc.center = new Vector3(0, 0, 1);
		
		transform.parent = Camera.main.transform;
		// isZeroPos puts the dialog at the camera origin instead of the (320, 480) offset; z is 7
		// in both cases.
		if (isZeroPos)
			transform.localPosition = new Vector3(0, 0, 7);
		else
			transform.localPosition = new Vector3(320f, 480f, 7);
		foreach (Transform t in parent.transform)
		{
			if (t.gameObject.name.Contains("part"))
			{
				pagesList.Add(t.gameObject);
				t.gameObject.SetActiveRecursively(false);
			}
		}
		

		
		maxIndex = pagesList.Count - 1;
		pagesList[index].SetActiveRecursively(true);
		soundManager.playSound((AudioClip)Resources.Load("sounds/dungeon_notification"), 0.7f, 1.0f, false);
		// blackness is the target of this fade-in and the start of the fade-out in coEnd, so the
		// two fades match for any inspector value.
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0f, blackness, 0.2f, null, EasingType.Sine, Easing.EaseOut);
	}
		
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);
		// The hero moves from x -550 to -215 and the pages move from y -700 to -475; coEnd plays
		// these same coordinates in reverse.
		Tween.MoveLerp(parentHero.transform, new Vector3(-550, -270, -6f), new Vector3(-215, -270, -6f), 0.15f, null, EasingType.Sine, Easing.EaseOut);
		Tween.MoveLerp(parent.transform, new Vector3(-320, -700, -5f), new Vector3(-320, -475, -5f), 0.15f, null, EasingType.Sine, Easing.EaseOut); 
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(CoUpdate());
	}
	
	private IEnumerator CoUpdate()
	{
		while(true)
		{
			if(Input.GetMouseButtonUp(0))
				nextPage();
			yield return null;
		}
	}
	
	private void nextPage()
	{
		if (index >=  maxIndex)
		{
			StartCoroutine(coEnd());
			return;
		}
		
		pagesList[index].SetActiveRecursively(false);
		index++;
		pagesList[index].SetActiveRecursively(true);
	}
	
	private IEnumerator coEnd()
	{
		if (isEnding)
			yield break;
		
		isEnding = true;
		BuffListener.Instance.Invoke(actionID);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, blackness, 0.0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.MoveLerp(parent.transform, new Vector3(-320, -475, -5f), new Vector3(-320, -700, -5f), 0.15f, null, EasingType.Sine, Easing.EaseIn);
		Tween.MoveLerp(parentHero.transform, new Vector3(-215, -270, -6f), new Vector3(-550, -270, -6f), 0.15f, null, EasingType.Sine, Easing.EaseIn);
		// 0.21 s outlasts the 0.2 s fade and both 0.15 s slides, so the broadcast and destruction
		// happen after everything has left the screen.
		yield return new WaitForSeconds(0.21f);
		// EndActionID is broadcast only when Messenger's event table has an entry for it, so a
		// dialog whose end message has no entry just closes.
		if (Messenger.eventTable.ContainsKey(EndActionID))
			Messenger.Broadcast(EndActionID);
		Destroy(gameObject);
	}
	#endregion	
}

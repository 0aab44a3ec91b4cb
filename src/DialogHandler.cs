/*
 * Runs a paged dialog attached to the main camera. Start raises gameState's gameLayer, slides the
 * page container into view and then polls for clicks; each mouse release shows the next page. A
 * release on the last page runs coEnd, which invokes actionID through BuffListener, slides the
 * pages out, fades the background, lowers gameLayer and destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogHandler : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private tk2dBaseSprite bg;
	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private List<GameObject> pagesList = new List<GameObject>();
	[SerializeField]
	private string actionID; 
	
	private int index = 0;
	private int maxIndex;
	
	private bool isEnding = false;
	#endregion
	
	#region Interface
	private void Awake()
	{
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(320f, 480f, 90f);
		// Pages are the children whose names contain "part", in transform order, and all start
		// hidden. At least one child must match, otherwise maxIndex is -1 and pagesList[0] below
		// fails.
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
		
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
	}
		
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so gameLayer goes up at once and the slide
	/// waits 0.1 s.
	/// </summary>
	private IEnumerator Start()
	{
		gameState.Instance.gameLayer ++;
		yield return new WaitForSeconds(0.1f);
		
		Tween.MoveLerp(parent.transform, parent.transform.localPosition, new Vector3 (0, 45, 0), 0.25f, null, EasingType.Sine, Easing.EaseOut); 
		yield return new WaitForSeconds(0.25f);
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
		// CoUpdate keeps calling nextPage on every release. Without this flag, a second click
		// during the exit animation would invoke the action and lower gameLayer a second time.
		if (isEnding)
			yield break;
		
		isEnding = true;
		BuffListener.Instance.Invoke(actionID);
		Tween.MoveLerp(parent.transform, parent.transform.localPosition, new Vector3 (-640, 45f, 0f), 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0.8f, 0.0f, 0.2f, null, EasingType.Step, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		gameState.Instance.gameLayer --;
		Destroy(gameObject);
	}
	#endregion	
}

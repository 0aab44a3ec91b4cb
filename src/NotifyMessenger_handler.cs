/*
 * Shows a paged pop-up attached to the main camera. Awake collects the "part" children of its "bg"
 * object as pages and shows the first one, while coStart fades in the black backdrop and then
 * scales the panel up. Each "notify_nextPage" message advances one page. After the last page,
 * coEnd broadcasts ACTIONID, animates the pop-up away and destroys it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotifyMessenger_handler : MonoBehaviour 
{
	
	
	[SerializeField]	tk2dTextMesh tMesh_page;
	[SerializeField]	tk2dBaseSprite bgSprite;
	[SerializeField]	int gameLayer;
	
	[SerializeField]	Transform tBg;
	[SerializeField]	List<GameObject> pagesList = new List<GameObject>();
	[SerializeField]	base_button button;
	
	[SerializeField]	string ACTIONID;
	
	[SerializeField]	bool isCentered = true;
	
	int index;
	int pageAmount;
	
	public void Awake()
	{
		// A 960 by 1200 collider, centred one unit deeper than the object, gives screen raycasts
		// something to hit across the whole pop-up.
		BoxCollider coll = gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(960,1200,2);
		coll.center = new Vector3(0,0,1);
		
		// Parenting to the camera makes the positions below camera-space: isCentered picks the
		// origin, otherwise the (320, 480) offset, both at depth 40.
		gameObject.transform.parent = Camera.main.transform;
		if (isCentered)
		{
			gameObject.transform.localPosition = new Vector3(0, 0, 40);
		}else{
			gameObject.transform.localPosition = new Vector3(320, 480, 40);
		}
		
	
		bgSprite = transform.Find("bg_black").GetComponent<tk2dBaseSprite>();
		
		button = transform.Find("bg/btn_choose").GetComponent<base_button>();
		
		tBg = transform.Find("bg");
		tBg.localScale = new Vector3(0,0,0);
		
		// Every direct child of bg whose name contains "part" becomes a page, in hierarchy order,
		// and starts hidden. At least one such child is needed, because the first page is then
		// shown by index.
		foreach (Transform t in tBg)
		{
			if (t.gameObject.name.Contains("part"))
			{
				pagesList.Add(t.gameObject);
				t.gameObject.SetActiveRecursively(false);
			}
		}
		
		pageAmount = pagesList.Count;
		
		tMesh_page.text = "- "+(index + 1)+" -";
		tMesh_page.Commit();
		
		pagesList[index].SetActiveRecursively(true);
		
		if (pageAmount == 1)
		{
			tMesh_page.gameObject.SetActive(false);
		}
		
		StartCoroutine(coStart());
	}
	
	IEnumerator coStart()
	{
		Tween.ChangeAlpha<tk2dBaseSprite>(bgSprite.gameObject, 0,0.75f,0.3f, null, EasingType.Sine, Easing.EaseOut);
		
		yield return new WaitForSeconds(0.2f);
		
		Tween.Scale<Transform>(tBg.gameObject, 0,1f,0.2f, null, EasingType.Sine, Easing.EaseOut);
		
		
	}
	
	void Start()
	{
		soundManager.playSound(Resources.Load("sounds/dungeon_notification") as AudioClip, 0.7f, 1.3f, false);
		
		StartCoroutine(CoUpdate());
	}
	
	void OnEnable()
    {
		Messenger.AddListener("notify_nextPage", notify_nextPage);
		
    }

    void OnDisable()
    {
		Messenger.RemoveListener("notify_nextPage", notify_nextPage);
		
    }
	
	/// <summary>
	/// The current page is hidden before advancing. For example, with three pages and index 2,
	/// index becomes 3, which exceeds pageAmount - 1 = 2, so the pop-up closes.
	/// </summary>
	void notify_nextPage()
	{
		pagesList[index].SetActiveRecursively(false);
		index ++;
		
		// Past the last page the pop-up closes instead of showing another page. A closing pop-up
		// takes no further page: the button of a pop-up stacked on it broadcasts the same message.
		if (index > pageAmount - 1)
		{
			Messenger.RemoveListener("notify_nextPage", notify_nextPage);
			StartCoroutine(coEnd());
		}else{
			tMesh_page.text = "- "+(index + 1)+" -";
			tMesh_page.Commit();
			
			pagesList[index].SetActiveRecursively(true);
		}
	}
	
	IEnumerator CoUpdate()
	{
		while (true)
		{
			
			yield return new WaitForSeconds(0.2f);
		}
		
	}
	
	IEnumerator coEnd()
	{
		// ACTIONID goes out before the closing animation, so its listeners run while the pop-up is
		// still visible; a null or empty ID sends nothing.
		if (ACTIONID != null && ACTIONID != string.Empty)
		{
			Messenger.Broadcast(ACTIONID);
		}
		
		
		Tween.Scale<Transform>(tBg.gameObject, 1,0,0.1f, null, EasingType.Sine, Easing.EaseIn);
		
		yield return new WaitForSeconds(0.1f);
		
		Tween.ChangeAlpha<tk2dBaseSprite>(bgSprite.gameObject, 0.75f,0,0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		
		Destroy(gameObject);
	}
	
	void OnDestroy()
	{
	}
}

/*
 * Base behaviour for a modal event dialog that is parented to the main camera. Awake collects the
 * child objects of parent whose names contain "part" as pages, shows the first one, fades in a
 * backdrop that carries a collider, and raises the game layer. Start then slides the panel in from
 * the left. Subclasses switch pages with showPage and reconfigure buttons with SetBtnDissalow and
 * SetBtnNewAction. coEnd slides the panel out, fades the backdrop, lowers the layer when
 * changeLayer is set and destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventDialogHandler : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite bg;

	[SerializeField]
	protected GameObject bgSplash;

	[SerializeField]
	private GameObject parent;

	[SerializeField]
	protected EventDialog_btnsController btnsController;

	[SerializeField]
	protected List<GameObject> pagesList = new List<GameObject>();

	protected GameObject currentPage;

	private float Z_DEPTH;

	private int index;

	private int maxIndex;

	public bool changeLayer = true;

	private bool isEnding;

	private void Awake()
	{
		// The panel starts off-screen at x -800, and Start slides it to x 0.
		parent.transform.localPosition = new Vector3(-800f, 75f, -5f);
		base.transform.parent = Camera.main.transform;
		base.transform.localPosition = new Vector3(0f, 0f, 10f);
		// Pages are taken in child order, so the first matching child is page 0. At least one must
		// exist, because pagesList[index] is read right after the loop.
		foreach (Transform item in parent.transform)
		{
			if (item.gameObject.name.Contains("part"))
			{
				pagesList.Add(item.gameObject);
				item.gameObject.SetActiveRecursively(state: false);
			}
		}
		// nextPage compares against this to decide when to close instead of advancing.
		maxIndex = pagesList.Count - 1;
		pagesList[index].SetActiveRecursively(state: true);
		currentPage = pagesList[index];
		Tween.ChangeAlpha<tk2dBaseSprite>(bgSplash, 0f, 0.8f, 0.4f, null, EasingType.Sine, Easing.EaseOut);
		bgSplash.AddComponent<BoxCollider>();
		bgSplash.transform.localPosition = new Vector3(bgSplash.transform.localPosition.x, bgSplash.transform.localPosition.y, 82f);
		// Raised once per dialog. coEnd lowers it only when changeLayer is true, and subclasses
		// that destroy themselves in OnEnable lower it themselves.
		gameState.Instance.gameLayer++;
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);
		soundManager.playSound((AudioClip)Resources.Load("sounds/chains"), 0.7f, 1f, false);
		// Z_DEPTH is never assigned in this class, so the panel keeps its default depth of 0 on
		// the way in and out.
		Tween.MoveLerp(parent.transform, parent.transform.localPosition, new Vector3(0f, parent.transform.localPosition.y, Z_DEPTH), 0.25f, null, EasingType.Sine, Easing.EaseOut, isAbsolute: false);
	}

	/// <summary>
	/// The old page hides at once and the new one appears 0.1 s later. index is not changed, so a
	/// later nextPage still counts from its own position.
	/// </summary>
	protected IEnumerator showPage(int index)
	{
		currentPage.SetActiveRecursively(state: false);
		currentPage = pagesList[index];
		yield return new WaitForSeconds(0.1f);
		currentPage.SetActiveRecursively(state: true);
	}

	public void nextPage()
	{
		if (index >= maxIndex)
		{
			StartCoroutine(coEnd());
			return;
		}
		pagesList[index].SetActiveRecursively(state: false);
		index++;
		pagesList[index].SetActiveRecursively(state: true);
	}

	/// <summary>
	/// index selects a button in btnsController.btns. The sprite and the isDissalow flag are always
	/// set together.
	/// </summary>
	protected void SetBtnDissalow(int index, bool dissalow)
	{
		if (dissalow)
		{
			btnsController.btns[index].selfSprite.SetSprite("btn_buyInShop_off");
			btnsController.btns[index].isDissalow = true;
		}
		else
		{
			btnsController.btns[index].selfSprite.SetSprite("btn_buyInShop_on");
			btnsController.btns[index].isDissalow = false;
		}
	}

	protected void SetBtnNewAction(int index, string textID, string actionID)
	{
		btnsController.btns[index].textM.text = textID;
		// maxChars follows the new text length so the whole label fits before Commit rebuilds the
		// mesh.
		btnsController.btns[index].textM.maxChars = textID.Length;
		btnsController.btns[index].textM.Commit();
		// Subclasses pass the name of one of their own Messenger events, so the button fires that
		// handler from then on.
		btnsController.btns[index].ACTION_ID = actionID;
	}

	public IEnumerator coEnd()
	{
		// A second call does nothing, so repeated exit messages cannot lower the layer twice or
		// destroy twice.
		if (!isEnding)
		{
			isEnding = true;
			StartCoroutine(btnsController.coEnd(0.4f));
			// Buttons leave over 0.4 s, the wait is 0.5 s, then the panel moves to x -640 and the
			// backdrop fades from 0.8 to 0 over 0.3 s, with a 0.4 s wait before destruction.
			yield return new WaitForSeconds(0.5f);
			Tween.MoveLerp(parent.transform, parent.transform.localPosition, new Vector3(-640f, parent.transform.localPosition.y, Z_DEPTH), 0.3f, null, EasingType.Sine, Easing.EaseIn, isAbsolute: false);
			Tween.ChangeAlpha<tk2dBaseSprite>(bgSplash, 0.8f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
			yield return new WaitForSeconds(0.4f);
			if (changeLayer)
			{
				gameState.Instance.gameLayer--;
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}

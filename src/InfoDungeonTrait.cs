/*
 * Shows the current dungeon trait as a panel the player taps to dismiss, and picks that trait the
 * first time it is shown. Start either draws a trait by weighted chance from res.dungeonTraits,
 * stores it on gameController and registers its buff, or reuses the stored trait. SetData fills
 * the panel and the GUI's trait icon and timer. co_showMenu animates the panel in, waits for any
 * left click, animates it out and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class InfoDungeonTrait : MonoBehaviour
{
	[SerializeField] private tk2dSpriteAnimator splashSprite;

	[SerializeField] private tk2dSprite iconSprite;
	[SerializeField] tk2dTextMesh text_name;
	[SerializeField] tk2dTextMesh text_descr;
	[SerializeField] tk2dBaseSprite bg;

	[SerializeField] private GameObject logic;

	void OnEnable()
	{
		splashSprite.gameObject.SetActive(false);
	}

	void Awake()
	{
		transform.position = new Vector3(320f, 480f, -20f);
	}

	void Start()
	{
		if (gameController.Instance.DungeonTrait == null)
		{
			List<float> prob = new List<float>();
			foreach (Hashtable hh in res.dungeonTraits)
			{
				prob.Add((float)hh["chance"]);
			}

			int idOut = Choose(prob);

			gameController.Instance.DungeonTrait = res.dungeonTraits[idOut];
			SetData(gameController.Instance.DungeonTrait);
			BuffListener.Instance.GetDungeonTraitBuff();
		}
		else
		{
			SetData(gameController.Instance.DungeonTrait, true);
		}

		StartCoroutine(co_showMenu());
	}

	/// <summary>
	/// Weighted random pick: it draws a point in [0, total] and walks the list, subtracting each
	/// weight until the point falls inside one. With weights {1, 3}, a point of 2.5 skips index 0
	/// (2.5 ≥ 1, leaving 1.5) and returns index 1. UnityEngine.Random.value can return 1, which
	/// puts the point exactly at total, so the loop can end without a match and the last index is
	/// returned.
	/// </summary>
	private int Choose(List<float> probs)
	{
		float total = 0;

		foreach (float elem in probs)
		{
			total += elem;
		}

		float randomPoint = UnityEngine.Random.value * total;

		for (int i = 0; i < probs.Count; ++i)
		{
			if (randomPoint < probs[i])
				return i;
			else
				randomPoint -= probs[i];
		}

		return probs.Count - 1;
	}

	private void SetData(Hashtable hash, bool dontResetTimer = false)
	{
		iconSprite.SetSprite((string)hash["spriteID"]);

		string[] temp_text = res.localization["dungeon_traits"][(string)hash["id"]].Split('#');

		text_name.text = temp_text[0];
		text_name.maxChars = temp_text[0].Length;
		text_name.Commit();

		text_descr.text = temp_text[1];
		text_descr.maxChars = temp_text[1].Length;
		text_descr.Commit();

		guiController.Instance.dungeonTraitPic.SetSprite((string)hash["spriteID"]);
		guiController.Instance.dungeonTraitPic.gameObject.SetActive(true);

		// A zero timer means the trait has no countdown. When a stored trait is shown again,
		// dontResetTimer keeps BuffListener's running timer instead of restarting it from the full
		// value.
		if ((int)hash["timer"] != 0 && !dontResetTimer)
		{
			guiController.Instance.dungeonTraitNum.text = hash["timer"].ToString();
			guiController.Instance.dungeonTraitNum.Commit();
			guiController.Instance.dungeonTraitNum.gameObject.SetActive(true);

			BuffListener.Instance.dungeonTraitTime_max = Convert.ToInt32(hash["timer"]);
			BuffListener.Instance.dungeonTraitTimer = BuffListener.Instance.dungeonTraitTime_max;
		}


	}

	private IEnumerator co_showMenu()
	{
		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.1f);

		Tween.Scale<GameObject>(logic, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.2f);

		Tween.Scale<GameObject>(logic, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);

		splashSprite.gameObject.SetActive(true);
		splashSprite.Play();
		yield return new WaitForSeconds(0.2f);

		splashSprite.gameObject.SetActive(false);

		// Any left click anywhere dismisses the panel, since no raycast is done here.
		while (true)
		{
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
			yield return 0;
		}

		yield return new WaitForSeconds(0.2f);

		Tween.Scale<GameObject>(logic, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);

		Tween.ChangeAlpha<tk2dBaseSprite>(bg.gameObject, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);

		Destroy(gameObject);
	}
}

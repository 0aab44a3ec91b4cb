using UnityEngine;
using System.Collections;

/// <summary>
/// Top bar of the world map: gold, save runes and hearts with their refill timer. Changes of the
/// stored values that come from the map (rewards, quests, the last run) go through here so the bar
/// follows them.
/// </summary>
public class GlobalGUI : MonoBehaviour
{
	public static GlobalGUI Instance;

	public GlobalGUIBar bar_gold;
	public GlobalGUIBar bar_runes;
	public GlobalGUIBar bar_hearts;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Draws the stored values. With unlimited energy (HCE) the hearts bar is hidden; the timer
	/// shows only while hearts are below the maximum.
	/// </summary>
	public void INI_MAP_GlobalGUI()
	{
		Instance = this;
		bar_gold.SetText(globalVals.gold_Amount.ToString());
		bar_runes.SetText(globalVals.saveRunesAmount.ToString());
		if (globalVals.HCE)
		{
			bar_hearts.selfObject.SetActive(false);
			return;
		}
		bar_hearts.selfObject.SetActive(true);
		bar_hearts.SetText(globalVals.heartContainer_amount.ToString());
		bar_hearts.tMesh_timer.gameObject.SetActive(globalVals.heartContainer_amount < globalVals.heartContainer_amountMax);
	}

	/// <summary>
	/// Redraws the values as the bar slides in, each label popping once.
	/// </summary>
	public void INI_UP_Stats()
	{
		INI_MAP_GlobalGUI();
		Tween.Scale<GameObject>(bar_gold.tMesh_value.gameObject, 1f, 1.3f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
		Tween.Scale<GameObject>(bar_runes.tMesh_value.gameObject, 1f, 1.3f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
		if (bar_hearts.selfObject.activeSelf)
		{
			Tween.Scale<GameObject>(bar_hearts.tMesh_value.gameObject, 1f, 1.3f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
		}
	}

	/// <summary>
	/// Adds gold (clamped to 0..999999, as everywhere else). The stored amount and the label count
	/// to the new value over half a second.
	/// </summary>
	public void ChangeGoldAmount(int amount)
	{
		int from = globalVals.gold_Amount;
		int to = Mathf.Clamp(from + amount, 0, 999999);
		soundManager.playSound((AudioClip)Resources.Load("sounds/buy"), 1, 1, false);
		Tween.ChangeValueGold(from, to, 0.5f, bar_gold.tMesh_value, null, EasingType.Sine, Easing.EaseOut);
	}

	/// <summary>
	/// Value changes by id: the map's own ids (ChangeGoldAmount, ChangeHeartAmount,
	/// remove_meatValueGUI) and the quest reward ids (gold, runes).
	/// </summary>
	public void ChangeValue(string id, int amount)
	{
		switch (id)
		{
			case "ChangeGoldAmount":
			case "gold":
				ChangeGoldAmount(amount);
				break;
			case "runes":
				globalVals.saveRunesAmount += amount;
				bar_runes.SetText(globalVals.saveRunesAmount.ToString());
				Tween.Scale<GameObject>(bar_runes.tMesh_value.gameObject, 1f, 1.3f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
				break;
			// Hearts (the "meat") spent in the last run are already taken from the store; the
			// label counts down from the old value to the current one.
			case "ChangeHeartAmount":
			case "remove_meatValueGUI":
				if (!globalVals.HCE)
				{
					StartCoroutine(coCountHearts(globalVals.heartContainer_amount + amount));
				}
				break;
			default:
				Debug.Log("GlobalGUI.ChangeValue: unknown id " + id);
				break;
		}
	}

	IEnumerator coCountHearts(int from)
	{
		int to = globalVals.heartContainer_amount;
		int step = from > to ? -1 : 1;
		for (int v = from; v != to; v += step)
		{
			bar_hearts.SetText(v.ToString());
			yield return new WaitForSeconds(0.1f);
		}
		bar_hearts.SetText(to.ToString());
		bar_hearts.tMesh_timer.gameObject.SetActive(to < globalVals.heartContainer_amountMax);
	}
}

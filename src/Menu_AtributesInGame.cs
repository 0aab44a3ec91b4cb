using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-dungeon hero sheet: current stats, one icon per activated perk and per carried spoil, and the
/// text of the chosen icon (sent on "ChangeDescriptionText"). A tap outside the panel closes it.
/// </summary>
public class Menu_AtributesInGame : Menu_Atributes
{
	/// <summary>
	/// Icon slots, filled in order with perks, then spoils; unused slots are hidden.
	/// </summary>
	public List<ButtonPerk> slots = new List<ButtonPerk>();
	public LayerMask mask;

	bool isOpen;

	protected override void OnDisable()
	{
		base.OnDisable();
		if (isOpen)
		{
			isOpen = false;
			gameState.Instance.gameLayer--;
		}
	}

	public override void INI()
	{
		HeroClass h = HeroClass.Instance;
		Show(h._HP.current_val + "/" + h._HP.maxVal, h._AT.current_val, h._SH.current_val, gameVals.Instance.mana,
			h.AllRates["Accuracy"]._curVal, h.AllRates["CriticalChance"]._curVal, h.AllRates["HeroMagicResist"]._curVal);

		int i = 0;
		foreach (BasePerk p in h.activatedPerks)
		{
			if (i >= slots.Count) break;
			slots[i].gameObject.SetActive(true);
			slots[i].INI(p.id);
			i++;
		}
		foreach (Hashtable spoil in globalVals.spoilsList)
		{
			if (i >= slots.Count) break;
			slots[i].gameObject.SetActive(true);
			slots[i].INISPOIL(spoil);
			i++;
		}
		for (; i < slots.Count; i++)
		{
			slots[i].gameObject.SetActive(false);
		}

		if (!isOpen)
		{
			isOpen = true;
			gameState.Instance.gameLayer++;
		}
		Tween.Scale<GameObject>(gameObject, 0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
	}

	void Update()
	{
		if (isOpen && Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (!Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
			{
				gameObject.SetActive(false);
			}
		}
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-dungeon hero sheet: current stats, one icon per activated perk and per carried spoil, and the
/// text of the chosen icon (sent on "ChangeDescriptionText"). A tap outside the panel closes it.
/// </summary>
public class Menu_AtributesInGame : MonoBehaviour
{
	public tk2dTextMesh tMesh_hp;
	public tk2dTextMesh tMesh_at;
	public tk2dTextMesh tMesh_armor;
	public tk2dTextMesh tMesh_mana;
	public tk2dTextMesh tMesh_accuracy;
	public tk2dTextMesh tMesh_crit;
	public tk2dTextMesh tMesh_resist;

	public tk2dTextMesh tMesh_descriptionLeib;
	public tk2dTextMesh tMesh_description;

	/// <summary>
	/// Icon slots, filled in order with perks, then spoils; unused slots are hidden.
	/// </summary>
	public List<ButtonPerk> slots = new List<ButtonPerk>();
	public LayerMask mask;

	bool isOpen;

	void OnEnable()
	{
		Messenger.AddListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
		if (isOpen)
		{
			isOpen = false;
			gameState.Instance.gameLayer--;
		}
	}

	public void INI()
	{
		HeroClass h = HeroClass.Instance;
		creatureGUI.SetText(tMesh_hp, h._HP.current_val + "/" + h._HP.maxVal);
		creatureGUI.SetText(tMesh_at, h._AT.current_val.ToString());
		creatureGUI.SetText(tMesh_armor, h._SH.current_val.ToString());
		creatureGUI.SetText(tMesh_mana, gameVals.Instance.mana.ToString());
		creatureGUI.SetText(tMesh_accuracy, Mathf.RoundToInt(h.AllRates["Accuracy"]._curVal * 100f) + "%");
		creatureGUI.SetText(tMesh_crit, Mathf.RoundToInt(h.AllRates["CriticalChance"]._curVal * 100f) + "%");
		creatureGUI.SetText(tMesh_resist, Mathf.RoundToInt(h.AllRates["HeroMagicResist"]._curVal * 100f) + "%");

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
		ChangeDescriptionText(res.localization["MenuAtributes"]["Tip"], res.localization["MenuAtributes"]["Tip_Description"]);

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

	void ChangeDescriptionText(string leib, string description)
	{
		creatureGUI.SetText(tMesh_descriptionLeib, leib);
		creatureGUI.SetText(tMesh_description, description);
	}
}

using UnityEngine;

/// <summary>
/// Attributes pane of the choose-hero screen: the base stats of the hero being browsed, and the
/// text sent on "ChangeDescriptionText" while open.
/// </summary>
public class Menu_Atributes : MonoBehaviour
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

	void OnEnable()
	{
		Messenger.AddListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	public void INI()
	{
		heroValues h = Menu_ChooseHero.Instance._heroData;
		creatureGUI.SetText(tMesh_hp, h.hp.ToString());
		creatureGUI.SetText(tMesh_at, h.at.ToString());
		creatureGUI.SetText(tMesh_armor, h.armor.ToString());
		creatureGUI.SetText(tMesh_mana, h.mana.ToString());
		// Rates are fractions, shown as whole percents: 0.05 shows "5%".
		creatureGUI.SetText(tMesh_accuracy, Mathf.RoundToInt(h.accuracy * 100f) + "%");
		creatureGUI.SetText(tMesh_crit, Mathf.RoundToInt(h.crit * 100f) + "%");
		creatureGUI.SetText(tMesh_resist, Mathf.RoundToInt(h.magicResist * 100f) + "%");
		ChangeDescriptionText(res.localization["MenuAtributes"]["Tip"], res.localization["MenuAtributes"]["Tip_Description"]);
	}

	void ChangeDescriptionText(string leib, string description)
	{
		creatureGUI.SetText(tMesh_descriptionLeib, leib);
		creatureGUI.SetText(tMesh_description, description);
	}
}

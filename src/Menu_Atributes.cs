/*
 * Fills the stat labels and the description pair of a hero attributes pane. INI reads the browsed
 * hero's data and hands it to Show, which formats the values and resets the description to the
 * localized tip. While enabled, "ChangeDescriptionText" broadcasts overwrite that description, and
 * the in-game subclass reuses Show with live stats.
 */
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

	/// <summary>
	/// Handlers must match Callback&lt;string, string&gt;; any other delegate type under this id
	/// makes Messenger throw.
	/// </summary>
	protected virtual void OnEnable()
	{
		Messenger.AddListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	protected virtual void OnDisable()
	{
		Messenger.RemoveListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	public virtual void INI()
	{
		heroValues h = Menu_ChooseHero.Instance._heroData;
		// HP goes in as text so the in-game subclass can show "current/max" instead.
		Show(h.hp.ToString(), h.at, h.armor, h.mana, h.accuracy, h.crit, h.magicResist);
	}

	/// <summary>
	/// Rates are fractions, shown as whole percents: 0.05 shows "5%".
	/// </summary>
	protected void Show(string hp, int at, int armor, int mana, float accuracy, float crit, float resist)
	{
		creatureGUI.SetText(tMesh_hp, hp);
		creatureGUI.SetText(tMesh_at, at.ToString());
		creatureGUI.SetText(tMesh_armor, armor.ToString());
		creatureGUI.SetText(tMesh_mana, mana.ToString());
		// Fractions round to whole percents, so 0.333 shows "33%".
		creatureGUI.SetText(tMesh_accuracy, Mathf.RoundToInt(accuracy * 100f) + "%");
		creatureGUI.SetText(tMesh_crit, Mathf.RoundToInt(crit * 100f) + "%");
		creatureGUI.SetText(tMesh_resist, Mathf.RoundToInt(resist * 100f) + "%");
		// Every Show resets the description, replacing whatever an earlier broadcast left.
		ChangeDescriptionText(res.localization["MenuAtributes"]["Tip"], res.localization["MenuAtributes"]["Tip_Description"]);
	}

	void ChangeDescriptionText(string leib, string description)
	{
		creatureGUI.SetText(tMesh_descriptionLeib, leib);
		creatureGUI.SetText(tMesh_description, description);
	}
}

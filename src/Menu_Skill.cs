using UnityEngine;
using System.Collections;

/// <summary>
/// Hero skills pane of the choose-hero screen: the level-bonus icons and the text of the chosen
/// one. Also shows any text sent on "ChangeDescriptionText" while open.
/// </summary>
public class Menu_Skill : MonoBehaviour
{
	public static Menu_Skill Instance;

	public tk2dTextMesh tMesh_description;
	public tk2dTextMesh tMesh_descriptionLeib;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		Instance = this;
		Messenger.AddListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
		StartCoroutine(coRender());
	}

	void OnDisable()
	{
		Messenger.RemoveListener<string, string>("ChangeDescriptionText", ChangeDescriptionText);
	}

	/// <summary>
	/// Waits a frame so every perk icon has registered itself, then draws them and selects the
	/// first one.
	/// </summary>
	IEnumerator coRender()
	{
		yield return 0;
		foreach (Button_HeroPerk p in Button_HeroPerk.perks)
		{
			p.Render(true);
		}
		if (Button_HeroPerk.perks.Count > 0)
		{
			Button_HeroPerk.perks[0].ClickIcon();
		}
	}

	void ChangeDescriptionText(string leib, string description)
	{
		creatureGUI.SetText(tMesh_descriptionLeib, leib);
		creatureGUI.SetText(tMesh_description, description);
	}
}

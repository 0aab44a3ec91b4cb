using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Icon of one piece of loot (save runes, a reagent, an artifact or coins). Runes and reagents are
/// credited when the icon is set up; sprite_icon_flash is the white overlay the callers fade in
/// before removing the icon.
/// </summary>
public class icon_spoil : MonoBehaviour
{
	public tk2dSprite sprite_icon;
	public tk2dBaseSprite sprite_icon_flash;
	public tk2dTextMesh tMesh_amount;

	public Artifact artifact;

	void Awake()
	{
		sprite_icon_flash.color = new Color(1f, 1f, 1f, 0f);
	}

	public void iniSaveRune(int amount)
	{
		globalVals.saveRunesAmount += amount;
		sprite_icon.SetSprite("hex_SaveRune");
		SetAmount(amount);
	}

	/// <summary>
	/// Adds one unit to the shared craft_loot entry and lists it among the run's spoils once.
	/// </summary>
	public void iniReagrent(Hashtable reagent)
	{
		reagent["amount"] = (int)reagent["amount"] + 1;
		if (!globalVals.spoilsList.Contains(reagent))
		{
			globalVals.spoilsList.Add(reagent);
		}
		sprite_icon.SetSprite((string)reagent["spriteID"]);
		SetAmount(1);
	}

	/// <summary>
	/// Shows a random artifact of the given type ("weapon", "shield" or "armor").
	/// </summary>
	public void iniArtifact(string typeID)
	{
		List<Artifact> list = Artifact.ArtifactsInStack.FindAll(item => item.artifact_type.ToString() == typeID);
		artifact = list[Random.Range(0, list.Count)];
		sprite_icon.SetSprite(artifact.artifactSpriteID);
		SetAmount(1);
	}

	/// <summary>
	/// A coin spoil (the loot menu's second kind); every type shows coins.
	/// </summary>
	public void iniSpoil(int type)
	{
		sprite_icon.SetSprite("icon_cash");
		SetAmount(1);
	}

	void SetAmount(int amount)
	{
		// A count is shown only for more than one.
		tMesh_amount.gameObject.SetActive(amount > 1);
		creatureGUI.SetText(tMesh_amount, amount.ToString());
	}
}

using UnityEngine;

/// <summary>
/// One trait row of the full monster description: icon, name and localized description.
/// </summary>
public class TraitInfoClass : MonoBehaviour
{
	public tk2dSprite trait_iconSprite;
	public tk2dTextMesh trait_name;
	public tk2dTextMesh trait_descr;

	/// <summary>
	/// traitCode must exist in res.traitsDescription and the "traits" localization table.
	/// </summary>
	public void INI(string traitCode)
	{
		trait_iconSprite.SetSprite((string)res.traitsDescription[traitCode]["sprID"]);
		creatureGUI.SetText(trait_name, (string)res.traitsDescription[traitCode]["Name"]);
		creatureGUI.SetText(trait_descr, res.localization["traits"][traitCode]);
	}
}

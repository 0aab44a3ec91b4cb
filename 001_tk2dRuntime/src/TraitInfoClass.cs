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

		trait_name.text = (string)res.traitsDescription[traitCode]["Name"];
		trait_name.maxChars = trait_name.text.Length;
		trait_name.Commit();

		trait_descr.text = res.localization["traits"][traitCode];
		trait_descr.maxChars = trait_descr.text.Length;
		trait_descr.Commit();
	}
}

/*
 * Holds serialized icon and text references for displaying a flaw.
 */
using UnityEngine;

public class FlawDescr : MonoBehaviour
{
	
	[SerializeField]tk2dSprite iconSprite;
	[SerializeField]tk2dTextMesh flaw_name;
	[SerializeField]textHandler flaw_description;

	
	public void INI(string id)
	{
	}
}

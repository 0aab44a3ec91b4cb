using UnityEngine;

/// <summary>
/// Marker on the dungeon menu's progress bar (stash or portal) with the floor it stands for.
/// </summary>
public class CursorItem : MonoBehaviour
{
	public tk2dSprite selfSprite;
	public tk2dTextMesh tMesh_level;

	/// <summary>
	/// With animated, the marker pops in from zero scale.
	/// </summary>
	public void INI(string spriteID, int level, bool animated)
	{
		selfSprite.SetSprite(spriteID);
		creatureGUI.SetText(tMesh_level, level.ToString());
		if (animated)
		{
			Tween.Scale<GameObject>(gameObject, 0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		}
	}
}

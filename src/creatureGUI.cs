using UnityEngine;

/// <summary>
/// Screen anchors of the HUD (640x960 screen) that effects, flows and thrown weapons fly to.
/// POS_MONSTERICON follows the monster in focus.
/// </summary>
public class creatureGUI : MonoBehaviour
{
	public static Vector3 POS_HEROICON = new Vector3(60f, 800f, -0.5f);
	public static Vector3 POS_HEROHEART = new Vector3(128f, 800f, -0.5f);
	public static Vector3 POS_HEROARMOR = new Vector3(128f, 765f, -0.5f);
	public static Vector3 POS_HEROATICON = new Vector3(128f, 730f, -0.5f);
	public static Vector3 POS_HEROATTACKBAR = new Vector3(200f, 730f, -0.5f);
	public static Vector3 POS_HEROMANABAR = new Vector3(455f, 820f, -0.5f);
	public static Vector3 POS_COINS = new Vector3(35f, 928f, -2f);
	public static Vector3 POS_MONSTERICON = new Vector3(320f, 480f, 24f);

	/// <summary>
	/// Shows a text on a text mesh; a piece that is not there is skipped.
	/// </summary>
	public static void SetText(tk2dTextMesh t, string s)
	{
		if (t == null)
			return;
		t.text = s;
		t.maxChars = Mathf.Max(t.maxChars, s.Length);
		t.Commit();
	}
}

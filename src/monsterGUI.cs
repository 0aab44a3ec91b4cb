using UnityEngine;
using System.Collections;

/// <summary>
/// The numbers and shield badge on a monster tile (and the global monster panel).
/// </summary>
public class monsterGUI : creatureGUI
{
	public tk2dBaseSprite shield_sprite;
	public tk2dTextMesh txt_hp;
	public tk2dTextMesh txt_at;
	public tk2dTextMesh txt_sh;
	public tk2dTextMesh txt_attackRate;

	public void UpdateVals(MonsterClass m)
	{
		SetText(txt_hp, m._HP.current_val.ToString());
		SetText(txt_at, m._AT.current_val.ToString());
		SetText(txt_sh, m._SH.current_val.ToString());
		if (shield_sprite != null)
			shield_sprite.gameObject.SetActive(m._SH.current_val > 0);
	}

	public void UpdateAttackRate(float rate)
	{
		SetText(txt_attackRate, Mathf.CeilToInt(rate).ToString());
	}

	/// <summary>
	/// Shakes the tile for 0.3 s and puts it back where it was.
	/// </summary>
	public IEnumerator shuffleMonster()
	{
		return tween.use.dribbling(transform, 4f, 0.3f);
	}
}

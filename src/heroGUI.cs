/*
 * Drives the hero HUD from HeroClass values; each method does nothing when its avatar, damage
 * listener or guiController is missing.
 */
using UnityEngine;

/// <summary>
/// The hero's HUD: avatar flashes, damage numbers and the hp/attack/shield texts of guiController.
/// </summary>
public class heroGUI : creatureGUI
{
	public tk2dBaseSprite avatar;
	public damageListener damageL;
	public Color redCol = new Color(1f, 0f, 0f, 1f);
	public Color whiteCol = new Color(1f, 1f, 1f, 1f);

	public void avatarSplash()
	{
		MakeSplash(whiteCol);
	}

	public void MakeSplash(Color col)
	{
		if (avatar == null)
			return;
		// Tweens the avatar from its current colour toward col over 0.3 s; avatarSplash passes
		// whiteCol.
		Tween.ChangeColor<tk2dBaseSprite>(avatar.gameObject, avatar.color, col, 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);
	}

	public void SetDamageListener(int val)
	{
		if (damageL != null)
			damageL.SetDamage(val);
	}

	public void UpdateVals(HeroClass h)
	{
		if (guiController.Instance == null)
			return;
		// HP shows current over max, for example "7/10"; attack and shield show only their current
		// values.
		SetText(guiController.Instance.txt_hero_hp, h._HP.current_val + "/" + h._HP.maxVal);
		SetText(guiController.Instance.txt_hero_at, h._AT.current_val.ToString());
		SetText(guiController.Instance.txt_hero_val, h._SH.current_val.ToString());
	}
}

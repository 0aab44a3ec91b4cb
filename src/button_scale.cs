using UnityEngine;

/// <summary>
/// Dialog/menu button with a label that pulses in scale when pressed. disallow blocks it while
/// its dialog is moving; isDissalow marks it greyed out (e.g. not enough gold), which blocks it too.
/// </summary>
public class button_scale : basic_button
{
	public tk2dTextMesh textM;
	public bool isDissalow;

	public override void click()
	{
		if (disallow || isDissalow) return;
		Tween.Scale<GameObject>(gameObject, 1f, 1.1f, 0.15f, null, EasingType.Sine, Easing.EaseWithReturn);
		base.click();
	}
}

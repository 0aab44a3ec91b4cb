using UnityEngine;

/// <summary>
/// base_button that fires its ACTION_ID at once on the press, with an optional colour flash.
/// Ignored while disallow is set.
/// </summary>
public class basic_button : base_button
{
	public bool isSplashing;

	public override void click()
	{
		if (disallow) return;
		if (isSplashing)
		{
			Tween.ChangeColor<tk2dBaseSprite>(selfSprite.gameObject, new Color(0f, 0f, 0f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);
		}
		base.click();
		if (Messenger.eventTable.ContainsKey(ACTION_ID)) Messenger.Broadcast(ACTION_ID);
	}
}

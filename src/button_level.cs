using UnityEngine;

/// <summary>
/// A dungeon on the world map. INI binds it to res.dungeonInfos[id]; render shows it by the
/// dungeon's status (hidden while inactive, sprite "level_" + status otherwise); a tap on an
/// opened or captured dungeon opens its dungeon menu, any other tap only shakes the button.
/// </summary>
public class button_level : base_button
{
	public int id;
	public dungeon_infoClass dInfo;

	public void INI(int id)
	{
		this.id = id;
		dInfo = res.dungeonInfos[id];
		dInfo.dBtn = this;
	}

	/// <summary>
	/// With animated the button pops in from zero scale.
	/// </summary>
	public void render(bool animated)
	{
		if (dInfo.status == dungeon_infoClass.STATUS.inactive)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		gameObject.SetActiveRecursively(true);
		if (selfSprite == null)
		{
			selfSprite = transform.Find("sprite").GetComponent<tk2dBaseSprite>();
		}
		selfSprite.SetSprite("level_" + dInfo.status);
		if (animated)
		{
			Tween.Scale<GameObject>(gameObject, 0f, 1f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
		}
	}

	public override void click()
	{
		if (dInfo == null) return;
		base.click();
		if (dInfo.status == dungeon_infoClass.STATUS.opened || dInfo.status == dungeon_infoClass.STATUS.captured)
		{
			Tween.Scale<GameObject>(gameObject, 1f, 1.1f, 0.15f, null, EasingType.Sine, Easing.EaseWithReturn);
			menu_globalMap.Instance.currentDungeonID = id;
			menu_globalMap.Instance.OpenDungeon(dInfo);
		}
		else
		{
			Tween.Scale<GameObject>(gameObject, 1f, 0.9f, 0.15f, null, EasingType.Sine, Easing.EaseWithReturn);
		}
	}
}

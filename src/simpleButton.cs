using UnityEngine;

/// <summary>
/// HUD button of the level door; its icon follows "levelDoor_changeSprite" (e.g. "iconDoor_close"
/// when a level restarts).
/// </summary>
public class simpleButton : basic_button
{
	public override void OnEnable()
	{
		base.OnEnable();
		Messenger.AddListener<string>("levelDoor_changeSprite", levelDoor_changeSprite);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		Messenger.RemoveListener<string>("levelDoor_changeSprite", levelDoor_changeSprite);
	}

	void levelDoor_changeSprite(string spriteID)
	{
		selfSprite.SetSprite(spriteID);
	}
}

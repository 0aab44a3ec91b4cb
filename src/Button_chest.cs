using UnityEngine;

//Logic for button_open and spoil bags in "inGameShop" scene
public class Button_chest : basic_button {
	/// <summary>
	/// Once set, later taps only flash the chest and never fire the action again.
	/// </summary>
	bool isOpened;	//This chest already opened(Refuncing to opened sprite)
	public bool allowToOpenChest = true;
	public override void click(){
		if(!allowToOpenChest) return;
		if(isSplashing){
			Tween.ChangeColor<tk2dBaseSprite>(selfSprite.gameObject,new Color(0f,0f,0f,1f),new Color(0.5f,0.5f,0.5f,1f),0.3f,null,EasingType.Sine,Easing.EaseWithReturn);
		}
		// The flash above still runs for an opened chest; only the open and broadcast are skipped.
		if(isOpened)return;
		// Sets both the global and local pressed flags before the sprite swap and broadcast.
		globalVals.buttonPressed = true;
		buttonPressed = true;
		selfSprite.SetSprite("chestBig_open");
		isOpened = true;
		if(Messenger.eventTable.ContainsKey(ACTION_ID))Messenger.Broadcast(ACTION_ID);
	}
}

/*
 * Generic press button that shows sprID_on while held and sprID_off otherwise, using
 * collectionData when set. After base.click a coroutine tracks the press each frame and, on
 * release with checkHit still true, broadcasts ACTION_ID if anyone listens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Main scripst for all buttons in game (if they havnt specific ones)
public class button : base_button  {
	public tk2dSpriteCollectionData collectionData;
	public string sprID_off = "none";
	public string sprID_on = "none";
	public override void hangleGraphicsUp(){
		if(collectionData){
			selfSprite.SetSprite(collectionData,sprID_off);
		}
		else{
			// Without a collection the name is looked up in the sprite's current collection.
			selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprID_off);
		}

	}
	public override void hangleGraphicsDown(){
		if(collectionData){
			selfSprite.SetSprite(collectionData,sprID_on);
		}
		else{
			selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprID_on);
		}
	}

	/// <summary>
	/// A button disabled mid-press shows as released when enabled again.
	/// </summary>
	public override void OnDisable(){
		buttonPressed = false;
		hangleGraphicsUp();
	}

	public override void click(){
		base.click();
		StartCoroutine(coClick());
	}
	
	IEnumerator coClick(){
		while(true){
			handleGraphics(checkHit());
			// Release ends the loop either way; the action fires only if checkHit still reports a
			// hit, so dragging off cancels.
			if(Input.GetMouseButtonUp(0)){
				if(checkHit()){
					if(Messenger.eventTable.ContainsKey(ACTION_ID))Messenger.Broadcast(ACTION_ID);
					hangleGraphicsUp();
				}
				break;
			}
			yield return 0;
		}
	}
	//При срабатывании экшена, отображаем соответствующий спрайт
	public void handleGraphics(bool onHold){
		if(onHold){
			if(collectionData){
				selfSprite.SetSprite(collectionData,sprID_on);
			}
			else{
				selfSprite.SetSprite(sprID_on);
			}
		}
		else{
			if(collectionData){
				selfSprite.SetSprite(collectionData,sprID_off);
			}
			else{
				selfSprite.SetSprite(sprID_off);
			}
		}
	}
}

/*
 * Controls an inventory loot icon bound to an ItemSpoil. INI sets the sprite and a value bonus for
 * the item. The swipe coroutines animate the icon between a chest and inventory buttons. They look
 * up BuffListener.ItemActions by the item's actionID_passive to apply its effect, or by "remove_"
 * plus that id to undo it. They also keep parentButton's child_objLoot and isEmpty in step.
 */
using UnityEngine;
using System.Collections;

public class ObjIcon : MonoBehaviour
{
	public ItemSpoil ref_item;
	
	[SerializeField]tk2dBaseSprite self_sprite;
	[SerializeField]tk2dBaseSprite self_border;
	
	public ButtonInventory parentButton;
	
	

	#region INI
	public void OnDisable()
	{}
	
	
	public void INI(ItemSpoil item, bool fromElite=false)
	{
		ref_item=item;
		self_sprite.SetSprite(item.sprite_id);
		
		// Counts multiples of 3 below the dungeon level. Level 10 counts 3, 6 and 9 for 3, an
		// elite drop adds 3 and the looter perk adds 2, for a total of 8.
		int val=0;
		for(int i=1; i<gameController.Instance.currentDungeonLevel; i++)
		{
			if(i%3==0)
				val++;
		}
		if(fromElite)
			val+=3;
		
		if(HeroClass.Instance.activatedPerks.Find(_item=>_item.stateType==STATETYPE.perk_looter)!=null)
			val+=2;
		
		ref_item.calculateValue(val);
	}
	#endregion
	
	#region Swipe methods
	//swipe to dropstack=======================================================
	public void SwipeFromInventory(Chest _chest)
	{
		StartCoroutine(coSwipeFromInventory(_chest));
	}
	
	IEnumerator coSwipeFromInventory(Chest _chest)
	{
		Tween.MoveLerp(transform, transform.position, transform.position+new Vector3(0, 135, 0), 0.3f, null, EasingType.Sine, Easing.EaseOut, true);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_sprite.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_border.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		// The remove action needs parentButton, so it runs before that button is cleared below.
		// SwipeFromInventory and removeFromInventory require the icon to already have a parent
		// button.
		BuffListener.Instance.ItemActions["remove_"+ref_item.actionID_passive](parentButton);
		
		//set this to dropstack position
		_chest.obj_chestLoot=this;
		parentButton.child_objLoot=null;
		parentButton.isEmpty=true;
		transform.parent=_chest.transform;
		
		yield return new WaitForSeconds(0.3f+0.01f);
		
		// The fade left both sprites at alpha 0, so alpha is restored to 1 once the icon sits in
		// the chest.
		transform.localPosition=new Vector3(1, 0, -2);
		self_sprite.color=new Color(self_sprite.color.r, self_sprite.color.g, self_sprite.color.b, 1);
		self_border.color=new Color(self_border.color.r, self_border.color.g, self_border.color.b, 1);
		
		Tween.Scale<GameObject>(gameObject, 0, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.2f+0.06f);
		Tween.Scale<GameObject>(gameObject, 0.8f, 0.7f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
	}
	
	public void SwipeToInventory(ButtonInventory _parentButton)
	{
		StartCoroutine(coSwipeToInventory(_parentButton));
	}
	
	//swipe to inventory=======================================================
	IEnumerator coSwipeToInventory(ButtonInventory _parentButton)
	{
		Tween.MoveLerp(transform, transform.position, transform.position-new Vector3(0, 105, 0), 0.3f, null, EasingType.Sine, Easing.EaseOut, true);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_sprite.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_border.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.3f+0.01f);
		
		//assign objLoot button as child of inventory_button
		_parentButton.child_objLoot=this;
		// The button link is only made after the 0.3 s fade, so the icon is not parented to the
		// button while it is still moving.
		parentButton=_parentButton;
		
		transform.parent=_parentButton.transform;
		transform.localPosition=new Vector3(0, 0, 15);
		self_sprite.color=new Color(self_sprite.color.r, self_sprite.color.g, self_sprite.color.b, 1);
		self_border.color=new Color(self_border.color.r, self_border.color.g, self_border.color.b, 1);
		
		Tween.Scale<GameObject>(gameObject, 0, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.2f+0.06f);
		Tween.Scale<GameObject>(gameObject, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		// The passive effect is applied only at the very end, after the icon has settled in the
		// button.
		BuffListener.Instance.ItemActions[ref_item.actionID_passive](_parentButton);
	}
	#endregion
	
	#region swipe_between_items
	public void SendToSecondItem()
	{
		StartCoroutine(coSendToSecondItem());
	}
	
	IEnumerator coSendToSecondItem()
	{
		ButtonInventory btnToSend=InventoryController.Instance.inventory_items[1];
		
		yield return null;
	}
	#endregion
	
	#region removeItem
	public void removeFromInventory()
	{
		StartCoroutine(coRemoveFromInventory());
	}
	
	IEnumerator coRemoveFromInventory()
	{
		Tween.MoveLerp(transform, transform.position, transform.position+new Vector3(0, 135, 0), 0.3f, null, EasingType.Sine, Easing.EaseOut, true);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_sprite.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		Tween.ChangeAlpha<tk2dBaseSprite>(self_border.gameObject, 1, 0, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		// Mirrors the swipe-out, but the icon is destroyed instead of being moved into a chest.
		BuffListener.Instance.ItemActions["remove_"+ref_item.actionID_passive](parentButton);
		
		yield return new WaitForSeconds(0.3f+0.01f);
		ref_item=null;
		parentButton.child_objLoot=null;
		parentButton.isEmpty=true;
		Destroy(gameObject);
	}
	#endregion
}

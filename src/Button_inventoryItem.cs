/*
 * Inventory slot for one loot item. A press followed by a release counts as a click only if the
 * pointer barely moved, and that click calls whichever of Select or Unselect is assigned. Here
 * isSelected mirrors item.isSelected. Selecting stays within globalVals.spoils_MaxAmount by
 * unselecting another button first. Items above the player's item level show as locked. Items with
 * amount zero show dimmed and bring up the buy button instead of being selected.
 */
using UnityEngine;
using System.Collections;

public class Button_inventoryItem : MonoBehaviour {

	public clickDelegate click;
	public ItemLoot item;
	[SerializeField] private tk2dSprite sprBorder;
	[SerializeField] private GameObject sprBlack;
	[SerializeField] private tk2dSprite sprIcon;
	[SerializeField] private GameObject obj_checker;
	
	private string sprID;
	
	public tk2dUIItem uiItem ;
	private bool isSelected;
	private bool isAnimating;
	private Vector2 posTap_down=new Vector2(0,0);

	/// <summary>
	/// Falls back to a child tk2dUIItem when none is assigned in the inspector.
	/// </summary>
	void Awake(){
		if(uiItem==null){
			uiItem=transform.GetComponentInChildren<tk2dUIItem>();
		}
	}
	
	/// <summary>
	/// Handlers are added on enable and removed on disable, so a disabled button receives no
	/// presses.
	/// </summary>
	void OnEnable () {
		uiItem.OnRelease += ClickedWrapper;
		uiItem.OnDown+=registerClick;
	}	
	void OnDisable () {
		uiItem.OnRelease -= ClickedWrapper;
		uiItem.OnDown-=registerClick;
	}
	void registerClick(){
		posTap_down=Input.mousePosition;
	}
	void ClickedWrapper(){
		
		Vector2 CurPosition = Input.mousePosition;
		// The squared distance must be under 300, about 17.3 pixels. A move of (10,10) gives 200
		// and counts as a click; a move of (15,15) gives 450 and is treated as a drag.
		if ((posTap_down-CurPosition).sqrMagnitude < 300.0f)
		{
			click();
		}
		
	}
	/// <summary>
	/// The starting handler follows the saved selection: Unselect if the item is already selected,
	/// otherwise Select.
	/// </summary>
	public void INI(ItemLoot item){
		this.item=item;
		switch(item.sTYPE){
			case SPOILTYPE.alchemy:
				sprID="border_item_1";
				break;
			case SPOILTYPE.food:
				sprID="border_item_2";
				break;
			case SPOILTYPE.tech:
				sprID="border_item_3";
				break;

		}

		sprIcon.SetSprite(item.lootSpriteID);
		click=Select;
		isSelected=item.isSelected;
		
		if(isSelected){
			click=Unselect;
		}
		render(false);
		
		
	}
	/// <summary>
	/// Rebinds to the playerLoots entry with the same sTYPE and lootID, then restores the flag and
	/// handler from it.
	/// </summary>
	public void check(){
		ItemLoot i=globalVals.playerLoots.Find(delegate(ItemLoot _item) {
			return _item.sTYPE==item.sTYPE && _item.lootID==item.lootID;
		});
		if(i!=null){
			item=i;
		}
		click=Select;
		isSelected=item.isSelected;
		if(isSelected){
			click=Unselect;
		}
		render(false);
	}
	public void render(bool isAnimating=false){
		obj_checker.SetActive(false);
		sprBlack.SetActive(false);
		// Shows one of three states: locked (level too high), empty (amount zero, dimmed with
		// black overlay), or normal.
		if(item.level>globalVals.item_level){
			sprIcon.SetSprite("item_blocked");
			sprIcon.color=new Color(1,1,1,1);
			sprBlack.SetActive(false);
			sprBorder.SetSprite("border_item_4");
		}else if(item.amount==0){
			 sprBorder.SetSprite("border_item_4");
			sprIcon.SetSprite(item.lootSpriteID);
			sprIcon.color=new Color(1,1,1,0.7f);
			sprBlack.SetActive(true);
		}else{
			sprIcon.SetSprite(item.lootSpriteID);
			sprBorder.SetSprite(sprID);
			sprIcon.color=new Color(1,1,1,1);
			sprBlack.SetActive(false);
		}
		// The checkmark is tweened on every render, so even a non-animated render scales it in or
		// out.
		if(isSelected){
			obj_checker.SetActive(true);
			Tween.Scale(obj_checker,1.0f,1.4f,0.3f,null,EasingType.Sine,Easing.EaseWithReturn);
		}else{
			Tween.Scale(obj_checker,1.0f,0.0f,0.2f,null,EasingType.Sine,Easing.EaseIn);
		}
		if(isAnimating){
			StartCoroutine(coAnimation());
		}
	}
	void Select () {
		soundManager.playSound(Resources.Load("sounds/click") as AudioClip);
		if(item.level>globalVals.item_level){
			Messenger.Broadcast("hideInventory_buyBtn");
			InventoryClass.Instance.RenderInfo(res.localization["inventoryMenu"]["tip_lowLevel"],
				res.localization["inventoryMenu"]["tip_lowLevel_leib"],
				true,0,1,null);
		}else{
			if(item.amount!=0){

				// When the selected count already equals the cap, the first button whose
				// isSelected is set is unselected before this one is selected.
				if(globalVals.playerLoots.FindAll(delegate(ItemLoot _item) {
					return _item.isSelected;
				}).Count==globalVals.spoils_MaxAmount){
					Button_inventoryItem old=InventoryClass.Instance.invButtons.Find(delegate(Button_inventoryItem _item) {
						return _item.isSelected;
					});

					old.UnselectFilled();
				}
				item.isSelected=true;
				isSelected=true;
				click=Unselect;

				Messenger.Broadcast("hideInventory_buyBtn");
				InventoryClass.Instance.RenderInfo(item.lootDescription,
					item.lootName,
					false,
					item.amount,
					item.level,
					null);

			}else{
				// With nothing owned, this button is passed to RenderInfo and the buy button is
				// shown; the selection does not change.
				InventoryClass.Instance.RenderInfo(item.lootDescription,
					item.lootName,
					false,
					item.amount,
					item.level,
					this);
				Messenger.Broadcast("showInventory_buyBtn");

			}
		}
		render(true);
	}

	/// <summary>
	/// Called on another button when the cap is reached, to free its slot.
	/// </summary>
	public void UnselectFilled(){
		isSelected=false;
		item.isSelected=false;
		click=Select;
		render(false);
	}
	/// <summary>
	/// For an item with amount zero the flags stay as they are, but the general tip is still shown.
	/// </summary>
	void Unselect(){
		if(item.amount!=0){
			isSelected=false;
			item.isSelected=false;
			click=Select;
		}
		InventoryClass.Instance.RenderInfo(res.localization["inventoryMenu"]["tip_text"],
			res.localization["inventoryMenu"]["tip"],
			true,0,1,null);

		render(true);
	}
	
	/// <summary>
	/// Same one-bounce guard and z shift as the artifact button, plus a border flash from black to
	/// gray and back.
	/// </summary>
	IEnumerator coAnimation(){
		if(isAnimating)
			yield break;

		isAnimating=true;
		transform.position-=new Vector3(0,0,1);
		Tween.Scale(gameObject,1.0f,1.05f,0.2f,null,EasingType.Sine,Easing.EaseWithReturn);
		Tween.ChangeColor<tk2dBaseSprite>(sprBorder.gameObject,new Color(0.0f,0.0f,0.0f,1),new Color(0.2f,0.2f,0.2f,1),0.2f,null,EasingType.Quintic,Easing.EaseWithReturn);
		yield return new WaitForSeconds(0.2f);
		transform.position+=new Vector3(0,0,1);
		isAnimating=false;
	}
}

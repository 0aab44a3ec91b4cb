/*
 * A detail popup for inventory items, driven by three messages while enabled. showInventoryItem
 * stores the item and its button, fills the name, type and passive and active texts, darkens the
 * background and plays the in-animation. inventory_itemUse runs the item's active action with the
 * stored button. inventory_close plays the out-animation and deactivates the popup. Use depends on
 * showInventoryItem having run first, since item and button are set only there.
 */
using UnityEngine;
using System.Collections;

public class InventoryInfoMenu : MonoBehaviour 
{

	[SerializeField] private tk2dTextMesh tMesh_name;
	[SerializeField] private tk2dTextMesh tMesh_spoilType;
	[SerializeField] private tk2dTextMesh tMesh_leibPassive;
	[SerializeField] private tk2dTextMesh tMesh_leibActive;
	[SerializeField] private tk2dTextMesh tMesh_textPassive;
	[SerializeField] private tk2dTextMesh tMesh_textActive;
	
	[SerializeField] private tk2dTextMesh tMesh_textWarning;
	
	[SerializeField] private GameObject obj_blackSplash;
	
	[SerializeField] private BoxCollider selfCollider;
	[SerializeField] private ButtonListener button_use;

	private ItemSpoil item;

	private ButtonInventory button;

	private void Awake(){
	}

	private void OnEnable(){
		Messenger.AddListener<ButtonInventory>("showInventoryItem",showInventoryItem);
		Messenger.AddListener("inventory_close",inventory_close);
		Messenger.AddListener("inventory_itemUse",inventory_itemUse);
	}
	private void OnDisable(){
		Messenger.RemoveListener<ButtonInventory>("showInventoryItem",showInventoryItem);
		Messenger.RemoveListener("inventory_close",inventory_close);
		Messenger.RemoveListener("inventory_itemUse",inventory_itemUse);
	}

	private void showInventoryItem(ButtonInventory button){

		// check if player have any stateType of stun

		BaseState state = HeroClass.Instance.States.Find(_state=>_state.stateType==STATETYPE.stuned);
		// The Use button is disabled while the hero has any stunned state.
		if (state!=null){
			button_use.inactive=true;
		}else{
			button_use.inactive=false;
		}

		//prepare
		selfCollider.enabled=true;
		obj_blackSplash.SetActive(true);
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_blackSplash, 0f,0.8f, 0.2f, null,EasingType.Sine,Easing.EaseOut);

		item=button.child_objLoot.ref_item;
		
		this.button=button;

		tMesh_name.text=item.item_name+" ["+item.level_game+"]";
		// maxChars is set to the text length so the mesh has room for the whole string before
		// Commit.
		tMesh_name.maxChars=tMesh_name.text.Length;
		tMesh_name.Commit();

		// Fills placeholders with the item's numbers; for example, "Deals $val" with a final value
		// of 12 becomes "Deals 12".
		string text=item.item_descriptionPassive.Replace("$val",item.final_passiveVal.ToString());
		text=text.Replace("$baseval",item.base_passiveVal.ToString());
		
		tMesh_textPassive.text=text;
		tMesh_textPassive.maxChars=text.Length;
		tMesh_textPassive.Commit();

		string activeText=item.item_descriptionActive.Replace("$val",item.final_activeVal.ToString());
		activeText=activeText.Replace("$baseval",item.base_activeVal.ToString());

		tMesh_textActive.text=activeText;
		tMesh_textActive.maxChars=activeText.Length;
		tMesh_textActive.Commit();

		tMesh_spoilType.text=item.item_desctipyionType;
		tMesh_spoilType.maxChars=item.item_desctipyionType.Length;
		tMesh_spoilType.Commit();

		animation.Play("animation_MenuIn");
	}

	private void inventory_close(){
		StartCoroutine(coClose());
	}
	private IEnumerator coClose(){

		animation.Play("animation_MenuOut");
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_blackSplash, 0.8f,0f, 0.2f, null,EasingType.Sine,Easing.EaseOut);

		yield return new WaitForSeconds(0.25f);

		// Runs after 0.25 s so the 0.2 s fade finishes first. Deactivating the object triggers
		// OnDisable, so the popup stops receiving messages until it is enabled again.
		obj_blackSplash.SetActive(false);
		gameObject.SetActive(false);

		selfCollider.enabled=false;

	}

	private void inventory_itemUse(){
		// Looks up the item's active action id in the BuffListener table and calls that action
		// with the originating button.
		BuffListener.Instance.ItemActions[item.actionID_active](button);
	}

}

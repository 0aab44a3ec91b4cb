/*
 * Drives a tappable chest. INI sets closed and opened sprites and picks the open handler by type,
 * runs the cinematic (INI when isSin, otherwise Normal), then a coroutine checks every frame for a
 * click ray hitting this chest and calls openEvent. A red chest adds a relic piece and shows it,
 * or the relic-found menu on the fourth piece; a blue chest rolls a weighted item by dungeon level
 * and flies it to a free inventory slot. With no slot free the item waits on the chest and later
 * taps call SwipeObject; the static isOpening and isSwipeAllow flags are shared by every chest.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Chest : MonoBehaviour {
	/// <summary>
	/// Current tap handler: nulled once a chest opens so repeat taps do nothing, and set to
	/// SwipeObject while loot waits in the chest.
	/// </summary>
	public System.Action openEvent;
	public CHESTTYPE chest_type;
	[SerializeField] private FallenChestCinematics cin;
	private string openedSpriteID;
	bool allowtoTap = true;
	[SerializeField] private tk2dSprite sprite_chest;
	[SerializeField] private ParticleSystem ps;
	/// <summary>
	/// Shared by all chests; OpenBlueChest sets it and resetOpen clears it 0.1 s later, so another
	/// blue chest tapped in that window is ignored.
	/// </summary>
	public static bool isOpening;
	System.Action endAction;
	/// <summary>
	/// When true, taps count only after a one-second wait and the first generated item gets the
	/// elite flag, after which it is cleared.
	/// </summary>
	bool fromElite;
	public ObjIcon obj_chestLoot;
	public GameObject obj_item;
	//To block swipe if previous is not complete
	public static bool isSwipeAllow = true;
	//First load
	public void INI(CHESTTYPE chest_type, System.Action endAction = null, bool isSin = true, bool fromElite = false){
		this.chest_type = chest_type;
		this.endAction = endAction;
		this.fromElite = fromElite;
		switch(chest_type){
			case CHESTTYPE.red:
				sprite_chest.SetSprite("chest_crystal_closed");
				openedSpriteID = "chest_crystal_open";
				openEvent = OpenRedChest;
				break;
			case CHESTTYPE.blue:
				sprite_chest.SetSprite("hex_chest_closed_blue");
				openedSpriteID = "hex_chest_open_blue";
				openEvent = OpenBlueChest;
				

				break;
		}
		if(isSin){
			cin.INI();
		}
		else{
			cin.Normal();
		}
		StartCoroutine(coUpdate());
	}
	
	IEnumerator coUpdate(){
		//Showyng some animated icon
		if(fromElite){
			yield return new WaitForSeconds(1f);
		}
		while(allowtoTap){
			tapChest();
			yield return 0;
		}
	}
	
	public void tapChest(){
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit, float.PositiveInfinity)){
				// The ray must hit a collider on this very object, not a child's.
				if(hit.collider.gameObject == gameObject && openEvent != null){
					
					openEvent();
				}
			}
		}
	}

	IEnumerator coRedChest(){
		// Purely visual rune: it rises 110 units, flashes after 0.8 s and is destroyed 0.15 s
		// later.
		GameObject _o = Instantiate(res.gamePrefabs["icon_spoil"], transform.position, Quaternion.identity) as GameObject;
		_o.GetComponent<icon_spoil>().iniSaveRune(5);
		Tween.MoveLerp(_o.transform,_o.transform.position,new Vector3(_o.transform.position.x,_o.transform.position.y+110f,-1f),0.5f);
		yield return new WaitForSeconds(0.8f);
		Tween.ChangeAlpha<tk2dBaseSprite>(_o.GetComponent<icon_spoil>().sprite_icon_flash.gameObject,0f,1f,0.15f,null,EasingType.Sine,Easing.EaseInOut);
		yield return new WaitForSeconds(0.15f);
		Destroy(_o);
	}
	
	void OpenRedChest(){
		StartCoroutine(coRedChest());
		// Each red chest holds a piece of the dungeon's relic until its four pieces are found.
		if(globalVals.dInfo.relicPiecesAmount < 4){
			// The piece is counted before proceedRelic runs, so with 3 pieces held the count
			// becomes 4 and the relic-found branch runs.
			globalVals.dInfo.AddRelicPiece();
			StartCoroutine(proceedRelic(Instantiate(res.gamePrefabs["icon_spoil"], transform.position, Quaternion.identity) as GameObject));
		}
		BaseOpenAction();
		openEvent = null;
	}
	
	//For relics
	IEnumerator proceedRelic(GameObject o){
		Tween.MoveLerp(o.transform,o.transform.position,new Vector3(o.transform.position.x,o.transform.position.y+110f,-1f),0.5f);
		Tween.Scale<Transform>(o,0f,1.1f,0.15f);
		yield return new WaitForSeconds(0.55f);
		Tween.Scale<Transform>(o,1.1f,1f,0.1f);
		if(globalVals.dInfo.relicPiecesAmount != 4){//Simple relic piece
			yield return new WaitForSeconds(0.8f);
			Tween.Scale<Transform>(o,1f,0f,0.1f);
			yield return new WaitForSeconds(0.15f);
			Destroy(o);
		}
		else{//End of the relic pieces
			// Unlike a simple piece, the relic icon is kept and handed to RelicFound instead of
			// being destroyed.
			GameObject menu = Instantiate(Resources.Load("menus/relic_found"),new Vector3(320f,480f,-2f),Quaternion.identity)as GameObject;
			soundManager.playSound(res.music["artefact_find"],1f,1f);
			menu.GetComponent<RelicFound>().INI(o,0.8f);
			StartCoroutine(Tween._Rotate(o.transform,1f,new Vector2(0f,720f),EasingType.Sine,Easing.EaseOut));
			Tween.MoveLerp(o.transform,o.transform.position,new Vector3(320f,480f,-12f),1f,null,EasingType.Sine,Easing.EaseOut,true);
			yield return new WaitForSeconds(1f);
			Tween.Scale<GameObject>(o,1f,1.1f,0.5f,null,EasingType.Sine,Easing.EaseWithReturn);
		}
	}
	IEnumerator coShowObject(GameObject o, GameObject menu, string leib, string leibName,System.Action act){
		yield return 0;
	}
	//Item from small blue chest
	GameObject GenerateItem(){
		GameObject o = Instantiate(res.gamePrefabs["objIcon"], transform.position + new Vector3(2f,0f,0f), Quaternion.identity) as GameObject;
		List<float> _weights = new List<float>();
		// Candidates are items up to one level above the dungeon, e.g. levels up to 4 on dungeon
		// level 3; _weights follows the same order, so Choose's index selects in _itemSpoil.
		List<ItemSpoil> _itemSpoil = res.dungeonItems_List.FindAll((_item) => _item.level <= gameController.Instance.currentDungeonLevel + 1);
		foreach(ItemSpoil _item in _itemSpoil)
		{
			_weights.Add(_item.chance);
		}
		
		int tmpT1 = Tween.Choose(_weights);
		//Item is already in some slot
		if(InventoryController.Instance.CheckSameItem(_itemSpoil[tmpT1].lootID)){
			
			Destroy(o);
			return null;
		}
		o.GetComponent<ObjIcon>().INI(new ItemSpoil(_itemSpoil[tmpT1]), fromElite);
		fromElite = false;
		return o;
	}
	void OpenBlueChest(){
		if(isOpening) return;
		if(Messenger.eventTable.ContainsKey("event_chestLoot"))Messenger.Broadcast("event_chestLoot");
		isOpening = true;
		openEvent = null;
		GameObject item = null;

		// Each rejected roll instantiates and destroys an icon before the next try.
		do{
			item = GenerateItem();
		}while(item == null);
		obj_item = item;
		StartCoroutine(coProceedItem(item));
		
		BaseOpenAction();
		Invoke("resetOpen",0.1f);
	}
	
	void resetOpen(){
		isOpening = false;
	}
	
	
	void proceedItem(){
		StartCoroutine(coProceedItem(obj_item, true));
	}
	//Move icon from chest to inventory OR back to chest
	IEnumerator coProceedItem(GameObject o, bool possibleShowInfo = false){
		// The icon grows from 0 to 0.7 scale while rising 135 units, starting 30 lower on z; the
		// 0.6 s wait covers the 0.55 s move.
		Tween.Scale<GameObject>(o,0f,0.7f,0.25f,null,EasingType.Sine,Easing.EaseOut);
		Tween.MoveLerp(o.transform,o.transform.position - new Vector3(0f,0f,30f),o.transform.position + new Vector3(0f,135f,0f),0.55f,null,EasingType.Sine,Easing.EaseOut,true);
		yield return new WaitForSeconds(0.6f);
		//Check free slots
		ButtonInventory possibleItemSlot = InventoryController.Instance.CheckInventoryPlace(o.GetComponent<ObjIcon>().ref_item.item_type);
		//If some free slot
		if(possibleItemSlot != null){
			possibleItemSlot.GrabItem(o);
		}
		else{
			//Take item icon to chest
			obj_chestLoot = o.GetComponent<ObjIcon>();
			// With no fitting slot the icon drops back onto the chest as its child; openEvent was
			// nulled at open, so this += leaves SwipeObject as the only tap handler.
			o.transform.parent = transform;
			Tween.MoveLerp(o.transform,o.transform.position,o.transform.position - new Vector3(0f,135f,0f),0.3f,null,EasingType.Sine,Easing.EaseOut,true);
			yield return new WaitForSeconds(0.31f);
			openEvent += SwipeObject;
		}
	}

	
	//Возвращает объект обратно в грудь
	void SwipeObject(){
		//If prev object didnt return
		if(!isSwipeAllow) return;
		//Unlikely happens
		if(obj_chestLoot == null){
			return;
		}
		//To block swipe next object, while prev. did not return to chest
		isSwipeAllow = false;
		// The 0.7 s lock matches GrabItem's 0.7 s flight.
		Invoke("SwipeObjectEnd",0.7f);
		bool additionalBool = false;
		//Check place to return to inventory
		ButtonInventory returnedButton = InventoryController.Instance.CheckInventoryPlace(obj_chestLoot.ref_item.item_type, ref additionalBool);
		//If place for return
		if(returnedButton != null){
			returnedButton.GrabItem(obj_chestLoot.gameObject);
			// Detaching and clearing obj_chestLoot keeps OnDisable from destroying an icon a slot
			// now owns.
			obj_chestLoot.gameObject.transform.parent = null;
			obj_chestLoot = null;
		}
		else{
			//If pos exchange is possible
			if(!additionalBool){
				InventoryController.Instance.ChangePlaces(InventoryController.Instance.inventory_items[0].child_objLoot,InventoryController.Instance.inventory_items[1].child_objLoot, obj_chestLoot, this);
			}
			//Cant exhcange only one object
			else{
				returnedButton.child_objLoot.SwipeFromInventory(this);
			}
		}
	}
	//Called to reset isSwipe
	void SwipeObjectEnd(){
		isSwipeAllow = true;
	}

	IEnumerator coSwipe(){
		yield return 0;
	}


	void showFirstItemDialog(){
		// The notify flag is set before the dialog spawns, so it shows once, and a listener is
		// added for the global map's start events.
		if(!globalVals.checkNotify("dialog_firstLoot")){
				globalVals.notifyInfo_bools["dialog_firstLoot"] = true;
				Instantiate(Resources.Load("prefabs/dialog_firstLoot"),new Vector3(320f,480f,0f),Quaternion.identity);	//Call to the first dialog with the arfift system
				Messenger.AddListener("globalMap_StartEvents",menu_globalMap.instance._tutFirstArtifact);

		}
	}

	/// <summary>
	/// Common to both types: counts the chest in the GUI, shows the opened sprite, stops particles
	/// and runs the optional endAction from INI.
	/// </summary>
	void BaseOpenAction(){
		guiController.Instance.AddChestVal();
		sprite_chest.SetSprite(openedSpriteID);
		ps.Stop();
		ps.enableEmission = false;
		if(endAction != null)endAction();
	}
	

	
	void OnDisable () {
		openEvent = null;
		// An item still waiting in the chest is destroyed and its ref_item cleared.
		if(obj_chestLoot != null) {
			obj_chestLoot.ref_item = null;
			Destroy(obj_chestLoot.gameObject);
		}
	}
	public enum CHESTTYPE{blue,red};
}

/*
 * One inventory slot. Clicking broadcasts ClickInventory with the slot and pulses its scale.
 * GrabItem flies a loot icon into the slot and links icon and slot both ways; after the 0.7 s
 * flight it parents the icon to the slot and, except on shuffles, runs the item's passive action
 * through BuffListener.
 */
using UnityEngine;
using System.Collections;

public class ButtonInventory : MonoBehaviour {
	public int numID;	//NumID in array
	public ObjIcon child_objLoot;	//Ref to its loot object from chest,shop, etc
	public Vector3 selfPosition;	//startPos
	public bool isEmpty = true;	//To check if this slot is available

	void OnEnable () {
	}

	public void Click(){
		Messenger.Broadcast<ButtonInventory>("ClickInventory",this);
		Tween.Scale<GameObject>(this.gameObject,1f,0.9f,0.15f,null,EasingType.Sine,Easing.EaseWithReturn);
	}

	public void GrabItem(GameObject o, bool isShuffle = false){
		StartCoroutine(coGrabItem(o, isShuffle));
	}
	
	IEnumerator coGrabItem(GameObject o, bool isShuffle = false){
		// The slot is marked taken and linked before the animation starts, so it already counts as
		// full while the icon is still flying; z is forced to 15 instead of selfPosition's z.
		child_objLoot = o.GetComponent<ObjIcon>();
		child_objLoot.parentButton = this;
		isEmpty = false;
		Vector3 endPos = new Vector3(selfPosition.x,selfPosition.y,15f);
		StartCoroutine(Tween._Rotate(o.transform,0.7f,new Vector2(0f,360f),EasingType.Sine,Easing.EaseOut));
		Tween.Scale<GameObject>(o,0.7f,1f,0.7f,null,EasingType.Sine,Easing.EaseOut);
		Tween.MoveLerp(o.transform,o.transform.position,endPos,0.7f,null,EasingType.Sine,Easing.EaseOut,true);
		yield return new WaitForSeconds(0.7f);
		Tween.Scale<GameObject>(o,1f,1.15f,0.2f,null,EasingType.Sine,Easing.EaseWithReturn);
		o.transform.parent = transform;
		// A fresh pickup runs the passive action indexed by the item's actionID_passive with this
		// slot; shuffles skip it.
		if(!isShuffle){
			BuffListener.Instance.ItemActions[child_objLoot.ref_item.actionID_passive](this);
		}
	}
}

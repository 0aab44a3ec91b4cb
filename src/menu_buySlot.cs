/*
 * Shows a popup that sells one more spoils slot for gold, priced at 2500 times the current spoils
 * maximum. Messenger events drive it: one closes the popup and the other tries a purchase. A
 * purchase deducts gold through a broadcast, raises the maximum, then closes after 0.2 s. The game
 * layer goes up by one while the popup is open and down by one when it closes.
 */
using UnityEngine;
using System.Collections;

public class menu_buySlot : MonoBehaviour
{
	#region Variables
		[SerializeField]
		private GameObject obj_bg;
		[SerializeField]
		private textHandler txt;
		[SerializeField]
		private tk2dTextMesh tMesh_price;
		[SerializeField]
		private GameObject obj_parent;
		
		private int valPrice;
	#endregion
	
	#region Initialization
		/// <summary>
		/// Listeners added here are removed in OnDisable, so each enable is paired with one
		/// removal.
		/// </summary>
		void OnEnable(){
			Messenger.AddListener("exit_buyInventoryPlace", exit_buyInventoryPlace);
			Messenger.AddListener("buyInventoryPlace", buyInventoryPlace);
			StartCoroutine(coStart());
		}
		
		void OnDisable(){
			Messenger.RemoveListener("exit_buyInventoryPlace", exit_buyInventoryPlace);
			Messenger.RemoveListener("buyInventoryPlace", buyInventoryPlace);
		}
		
		private IEnumerator coStart(){
			gameState.Instance.gameLayer++;
			
			// For example, a maximum of 3 gives a price of 7500.
			valPrice = globalVals.spoils_MaxAmount * 2500;
			tMesh_price.text = valPrice.ToString();
			tMesh_price.Commit();
			
			// At a maximum of 4, the alternate description shows and the price is hidden, and
			// buyInventoryPlace also refuses to sell.
			if(globalVals.spoils_MaxAmount == 4){
				txt.SetText("notify_buySlot", "Description2");
				tMesh_price.gameObject.SetActiveRecursively(false);
			}else{
				txt.SetText("notify_buySlot", "Description");
			}
			
			Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0f, 0.8f, 0.25f, null, EasingType.Sine, Easing.EaseOut);
			Tween.Scale<GameObject>(obj_parent, 0f, 1.1f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
			// Waits just past the 0.3 s grow tween before settling from 1.1 back to 1.
			yield return new WaitForSeconds(0.31f);
			
			Tween.transfromVals.Remove(obj_parent.transform);
			Tween.Scale<GameObject>(obj_parent, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		}
	#endregion
	
	#region Control
		private void exit_buyInventoryPlace(){
			StartCoroutine(coEnd());
		}
		
		private IEnumerator coEnd(){
			Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0.8f, 0f, 0.25f, null, EasingType.Sine, Easing.EaseIn);
			yield return new WaitForSeconds(0.1f);
			
			Tween.Scale<GameObject>(obj_parent, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
			yield return new WaitForSeconds(0.2f);
			
			// Undoes the increment from coStart before the object is destroyed.
			gameState.Instance.gameLayer--;
			Destroy(this.gameObject);
		}
		
		private void buyInventoryPlace(){
			// With too little gold, or with the maximum at 4, the popup stays open and nothing
			// changes.
			if(globalVals.gold_Amount < valPrice) return;
			if(globalVals.spoils_MaxAmount == 4) return;
			
			Messenger.Broadcast<int>("global_changeGold", -valPrice);
			globalVals.spoils_MaxAmount++;
			
			// Invoke calls by name, so renaming exit_buyInventoryPlace would silently stop this
			// close.
			Invoke("exit_buyInventoryPlace", 0.2f);
		}
	#endregion
}

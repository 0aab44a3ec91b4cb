/*
 * Shows the player's gold in a text mesh and updates it from "global_changeGold" messages while
 * enabled. AddGold adds the amount to the global total, clamps the total to 0..999999, plays a
 * sound, and spawns a coloured floating value plus a coin effect.
 */
using UnityEngine;

public class IndicatorGold : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh TMesh_gold;

	// ------------------ INI FUNCTIONS -----------------
	void Awake () {
		TMesh_gold.text=globalVals.gold_Amount.ToString();
	}

	// ------------------ EVENT FUNCITONS ---------------
	private void OnEnable(){
		Messenger.AddListener<int>("global_changeGold", AddGold);
	}
	private void OnDisable(){
		Messenger.RemoveListener<int>("global_changeGold", AddGold);
	}

	// ------------------ MONETS ------------------------
	public void AddGold(int amount){

		// Zero only refreshes the text, with no sound, no change to the total and no effect.
		if (amount==0) {
			TMesh_gold.text=globalVals.gold_Amount.ToString();
			return;
		}

		#region Sound
		soundManager.playSound((AudioClip)Resources.Load("sounds/buy"), 1,1,false);
		#endregion

		int lastMonets=globalVals.gold_Amount;
		globalVals.gold_Amount+=amount;
		globalVals.gold_Amount=Mathf.Clamp(globalVals.gold_Amount,0,999999);

		// The colour is chosen from the clamped result, not from the sign of amount. Example: gold
		// 5 and amount -8 clamp to 0 and take the red branch, which shows -8; adding to a total of
		// 999999 leaves it unchanged and also goes red.
		if (globalVals.gold_Amount>lastMonets){
				// positive
				new BarValue_Handler("valuePriceAnimation","+ ",amount,new Vector3(345,915,-30),BarValue_Handler.COLOR.Green);
				TMesh_gold.text=globalVals.gold_Amount.ToString();
				res.pools["efx_moneyCountPoints"].Spawn(new Vector3(285,915,-30),Quaternion.identity);
		}else{
				// negative
				new BarValue_Handler("valuePriceAnimation",string.Empty,amount,new Vector3(345,915,-30),BarValue_Handler.COLOR.Red);
				TMesh_gold.text=globalVals.gold_Amount.ToString();
				res.pools["efx_moneyCountPoints"].Spawn(new Vector3(285,915,-30),Quaternion.identity);
		}
	}
}

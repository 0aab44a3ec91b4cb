/*
 * Pops up a reagent gained from salvage. OnEnable hides the splash, shrinks the object to zero and
 * pins it under the main camera. INI picks the reagent, adds one to its stored amount, fills in
 * the icon and name, scales the panel in, then plays the splash once. The "endSalvageEvent"
 * message scales the panel out and destroys it, and OnDisable removes that listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class notify_salvage : MonoBehaviour {
	[SerializeField] private tk2dTextMesh reagent_name;
	[SerializeField] private tk2dSpriteAnimator splash;
	[SerializeField] private tk2dSprite sprite_icon;
	private void OnEnable () {
		splash.gameObject.SetActive(false);
		gameObject.transform.localScale = new Vector3(0, 0, 0);

		gameObject.transform.parent = Camera.main.transform;
		gameObject.transform.localPosition = new Vector3(320, 420, 20);
		
		Messenger.AddListener ("endSalvageEvent",  endSalvageEvent );
	}
	private void OnDisable () {
		Messenger.RemoveListener("endSalvageEvent", endSalvageEvent);
	}
	public void INI(ItemLoot loot = null) {
		string[] id_array = new string [] {"iron_01","powder_01", "magicDust_01", "manaessence", "magicessence"};
		float[] id_chances = new float[] { 40, 15, 10, 5, 5 };
		// Tween.Choose turns the weights into an index into id_array, so the two arrays must keep
		// the same length and order.
		int id_chance = Tween.Choose(id_chances);
		string id = id_array[id_chance];

		if (loot != null) {
			List<CraftReceiptClass> all_recipes = new List<CraftReceiptClass>();
			foreach (CraftReceiptClass reciept in res.CraftReceipts["consumables"].Values) {
				all_recipes.Add(reciept);
			}
			foreach (CraftReceiptClass reciept in res.CraftReceipts["mechanics"].Values) {
				all_recipes.Add(reciept);
			}
			foreach (CraftReceiptClass reciept in res.CraftReceipts["foodmaking"].Values) {
				all_recipes.Add(reciept);
			}
			// When loot is given, the random pick is replaced by the first reagent of the recipe
			// whose craftID equals loot.lootID, searched across the three recipe groups.
			CraftReceiptClass needed_recipe = all_recipes.Find( item => item.craftID == loot.lootID );
			
			StructReagentInfo reagent = needed_recipe.reagents [0];
			id = reagent.id;
		}




		Hashtable reagent_data = res.craftLoot [id];
		// The count is stored in the res.craftLoot table, so each INI call adds one to it.
		int amount = (int)reagent_data ["amount"] + 1;
		reagent_data ["amount"] = amount;
		sprite_icon.SetSprite ( (string)reagent_data ["spriteID"] );
		reagent_name.text = (string)reagent_data["name"];
		reagent_name.maxChars = reagent_name.text.Length;
		reagent_name.Commit ();
		
		Tween.Scale<GameObject> (gameObject, 0, 1, 0.15f, null, EasingType.Sine, Easing.EaseOut);
		Invoke ("playAnim", 0.15f);
	}
	private void playAnim() {
		
		splash.gameObject.SetActive (true);
		// endAnim unsubscribes itself, so each play leaves no handler behind.
		splash.AnimationCompleted += endAnim;
		splash.Play ();
	}
	public IEnumerator coEnd() {
		Tween.Scale<GameObject> (gameObject, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds (0.2f);
		Destroy (gameObject);
	}
	private void endAnim ( tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip ) {
		splash.gameObject.SetActive (false);
		splash.AnimationCompleted -= endAnim;
	}
	private void endSalvageEvent() {
		StartCoroutine(coEnd());
	}
}

/*
 * The pet menu shows the pet's stats, the carrot count and a progress bar, and lets the player
 * feed carrots. "prepMenu_pet" runs INI, which renders the info, sets the carrot button and opens
 * the menu with periodic stomach sounds. pet_upgrade feeds as many carrots as the current level
 * still needs, animates the bar and calls Pet.UpdateLevel when the bar finishes. "pet_levelUp"
 * plays the level-up sequence, and during it isUpgradeAllow blocks both feeding and closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_pet : MonoBehaviour 
{
	[SerializeField] private ParticleSystem ps;
	[SerializeField] private GameObject obj_buttonPet;
	[SerializeField] private GameObject obj_bgSplash;
	[SerializeField] private GameObject obj_menu;
	[SerializeField] private DragonHandler script_dragon;
	[SerializeField] private tk2dClippedSprite sprite_bar;
	[SerializeField] private tk2dTextMesh tMesh_level;
	[SerializeField] private tk2dTextMesh tMesh_description;
	[SerializeField] private tk2dTextMesh tMesh_carrotVal;

	[SerializeField] private tk2dTextMesh tMesh_valAttack;
	[SerializeField] private tk2dTextMesh tMesh_valSpeed;
	[SerializeField] private tk2dTextMesh tMesh_valCrit;

	[SerializeField] private ButtonListener button_carrot;

	/// <summary>
	/// Cleared during the level-up sequence, so feed and back messages are ignored until the bar
	/// has been emptied.
	/// </summary>
	private bool isUpgradeAllow = true;

	private void OnEnable(){
		tMesh_description.gameObject.SetActive(false);
		Messenger.AddListener("pet_attackInfo", pet_attackInfo);
		Messenger.AddListener("pet_speedInfo", pet_speedInfo);
		Messenger.AddListener("pet_critInfo", pet_critInfo);
		Messenger.AddListener("pet_upgrade", pet_upgrade);
		Messenger.AddListener("pet_back", pet_back);
		Messenger.AddListener("prepMenu_pet",INI);
		Messenger.AddListener("pet_levelUp",pet_levelUp);
	}
	private void Start(){

		// The pet button's visibility is checked only once, at Start.
		obj_buttonPet.SetActive(Pet.Instance.isPetAvailable);

	}
	
	private void OnDisable(){
		Messenger.RemoveListener("pet_attackInfo", pet_attackInfo);
		Messenger.RemoveListener("pet_speedInfo", pet_speedInfo);
		Messenger.RemoveListener("pet_critInfo", pet_critInfo);
		Messenger.RemoveListener("pet_upgrade", pet_upgrade);
		Messenger.RemoveListener("pet_back", pet_back);
		Messenger.RemoveListener("prepMenu_pet",INI);
		Messenger.RemoveListener("pet_levelUp",pet_levelUp);
	}
	
	private void pet_attackInfo(){
		tMesh_description.text=res.localization["words"]["pet_attackInfo"];
		tMesh_description.maxChars=tMesh_description.text.Length;
		tMesh_description.Commit();
		tMesh_description.gameObject.SetActive(true);
	}

	private void pet_speedInfo(){
		tMesh_description.text=res.localization["words"]["pet_speedInfo"];
		tMesh_description.maxChars=tMesh_description.text.Length;
		tMesh_description.Commit();
		tMesh_description.gameObject.SetActive(true);
	}
	private void pet_critInfo(){
		tMesh_description.text=res.localization["words"]["pet_critInfo"];
		tMesh_description.maxChars=tMesh_description.text.Length;
		tMesh_description.Commit();
		tMesh_description.gameObject.SetActive(true);
	}

	private void INI(){
		renderInfo();
		isUpgradeAllow=true;
		
		tMesh_carrotVal.text=globalVals.carrot_amount.ToString();
		// The carrot button is inactive when the player has no carrots or the pet is at maximum
		// level.
		if (globalVals.carrot_amount==0 || Pet.Instance.level==Pet.Instance.level_max){
			button_carrot.inactive=true;
			tMesh_carrotVal.gameObject.SetActive(false);
		}else{
			button_carrot.inactive=false;
			tMesh_carrotVal.gameObject.SetActive(true);
		}
		
		SetBar(false);

		StartCoroutine(coINI());
	}

	private IEnumerator CoUpdate(){
		// The loop ends once the menu is inactive. Random.Range with ints excludes the maximum, so
		// each wait is 4 to 10 seconds.
		while (obj_menu.activeSelf) {
			if (!obj_menu.activeSelf) break;
			yield return new WaitForSeconds(UnityEngine.Random.Range(4,11));
			
			#region Sound
			soundManager.playSound((AudioClip)Resources.Load("sounds/pet_stomach"),1,1,false);
			#endregion
			
			if (!obj_menu.activeSelf) break;
			yield return new WaitForSeconds(1.0f);
		}
	}

	private IEnumerator coINI(){
		obj_menu.SetActive(true);
		obj_bgSplash.SetActive(true);
		
		StartCoroutine(CoUpdate());

		yield return new WaitForSeconds(0.1f);
		
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_bgSplash, 0f,0.85f, 0.2f, null,EasingType.Sine,Easing.EaseOut);
		Tween.Scale(obj_menu,0,1.1f,0.2f,null,EasingType.Sine,Easing.EaseOut);
		
		// The dragon's position is reset each time the menu opens.
		script_dragon.gameObject.transform.localPosition = new Vector3(-46.5f,400,-5);

		yield return new WaitForSeconds(0.22f);

		Tween.Scale(obj_menu,1.1f,1,0.1f,null,EasingType.Sine,Easing.EaseOut);
		
		yield return new WaitForSeconds(0.15f);

	}

	private void pet_upgrade(){
		if (!isUpgradeAllow) return;

		// try feed pet
		int carrotAmount = Mathf.Clamp(globalVals.carrot_amount,0,Pet.Instance.carrot_levelUp -Pet.Instance.carrot_currentAmount);
		Pet.Instance.FeedWithCarrot(carrotAmount);
		CheckIfAvailable();

		// visial
		float fromWhere=System.Convert.ToSingle(carrotAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp);
		// Pet.Instance.UpdateLevel is passed as the callback that runs when the fill tween
		// completes.
		Tween.Fill<tk2dClippedSprite>(sprite_bar.gameObject,System.Convert.ToSingle(Pet.Instance.carrot_currentAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp)-fromWhere,System.Convert.ToSingle(Pet.Instance.carrot_currentAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp),0.35f,Pet.Instance.UpdateLevel,EasingType.Linear);
	}
	void renderInfo(){
		tMesh_level.text=res.localization["words"]["ShopLevel"]+" "+Pet.Instance.level;
		tMesh_level.maxChars=tMesh_level.text.Length;
		tMesh_level.Commit();

		tMesh_valAttack.text=Pet.Instance.val_attack.ToString();
		// The chances are stored as fractions and shown as percentages, so 0.15 is shown as 15.
		tMesh_valSpeed.text=(Pet.Instance.val_chance*100).ToString();
		tMesh_valCrit.text=(Pet.Instance.val_critChance*100).ToString();

		tMesh_carrotVal.text=globalVals.carrot_amount.ToString();

		Tween.Scale(tMesh_valAttack.gameObject,1,1.2f,0.3f,null,EasingType.Quadratic,Easing.EaseWithReturn);
		Tween.Scale(tMesh_valSpeed.gameObject,1,1.2f,0.3f,null,EasingType.Quadratic,Easing.EaseWithReturn);
		Tween.Scale(tMesh_valCrit.gameObject,1,1.2f,0.3f,null,EasingType.Quadratic,Easing.EaseWithReturn);
	}
	
	private void pet_back(){
		if (!isUpgradeAllow) return;
		StartCoroutine(coEnd());
	}
	
	private void SetBar(bool withAnimation=true){
		if (!withAnimation){
			// Without animation, the clip width is set straight to the current fraction.
			sprite_bar.ClipRect = new Rect(0,0, System.Convert.ToSingle(Pet.Instance.carrot_currentAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp),sprite_bar.ClipRect.height);
			sprite_bar.Build();
			return;
		}
		
		Tween.Fill<tk2dClippedSprite>(sprite_bar.gameObject,System.Convert.ToSingle(Pet.Instance.carrot_currentAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp),System.Convert.ToSingle(Pet.Instance.carrot_currentAmount)/System.Convert.ToSingle(Pet.Instance.carrot_levelUp),0.35f,Pet.Instance.UpdateLevel,EasingType.Linear);
	}

	private void CheckIfAvailable(){
		// Same rule as in INI, but this also refreshes the carrot count text.
		if (globalVals.carrot_amount==0 || Pet.Instance.level==Pet.Instance.level_max){
			button_carrot.inactive=true;
			tMesh_carrotVal.gameObject.SetActive(false);
		}else{
			button_carrot.inactive=false;
			tMesh_carrotVal.text=globalVals.carrot_amount.ToString();
			tMesh_carrotVal.gameObject.SetActive(true);
		}
	}

	private void pet_levelUp(){

		isUpgradeAllow=false;
		#region callback
		
		StartCoroutine(coPetLevelUp());
		
		#endregion
	}

	private IEnumerator coPetLevelUp(){
		

		soundManager.playSound((AudioClip)Resources.Load("sounds/Pet_level_up_03"), 1,1,false);

		script_dragon.DragonLevelUp();

		renderInfo();

		// white highlight the bar
		Tween.ChangeColor<tk2dBaseSprite>(sprite_bar.gameObject, new Color(0,0,0,1), new Color(1,1,1,1), 0.3f, null, EasingType.Quadratic, Easing.EaseWithReturn);
		
		ps.Play();
		
		yield return new WaitForSeconds(0.4f);
		
		// clear bar
		Tween.Fill<tk2dClippedSprite>(sprite_bar.gameObject, 1,0,0.15f,null,EasingType.Linear);

		yield return new WaitForSeconds(0.16f);

		// Feeding and closing are allowed again about 0.56 s after the sequence starts.
		isUpgradeAllow=true;
	}

	private IEnumerator coEnd(){

		yield return new WaitForSeconds(0.1f);
		
		Tween.ChangeAlpha<tk2dBaseSprite>(obj_bgSplash, 0.85f,0f, 0.2f, null,EasingType.Sine,Easing.EaseIn);
		Tween.Scale(obj_menu,1,0,0.2f,null,EasingType.Sine,Easing.EaseOut);
		
		yield return new WaitForSeconds(0.22f);

		// Deactivated after 0.22 s so the 0.2 s tweens finish first; an inactive menu also ends
		// the CoUpdate loop.
		obj_bgSplash.SetActive(false);
		obj_menu.SetActive(false);
	}

}

/*
 * Runs a perk shop popup. Start fills each ButtonGamePerk slot with a random perk id, drawn
 * without repeats from gameController's hero perk list, and for the first slot it prefers a perk
 * matching the current hero; then it animates the shop in. A goblinPerkShop_choose message moves
 * the selection, the pointer and the localized name and description. A menu_goblinShopEnd message
 * sends the selected perk to the hero, animates the shop out and destroys the object. The static
 * selectedPerk is shared state that OnDisable resets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class goblinSpellShop : MonoBehaviour {
	[SerializeField]
	private	GameObject	bg;
	[SerializeField]
	private	GameObject	obj_shop;
	[SerializeField]
	private tk2dTextMesh tMesh_leib;
	[SerializeField]
	private	textHandler	tMesh_description;
	[SerializeField]
	private	Transform	transform_pointer;	
	public	List<ButtonGamePerk>	skill_list = new List<ButtonGamePerk>();
	[SerializeField]
	private	speech_handler	goblinSpeech;
	public static ButtonGamePerk selectedPerk;
	[SerializeField]
	private	List<GameObject>	candles		= new List<GameObject>();
	private	bool	isEnding;
	
	// Use this for initialization
	private void OnEnable () {
		// Listeners are added here and removed in OnDisable, so the messages are handled only
		// while the shop is enabled.
		transform.position	= new Vector3(320, 480, -5);
		Messenger.AddListener<ButtonGamePerk>("goblinPerkShop_choose",	perkChoose);
		Messenger.AddListener("menu_goblinShopEnd",						menu_goblinShopEnd);
	}
	
	private void OnDisable () {
		Messenger.RemoveListener<ButtonGamePerk>("goblinPerkShop_choose",	perkChoose);
		Messenger.RemoveListener("menu_goblinShopEnd",						menu_goblinShopEnd);
		selectedPerk	= null;
	}
	
	/// <summary>
	/// Returns false when id already appears in prevIds and true otherwise; an empty list gives
	/// true.
	/// </summary>
	private bool CheckSaveValue (int id, List<int> prevIds) {
		for (int a = 0; a < prevIds.Count; a++) {
			if (id == prevIds[a]) return false;
		}
		return true;
	}
	
	private IEnumerator Start () {
		// Works on a copy of the list, so removing drawn entries leaves gameController's list as
		// it is. Each removal keeps one perk from filling two slots.
		List<Hashtable> tempPerkIds	= new List<Hashtable>(gameController.Instance.heroPerkHashes);
		for (int i = 0; i < skill_list.Count; i++) {
			// When the copy runs out, the remaining slots get an empty id.
			string _id			= string.Empty;
			if (tempPerkIds.Count != 0) {
				if (i == 0) {
					// Первый перк должен быть выбранным.
					List<Hashtable>	hs	= tempPerkIds.FindAll(delegate (Hashtable item) { return	(int)item["heroID"] == globalVals.heroData.HEROID; });
					if (hs.Count != 0) {
						// Random.Range with ints excludes the upper bound, so the index stays
						// within 0..Count-1; for example, Count 3 gives 0, 1 or 2.
						Hashtable h		= (Hashtable)hs[Random.Range(0, hs.Count)];
						_id				= (string)h["perkID"];
						tempPerkIds.Remove(h);
					} else {
						Hashtable h		= tempPerkIds[Random.Range(0, tempPerkIds.Count)];
						_id				= (string)h["perkID"];
						tempPerkIds.Remove(h);
					}
				} else {
					// Остальные перки выбираются случайно.
					Hashtable h			= tempPerkIds[Random.Range(0, tempPerkIds.Count)];
					_id					= (string)h["perkID"];
					tempPerkIds.Remove(h);
				}
			}
			skill_list[i].INI(_id);
			// Slot 0 is left out here because perkChoose below selects it.
			if (i != 0) {
				skill_list[i].unselect();
			}
		}
		// selectedPerk is still null at this point, so this call selects slot 0 and fills in its
		// text.
		perkChoose(skill_list[0]);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.1f);
		Tween.Scale<GameObject>(obj_shop, 0, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);
		Tween.Scale<GameObject>(obj_shop, 1.1f, 1, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.4f);
		goblinSpeech.INI();
	}
	
	private void perkChoose (ButtonGamePerk chosenPerk) {
		// On the first call nothing is selected yet, so slot 0 is selected before the comparison;
		// choosing slot 0 again changes nothing.
		if (selectedPerk == null) {
			selectedPerk = skill_list[0];
			selectedPerk.select();
		}
		if (selectedPerk != chosenPerk) {
			selectedPerk.unselect();
			selectedPerk = chosenPerk;
			selectedPerk.select();
		}
		// The pointer follows the selected button's x, keeps its own y and is placed at z = -2.
		transform_pointer.localPosition	= new Vector3(selectedPerk.transform.localPosition.x, transform_pointer.localPosition.y, -2);
		string perkID	= (string)chosenPerk.hashPerk["perkID"];
		// Each localized entry holds a name and a description split by '#'. For example,
		// "Fire#Burns enemies" gives the name "Fire" and the description "Burns enemies".
		string[] perkData	= res.localization["dungeonPerks"][perkID].Split('#');
		
		tMesh_leib.text		= perkData[0];
		// maxChars is set to the name's length so the mesh shows the whole name.
		tMesh_leib.maxChars	= perkData[0].Length;
		tMesh_leib.Commit();
		tMesh_description.SetText(perkData[1]);
		
		
	}
	
	private void menu_goblinShopEnd () {
		StartCoroutine(coEnd());
	}
	
	private IEnumerator coEnd () {
		// isEnding is set before the first yield, so a second end message exits here and cannot
		// send the perk twice.
		if (isEnding) yield break;
		LearnSkill();
		isEnding	= true;
		foreach (GameObject go in candles) {
			go.SetActiveRecursively(false);
		}
		Tween.Scale<GameObject>(obj_shop, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.1f);
		Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0.8f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		// Destroying the object also runs OnDisable, which removes the listeners and clears
		// selectedPerk.
		Destroy(gameObject);
	}
	
	private void LearnSkill () {
		selectedPerk.SendToHero();
	}
}

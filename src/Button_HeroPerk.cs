/*
 * Perk icon for one hero level in the hero-choice menu. Every enabled instance sits in the static
 * perks list, which ClickIcon walks to clear all selection markers before marking itself and
 * writing the perk's localized title and value-filled description into Menu_Skill's text meshes.
 * Render shows a lock and bar while the hero is below this level; otherwise it shows the perk
 * sprite, and at exactly this level with animated set it plays the unlock clip and swaps the
 * sprite after 0.1 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class Button_HeroPerk : MonoBehaviour {
	[SerializeField] private int level;
	/// <summary>
	/// OnEnable adds and OnDisable removes, so the list holds only currently enabled perk buttons.
	/// </summary>
	public static List<Button_HeroPerk> perks = new List<Button_HeroPerk>();

	[SerializeField] private tk2dSprite icon_sprite;
	[SerializeField] private GameObject obj_bar;
	[SerializeField] private tk2dSpriteAnimator icon_anim;
	public GameObject obj_selecter;
	
	void OnEnable () {
		this.icon_anim.gameObject.SetActive(false);
		perks.Add(this);
		obj_selecter.SetActive(false);
	}
	void OnDisable(){
		perks.Remove(this);
	}

	public void ClickIcon(){
		for(int t=0;t<perks.Count;t++){
			perks[t].obj_selecter.SetActive(false);
		}
		obj_selecter.SetActive(true);
		// Part 0 of the '#'-split entry is the title; in part 1 the "@val" token is replaced by
		// the bonus value, so "+@val armor" with val 3 reads "+3 armor".
		string[] tempStr = res.localization["heroPerks"][Menu_ChooseHero.Instance._heroData.list_levelBonuses[level].actionID].Split(new char[]{'#'});
		heroValues.levelBonus info = Menu_ChooseHero.Instance._heroData.list_levelBonuses[level];
		string tmpS = tempStr[1].Replace("@val",info.val.ToString());
		Menu_Skill.Instance.tMesh_description.text = tmpS;
		// maxChars is set to the text length so the mesh can hold the whole string before Commit.
		Menu_Skill.Instance.tMesh_description.maxChars = Menu_Skill.Instance.tMesh_description.text.Length;
		Menu_Skill.Instance.tMesh_description.Commit();
		Menu_Skill.Instance.tMesh_descriptionLeib.text = tempStr[0];
		Menu_Skill.Instance.tMesh_descriptionLeib.maxChars = Menu_Skill.Instance.tMesh_descriptionLeib.text.Length;
		Menu_Skill.Instance.tMesh_descriptionLeib.Commit();
	}

	public void Render(bool animated = false){
		// Levels above the hero's level stay locked; an equal or lower level is unlocked.
		if(Menu_ChooseHero.Instance._heroData.hero_level < level){
			icon_sprite.SetSprite("icon_lock_off");
			obj_bar.SetActive(true);
		}
		else{
			obj_bar.SetActive(false);
			if(animated && Menu_ChooseHero.Instance._heroData.hero_level == level){
				icon_anim.AnimationCompleted += icon_animFinished;
				icon_anim.gameObject.SetActive(true);
				icon_anim.Play();
				Invoke("changePic",0.1f);
			}
			else{
				icon_sprite.SetSprite(Menu_ChooseHero.Instance._heroData.list_levelBonuses[level].sprID);
			}
		}
	}

	void icon_animFinished(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip){
		this.icon_anim.gameObject.SetActive(false);
		icon_anim.AnimationCompleted -= icon_animFinished;
	}

	void changePic(){
		icon_sprite.SetSprite(Menu_ChooseHero.Instance._heroData.list_levelBonuses[level].sprID);
	}
}

/*
 * Drives the blacksmith upgrade menu, and it is controlled entirely through Messenger events that
 * are subscribed while the component is enabled. Opening the menu runs INI, which prepares the
 * artifact buttons and picks a selection, and then it plays the slide-in animation. Render fills
 * the name, level, description, reagent and gold costs, and success chance from the selected
 * artifact, and it disables the craft button when something is missing. Paying for an upgrade
 * deducts the gold and reagents and then spawns prefab_craftEnd. The static selected_btnArtifact
 * and isRuneAdded are also read and reset by CraftProcess, which broadcasts UpgradeSuccessfull
 * back to this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraftClass : MonoBehaviour
{

	[SerializeField] tk2dSprite
		sprite_indicatorIcon;

	[SerializeField] tk2dSprite
		sprite_reagentIcon;

	[SerializeField] tk2dTextMesh
		TMesh_name;

	[SerializeField] tk2dTextMesh
		TMesh_level;

	[SerializeField] tk2dTextMesh
		TMesh_successRate;

	[SerializeField] tk2dTextMesh
		TMesh_reagentPrice;

	[SerializeField] tk2dTextMesh
		TMesh_goldPrice;

	[SerializeField] tk2dTextMesh
		TMesh_DescriptionNarrow;

	[SerializeField] tk2dTextMesh
		TMesh_DescriptionWide;

	[SerializeField] GameObject
		obj_bg;

	[SerializeField] GameObject
		obj_armory;

	[SerializeField] Transform
		transform_cashBar;

	[SerializeField] Transform
		transform_cursorPointer;

	[SerializeField] List<ButtonArtifact>
		list_btnArtifacts;

	[SerializeField] GameObject
		prefab_craftEnd;

	[SerializeField] ButtonListener
		button_craft;

	[SerializeField] GameObject
		obj_addRunesButton;

	/// <summary>
	/// It is static, so the selection survives closing and reopening the menu and is visible to
	/// other classes.
	/// </summary>
	public static ButtonArtifact
		selected_btnArtifact;

	/// <summary>
	/// Set after runes are paid; while it is true the shown chance is 100% and the add-runes button
	/// is hidden, until CraftProcess clears it after the roll.
	/// </summary>
	public static bool
		isRuneAdded;
	float chanceToCreate = 40.0f;
    
    [SerializeField]   tk2dSprite sprite_indicator;
    [SerializeField]   tk2dTextMesh TMesh_indicator_val;


    public static CraftClass Instance = null;

	void Awake ()
	{
		// Register the singleton
		Instance = this;
	}


	void OnEnable ()
	{
		// Each AddListener here has a matching RemoveListener in OnDisable, so a disabled menu
		// receives no events.
		Messenger.AddListener ("prepMenu_Armory", prepMenu_Armory);
		Messenger.AddListener ("prepMenu_Armory_Back", prepMenu_Armory_Back);
		Messenger.AddListener ("PayRunes_ForRate", PayRunes_ForRate);
		Messenger.AddListener ("PayRunes_ForRate_Success", PayRunes_ForRateSuccess);
		Messenger.AddListener ("RenderInfo_blackSmith", Render);
		Messenger.AddListener ("blackSmith_upgrade", blackSmith_upgrade);
		Messenger.AddListener ("UpgradeSuccessfull", UpgradeSuccessfull);

		Messenger.AddListener<ButtonArtifact> ("prepMenu_Armory_SelectItem", SelectItem);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener ("prepMenu_Armory", prepMenu_Armory);
		Messenger.RemoveListener ("prepMenu_Armory_Back", prepMenu_Armory_Back);
		Messenger.RemoveListener ("PayRunes_ForRate", PayRunes_ForRate);
		Messenger.RemoveListener ("PayRunes_ForRate_Success", PayRunes_ForRateSuccess);
		Messenger.RemoveListener ("RenderInfo_blackSmith", Render);
		Messenger.RemoveListener ("blackSmith_upgrade", blackSmith_upgrade);
		Messenger.RemoveListener ("UpgradeSuccessfull", UpgradeSuccessfull);

		Messenger.RemoveListener<ButtonArtifact> ("prepMenu_Armory_SelectItem", SelectItem);
	}


    void UpgradeSuccessfull()
    {
        // Reached through the UpgradeSuccessfull broadcast that CraftProcess sends when the roll
        // succeeds, so the level rises only after a successful roll.
        selected_btnArtifact.itemArtifact.LevelUp(true, true);
    }


    void blackSmith_upgrade()
    {
        // Costs are taken before the outcome is known, so a failed roll still consumes the gold
        // and the reagent.
        Messenger.Broadcast<int> ("global_changeGold", -selected_btnArtifact.itemArtifact.price_gold);
		int ourAmount;
		// The reagent count lives in the shared res.craftLoot table and is written back directly;
		// for example, 7 owned minus a price of 3 stores 4.
		ourAmount = (int)res.craftLoot [selected_btnArtifact.itemArtifact.reagentID] ["amount"];
		ourAmount -= selected_btnArtifact.itemArtifact.price_reagent;
		res.craftLoot [selected_btnArtifact.itemArtifact.reagentID] ["amount"] = ourAmount;

        Instantiate(prefab_craftEnd, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);

        // Re-rendering shows the lowered counts and may disable the craft button if the next
        // upgrade is no longer affordable.
        Render();
    }


	void PayRunes_ForRateSuccess ()
	{
		isRuneAdded = true;
		TMesh_successRate.text = res.localization ["armoryMenu"] ["ChanceRate"] + " 100%";
		obj_addRunesButton.SetActive (false);
	}

	void PayRunes_ForRate ()
	{
		// Only spawns the payment dialog; the 100% rate is applied later, when
		// PayRunes_ForRate_Success arrives.
		Instantiate (Resources.Load ("menus/notify_payRunes"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.identity);
	}


	void prepMenu_Armory ()
	{
		// INI must run first, because the animation shows a menu that needs to have been rendered
		// already.
		INI ();
		StartCoroutine (coPrepMenu_Armory ());
	}

	IEnumerator coPrepMenu_Armory ()
	{
		// Raised while open, as the armory and the repair menu do, so the buttons under the menu take no tap.
		gameState.Instance.gameLayer++;
		obj_bg.SetActive (true);
		obj_armory.SetActive (true);
		// The cash bar is given a z of -105 while the menu is open, and coCraftBack puts it back
		// to 0.
		transform_cashBar.localPosition = new Vector3 (13.5f, 355.0f, -105.0f);
		Tween.ChangeColor<tk2dBaseSprite> (obj_bg, new Color (0, 0, 0, 0), new Color (0, 0, 0, 0.8f), 0.55f, null, 
			EasingType.Sine, Easing.EaseOut);
		// Waits until the dim background is partly faded in before the panel slides from y 1020
		// down to -20.
		yield return new WaitForSeconds (0.25f);
		Tween.MoveLerp (obj_armory.transform, new Vector3 (0.0f, 1020.0f, -45.0f), new Vector3 (0.0f, -20.0f, -45.0f), 
			0.3f, null, EasingType.Cubic, Easing.EaseOut);
	}


	void prepMenu_Armory_Back ()
	{
		StartCoroutine (coCraftBack ());
	}

	IEnumerator coCraftBack ()
	{
		Tween.MoveLerp (obj_armory.transform, new Vector3 (0.0f, -20.0f, -45.0f), new Vector3 (0.0f, 1020.0f, -45.0f), 
			0.3f, null, EasingType.Cubic, Easing.EaseIn);
		yield return new WaitForSeconds (0.1f);
		Tween.ChangeColor<tk2dBaseSprite> (obj_bg, new Color (0, 0, 0, 0.8f), new Color (0, 0, 0, 0f), 0.25f, null, 
			EasingType.Sine, Easing.EaseIn);
		transform_cashBar.localPosition = new Vector3 (13.5f, 355.0f, 0.0f);
		// The objects are disabled only after the tweens have finished, and gameLayer is
		// decremented here to match the increment made when the menu opened.
		yield return new WaitForSeconds (0.3f);
		obj_bg.SetActive (false);
		obj_armory.SetActive (false);
		gameState.Instance.gameLayer--;
	}



	/// <summary>
	/// Runs INI on every artifact button before picking a selection, so Render reads data that is
	/// already initialised.
	/// </summary>
	void INI ()
	{
		for (int i = 0; i < list_btnArtifacts.Count; i++) {
			list_btnArtifacts [i].INI ();
		}

		if (selected_btnArtifact == null) {
			// With no earlier selection, the first button is used, so the list must have at least
			// one entry.
			selected_btnArtifact =  list_btnArtifacts [0];
		}


       

		Render ();
	}

	void Render ()
	{
		bool isNotEnough = false; 

		TMesh_name.text = selected_btnArtifact.itemArtifact.lootName;
		// The localized label is followed directly by the level number, with no separator added.
		TMesh_level.text = res.localization ["armoryMenu"] ["ItemLevel"] + selected_btnArtifact.itemArtifact.artifactProgressLevel;

		Vector3 pos = transform_cursorPointer.localPosition;
		// Only x is copied from the selected button, so the cursor slides horizontally under it
		// and keeps its own y and z.
		transform_cursorPointer.localPosition = new Vector3 (selected_btnArtifact.transform.localPosition.x, pos.y, pos.z);

        tk2dTextMesh equipDescript = null;

        // Weapon, armor and shield each show their own indicator icon and current value beside a
        // narrow description; misc uses the wide one without an indicator.
        switch (selected_btnArtifact.artifactType)
        {
            case ARTIFACT_TYPE.weapon:
                sprite_indicator.SetSprite("icon_sword");
                equipDescript = SetDescrType(true);
                TMesh_indicator_val.text = selected_btnArtifact.itemArtifact.artifactValue.curVal.ToString();
                break;

            case ARTIFACT_TYPE.armor:
                sprite_indicator.SetSprite("icon_heart");
                equipDescript = SetDescrType(true);
                TMesh_indicator_val.text = selected_btnArtifact.itemArtifact.artifactValue.curVal.ToString();
                break;

            case ARTIFACT_TYPE.shield:
                sprite_indicator.SetSprite("iconGUI_shield");
                equipDescript = SetDescrType(true);
                TMesh_indicator_val.text = selected_btnArtifact.itemArtifact.artifactValue.curVal.ToString();
                break;

            case ARTIFACT_TYPE.misc:
                equipDescript = SetDescrType(false);
                break;
        }

        equipDescript.text = selected_btnArtifact.itemArtifact.GetArtifactInfo();
        // maxChars is set to the text length before Commit so that the whole description fits in
        // the mesh.
        equipDescript.maxChars = equipDescript.text.Length;
        equipDescript.Commit();

		sprite_reagentIcon.SetSprite ((string)res.craftLoot [selected_btnArtifact.itemArtifact.reagentID] ["spriteID"]);

		
        int have;
        int need;

		have = (int) res.craftLoot [selected_btnArtifact.itemArtifact.reagentID] ["amount"];

		need = selected_btnArtifact.itemArtifact.price_reagent;

		TMesh_reagentPrice.text = have.ToString () + "/" + need;

		// For example, having 3 with a need of 5 shows "3/5" in red and marks the craft as
		// unaffordable.
		if (have >= need) {
			TMesh_reagentPrice.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		} else {
			TMesh_reagentPrice.color = new Color (1.0f, 0.2f, 0.2f, 1.0f);
			isNotEnough = true;
		}

		TMesh_reagentPrice.Commit ();

		need = selected_btnArtifact.itemArtifact.price_gold;


		TMesh_goldPrice.text = need.ToString ();
		// Gold is compared against globalVals.gold_Amount, and a shortfall also sets isNotEnough.
		if (globalVals.gold_Amount < need) {
			TMesh_goldPrice.color = new Color (1.0f, 0.2f, 0.2f, 1.0f);
			isNotEnough = true;
		} else {
			TMesh_goldPrice.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
		TMesh_goldPrice.Commit ();


		int successChance = selected_btnArtifact.itemArtifact.chanceToLevel;

		if (!isRuneAdded) {
			TMesh_successRate.text = res.localization ["armoryMenu"] ["ChanceRate"] + " " + successChance + "%";
		} else {
			TMesh_successRate.text = res.localization ["armoryMenu"] ["ChanceRate"] + " 100%";
		}


		// A blocked artifact disables crafting even when both costs are covered.
		if(selected_btnArtifact.itemArtifact.isBlocked == true){
			isNotEnough = true;
		}


		// A single flag gathers the reagent, gold and blocked checks, so any one of them disables
		// the craft button.
		button_craft.inactive = isNotEnough;

		if (!isRuneAdded) {
			obj_addRunesButton.SetActive (true);
		} else {
			obj_addRunesButton.SetActive (false);
		}




	}


    /// <summary>
    /// Chooses which description field is visible and returns it for Render to fill. A blocked item
    /// or a non-narrow request gets the wide text with the indicator hidden; otherwise the narrow
    /// text is used and the indicator is shown.
    /// </summary>
    tk2dTextMesh SetDescrType(bool isNarrow)
    {

        if (selected_btnArtifact.itemArtifact.isBlocked || isNarrow == false)
        {
            sprite_indicator.gameObject.SetActive(false);

            TMesh_DescriptionWide.gameObject.SetActive(true);
            TMesh_DescriptionNarrow.gameObject.SetActive(false);

            
            return TMesh_DescriptionWide;
        }

        if (isNarrow)
        {
            sprite_indicator.gameObject.SetActive(true);

            TMesh_DescriptionWide.gameObject.SetActive(false);
            TMesh_DescriptionNarrow.gameObject.SetActive(true);


            return TMesh_DescriptionNarrow;

        }

        return TMesh_DescriptionNarrow;




    }




    /// <summary>
    /// Reached through prepMenu_Armory_SelectItem, which passes the button that was tapped.
    /// </summary>
    void SelectItem (ButtonArtifact button)
	{
		selected_btnArtifact = button;
		Render ();
	}

}

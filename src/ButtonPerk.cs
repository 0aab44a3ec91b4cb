/*
 * Drives one selectable icon button for a perk or a dungeon spoil. One of the two initializers
 * runs first. It sets the icon, hides the glow and splits a localized "name#description" entry
 * into the name and description that clicks later broadcast. A static field holds the one selected
 * button across all instances. A click deselects the previous button, selects this one and
 * broadcasts its text on "ChangeDescriptionText".
 */
using UnityEngine;
using System.Collections;

public class ButtonPerk : MonoBehaviour
{
    #region PUBLIC VARIABLES
    [SerializeField]
    tk2dTextMesh tMesh_numVal;
    [SerializeField]
    GameObject obj_glow;
    [SerializeField]
    tk2dSprite sprite_icon;
    [SerializeField]
    tk2dUIItem uiItem;   
    /// <summary>
    /// Shared by every ButtonPerk, so at most one glows at a time. Clicked replaces it, and nothing
    /// here resets it to null.
    /// </summary>
    public static ButtonPerk selectedPerk;
    Hashtable hash_description;

    #endregion
    string _name;
    string _description;
    [SerializeField]
    LayerMask mask_descr;
    /// <summary>
    /// Expects "itemID" and "spriteID" as strings and "amount" as a boxed int; a missing key or a
    /// wrong type makes a cast fail. The localized entry needs at least one '#' or reading index 1
    /// throws.
    /// </summary>
    public void INISPOIL(Hashtable hash)
    {
        hash_description = hash;

        string _id = (string)hash["itemID"];
        string convText = res.localization["dungeonSpoils"][_id];
        string[] splittedText = convText.Split('#');
        _name = splittedText[0];
        _description = splittedText[1];
        int _amount = (int)hash["amount"];
        // A count is shown only for stacks: amount 3 shows "3", while 1 or 0 hides the number.
        if (_amount > 1)
        {
            tMesh_numVal.text = _amount.ToString();
            tMesh_numVal.gameObject.SetActive(true);
        }
        else
        {
            tMesh_numVal.gameObject.SetActive(false);
        }

        sprite_icon.SetSprite((string)hash["spriteID"]);

        obj_glow.SetActive(false);
    }

    /// <summary>
    /// The same skill ID names both the sprite and the "dungeonPerks" localization entry.
    /// </summary>
    public void INI(string _skillID)
    {
        sprite_icon.SetSprite(_skillID);
        obj_glow.SetActive(false);

        var convText = res.localization["dungeonPerks"][_skillID];

        var splittedText = convText.Split('#');

        _name = splittedText[0];

        _description = splittedText[1];

        tMesh_numVal.gameObject.SetActive(false);
    }
    void OnEnable()
    {
        uiItem.OnDown += Clicked;
    }

    void OnDisable()
    {
        uiItem.OnDown -= Clicked;
    }
    #region ONCLICK
    /// <summary>
    /// The previous button is deselected before this one takes the glow. Clicking the selected
    /// button again turns its glow off and then back on.
    /// </summary>
    void Clicked()
    {
        if (selectedPerk!=null)
        {          
            selectedPerk.deselect();
            selectedPerk = this;
            select();            
        }
        else
        {
            selectedPerk = this;
            select();
        } 
        
        // Runs after deselect, so this perk's text replaces the default tip that deselect may have
        // just broadcast.
        ThrowText(); 
    }
    public void ThrowText() {
        Messenger.Broadcast("ChangeDescriptionText", _name, _description);
    }
    public void deselect()
    {
        obj_glow.SetActive(false);
        // The default tip text is restored only when the pointer is not over something on
        // mask_descr.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        if(!Physics.Raycast(ray,Mathf.Infinity,mask_descr)){
            Messenger.Broadcast("ChangeDescriptionText", res.localization["MenuAtributes"]["Tip"], res.localization["MenuAtributes"]["Tip_Description"]);
        }
        
    }
    public void select()
    {
        // Scales from 1.0 toward 0.9 over 0.2 seconds, easing back as a press pulse.
        Tween.Scale<GameObject>(gameObject, 1.0f, 0.9f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
        obj_glow.SetActive(true);
    }
    #endregion
}

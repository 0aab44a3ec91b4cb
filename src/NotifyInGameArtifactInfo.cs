/*
 * Shows an in-game artifact info popup over a big black field and blocks card taking while it is
 * open. childAwake, an override from base_menu, scales the popup in and sets up the field and the
 * card block. exitMenu removes the field, lowers gameLayer, allows card taking again and destroys
 * the popup.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class NotifyInGameArtifactInfo : base_menu
{
    [SerializeField] 
    private tk2dSprite trait_iconSprite;
    [SerializeField]
    private tk2dTextMesh trait_name;
    [SerializeField]
    private tk2dTextMesh trait_descr;

    [SerializeField]
    private tk2dTextMesh val;
    [SerializeField]
    private tk2dTextMesh frequency;
    [SerializeField]
    private tk2dSprite typeSprite;

 

    public override void childAwake()
    {

         
        Tween.Scale(gameObject.transform, 0, 1f, 0.1f, null, EasingType.Sine, Easing.EaseOut);
        guiController.Instance.AddBigBlackField();
        // Card taking stays disabled until exitMenu turns it back on.
        cardController.Instance.AllowToTake = false;
    } 

    private IEnumerator CoUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
        }
    } 

    public void INI(Artifact artifact)
    {
    }

    public override void exitMenu()
    {
        if (gameObject != null)
        {
            // These steps undo the field and the card block from childAwake before the object is
            // destroyed.
            guiController.Instance.DeleteBigBlackField();
            gameState.Instance.gameLayer--;
            cardController.Instance.AllowToTake = true;
            Destroy(gameObject);
        }
    }

 }

/*
 * Shows a trait detail card as a base_menu. childAwake scales it in, adds the big black field and
 * blocks taking cards. INI fills the icon, name and description for a trait ID from the res tables
 * and raises gameLayer. exitMenu undoes each of these and destroys the card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotifyTraits : base_menu 
{
	
	[SerializeField]	tk2dSprite trait_iconSprite;
	[SerializeField]	tk2dTextMesh trait_name;
	[SerializeField]	tk2dTextMesh trait_descr;
	
	public override void childAwake()
	{
		Tween.Scale<Transform>(gameObject, 0,1,0.1f, null, EasingType.Sine, Easing.EaseOut);
		
		guiController.Instance.AddBigBlackField();
		cardController.Instance.AllowToTake = false;
	}
	
	IEnumerator CoUpdate()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
	}
	
	public void INI(string traitID)
	{
		trait_iconSprite.SetSprite((string)res.traitsDescription[traitID]["sprID"]);
		
		trait_name.text = (string)res.traitsDescription[traitID]["Name"];
		trait_name.maxChars = trait_name.text.Length;
		trait_name.Commit();
		
		trait_descr.text = res.localization["traits"][traitID];
		trait_descr.maxChars = trait_descr.text.Length;
		trait_descr.Commit();
		
		// exitMenu lowers the same gameLayer count, so INI runs once per shown card to keep the
		// count balanced.
		gameState.Instance.gameLayer++;
	}
	
	public override void exitMenu()
	{
		if (gameObject != null)
		{
			guiController.Instance.DeleteBigBlackField();
			
			gameState.Instance.gameLayer--;
			
			cardController.Instance.AllowToTake = true;
			
			Destroy(gameObject);
		}
	}
	
	
}

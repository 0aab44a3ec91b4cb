/*
 * Localized hint menu: childStart fills three text meshes from their IDs, blinks the exit text and
 * starts a loop that closes the menu on a tap.
 */
using UnityEngine;
using System.Collections;

public class hint : base_menu 
{
	[SerializeField]
	private tk2dTextMesh text_info;
	[SerializeField]
	private tk2dTextMesh text_exit;
	[SerializeField]
	private tk2dTextMesh text_leib;
	[SerializeField]
	private string text_ID;
	[SerializeField]
	private string leib_ID;
	[SerializeField]
	private string exit_ID;

	public override void childStart()
	{
		// Each ID splits on '_' into a localization table and key, so it needs at least one '_';
		// e.g. "ingameinfo_shop" reads res.localization["ingameinfo"]["shop"].
		var splittedNames = leib_ID.Split('_');
		text_leib.text = res.localization[splittedNames[0]][splittedNames[1]];
		text_leib.Commit();
		splittedNames = text_ID.Split('_');
		text_info.text = res.localization[splittedNames[0]][splittedNames[1]];
		text_info.maxChars = text_info.text.Length;
		text_info.Commit();
		splittedNames = exit_ID.Split('_');
		text_exit.text = res.localization[splittedNames[0]][splittedNames[1]];
		text_exit.Commit();
		tween.use.StartCoroutine(tween.use.BlinkText(text_exit, 0.5f));
		StartCoroutine(coUpdate());
	}
	private bool isPressed;
	public IEnumerator coUpdate()
	{
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				isPressed = true;
			}
			// A release closes the menu only after this loop has seen a press, so a release with
			// no press seen here is ignored.
			if(Input.GetMouseButtonUp(0) && isPressed)
			{
				exitMenu();
			}
			yield return 0;
		}
	}
}

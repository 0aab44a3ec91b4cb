/*
 * Pops up a gold amount: INI sets the icon and text, and coShow fades both in at a fixed position,
 * holds half a second, then fades them out while sliding up 100 units and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class showVal : base_show {
	public tk2dSprite selfSprite;
	public tk2dTextMesh txt;

	public enum TYPEOF {
		gold
	}
	
	public void INI(TYPEOF typeOf,string t) {
		
		string spriteID = string.Empty;
		switch (typeOf) {
			case TYPEOF.gold:
			spriteID = "icon_cash_2";
			break;
		}
		selfSprite.spriteId = selfSprite.GetSpriteIdByName(spriteID);
		txt.text = t;
		// maxChars is sized to the text so the whole string is drawn.
		txt.maxChars = t.Length;
		txt.Commit();
	}
	
	public override IEnumerator coShow() {
		tween.use.StartCoroutine(tween.use.alpha(selfSprite,0f,1f,0.1f,true));
		tween.use.StartCoroutine(tween.use.alpha(txt,0f,1f,0.1f,true));
		transform.position = new Vector3(320,450,-2);
		yield return new WaitForSeconds(0.5f);
		
		tween.use.StartCoroutine(tween.use.alpha(selfSprite,0f,0.25f,true));
		tween.use.StartCoroutine(tween.use.alpha(txt,0f,0.25f,true));
		yield return tween.use.StartCoroutine(tween.use.SlideOffSet(gameObject.transform,100f,0.5f,tween.SIDE.VERT));
		
		Destroy(this.gameObject);
    }
}

/*
 * Runs the stash popup. On enable it centres itself, subscribes to three Messenger events and
 * shows the stored HP and shield values. If the stash is upgraded, it also rolls a weighted random
 * loot item; if not, it shows lock overlays and a tip. Closing tweens the popup out and gives the
 * stored HP and shield to the hero. When upgraded, closing also raises the rolled item's amount
 * and puts it in the spoils list. It then clears the dungeon's saved stash and destroys the
 * object, which triggers OnDisable to unsubscribe.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_stash : MonoBehaviour
{
		
	[SerializeField]GameObject object_bg;
	[SerializeField]GameObject object_menu;
	
	[SerializeField]tk2dTextMesh tMesh_hpVal;
	[SerializeField]tk2dTextMesh tMesh_shVal;
	[SerializeField]tk2dTextMesh tMesh_tip;
	
	[SerializeField]tk2dSprite icon_item;
	Hashtable itemHash;
	
	[SerializeField]List<GameObject>objs_locks=new List<GameObject>();
	
	
	
	
	void OnEnable()
	{
		transform.position=new Vector3(320, 480, -10);
		Messenger.AddListener("close_stashMenu", close_stashMenu);
		Messenger.AddListener("stash_descriptionItem", stash_descriptionItem);
		Messenger.AddListener("stash_descriptionRune", stash_descriptionRune);
		INI();
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("close_stashMenu", close_stashMenu);
		Messenger.RemoveListener("stash_descriptionItem", stash_descriptionItem);
		Messenger.RemoveListener("stash_descriptionRune", stash_descriptionRune);
	}
	
	void INI()//-----------------------------------------------------------------
	{
		tMesh_hpVal.text=globalVals.heroStashVals.hpVal.ToString();
		tMesh_shVal.text=globalVals.heroStashVals.shVal.ToString();
		//upg locking
		if(HeroClass.Instance.tempHeroValues.isStashUpgraded==false)
		{
			for(int i=0; i<objs_locks.Count; i++)
				objs_locks[i].SetActive(true);
			
			tMesh_tip.gameObject.SetActive(true);
			tMesh_tip.GetComponent<textHandler>().SetText("words", "stash_tip");
		}
		else
		{
			generateItem();
		
			for(int i=0; i<objs_locks.Count; i++)
				objs_locks[i].SetActive(false);
			
			tMesh_tip.gameObject.SetActive(false);
		}
		StartCoroutine(coOpen());
	}
	
	//Item methods--------------------------------------------------------------------------------------- 	
	IEnumerator coOpen()
	{
		// Scales up to 1.1 in 0.2 s for an overshoot, and the tween after the 0.21 s wait settles
		// it back to 1.
		Tween.ChangeAlpha<tk2dBaseSprite>(object_bg, 0, 0.85f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		Tween.Scale<GameObject>(object_menu, 0, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
	
		yield return new WaitForSeconds(0.21f);
		
		Tween.Scale<GameObject>(object_menu, 1.1f, 1, 0.2f, null, EasingType.Sine, Easing.EaseIn);
	}
	
	void stash_descriptionItem()
	{
		if(HeroClass.Instance.tempHeroValues.isStashUpgraded==false)
			return;
		
		if(itemHash!=null)
		{
			// The localized entry is split on '#' and its first two parts are joined as two lines,
			// so the entry must contain at least one '#'.
			string[] stringList=res.localization["dungeonSpoils"][(string)itemHash["itemID"]].Split(new char[]{'#'}); //description
			tMesh_tip.text= stringList[0]+ "\n" + stringList[1];
			// maxChars is raised to the text length so the whole string can be shown.
			tMesh_tip.maxChars=tMesh_tip.text.Length;
			tMesh_tip.Commit();
			
			tMesh_tip.gameObject.SetActive(true);
		}	
	}
	
	void stash_descriptionRune()
	{
		if(HeroClass.Instance.tempHeroValues.isStashUpgraded==false)
			return;
		
		tMesh_tip.text= res.localization["words"]["rune"];
		tMesh_tip.maxChars=tMesh_tip.text.Length;
		tMesh_tip.Commit();
		
		tMesh_tip.gameObject.SetActive(true);
	}
	
	//Quit methods--------------------------------------------------------------------------------------- 
	void close_stashMenu()
	{	
		StartCoroutine(coCloseStashMenu());
	}
	
	IEnumerator coCloseStashMenu()
	{
		Tween.ChangeAlpha<tk2dBaseSprite>(object_bg, 0.85f, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		Tween.Scale<GameObject>(object_menu, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
	
		yield return new WaitForSeconds(0.21f);
		
		int hpVal=globalVals.heroStashVals.hpVal;
		int shVal=globalVals.heroStashVals.shVal;
		
		// Stash HP is added both to the base value and as healing, while the shield goes only
		// through BuffListener.
		HeroClass.Instance._HP.AddBaseVal(hpVal);
		BuffListener.Instance.AddHealth_Amount(hpVal);
		BuffListener.Instance.AddShield_Amount(shVal);
		
		if(HeroClass.Instance.tempHeroValues.isStashUpgraded==true)
		{
			guiController.Instance.AddIndicatorToQueue("saveRunes",1,resIndicator.TYPE.saveRunes);
			
			//SPOIL MODIFICATION
			int val=(int)itemHash["amount"]+1;
			itemHash["amount"]=val;
			
			// Contains compares Hashtable references, so a spoil already in the list only has its
			// amount raised instead of being added twice.
			if(globalVals.spoilsList.Contains(itemHash)==false)
				globalVals.spoilsList.Add(itemHash);
		}
		
		globalVals.STASHSAVED[globalVals.dInfo.id]= string.Empty;
		Destroy(gameObject);
	}
	
	//UTIL methods--------------------------------------------------------------------------------------- 	
	void generateItem()
	{	
		List<Hashtable> allHashItems=new List<Hashtable>();
		foreach(Hashtable hash in res.craftLoot.Values)
		{
			allHashItems.Add(hash);
		}
		
		List<float> probs = new List<float>();
		List<Hashtable> allowedItems=new List<Hashtable>();
		// Only items whose biom is at most the dungeon loot_level take part, each weighted by its
		// chance. At least one item must qualify for Choose to return a valid index into
		// allowedItems.
		for(int i=0; i<allHashItems.Count; i++)
		{
			int biom=System.Convert.ToInt32(allHashItems[i]["biom"]);
			if(biom<=globalVals.dInfo.loot_level)
			{
				probs.Add(System.Convert.ToSingle(allHashItems[i]["chance"]));
				allowedItems.Add(allHashItems[i]);
			}
		}
			
		int id = Choose(probs);
		
		itemHash=allowedItems[id];
		icon_item.SetSprite((string)itemHash["spriteID"]);
	}
	
	//gives result from given random chances
    int Choose(List<float> probs)
    {
        float total = 0;
        foreach (float elem in probs)
        {
            total += elem;
        }
        // Walks the weights cumulatively. For [1, 3], total 4 and point 2.5: index 0 fails since
        // 2.5 ≥ 1, the point drops to 1.5 < 3, so index 1 is returned. The final return covers
        // Random.value reaching 1, where the point equals the total.
        float randomPoint = Random.value * total;
        for (int i = 0; i < probs.Count; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        return probs.Count - 1;
    }
}

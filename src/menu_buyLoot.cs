/*
 * Runs the in-game shop menu. Start places it, sets gameLayer to 1 and blocks card selection,
 * while OnEnable and OnDisable pair the "buyLoot" listener with the black field. A tap raycast
 * within mask picks a slot through SetActiveSlot, which highlights it, enables the buy button,
 * prompts the trader bubble and previews the owned item of that kind. A "buyLoot" message upgrades
 * the chosen slot and closes the menu, whose fade animation ends by resetting gameLayer to 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class menu_buyLoot : MonoBehaviour 
{
	
	public LayerMask mask;
	
	public List<button_buyLoot> lootBtns = new List<button_buyLoot>();
	
	public tk2dTextMesh prevLootName;
	public tk2dTextMesh prevLootLevel;
	public tk2dTextMesh prevLootValue;
	public tk2dTextMesh changeTxt;
	public tk2dSprite prevLootIndicator;
	public tk2dSprite prevLootIcon;
	public tk2dSprite prevLootTypeIcon;
	
	public tk2dTextMesh prevLootMainLeib;
	
	public button_text btnBuy;
	
	public bubblespeech traderBubble;
	
	void Start()
	{
		gameObject.transform.position = new Vector3(320,468.5f,-10);
		gameState.Instance.gameLayer = 1;
		
		gameVals.Instance.notAllowCardSelection = true;
		
		changeTxt.text = res.localization["words"]["changeItemInShopMenu"];
		changeTxt.maxChars = changeTxt.text.Length;
		changeTxt.Commit();
	}
	
	void OnEnable()
    {
		Messenger.AddListener("buyLoot", buyLoot);
		
		guiController.Instance.AddBlackField();
		
    }

    void OnDisable()
    {
		Messenger.RemoveListener("buyLoot", buyLoot);
		
		guiController.Instance.DeleteBlackField();
    }
	
	private button_buyLoot activeButton;
	
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
			{
				button_buyLoot btn = hit.collider.GetComponent<button_buyLoot>();
				// A collider without a button_buyLoot gives null, which matches no slot, so every
				// slot is drawn inactive while activeButton keeps its last value.
				SetActiveSlot(btn);
			}
		}
	}
	
	public void SetActiveSlot(button_buyLoot btn)
	{
		foreach(button_buyLoot b in lootBtns)
		{
			if (btn == b)
			{
				b.bgSprite.SetSprite("btn_inGameShopActive");
				btnBuy.selfSprite.Build();
				
				btnBuy.disallow = false;
				
				activeButton = btn;
				
				traderBubble.SetTraderResponse(activeButton.lootName, (int)activeButton.loot_type);
				
				ShowPrevItem((int)activeButton.loot_type, activeButton.tier);
			}else{
				
				b.bgSprite.SetSprite("btn_inGameShopInactive");
				
			}
		}
	}
	
	/// <summary>
	/// A slot must have been picked through SetActiveSlot first, since activeButton starts unset.
	/// </summary>
	void buyLoot()
	{
		activeButton.upgradeINI();
		
		closeMenu();
	}
	
	/// <summary>
	/// id follows loot_type: 0 reads the Shield entry, 1 Weapon and 2 Armor, each showing its own
	/// stat, while any other id leaves loot null. Tier 1 fades the preview out instead.
	/// </summary>
	private void ShowPrevItem(int id, int tier)
	{
		
		
		if (tier == 1)
		{
			StartCoroutine(tween.use.alpha(prevLootIndicator, 0, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootIcon, 0, 0.1f, true));
			
			StartCoroutine(tween.use.alpha(prevLootLevel, 0, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootValue, 0, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootName, 0, 0.1f, true));
			
		}else{
			heroLoot loot = null;
			
			if (id == 0)
			{
				loot = controller_inventory.Instance.lootDictionary["Shield"];
				
				prevLootIndicator.SetSprite("iconGUI_shield");
				prevLootValue.text = loot.sh.ToString();
			}else{
				if (id == 1)
				{
					loot = controller_inventory.Instance.lootDictionary["Weapon"];
					
					prevLootIndicator.SetSprite("hex_sword_1_1");
					
					prevLootValue.text = loot.at.ToString();
				}else if (id == 2){
					loot = controller_inventory.Instance.lootDictionary["Armor"];
					
					prevLootIndicator.SetSprite("hex_aid");
					
					prevLootValue.text = loot.hp.ToString();
				}
			}
			
			prevLootName.text = loot.nameID;
			prevLootIcon.SetSprite(loot.iconID);
			
			// The level shown is one below the slot's tier; for example, tier 3 appends 2 to the
			// lower-cased word.
			prevLootLevel.text = (res.localization["words"]["ShopLevel"]).ToLower()+(tier - 1).ToString();
			
			
			StartCoroutine(tween.use.alpha(prevLootLevel, 1, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootValue, 1, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootName, 1, 0.1f, true));
			
			StartCoroutine(tween.use.alpha(prevLootIndicator, 1, 0.1f, true));
			StartCoroutine(tween.use.alpha(prevLootIcon, 1, 0.1f, true));
			
		}
		
	}
	
	public void closeMenu()
	{
		// closeMenu_end runs only when the "fadeMenu" clip finishes, so the menu stays until then.
		StartCoroutine(AnimationExtensions.Play(animation, "fadeMenu", closeMenu_end));
	}
	
	void closeMenu_end()
	{
		gameState.Instance.gameLayer = 0;
		gameVals.Instance.updateCoinPrice();
		
		gameVals.Instance.notAllowCardSelection = false;
		Destroy(gameObject);
	}
}

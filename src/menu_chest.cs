/*
 * Shows a chest reward popup that picks a shield, weapon or armor at random. It applies the
 * upgrade through controller_inventory and displays the item's name, icon and resulting value.
 * childStart positions the popup, blocks card selection and adds the big black field. After the
 * open clip, the chest falls. A click after 0.5 s fades the menu out, and closeMenu then restores
 * the layer and card selection.
 */
using UnityEngine;
using System.Collections;

public class menu_chest : base_menu
{	
	#region Variables
		public tk2dTextMesh leib_name;
		public tk2dSprite iconSprite;
		public tk2dSprite indicatorSprite;
		public tk2dTextMesh levelTxt;
		public GameObject fallingChest;
		
	#endregion
		
	#region Initialization
		public override void childStart(){
			gameObject.transform.position = new Vector3(320, 500f, -61f);
			gameVals.Instance.notAllowCardSelection = true;
			
			SetItem();
			guiController.Instance.AddBigBlackField();
		}

		public void SetItem(){
			// With int bounds, Random.Range excludes the maximum, so id is 0, 1 or 2.
			int id = Random.Range(0, 3);
			heroLoot loot = null;
			int val = 0, val_base = 0, later_id = 0;
			string[] pt1 = new string[2];
			string pt = string.Empty;
			
			if(id == 0) {//SHIELD
				gameVals.Instance.GetItemToShopFromArray("shields", out later_id);
				// Each description splits on '|': part 0 is the icon sprite name and part 1 is the
				// display name.
				pt = res.lootDescriptions["shields"][later_id];
				pt1 = pt.Split('|');
				indicatorSprite.SetSprite("iconGUI_shield");
				loot = controller_inventory.Instance.lootDictionary["Shield"];
				val_base = loot.sh;
				// The displayed level is the base plus the bonus, so a base of 4 with a bonus of 2
				// shows 6.
				val = gameVals.Instance.shieldValue;
				controller_inventory.Instance.upgradeShield(val, pt1[0], pt1[1]);
			}else if(id == 1){//SWORD
				gameVals.Instance.GetItemToShopFromArray("weapons", out later_id);
				pt = res.lootDescriptions["weapons"][later_id];
				pt1 = pt.Split('|');
				indicatorSprite.SetSprite("hex_sword_1_1");
				loot = controller_inventory.Instance.lootDictionary["Weapon"];
				val_base = loot.at;
				// The weapon bonus is fixed at 1 and the armor bonus at 15.
				val = 1;
				controller_inventory.Instance.upgradeSword(val, pt1[0], pt1[1]);
			}else if(id == 2){//Medpack
				gameVals.Instance.GetItemToShopFromArray("armors", out later_id);
				pt = res.lootDescriptions["armors"][later_id];
				pt1 = pt.Split('|');
				indicatorSprite.SetSprite("hex_aid");
				loot = controller_inventory.Instance.lootDictionary["Armor"];
				val_base = loot.hp;
				val = 15;
				controller_inventory.Instance.upgradeArmor(val, pt1[0], pt1[1]);
			}
			
			leib_name.text = pt1[1];
			leib_name.maxChars = pt1[1].Length;
			leib_name.Commit();
			
			levelTxt.text = (val_base + val).ToString();
			levelTxt.maxChars = levelTxt.text.Length;
			levelTxt.Commit();
			
			iconSprite.SetSprite(pt1[0]);
			
			StartCoroutine(animation.Play("openMenu_left", menuOpened));
		}
		
		public override void exitMenu(){
			// A destroyed Unity object compares equal to null, so a late call after closeMenu does
			// nothing.
			if(this == null) return;
			StartCoroutine(animation.Play("fadeMenu", closeMenu));
		}
		
		public void menuOpened(){
			if(this != null)
				StartCoroutine(fallingChest.animation.Play("fallingChest", chestFallen));
			
			StartCoroutine(coUpdate());
		}
		
		public void chestFallen(){
			// Sets the game layer to this menu's gameLayer value, but only after the fall clip
			// ends.
			gameState.Instance.gameLayer = gameLayer;
		}


		
		private IEnumerator coUpdate(){
			// Clicks in the first half second after opening are ignored.
			yield return new WaitForSeconds(0.5f);
			while(true){
				if(Input.GetMouseButtonDown(0))
					exitMenu();
				yield return 0;
			}
		}
		
		public void closeMenu(){
			guiController.Instance.DeleteBigBlackField();
			//end game_layer
			gameState.Instance.gameLayer--;	
			
			gameVals.Instance.notAllowCardSelection = false;
			
			Destroy(this.gameObject);
		}
	#endregion	
}

/*
 * heroLoot holds hit points, shield, attack and an icon id for one equipment slot.
 * controller_inventory is a singleton that seeds empty "Weapon", "Shield" and "Armor" entries with
 * zero stats and the "loot_void" icon in Start. generateCells builds three inventory cells down
 * the left side, and OnDisable drops their references.
 */
using UnityEngine;
using System.Collections.Generic;

public class heroLoot{

	public int hp;
	public int sh;
	public int at;

	public string nameID;
	public string iconID;

	/// <summary>
	/// nameID is not set here and stays null until assigned elsewhere.
	/// </summary>
	public heroLoot(int hp, int sh, int at, string iconID){
		this.hp = hp;
		this.sh = sh;
		this.at = at;
		this.iconID = iconID;
	}

}

public class controller_inventory : MonoBehaviour {
	public static controller_inventory Instance;

	public int shieldTIER = 0;
	public int weaponTIER = 0;
	public int armorTIER = 0;

	public Dictionary<string, heroLoot> lootDictionary = new Dictionary<string, heroLoot> ();

	public List<inventory_cell> inv_cells = new List<inventory_cell>();

	public void upgradeShield(int sh, string sprID, string nameID){
		
	}

	public void upgradeSword(int at, string sprID, string nameID) {
		
	}

	public void upgradeArmor(int hp, string sprID, string nameID) {
		
	}

	void Awake () {
		Instance = this;
	}

	void Start(){
		lootDictionary.Add ("Weapon", new heroLoot(0, 0, 0, "loot_void"));
		lootDictionary.Add ("Shield", new heroLoot(0, 0, 0, "loot_void"));
		lootDictionary.Add ("Armor", new heroLoot(0, 0, 0, "loot_void"));
	}

	void OnEnable(){

	}

	public void generateCells(){
		// Cells are 83 units apart (y 905, 822, 739); cell i is given the ARTIFACT_TYPE whose
		// underlying value is i.
		for(int i = 0; i < 3; i++){
			GameObject cell = Instantiate(res.gamePrefabs["cell_inventory"], new Vector3(56, 905 - i * 83, 30), Quaternion.identity) as GameObject; 
			inventory_cell c = cell.GetComponent<inventory_cell>();
			c.iniCell((ARTIFACT_TYPE)i); 
			inv_cells.Add(c);
		}
	}

	void OnDisable(){
		inv_cells.Clear();
	}
}

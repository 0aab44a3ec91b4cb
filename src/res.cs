/*
 * Static, process-wide storage for game data: dictionaries and lists that other classes fill and
 * read directly, such as the localization tables, the dungeon list, hero and monster records and
 * named object pools. Nothing in this class adds or validates entries, so a dictionary lookup by a
 * key that was never added throws KeyNotFoundException. The three methods are effect callbacks
 * that receive a spawned object; two start a fade clip on it and one only renames it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class res {

    /// <summary>
    /// Static fields rather than constants, so any code can reassign them at runtime.
    /// </summary>
    public static string color_greenID = "^C63ff1eff";
    public static string color_whiteID = "^Cffffffff";
    public static string color_greyID = "^C818181ff";
    public static string color_blueID = "^C12abfbff";
    public static string color_redID = "^Cec2c00ff";
    public static string color_brownID = "^C664628FF";

    public static List<perk> perks = new List<perk>();
	
	public static List<Hashtable> artifacts = new List<Hashtable>(); 	
	public static List<Hashtable> artifactPerks = new List<Hashtable>();  

    public static List<Hashtable> spoilsList = new List<Hashtable>();    
	
	public static List<Hashtable> dungeonTraits = new List<Hashtable>(); 
			
	public static Dictionary<string, Hashtable> artifactPerks_dict = new Dictionary<string, Hashtable>();  	
		
	public static Dictionary<string, Hashtable> heroPerksDescription = new Dictionary<string, Hashtable>();

    public static Dictionary<string, Hashtable> HeroPerks = new Dictionary<string, Hashtable>();                                                                                     
    public static List<string> AllowedHeroPerksId = new List<string>(); 
   
    public static Dictionary<string, Dictionary<string, CraftReceiptClass>> CraftReceipts = new Dictionary<string, Dictionary<string, CraftReceiptClass>>();
	public static Dictionary<string, Hashtable> craftLoot = new Dictionary<string, Hashtable>();

    public static Dictionary<string, Hashtable> InhibitorsHash = new Dictionary<string, Hashtable>(); 
	public static Dictionary<string, List<Hashtable>> quest_description = new Dictionary<string, List<Hashtable>>();
	
	// DUNGEON(ID) -> ParamsID(dungeonBiom, lootEndWave, ...) -> VALUES(2,4raw)
	public static Dictionary<string, Dictionary<string, Hashtable>> dungeonSpecs = new Dictionary<string, Dictionary<string, Hashtable>>();

	public static Dictionary<string, Hashtable> dungeonItems = new Dictionary<string, Hashtable>(); // k:itemID v:Params
    public static List<ItemSpoil> dungeonItems_List = new List<ItemSpoil>();

	public static Dictionary<string, GameObject> gamePrefabs = new Dictionary<string, GameObject>(); // k:prefabName v:prefabData	
	public static Dictionary<string, GameObject> menus = new Dictionary<string, GameObject>(); // k:navigation && stuff
		
	/// <summary>
	/// Iterated in full by dungeon_infoClass when it checks for newly available heroes.
	/// </summary>
	public static Dictionary<int, heroValues> heroes = new Dictionary<int, heroValues>(); // k:id v:heroValues
    public static List<heroValues> heroesList = new List<heroValues>();
	
	public static Dictionary<string, monsterValues> monsters = new Dictionary<string, monsterValues>(); // k:monsterid v:monsterValsdb
	public static Dictionary<string, List<monsterValues>> monstersBiom = new Dictionary<string, List<monsterValues>>(); // k:monsterid v:monsterValsdb
    public static List<monsterValues> monstersList = new List<monsterValues>();

	public static Dictionary<string, deck_cardInfo> deck_cardInfos = new Dictionary<string, deck_cardInfo>();
	
	
	/// <summary>
	/// List position doubles as the progress index: dungeon_infoClass indexes this list with
	/// globalVals.dungeon_current to open the next entries.
	/// </summary>
	public static List<dungeon_infoClass> dungeonInfos = new List<dungeon_infoClass>();
	
	/// <summary>
	/// Outer key is a table name and inner key an entry; dungeon names are read as
	/// localization["dungeon_names"][id].
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> localization 	= new Dictionary<string, Dictionary<string, string>>(); // k:textId-> v:localized	
	public static Dictionary<string, Dictionary<int, string>> lootDescriptions 	= new Dictionary<string, Dictionary<int, string>>(); // k:textId-> v:localized	    	
     
	public static Dictionary<string, tk2dSpriteCollectionData> spriteAtlas = new Dictionary<string, tk2dSpriteCollectionData>(); //k:atlasname v:AtlasData 
	
	/// <summary>
	/// Keyed by pool name; resIndicator spawns and returns its objects through the resIndicator
	/// entry, which must be registered before the first indicator is created.
	/// </summary>
	public static Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();

	public static Dictionary<string, AudioClip> music = new Dictionary<string, AudioClip>(); //k:musicName

	public static Dictionary<string, string[]> dungeonMonsters = new Dictionary<string, string[]>();

	public static List<string> TraitsListIds = new List<string>();	
    public static Dictionary<string, Hashtable> traitsDescription = new Dictionary<string, Hashtable>();
    public static Dictionary<string, Hashtable> heroSkillsDescription = new Dictionary<string, Hashtable>();

    public static Dictionary<string, Hashtable> items = new Dictionary<string, Hashtable>(); //k:itemid_SOURCE v:param_source vs k:itemid_SOURCE v:sprite_source

    
	public static Dictionary<string, bool> monsterCardDescriptionVals = new Dictionary<string, bool>(); // if new card opened -> descriptions become available

	
	
	/// <summary>
	/// res is static and cannot run coroutines itself, so the clip coroutine is hosted by the
	/// gameState singleton. The target needs a poolHandler component, whose ReturnToPool is passed
	/// to the clip call; without one, accessing the method throws NullReferenceException.
	/// </summary>
	public static void initAction_crossFinger(GameObject target) {
		gameState.Instance.StartCoroutine(target.animation.Play("popUp_fade", target.GetComponent<poolHandler>().ReturnToPool));
		target.name = "crossFinger";
	}
	
	/// <summary>
	/// Same steps as initAction_crossFinger.
	/// </summary>
	public static void startAction_crossFinger(GameObject target) {
		gameState.Instance.StartCoroutine(target.animation.Play("popUp_fade", target.GetComponent<poolHandler>().ReturnToPool));
		target.name = "crossFinger";
	}
	
	/// <summary>
	/// Only renames the object; no clip or pool return is started here.
	/// </summary>
	public static void initAction_dustEffect(GameObject target) {
		target.name = "dust";		
	}
}

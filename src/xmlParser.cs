/*
 * Loads game content from XML text assets under Resources into dictionaries, lists, Hashtables and
 * typed objects. Each loader builds a Resources path, which is often prefixed with the current
 * gameState language. It loads that path as a TextAsset, parses the text with XmlDocument, and
 * then walks either every element with one tag name or the two levels of children under a named
 * root. Any attribute not guarded by HasAttribute is required: when it is missing, the indexer
 * returns null and reading .Value throws NullReferenceException. Several loaders also push what
 * they read into collections on res or globalVals, and the craft and quest loaders merge in values
 * read back through ES2.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml; // needed for xml parser
using System.Linq;

/// <summary>
/// Holds no parsed state of its own. Every Load method parses its file again and returns new
/// collections, so calling one twice costs a second parse. For loaders that also add to res or
/// globalVals collections, a second call appends the same entries again.
/// </summary>
public class xmlParser : MonoBehaviour {

	/// <summary>
	/// Backing field for Instance. It is null until Instance is first read, and null again after
	/// OnApplicationQuit.
	/// </summary>
	private static xmlParser instance;
	
	/// <summary>
	/// Only this getter assigns the field. A component placed in a scene by hand is not returned
	/// here; the first access instead builds a new GameObject named xmlParser and adds this
	/// component to it.
	/// </summary>
	public static xmlParser Instance { 
		get {
			if (instance == null) {
				instance = new GameObject("xmlParser").AddComponent<xmlParser>();
			}
			return instance;
		}
	}

	public void OnApplicationQuit()
	{
		// Clears the static reference at quit, so any later Instance access creates a new object
		// rather than reusing the old one.
		instance = null;
	}

	public void Start (){}

	/// <summary>
	/// Builds heroValues for every hero element in the language-specific heroes file. Each hero is
	/// keyed by its zero-based position in document order. Returns null, not an empty dictionary,
	/// when the file has no hero elements, so callers must check for null.
	/// </summary>
	public Dictionary<int, heroValues> LoadHeroInfo() {
	
				Dictionary<int, heroValues> heroData = new Dictionary<int, heroValues>();				

				// The language's ToString text becomes a folder name. For example, a language
				// printing as EN gives the path Data/EN/heroes.
				string filename = "Data/"+gameState.Instance.language.ToString()+"/heroes";
				XmlDocument getxmltext = new XmlDocument();
				TextAsset getlvltext = new TextAsset();
				// Resources.Load returns null when no asset exists at the path, and the .text read
				// on the next line then throws NullReferenceException. The TextAsset created on
				// the line above is simply overwritten.
				getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
				getxmltext.LoadXml(getlvltext.text);
				// GetElementsByTagName finds hero elements at any depth and returns them in
				// document order. That order decides each hero's key.
				XmlNodeList heroItemList = getxmltext.GetElementsByTagName("hero");
	
				if (heroItemList.Count==0) {
						Debug.Log("No heroes available to load");
						return null;
				}

				string name;
				string spriteID;
				string classIconID;
				string cardShadowID;
				string cardSpriteID;
				int health;
				int damage;
				float speed;
				int armor;
				float durability;
				float accuracy;
				float crit;
				float resist;
				string type;
				int magic;
				string description;
				int index = 0;
				int currentLevel;
				string startPerkId;
				string choosesBarrier;

				// Every attribute read in this loop is required. A single missing one throws and
				// stops the whole load partway through.
				foreach (XmlElement node in heroItemList) {

						startPerkId = node.Attributes["flaw"].Value;
						name = node.Attributes["name"].Value;
						spriteID = node.Attributes["sprID"].Value;
						classIconID = node.Attributes["sprClassIconID"].Value;
						cardShadowID = node.Attributes["sprCardShadowID"].Value;
						cardSpriteID = node.Attributes["sprCardID"].Value;
						choosesBarrier = node.Attributes["ChooseBarrier"].Value;
						description = node.Attributes["DESCRIPTION"].Value;
						type = node.Attributes["TYPE"].Value;
						health = Convert.ToInt32(node.Attributes["HP"].Value);
						damage = Convert.ToInt32(node.Attributes["AT"].Value);
						// Floats are parsed with the invariant culture, so a value written as 1.5
						// reads the same on any device locale. Integers go through Convert.ToInt32
						// with the current culture.
						speed = Convert.ToSingle(node.Attributes["SP"].Value, System.Globalization.CultureInfo.InvariantCulture);
						armor = Convert.ToInt32(node.Attributes["ARMOR"].Value);
						magic = Convert.ToInt32(node.Attributes["MN"].Value);
						durability = Convert.ToSingle(node.Attributes["DURABILITY"].Value, System.Globalization.CultureInfo.InvariantCulture);
						// currentLevel is set to the hero's position in the file. For example, the
						// third hero element gets key 2 and currentLevel 2.
						currentLevel = index;
						accuracy = Convert.ToSingle(node.Attributes["ACCURACY"].Value, System.Globalization.CultureInfo.InvariantCulture);
						crit = Convert.ToSingle(node.Attributes["CRIT"].Value, System.Globalization.CultureInfo.InvariantCulture);
						resist = Convert.ToSingle(node.Attributes["RESIST"].Value, System.Globalization.CultureInfo.InvariantCulture);

						//-----------------PROCESS--------------------------
						heroData.Add(index, new heroValues (name, spriteID, classIconID, 
												   cardShadowID, health, 
												   damage, speed, magic, 
												   armor, durability, accuracy, 
												   crit, resist, type, 
												   currentLevel, cardSpriteID, 
												   description, startPerkId, 
												   choosesBarrier));
						
						//add hero to the list
						res.heroesList.Add(heroData[index]);
						// The increment comes after both Adds, so a hero's dictionary key, its
						// currentLevel and its res.heroesList entry all come from the same index
						// value.
						index++;				
				}

				Debug.Log ("HEROES LOADED: " + heroItemList.Count);

				return heroData;
		}

	/// <summary>
	/// Builds card definitions keyed by the id attribute from deck_card elements. When an id
	/// repeats, the earlier card is removed and the later one kept, so the last card in the
	/// document wins. The log line still counts every element, duplicates included.
	/// </summary>
	public Dictionary<string, deck_cardInfo> loadDeckCards() {
				
				Dictionary<string, deck_cardInfo> deck_cards = new Dictionary<string, deck_cardInfo>();				

				string filename = "Data/"+gameState.Instance.language.ToString()+"/deck_cards";
								XmlDocument getxmltext = new XmlDocument();
								TextAsset getlvltext = new TextAsset();
								getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
								getxmltext.LoadXml(getlvltext.text);
								XmlNodeList cardList = getxmltext.GetElementsByTagName("deck_card");
						if (cardList.Count==0) {
								Debug.Log("No cards available to load");
								return null;
						}
				
				
				string id;
				string name;
				string type;
				string spriteID;
				string description;
				int price;
				string usedON;
				
				int localTimer = 0;
				bool localEnabled = true;
				bool localTimeLine = false;
				int localGoldPrice = 0;

				foreach (XmlElement node in cardList) {

			// Declared inside the loop, so every card starts with monsterKilled true unless its
			// own attribute sets it.
			bool localMonKill = true;

						
						id = node.Attributes["id"].Value;
						name = node.Attributes["name"].Value;
						type = node.Attributes["type"].Value;
						spriteID = node.Attributes["sprID"].Value;
						description = node.Attributes["description"].Value;
						price = Convert.ToInt32(node.Attributes["price"].Value);
						localGoldPrice = Convert.ToInt32(node.Attributes["goldPrice"].Value);
						usedON = node.Attributes["usedON"].Value;

						// Convert.ToBoolean accepts True or False in any letter case. It throws
						// FormatException for anything else, such as 1 or yes.
						localEnabled = Convert.ToBoolean(node.Attributes["enabled"].Value);

				if(node.HasAttribute("timeHold")){
						localTimer = Convert.ToInt32(node.Attributes["timeHold"].Value);
				}

				if(node.HasAttribute("timeLine")){
						localTimeLine = Convert.ToBoolean(node.Attributes["timeLine"].Value);
				}

				// vars maps each variable name to either a bool or a float. Hashtable keeps no
				// order, so varsList records the names in reading order: bool1, value1, bool2,
				// value2, bool3, value3.
				Hashtable vars = new Hashtable(); //AC which do + types
				List<string> varsList = new List<string>();

				// Only the suffixes 1 to 3 are checked. An attribute such as bool4 or value4 is
				// ignored.
				for (int i = 1; i < 4; i++)
				{
					if(node.HasAttribute("bool"+i)){
						// Each entry has the form name_value. For example, bool1="stun_true" adds
						// stun -> true. Only the first two pieces are read, so a name with an
						// underscore, such as a_b_true, sends "b" to Convert.ToBoolean, which
						// throws. Using the same name in two attributes makes Hashtable.Add throw.
						string[] boolChunk = node.Attributes["bool"+i].Value.Split('_');
						vars.Add(boolChunk[0], Convert.ToBoolean(boolChunk[1]));
						varsList.Add(boolChunk[0]);
					}
					if(node.HasAttribute("value"+i)){
						string[] valueChunk = node.Attributes["value"+i].Value.Split('_');
						// Same split as above, but the value is a float read with the invariant
						// culture. For example, value2="heal_2.5" adds heal -> 2.5f.
						vars.Add(valueChunk[0], Convert.ToSingle(valueChunk[1], System.Globalization.CultureInfo.InvariantCulture));
						varsList.Add(valueChunk[0]);
					}
				}

						//get kill monsters attribute
						if(node.HasAttribute("monsterKilled")){
								localMonKill = Convert.ToBoolean(node.Attributes["monsterKilled"].Value);
						}

						// actionTYPE is required and is passed through as a raw string.
						string actionID = node.Attributes["actionTYPE"].Value;
						
						// Removing the old entry first lets the Add below replace a card with a
						// repeated id, where Dictionary.Add alone would throw ArgumentException.
						if(deck_cards.ContainsKey(node.Attributes["id"].Value))
								deck_cards.Remove(node.Attributes["id"].Value);
						
						deck_cards.Add(node.Attributes["id"].Value, new deck_cardInfo(id, name, type, spriteID, description, price, usedON, vars, varsList, actionID, localMonKill, localEnabled, localTimeLine, localGoldPrice, localTimer));
				}

					Debug.Log("card LOADED: " + cardList.Count);
					return deck_cards;
			}

	/// <summary>
	/// Builds monsterValues keyed by each monster's id attribute. Unlike the card loader, this one
	/// throws ArgumentException on a repeated id. Returns null when the file has no monster
	/// elements.
	/// </summary>
	public Dictionary<string, monsterValues> LoadMonsterInfo() {
		
		Dictionary<string, monsterValues> monsterData = new Dictionary<string, monsterValues>();				

		string filename = "Data/"+gameState.Instance.language.ToString()+"/monsters";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList monsterItemList = getxmltext.GetElementsByTagName("monster");
		
		if (monsterItemList.Count==0) {
			Debug.Log("No monsters available to load");
			return null;
		}
		
		
		string name="";
		string spriteID="";
		float modHP = 0f;//привязано к HP
		float modAT = 0f;//привязано к AT
		string monsterBiom = "Forest";

		float modSH = 0f;//привязано к SH
		float chance = 0f;

		DAMAGETYPE damageType;
		int arrStep = 0;

		foreach (XmlElement node in monsterItemList) {

			List<float> attributes = new List<float>();

			name = node.Attributes["name"].Value;
			spriteID = node.Attributes["sprID"].Value;
			modHP = Convert.ToSingle(node.Attributes["modHP"].Value, System.Globalization.CultureInfo.InvariantCulture);

			if(node.HasAttribute("modAT")){
				modAT = Convert.ToSingle(node.Attributes["modAT"].Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			if(node.HasAttribute("modSH")){
				modSH = Convert.ToSingle(node.Attributes["modSH"].Value, System.Globalization.CultureInfo.InvariantCulture);
			}


			// Enum.Parse is case-sensitive here. damageType must match a DAMAGETYPE member name
			// exactly, or a defined number, or it throws ArgumentException.
			damageType = (DAMAGETYPE)Enum.Parse(typeof(DAMAGETYPE), node.Attributes["damageType"].Value);


			// attributes is an underscore-separated list of floats of any length, parsed with the
			// invariant culture. An empty piece, as in "10__5", throws FormatException.
			string[] chunk_attributes = node.Attributes["attributes"].Value.Split('_');
			
			foreach (string attr in chunk_attributes) {
				attributes.Add(Convert.ToSingle(attr, System.Globalization.CultureInfo.InvariantCulture));
			}
			// attack_rate is always appended as the last element. For example, attributes="10_5_2"
			// with attack_rate="1.5" gives [10, 5, 2, 1.5]. Consumers reading by index depend on
			// this order.
			attributes.Add(Convert.ToSingle(node.Attributes["attack_rate"].Value, System.Globalization.CultureInfo.InvariantCulture));


			if(node.HasAttribute("monsterBiom")){
				monsterBiom = node.Attributes["monsterBiom"].Value;
			}

			if(node.HasAttribute("chance")){
				chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
			}

			List<string> MonsterTraitsStructure = new List<string>();

			string MonsterWeapon = string.Empty;
			List<string> MonsterDeathSounds = new List<string>();

			if(node.HasAttribute("sounds")){
				// Sound names are separated by '#', unlike most lists in these files, which use
				// '_'. With no sounds attribute the list stays empty.
				string[] monsterSoundsTMP = node.Attributes["sounds"].Value.Split('#');
				foreach(string msnd in monsterSoundsTMP){
					MonsterDeathSounds.Add(msnd);
				}
			}



			/////////////////////////////////////////WEAPON///////////////////////////////////////////////
			if(node.HasAttribute("weapon")){
				MonsterWeapon = node.Attributes["weapon"].Value;
			}
			////////////////////////////////////////////////////////////////////////////////////////////

			///////////////////////////////////MVARIOUS TRAITS///////////////////////////////////////////
			if(node.HasAttribute("traits")){

				// Trait names are separated by '_' and stored as strings, unparsed. With no traits
				// attribute the list stays empty.
				string[] monsterTraits = node.Attributes["traits"].Value.Split('_');
				foreach(string monTrait in monsterTraits){
					MonsterTraitsStructure.Add(monTrait);
				}
			}
			////////////////////////////////////////////////////////////////////////////////////////////
		//-----------------PROCESS--------------------------

			monsterData.Add(node.Attributes["id"].Value, new monsterValues(node.Attributes["id"].Value, name, spriteID, (float)modHP, modAT, damageType, modSH, attributes, chance, monsterBiom, ref MonsterTraitsStructure, MonsterWeapon, MonsterDeathSounds));

			arrStep++;
			MonsterTraitsStructure.Clear();
		}
		
		Debug.Log("monsters LOADED: " + monsterItemList.Count);
		
		return monsterData;
	}

	/// <summary>
	/// Maps each trait id to a Hashtable with the keys "id", "Name" (capital N) and "sprID". It
	/// also appends every id to res.TraitsListIds in document order. Returns null when the file has
	/// no trait elements.
	/// </summary>
	public Dictionary<string, System.Collections.Hashtable> LoadTraitsInfo(){
		
		Dictionary<string, System.Collections.Hashtable> traitsData = new Dictionary<string, System.Collections.Hashtable>();				
		
		string filename = "Data/"+gameState.Instance.language.ToString()+"/traits";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList traitsItemList = getxmltext.GetElementsByTagName("trait");
		
		if (traitsItemList.Count==0) {
			Debug.Log("No traits available to load");
			return null;
		}
		
		string name;
		string spriteID;
		string id;

		foreach (XmlElement node in traitsItemList) {
			
			// id is used both as the dictionary key and as a value inside the Hashtable. A
			// repeated id makes traitsData.Add throw before res.TraitsListIds receives it.
			id = node.Attributes["id"].Value;
			name = node.Attributes["name"].Value;
			spriteID = node.Attributes["sprID"].Value;
			
			//-----------------PROCESS--------------------------
			System.Collections.Hashtable values = new System.Collections.Hashtable();
			values.Add("id", id);
			values.Add("Name", name);
			values.Add("sprID", spriteID);
			
			traitsData.Add(id, values);

			//add trait to the list
			res.TraitsListIds.Add(id);
		}
		
		Debug.Log("traits LOADED: " + traitsItemList.Count);
		
		return traitsData;
	}
///////////////////////////////////////PERKS////////////////////////////////////////////////////////////////////
	public List<perk> LoadPerksInfo() {
		
		// Returns perks as a list in document order, with no check for repeated perkID values. The
		// sprite attribute here is spelled sprId, with a lower-case d, unlike the sprID used by
		// other loaders. This loader writes no count to the log.
		List<perk> perkInfo = new List<perk> ();				

		string filename = "Data/"+gameState.Instance.language.ToString()+"/gamePerks";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList perksItemList = getxmltext.GetElementsByTagName("perk");
		
		if (perksItemList.Count==0) {
			Debug.Log("No skills available to load");
			return null;
		}

		string name;
		string perk_id;
		string description;
		string spriteID;
		

		foreach (XmlElement node in perksItemList) {

			perk_id = node.Attributes["perkID"].Value;
			name = node.Attributes["name"].Value;
			spriteID = node.Attributes["sprId"].Value;
			description = node.Attributes["description"].Value;

			perkInfo.Add(new perk(spriteID, name, perk_id, description));

		}

		return perkInfo;
	}
	///////////////////////////////////////ARTIFACTS////////////////////////////////////////////////////////////////////
	public void LoadArtifactsData() {
		
		// This path has no language folder, so artifacts are shared across languages. Nothing is
		// returned; each artifact exists only through what the Artifact constructor does with its
		// Hashtable.
		string filename = "Data/artifacts";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList artifactList = getxmltext.GetElementsByTagName("artifact");
		
		if (artifactList.Count==0) {
			Debug.Log("No artifacts available to load");
			return;
		}

		ARTIFACT_TYPE artifact_Type;
		string val;
		string trait;
		int heroID;
		int dungeonID;
		int artifactID;
		int artifactLevel;
		bool isblocked = false;

		foreach (XmlElement node in artifactList) {
			
			// Must name an ARTIFACT_TYPE member exactly, or Enum.Parse throws ArgumentException.
			artifact_Type = (ARTIFACT_TYPE)Enum.Parse(typeof(ARTIFACT_TYPE), node.Attributes["artifact_Type"].Value);
			val = node.Attributes["val"].Value;
			trait = node.Attributes["trait"].Value;
			heroID = Convert.ToInt32(node.Attributes["heroID"].Value);
			dungeonID = Convert.ToInt32(node.Attributes["dungeonID"].Value);
			artifactID = Convert.ToInt32(node.Attributes["artifactID"].Value);
			artifactLevel = Convert.ToInt32(node.Attributes["artifactLevel"].Value);
			// Convert.ToBoolean accepts only True or False, in any letter case.
			isblocked = Convert.ToBoolean(node.Attributes["isblocked"].Value);


			System.Collections.Hashtable artifactData = new System.Collections.Hashtable();
			artifactData.Add("artifact_Type", artifact_Type);
			artifactData.Add("val", val);
			artifactData.Add("trait", trait);
			artifactData.Add("heroID", heroID);
			artifactData.Add("dungeonID", dungeonID);
			artifactData.Add("artifactID", artifactID);
			artifactData.Add("artifactLevel", artifactLevel);
			artifactData.Add("isblocked", isblocked);


			// These five entries are fixed numbers and strings, not read from XML, so every
			// artifact starts with the same progress value, reagent, reagent price and gold price
			// settings.
			artifactData.Add("artifactLevelProgress", 1);
			artifactData.Add("artifact_reagentID", "crystall_0");
			artifactData.Add("artifact_reagentPrice", 3);
			artifactData.Add("artifact_goldPrice", 200);
			artifactData.Add("artifact_goldPriceMod", 20);


	
			// The new object is not stored in this method, so any effect of loading an artifact
			// comes from inside the Artifact constructor.
			new Artifact(artifactData);
			
		}

		Debug.Log("Artifacts LOADED: " + artifactList.Count);
	}

	/// <summary>
	/// Returns one Hashtable per artifactPerk element, in document order. Returns null when the
	/// file has none.
	/// </summary>
	public List<System.Collections.Hashtable> LoadArtifactPerksData() {

		List<System.Collections.Hashtable> _artifactPerksData = new List<System.Collections.Hashtable> ();				
		
		string filename = "Data/"+gameState.Instance.language.ToString()+"/artifactPerks";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList artifactPerksItemList = getxmltext.GetElementsByTagName("artifactPerk");
		
		if (artifactPerksItemList.Count==0) {
			Debug.Log("No artifactPerks available to load");
			return null;
		}
		
		string perkID;
		string name;
		string description;
		string trigger;
		string artifact;
		float chance;
		float maxVal;

		foreach (XmlElement node in artifactPerksItemList) {
			
			perkID = node.Attributes["perkID"].Value;
			name = node.Attributes["name"].Value;
			description = node.Attributes["description"].Value;
			trigger = node.Attributes["trigger"].Value;
			// The plural artifacts attribute is stored under the singular key "artifact", as one
			// raw string with no splitting.
			artifact = node.Attributes["artifacts"].Value;
			
			string valChunk = node.Attributes["perkVal"].Value;

			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
			maxVal = Convert.ToSingle(node.Attributes["maxVal"].Value, System.Globalization.CultureInfo.InvariantCulture);

			// perkVal is an underscore-separated list of floats. For example, "0.1_0.25" becomes a
			// List<float> of [0.1, 0.25], stored under "perkVal".
			string[] chunk_attributes = valChunk.Split('_');

			List<float> _values = new List<float>();
			
			foreach (string attr in chunk_attributes) {
				_values.Add(Convert.ToSingle(attr, System.Globalization.CultureInfo.InvariantCulture));
			}

			System.Collections.Hashtable local_hash = new System.Collections.Hashtable();
			local_hash.Add("perkID", perkID);
			local_hash.Add("name", name);
			local_hash.Add("description", description);
			local_hash.Add("trigger", trigger);
			local_hash.Add("artifact", artifact);
			local_hash.Add("perkVal", _values);
			local_hash.Add("chance", chance);
			local_hash.Add("maxVal", maxVal);

			_artifactPerksData.Add(local_hash);

		}

		Debug.Log("ArtifactPerks LOADED: " + artifactPerksItemList.Count);
		return _artifactPerksData;
	}
	///////////////////////////////////////LOCALIZATION////////////////////////////////////////////////////////////////////
	public Dictionary<string, Dictionary<string, string>> LoadLocalizationText() {
		
		// Returns section name -> (item id -> text). Unlike the tag-based loaders, there is no
		// empty check: a root with no children yields an empty dictionary, not null.
		Dictionary <string, Dictionary<string, string>> localText = new Dictionary<string, Dictionary<string, string>> ();				

		string filename = "Data/"+gameState.Instance.language.ToString()+"/localization";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		// SelectSingleNode returns null if the root element is not named localization. The
		// ChildNodes read on the next line then throws.
		XmlNode localizationItemList2 = getxmltext.SelectSingleNode("localization");

		XmlNodeList all_Childs = localizationItemList2.ChildNodes;
		// Each child of the root is a section, keyed by its element name. Two sections with the
		// same name make localText.Add throw.
		foreach(XmlNode node in all_Childs){//UI sections
			string classLabel = node.Name;

			string data_id = "none";
			string data_name = "none";
			Dictionary<string, string> data = new Dictionary<string, string>();

			// The foreach casts every child to XmlElement, so an XML comment inside a section
			// throws InvalidCastException.
			foreach (XmlElement childNode in node.ChildNodes) {//all text_items
				data_id = childNode.Attributes["id"].Value;
				data_name = childNode.Attributes["name"].Value;
				// A repeated id within one section throws ArgumentException. The same id in
				// different sections is allowed.
				data.Add(data_id, data_name);
			}
			
			localText.Add(classLabel, data);
		}

		return localText;
	}
	///////////////////////////////////////DUNGEON_INFO////////////////////////////////////////////////////////////////////
	public List<dungeon_infoClass> LoadDungeonInfo() {
		
		// Reads globalMap as two levels: group elements whose names are never read, and entry
		// elements inside them. Every entry becomes a dungeon_infoClass in document order across
		// all groups. The path has no language folder.
		List<dungeon_infoClass> localInfo = new List<dungeon_infoClass> ();				

		string filename = "Data/globalMap";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);

		XmlNode dungeonItemList = getxmltext.SelectSingleNode("globalMap");

		XmlNodeList all_Childs = dungeonItemList.ChildNodes;
		int localID = 0;
		int heartPrice = 0;
		int level = 0;
		string localBiom = string.Empty;
		string localBossName = string.Empty;
		
		string localDungeonType = string.Empty;
		string localBonus = string.Empty;
		string localBonusType = string.Empty;
		
		int itemLevel = 1;
		int autorepairLevel = 1;
		foreach(XmlNode node in all_Childs){
			
			XmlNodeList all_Childs2 = node.ChildNodes;
			
			foreach(XmlElement childNode in all_Childs2){
				// id, heartPrice, biom, i_l, a_l, dungeonTYPE, LVL_MOD, dungeonTraits,
				// dungeonTraitsLevels, rates, startMonsters, midMonsters, endMonsters,
				// keys_amount, MODS and monsterLevel are all required on every entry.
				localID = Convert.ToInt32(childNode.Attributes["id"].Value);

				heartPrice = Convert.ToInt32(childNode.Attributes["heartPrice"].Value);

				localBiom = childNode.Attributes["biom"].Value;

				if(childNode.HasAttribute("boss"))
					localBossName = childNode.Attributes["boss"].Value;


				//bonus
				if(childNode.HasAttribute("bonus")){
					// bonus has the form type#value. For example, "gold#50" sets localBonusType to
					// "gold" and localBonus to "50". A bonus with no '#' throws
					// IndexOutOfRangeException at the [1] read.
					string[] localBonusChunk = childNode.Attributes["bonus"].Value.Split('#');
					localBonus = localBonusChunk[1];
					localBonusType = localBonusChunk[0];
				}

				itemLevel = Convert.ToInt32(childNode.Attributes["i_l"].Value);

				autorepairLevel = Convert.ToInt32(childNode.Attributes["a_l"].Value);

				localDungeonType = childNode.Attributes["dungeonTYPE"].Value;

				level = Convert.ToInt32(childNode.Attributes["LVL_MOD"].Value);
				// dungeonTraits needs at least five underscore-separated booleans, read in a fixed
				// order: heal, attack, shield and fireball idols, then traps. For example,
				// "True_False_False_True_False" enables only the heal and fireball idols. Pieces
				// after the fifth are ignored; fewer than five throws IndexOutOfRangeException.
				string[] dArr = childNode.Attributes["dungeonTraits"].Value.Split('_');
				Hashtable d_traits = new Hashtable();
				d_traits.Add("idol_heal", Convert.ToBoolean(dArr[0]));
				d_traits.Add("idol_attack", Convert.ToBoolean(dArr[1]));
				d_traits.Add("idol_shield", Convert.ToBoolean(dArr[2]));
				d_traits.Add("idol_fireball", Convert.ToBoolean(dArr[3]));
				d_traits.Add("traps", Convert.ToBoolean(dArr[4]));

                // dungeonTraitsLevels may hold any number of integers. It is kept as its own list,
                // with no check that its length matches the five trait flags.
                string[] dArrLvls = childNode.Attributes["dungeonTraitsLevels"].Value.Split('_');
                List<int> d_traitsLvls = new List<int>();
                foreach (string r in dArrLvls)
                    d_traitsLvls.Add(Convert.ToInt32(r));

				// rates and MODS are split on '_' but passed on as raw string arrays, with no
				// number parsing here.
				string[] rateArr = childNode.Attributes["rates"].Value.Split('_');
				
				// The three monster attributes are passed as unsplit strings.
				string first = childNode.Attributes["startMonsters"].Value;
				string mid = childNode.Attributes["midMonsters"].Value;
				string last = childNode.Attributes["endMonsters"].Value;

                int key_Count = Convert.ToInt32(childNode.Attributes["keys_amount"].Value);

				string[] modArr = childNode.Attributes["MODS"].Value.Split('_');
				
				int globalLevel = Convert.ToInt32(childNode.Attributes["monsterLevel"].Value);
				localInfo.Add(new dungeon_infoClass(localID, modArr, localDungeonType, first, mid, last, localBossName, heartPrice, key_Count, level, localBiom, d_traits, d_traitsLvls, localBonus, localBonusType, rateArr, itemLevel, autorepairLevel, globalLevel));
				
			}
		}
		
		return localInfo;
		
	}
	
	
	///////////////////////////////////////LOOT////////////////////////////////////////////////////////////////////
	public Dictionary<string, Dictionary<int, string>> LoadLoot() {
		
		// Returns category element name -> (position -> "sprite|name"). Returns an empty
		// dictionary, not null, when the root has no children.
		Dictionary <string, Dictionary<int, string>> localLoot = new Dictionary<string, Dictionary<int, string>> ();				
		
		string filename = "Data/"+gameState.Instance.language.ToString()+"/loot";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNode localLootList = getxmltext.SelectSingleNode("loots");
		
		XmlNodeList all_Childs = localLootList.ChildNodes;


		foreach(XmlNode node in all_Childs){//UI sections
			string uCategory = node.Name;
			
			int localID = 0;
			string localItemIcon = "none";
			string localItemName = "No item";
			string localData = string.Empty;
			Dictionary<int, string> data = new Dictionary<int, string>();

			XmlNodeList allChilds = node.ChildNodes;

			int forID = 0;
			foreach (XmlElement childNode in allChilds) {//all text_items
				// Keys are the item's zero-based position within its category. Reordering items in
				// the XML therefore changes their keys.
				localID = forID;
				localItemIcon = childNode.Attributes["sprId"].Value;
				localItemName = childNode.Attributes["name"].Value;
				// Sprite id and name are packed into one string. For example, sprId="gem_red" and
				// name="Ruby" give "gem_red|Ruby".
				localData = localItemIcon +"|"+localItemName;
				data.Add(localID, localData);
				forID++;
			}
			
			// A repeated category element name makes localLoot.Add throw.
			localLoot.Add(uCategory, data);

		}

		return localLoot;

	}
	
	
	/// <summary>
	/// Maps each perkID to a Hashtable of its values. The path has no language folder. A repeated
	/// perkID throws ArgumentException. Returns null when the file has no perk elements.
	/// </summary>
	public Dictionary<string, Hashtable> LoadHeroPerks() {
		
		Dictionary<string, Hashtable> heroPerk = new Dictionary<string, Hashtable>();				
		
		string filename = "Data/perks";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList perksItemList = getxmltext.GetElementsByTagName("perk");
		
		if (perksItemList.Count==0) {
			Debug.Log("No perks available to load");
			return null;
		}
		string perkID;
		string trigger;
		string type;

		float perkVal;
		float chance;

		int level;
		int heroID;
		string spriteID;

		foreach (XmlElement node in perksItemList) {
			
			perkID = node.Attributes["perkID"].Value;
			trigger = node.Attributes["trigger"].Value;
			type = node.Attributes["type"].Value;
			spriteID = node.Attributes["spriteID"].Value;

			perkVal = Convert.ToSingle(node.Attributes["perkVal"].Value, System.Globalization.CultureInfo.InvariantCulture);
			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);

			level = Convert.ToInt32(node.Attributes["level"].Value);
			heroID = Convert.ToInt32(node.Attributes["heroID"].Value);
			

			Hashtable _perkData = new Hashtable();
			_perkData.Add("perkID", perkID);
			_perkData.Add("trigger", trigger);
			// The XML type attribute is stored under the key "perkType", not "type".
			_perkData.Add("perkType", type);
			_perkData.Add("perkVal", perkVal);
			_perkData.Add("chance", chance);
			_perkData.Add("heroID", heroID);
			_perkData.Add("level", level);
			_perkData.Add("spriteID", spriteID);

			heroPerk.Add(perkID, _perkData);
		}

		return heroPerk;
	}

	///////////////////////////////////////ITEMS////////////////////////////////////////////////////////////////////
	public Dictionary<string, Hashtable> LoadItems() {
		
		// Maps each loot_ID to a Hashtable built from spoil elements in the language-specific
		// spoils file. Returns null when there are none.
		Dictionary<string, Hashtable> itemData = new Dictionary<string, Hashtable>();				
		
		string filename = "Data/"+gameState.Instance.language.ToString()+"/spoils";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList itemItemList = getxmltext.GetElementsByTagName("spoil");
		
		if (itemItemList.Count==0) {
			Debug.Log("No items available to load");
			return null;
		}
		
		
		string loot_ID;
		string loot_spriteID;
		string loot_name;
		string loot_descr;		
		BUFFTYPE BuffType;
		SPOILTYPE lootType;
		float chance;
		int maxStep;
		int level;
		
		
		foreach (XmlElement node in itemItemList) {
			
			List<string> loot_ActionID = new List<string>();
			List<float> Value = new List<float>();
			
			loot_ID = node.Attributes["loot_ID"].Value;
			loot_spriteID = node.Attributes["loot_spriteID"].Value;
			loot_name = node.Attributes["loot_name"].Value;
			loot_descr = node.Attributes["loot_descr"].Value;
			// BUFFTYPE and lootType must each name a member of their enum exactly, or Enum.Parse
			// throws.
			BuffType = (BUFFTYPE)Enum.Parse(typeof(BUFFTYPE), node.Attributes["BUFFTYPE"].Value);
			lootType = (SPOILTYPE)Enum.Parse(typeof(SPOILTYPE), node.Attributes["lootType"].Value);

			//drop chance
			float dropChance = Convert.ToSingle(node.Attributes["dropChance"].Value, System.Globalization.CultureInfo.InvariantCulture);

			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
			maxStep = Convert.ToInt32(node.Attributes["maxStep"].Value);

			level = Convert.ToInt32(node.Attributes["level"].Value);

			
			// loot_ActionID and value are both '#'-separated lists. For example, "heal#shield"
			// with "5#2.5" gives ["heal", "shield"] and [5, 2.5]. The two lists are stored
			// separately, with no check that their lengths match.
			string[] spoilNameArr = node.Attributes["loot_ActionID"].Value.Split('#');
			string[] spoilChunk = node.Attributes["value"].Value.Split('#');
			
			foreach (string name in spoilNameArr) {
				loot_ActionID.Add(name);
			}
			
			foreach (string value in spoilChunk) {
				Value.Add(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture));
			}
			
			Hashtable itemData_Local = new Hashtable();
			itemData_Local.Add("loot_ID", loot_ID);
			itemData_Local.Add("loot_spriteID", loot_spriteID);
			itemData_Local.Add("loot_name", loot_name);
			itemData_Local.Add("loot_descr", loot_descr);
			itemData_Local.Add("value", Value);
			// amount is not read from XML; every item starts at 0.
			itemData_Local.Add("amount", 0);
			itemData_Local.Add("BuffType", BuffType);
			itemData_Local.Add("lootType", lootType);
			itemData_Local.Add("chance", chance);
			itemData_Local.Add("maxStep", maxStep);
			itemData_Local.Add("loot_ActionID", loot_ActionID);
			itemData_Local.Add("dropChance", dropChance);
			itemData_Local.Add("level", level);
			
			// A repeated loot_ID makes itemData.Add throw.
			itemData.Add(loot_ID, itemData_Local);
			
		}
		
		Debug.Log("items LOADED: " + itemItemList.Count);
		
		return itemData;
	}

	/// <summary>
	/// Turns each dungeonSpoil element into a Hashtable, adds it to res.dungeonItems under loot_id,
	/// and wraps it in an ItemSpoil for the returned list. Returns null when the file has no
	/// dungeonSpoil elements.
	/// </summary>
	public List<ItemSpoil> LoadDungeonItems() {
		List<ItemSpoil> data = new List<ItemSpoil>();
		string filename = "Data/dungeonSpoils";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList itemItemList = getxmltext.GetElementsByTagName("dungeonSpoil");
		
		if (itemItemList.Count==0) {
			Debug.Log("No items available to load");
			return null;
		}
		
		
		string loot_id;
		string loot_spriteID;
		string loot_descr;
		
		string actionID;
		string passiveID;
		string size;
		string type;
		int level;
		float chance;
		float passiveVal = 0f;
		float passiveMaxVal = 0f;
		// Starting values used when the optional attributes are absent: passiveMax 999, and both
		// passiveVal and activeVal 0.
		int passiveMax = 999;
		
		foreach (XmlElement node in itemItemList) {
			
			loot_id = node.Attributes["loot_id"].Value;
			loot_spriteID = node.Attributes["sprID"].Value;
			loot_descr = node.Attributes["locID"].Value;
			passiveID = node.Attributes["passive"].Value;
			actionID = node.Attributes["actionsID"].Value;
			size = node.Attributes["size"].Value;
			type = node.Attributes["type"].Value;

			level = Convert.ToInt32(node.Attributes["level"].Value);
			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
			if(node.HasAttribute("passiveMax")){
				passiveMax = Convert.ToInt32(node.Attributes["passiveMax"].Value);
			}
			if(node.HasAttribute("passiveVal")){
				passiveVal = Convert.ToSingle(node.Attributes["passiveVal"].Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			if(node.HasAttribute("activeVal")){
				passiveMaxVal = Convert.ToSingle(node.Attributes["activeVal"].Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			
			Hashtable itemData_Local = new Hashtable();
			itemData_Local.Add("loot_id", loot_id);
			itemData_Local.Add("loot_spriteID", loot_spriteID);
			itemData_Local.Add("loot_descr", loot_descr);
			// Several keys differ from their XML names: actionsID is stored as "activeID", passive
			// as "passiveID", passiveMax as "maxValPassive", and activeVal keeps its name though
			// the local is passiveMaxVal.
			itemData_Local.Add("activeID", actionID);
			itemData_Local.Add("passiveID", passiveID);
			itemData_Local.Add("size", size);
			itemData_Local.Add("type", type);
			itemData_Local.Add("level", level);
			itemData_Local.Add("chance", chance);
			itemData_Local.Add("maxValPassive", passiveMax);
			itemData_Local.Add("passiveVal", passiveVal);
			itemData_Local.Add("activeVal", passiveMaxVal);
			
			// The same Hashtable instance is given to both res.dungeonItems and the ItemSpoil
			// constructor.
			res.dungeonItems.Add(loot_id, itemData_Local);
			data.Add(new ItemSpoil (itemData_Local));
		
		}
		return data;
	}


	///////////////////////////////////////CRAFTS////////////////////////////////////////////////////////////////////
	public Dictionary<string, Dictionary<string, CraftReceiptClass>> LoadCraftsReceipts() {
		
		// Returns category element name -> (itemID -> recipe). Each recipe combines three reagents
		// from XML with a price modifier read from saved data. The path has no language folder.
		Dictionary <string, Dictionary<string, CraftReceiptClass>> localCrafts = new Dictionary<string, Dictionary<string, CraftReceiptClass>> ();				
		
		string filename = "Data/crafts";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNode localLootList = getxmltext.SelectSingleNode("crafts");
		
		XmlNodeList all_Childs = localLootList.ChildNodes;
		
		
		foreach(XmlNode node in all_Childs){//UI sections
			string uCategory = node.Name;

			Dictionary<string, CraftReceiptClass> data = new Dictionary<string, CraftReceiptClass>();
			
			XmlNodeList allChilds = node.ChildNodes;
			
			foreach (XmlElement childNode in allChilds) {//all items

				List<StructReagentInfo> reagentsReceipt = new List<StructReagentInfo>();


				string _itemID = childNode.Attributes["itemID"].Value;
				
				// Each of reagent1, reagent2 and reagent3 is required and has the form id^count.
				// For example, "herb^3" becomes StructReagentInfo("herb", 3). A missing '^' throws
				// IndexOutOfRangeException.
				string[] recipesChunk = childNode.Attributes["reagent1"].Value.Split('^');
				
				reagentsReceipt.Add(new StructReagentInfo(
					recipesChunk[0],
					Convert.ToInt32(recipesChunk[1])
				));

				recipesChunk = childNode.Attributes["reagent2"].Value.Split('^');
				
				reagentsReceipt.Add(new StructReagentInfo(
					recipesChunk[0],
					Convert.ToInt32(recipesChunk[1])
					));

				recipesChunk = childNode.Attributes["reagent3"].Value.Split('^');
				
				reagentsReceipt.Add(new StructReagentInfo(
					recipesChunk[0],
					Convert.ToInt32(recipesChunk[1])
					));
				
				
				float chance = Convert.ToSingle(childNode.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
				
				int goldPrice = Convert.ToInt32(childNode.Attributes["price"].Value);

				// Defaults to 0, which is also what TryGetValue leaves behind when the saved
				// dictionary has no entry for this item.
				int _currentPriceMod = 0;
				// Saved price modifiers are read only when saveType converts to 0. With any other
				// save type, every recipe gets a modifier of 0.
				if((int)(globalVals.saveType)==0){
					if(ES2.Exists("ginfo.rw?tag=_py")){
							// The saved dictionary is keyed by itemID, so renaming an item in the
							// XML detaches it from its saved modifier.
							Dictionary<string, int> eqData = ES2.LoadDictionary<string, int>("ginfo.rw?tag=_py");
							eqData.TryGetValue(_itemID, out _currentPriceMod);
					}
				}

				// A repeated itemID within one category throws ArgumentException.
				data.Add(_itemID, new CraftReceiptClass(_itemID, _currentPriceMod, reagentsReceipt, goldPrice, chance));
			
			}
			
			localCrafts.Add(uCategory, data);
			
		}
		
		return localCrafts;
		
	}
	
	/// <summary>
	/// Maps each craft loot item id to a Hashtable of its XML values plus a saved amount. Items
	/// with a positive amount are also appended to globalVals.spoilsList. Returns null when the
	/// file has no item elements.
	/// </summary>
	public Dictionary<string, Hashtable> LoadCraftLoot() {
		
		Dictionary<string, Hashtable> craftLoot = new Dictionary<string, Hashtable>();				
		
		string filename = "Data/craft_loot";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList itemItemList = getxmltext.GetElementsByTagName("item");
		
		if (itemItemList.Count==0) {
			Debug.Log("No items available to load");
			return null;
		}
		
		string itemID;
		string spriteID;
		string name;
		int val;
		float chance;
		float multiply;
		string usedOn;

		//******************
		foreach (XmlElement node in itemItemList) {
			
			itemID = node.Attributes["id"].Value;
			spriteID = node.Attributes["sprId"].Value;
			name = node.Attributes["name"].Value;
			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);
			val = Convert.ToInt32(node.Attributes["val"].Value);
			multiply = Convert.ToSingle(node.Attributes["multiply"].Value, System.Globalization.CultureInfo.InvariantCulture);
			usedOn = node.Attributes["usedOn"].Value;
			
			//******************
			Hashtable item_props = new Hashtable();
			item_props.Add("itemID", itemID);
			item_props.Add("spriteID", spriteID);
			item_props.Add("name", name);
			item_props.Add("chance", chance);
			item_props.Add("val", val);
			item_props.Add("multiply", multiply);
			item_props.Add("usedOn", usedOn);

			int _currentValue = 0;

			// As in the crafts loader, saved amounts are read only when saveType converts to 0;
			// otherwise every item has amount 0.
			if((int)(globalVals.saveType)==0){
				if(ES2.Exists("gmisc.rw?tag=rs")){
					Dictionary<string, int> eqData = ES2.LoadDictionary<string, int>("gmisc.rw?tag=rs");
					eqData.TryGetValue(itemID, out _currentValue);
				}
			}
			// Clamping keeps the amount between 0 and 999. For example, a saved 1200 becomes 999
			// and a saved -5 becomes 0.
			_currentValue = Mathf.Clamp(_currentValue, 0, 999);

			item_props.Add("amount", _currentValue);

			// The same Hashtable goes into both globalVals.spoilsList and craftLoot, so it appears
			// in both when its amount is above 0.
			if(_currentValue>0)
				globalVals.spoilsList.Add(item_props);
			
			craftLoot.Add(itemID, item_props);
		}
		
		Debug.Log("craftLootItems LOADED: " + itemItemList.Count);
		return craftLoot;

	}

	/// <summary>
	/// Reads spoil elements, the same tag name LoadItems uses, but from the inhibitors file. Each
	/// is keyed by loot_ID. Returns null when none exist.
	/// </summary>
	public Dictionary<string, Hashtable> LoadInhibitors() {
		
		Dictionary<string, Hashtable> itemData = new Dictionary<string, Hashtable>();				
		
		string filename = "Data/"+gameState.Instance.language.ToString()+"/inhibitors";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList itemItemList = getxmltext.GetElementsByTagName("spoil");
		
		if (itemItemList.Count==0) {
			Debug.Log("No inhibitors available to load");
			return null;
		}
		
		string itemID;
		string spriteID;
		string name;
		string description;
		int val;
		float chance;
		
		foreach (XmlElement node in itemItemList) {
			
			itemID = node.Attributes["loot_ID"].Value;
			spriteID = node.Attributes["loot_spriteID"].Value;
			name = node.Attributes["loot_name"].Value;
			description = node.Attributes["loot_descr"].Value;
			// Here value is a single integer, unlike the '#'-separated floats in LoadItems. A
			// decimal such as "2.5" throws FormatException.
			val = Convert.ToInt32(node.Attributes["value"].Value);
			
			
			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);

			Hashtable itemData_Local = new Hashtable();
			itemData_Local.Add("itemID", itemID);
			itemData_Local.Add("spriteID", spriteID);
			itemData_Local.Add("name", name);
			itemData_Local.Add("value", val);
			itemData_Local.Add("description", description);
			itemData_Local.Add("chance", chance);
			
			itemData.Add(itemID, itemData_Local);
			
		}
		
		Debug.Log("inhibitors LOADED: " + itemItemList.Count);
		
		return itemData;
	}
	
	/// <summary>
	/// Returns section element name -&gt; list of quest Hashtables. Each quest combines XML
	/// definitions with saved progress. The path has no language folder.
	/// </summary>
	public Dictionary<string, List<System.Collections.Hashtable>> Load_dungeonQuests() {
		
		Dictionary <string, List<System.Collections.Hashtable>> data = new Dictionary<string, List<System.Collections.Hashtable>> ();				
		
		string filename = "Data/quests";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNode localItemList = getxmltext.SelectSingleNode("quests");
		
		XmlNodeList all_Childs = localItemList.ChildNodes;


		
		foreach(XmlNode node in all_Childs){//UI sections
			
			List<System.Collections.Hashtable> localData = new List<System.Collections.Hashtable>();
			
			string localName = node.Name;
			
			XmlNodeList allChilds = node.ChildNodes;
			
			// forID is the quest's position within its section. Saved progress is looked up by
			// this position, so reordering quests in the XML attaches saved scores to different
			// quests.
			int forID = 0;
			foreach (XmlElement childNode in allChilds) {//all items
				
				System.Collections.Hashtable actionInfo = new System.Collections.Hashtable();
				
				// type has the form id_target. "kill_goblin" gives quest_ID "kill" and
				// quest_Target "goblin"; "explore" gives target "None". A three-piece value such
				// as "kill_goblin_boss" also falls back to "None".
				string[] typeInfo = childNode.Attributes["type"].Value.Split('_');
				// reward has the form id#amount. For example, "gold#100" stores reward_ID "gold"
				// and reward_Amount 100. A reward with no '#' throws IndexOutOfRangeException.
				string[] rewardInfo = childNode.Attributes["reward"].Value.Split('#');

				actionInfo.Add("quest_ID", typeInfo[0]);
				
				if(typeInfo.Length==2){
					actionInfo.Add("quest_Target", typeInfo[1]);
				} else {
					actionInfo.Add("quest_Target", "None");
				}
				
				actionInfo.Add("scorer", Convert.ToInt32(childNode.Attributes["amount"].Value));

				actionInfo.Add("reward_ID", rewardInfo[0]);
				actionInfo.Add("reward_Amount", Convert.ToInt32(rewardInfo[1]));
				actionInfo.Add("rewardSpriteID", childNode.Attributes["rewardSpriteID"].Value);
                actionInfo.Add("ID", forID);
                //get save result

                int _currentResult = 0;
                bool _currentComplete = false;

                if ((int)(globalVals.saveType) == 0)
                {
                    // Each section has its own save tag, built from "Q_" plus the section name.
                    // The saved dictionary maps each quest position to its score.
                    if (ES2.Exists("ginfo.rw?tag=Q_" + localName))
                    {
                        Dictionary<int, int> eqData = ES2.LoadDictionary<int, int>("ginfo.rw?tag=Q_" + localName);
                        eqData.TryGetValue(forID, out _currentResult);
                    }
                }

                // A quest is marked finished only when the saved score equals amount exactly. For
                // example, amount 10 with a saved 10 is finished, while a saved 9 is not.
                if (_currentResult == Convert.ToInt32(childNode.Attributes["amount"].Value))
                    _currentComplete = true;

                actionInfo.Add("finished", _currentComplete);
                actionInfo.Add("currentScore", _currentResult);
				
				localData.Add(actionInfo);
				
				forID++;
				
			}
			
			data.Add(localName, localData);
			
		}
		
		// Counts sections, not individual quests.
		Debug.Log("Quests LOADED: "+ data.Count);
		
		return data;
		
	}

	/// <summary>
	/// Returns category element name -&gt; (id -&gt; Hashtable holding "amount" and "efx"). The
	/// path has no language folder.
	/// </summary>
	public Dictionary<string, Dictionary<string, Hashtable>> Load_DungeonSpecs() {
		
		Dictionary <string, Dictionary<string, Hashtable>> localInfo = new Dictionary<string, Dictionary<string, Hashtable>> ();				
		
		string filename = "Data/dungeonSpecs";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNode dungeonItemList = getxmltext.SelectSingleNode("dungeonSpecs");

		XmlNodeList all_Childs = dungeonItemList.ChildNodes;
		
		foreach(XmlNode node in all_Childs){
			
			string spec_cat = node.Name;
			XmlNodeList all_Childs2 = node.ChildNodes;
			Dictionary<string, Hashtable> localData = new Dictionary<string, Hashtable>();
			foreach(XmlElement childNode in all_Childs2){

				string spec_id = childNode.Attributes["id"].Value;
				// Both attributes are optional: a spec without amount stores 0, and one without
				// efx stores null.
				int spec_amount = 0;
				string spec_effect = null;

				if( childNode.HasAttribute("amount")){
					spec_amount = Convert.ToInt32(childNode.Attributes["amount"].Value);
				}
				if( childNode.HasAttribute("efx")){
					spec_effect = childNode.Attributes["efx"].Value;
				}
			
				Hashtable hval = new Hashtable();
				hval.Add("amount", spec_amount);
				hval.Add("efx", spec_effect);
				// A repeated id within one category throws ArgumentException.
				localData.Add(spec_id, hval);
				
			}
			
			localInfo.Add(spec_cat, localData);
			
		}
		
		return localInfo;
		
	}

	///////////////////////////////////////DUNGEON_TRAITS////////////////////////////////////////////////////////////////////
	public List<Hashtable> dungeonTraitsLoad() {
		
		// Returns one Hashtable per trait element in document order, with no check for repeated
		// ids. Returns null when the file has none.
		List<Hashtable> dungeonTraits = new List<Hashtable>();				
		
		string filename = "Data/dungeonTraits";
		XmlDocument getxmltext = new XmlDocument();
		TextAsset getlvltext = new TextAsset();
		getlvltext = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		getxmltext.LoadXml(getlvltext.text);
		XmlNodeList traitItemList = getxmltext.GetElementsByTagName("trait");
		
		if (traitItemList.Count==0) {
			Debug.Log("No DungeonTraits available to load");
			return null;
		}
		
		string id;
		string spriteID;
		string actionID;

		float chance;
		// Starting value used when the optional timer attribute is absent.
		int timer = 0;
		foreach (XmlElement node in traitItemList) {
			
			id = node.Attributes["id"].Value;
			spriteID = node.Attributes["spriteID"].Value;
			actionID = node.Attributes["actionID"].Value;
			
			// chance is parsed with the invariant culture, so it must use a dot as the decimal
			// separator.
			chance = Convert.ToSingle(node.Attributes["chance"].Value, System.Globalization.CultureInfo.InvariantCulture);

			if(node.HasAttribute("timer")){
				timer = Convert.ToInt32(node.Attributes["timer"].Value);
			}
			
			Hashtable traitData_Local = new Hashtable();

			traitData_Local.Add("id", id);
			traitData_Local.Add("spriteID", spriteID);
			traitData_Local.Add("actionID", actionID);
			traitData_Local.Add("chance", chance);
			traitData_Local.Add("timer", timer);

			dungeonTraits.Add(traitData_Local);
			
		}
		
		Debug.Log("DungeonTraits LOADED: " + traitItemList.Count);
		
		return dungeonTraits;
	}
}

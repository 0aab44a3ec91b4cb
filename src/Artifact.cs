/*
 * Builds an equipment artifact from a hashtable record: its main value, its traits (each with
 * base, max and per-level step), gold and reagent prices, and localized texts. A level-up adds
 * each step to its value, caps traits at their max, doubles the gold price and picks a reagent
 * tier from the progress level. Load replays those level-ups to rebuild a saved artifact.
 * TraitsArtifactList maps trait ids to effect methods. Most of them roll against the trait's
 * curVal as a percent, then change hero rates, damage the current monster, or add handlers to its
 * damage events.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds one trait's numbers; curVal is what the effects and texts read, and modVal is the step a
/// level-up adds to baseVal, capped at maxVal.
/// </summary>
public class ArtifactTrait {
	
	Artifact parentArtifact;
	
	float _baseVal;
	public float curVal { get { return _curVal; } set { _curVal = value; } }
	private float _curVal;
	
		
	public string traidID;
	public float baseVal { 
			get {
				return _baseVal;				
			}
			set {
				_baseVal = value;
				// Setting baseVal always resets curVal, dropping any change made to curVal before.
				curVal = _baseVal;
			}
	}
	public float extraVal;
	public float modVal;
	public float maxVal;
	
	public ArtifactTrait ( string traitID, float baseVal, float maxVal,  float modVal, float extraVal, Artifact parentArtifact) {
		this.traidID = traitID;
		this.extraVal = extraVal;	
		this.modVal = modVal;
		this.maxVal = maxVal;
		this.parentArtifact = parentArtifact;	
		this.baseVal = baseVal;	
	}
}

/// <summary>
/// Holds the artifact's main value; baseVal grows by modVal per level-up and extraVal is added on
/// top of it in curVal.
/// </summary>
public class ArtifactBaseVal {
	Artifact parentArtifact;

	public float curVal { get { return _curVal; } set { _curVal = value; } }  
		
	private float _curVal;
	private float _baseVal;
	private float _extraVal;
	public float baseVal { 
		get {
			return _baseVal;				
		}
		set {
			_baseVal = value;
			// curVal is rounded, e.g. base 12 and extra 0.6 give 13.
			curVal = Mathf.Round( _baseVal + _extraVal );
		}
	}
	public float extraVal { 
		get {
			return _extraVal;				
		}
		set {
			_extraVal = value;
			curVal = Mathf.Round( _baseVal + _extraVal );
		}
	}
	public float modVal;
	
	/// <summary>
	/// extraVal is set after baseVal, so the first rounding uses an extraVal of 0 before the real
	/// one is applied.
	/// </summary>
	public ArtifactBaseVal ( float baseVal, float extraVal, float modVal, Artifact parentArtifact) {
		this.baseVal = baseVal;
		this.extraVal = extraVal;	
		this.modVal = modVal;
		
		// Overrides the rounded value with the unrounded sum.
		this.curVal = baseVal + extraVal;
		
		this.parentArtifact = parentArtifact;	
	}
}

public class Artifact: Item {
	/// <summary>
	/// Static, so it is shared by all instances and grows with each constructed artifact.
	/// </summary>
	public static List<Artifact> ArtifactsInStack = new List<Artifact>();
	public ARTIFACT_TYPE artifact_type;
	public ArtifactBaseVal artifactValue;
	public Dictionary <string, ArtifactTrait> Traits = new Dictionary<string, ArtifactTrait>();
	/// <summary>
	/// Maps trait ids to effect methods; the ids are registered whatever traits this artifact has,
	/// but each method reads Traits by its own id, so invoking one for a trait the artifact lacks
	/// throws KeyNotFoundException.
	/// </summary>
	public Dictionary <string, Callback> TraitsArtifactList = new Dictionary<string, Callback>();

	public string artifactSpriteID;
	public string reagentID;
	public int price_reagent;
	public int price_gold;
	public int heroID;
	public int dungeonID;
	public int artifactID;
	public int artifactKeyPrice;
	/// <summary>
	/// Starts at 100 and is lowered by each level-up, including those replayed by Load.
	/// </summary>
	public int chanceToLevel = 100;
	public int artifactProgressLevel = 1;
	
	public bool isBlocked;
	/// <summary>
	/// Set when wDouble queues an extra attack, cleared on the next wDouble call.
	/// </summary>
	private bool isWDouble;
	
	public Artifact( Hashtable hash ) {
		artifact_type = (ARTIFACT_TYPE)(int)hash["artifact_Type"];
					
		string values = (string)hash["val"];
		// "val" holds "base_mod", e.g. "10_2.5" gives base 10 that grows by 2.5 per level.
		string[] parsedValues = values.Split('_');
		// The base part goes through Convert.ToInt32, so it must be whole-number text; "10.5"
		// throws FormatException, while the step part may be fractional.
		artifactValue = new ArtifactBaseVal(System.Convert.ToInt32(parsedValues[0], System.Globalization.CultureInfo.InvariantCulture), 0f, System.Convert.ToSingle(parsedValues[1], System.Globalization.CultureInfo.InvariantCulture), this);
		
		values = (string)hash["trait"];		
		// Traits are "id_base_max_mod" joined by '#'; a duplicate id throws in Dictionary.Add.
		parsedValues = values.Split('#');
		
		foreach (string s in parsedValues) {
			string[] vals = s.Split('_');
			Traits.Add(vals[0], new ArtifactTrait(vals[0], System.Convert.ToSingle(vals[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(vals[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(vals[3], System.Globalization.CultureInfo.InvariantCulture), 0f, this));
		}
		
		heroID = (int)hash["heroID"];
		dungeonID = (int)hash["dungeonID"];
		artifactID = (int)hash["artifactID"];
		level = (int)hash["artifactLevel"];
		artifactProgressLevel = (int)hash["artifactLevelProgress"];
		
		// Description entries are "spriteID|name".
		parsedValues = res.lootDescriptions[ artifact_type.ToString() ][artifactID].Split('|');
		
		artifactSpriteID = parsedValues[0];		
		lootName = parsedValues[1];
		reagentID = (string)hash["artifact_reagentID"];
		price_reagent = (int)hash["artifact_reagentPrice"];
		price_gold = (int)hash["artifact_goldPrice"];
		// Every constructed artifact is kept in this static list.
		ArtifactsInStack.Add(this);
		isBlocked = (bool)hash["isblocked"];
		
		TraitsArtifactList.Add("wSplash", wSplash );
		TraitsArtifactList.Add("aDodge", aDodge );
		TraitsArtifactList.Add("shStrike", shStrike );

		TraitsArtifactList.Add("wContr", wContr );
		TraitsArtifactList.Add("aRepair", aRepair );
		TraitsArtifactList.Add("shStun", shStun );

		TraitsArtifactList.Add("wCrit", wCrit );
		TraitsArtifactList.Add("aBlunt", aBlunt );
		TraitsArtifactList.Add("shBlock", shBlock );
		TraitsArtifactList.Add("shRegen", shRegen );
		
		TraitsArtifactList.Add("wDouble", wDouble );
		TraitsArtifactList.Add("aReflect", aReflect );
		TraitsArtifactList.Add("mDurability", mDurability );
	}
	
	private void mDurability() {
	}
	
	public string GetArtifactInfo() {
		string str = string.Empty;
		string pref = string.Empty;
		string descInfo = string.Empty;

		// Blocked artifacts show where they are found instead of their trait values.
		if (!isBlocked) {
			foreach ( ArtifactTrait trait in Traits.Values ) {
				pref = res.localization["ArtifactPerkDescription"][ trait.traidID ];
				descInfo = pref.Replace("#val", trait.curVal.ToString());
				str += descInfo + "\n";
			}
		} else {
			str = res.localization["armoryMenu"]["ItemFind"] + " " + res.localization["dungeon_names"][ dungeonID.ToString() ];
		}
		return str;
	}
	public string GetArtifactInfoUpgrade() {
		string str = string.Empty;
		string pref = string.Empty;
		string descInfo = string.Empty;
		
		// Previews the next level: each value is what one more step would give, capped to
		// 0..maxVal, e.g. curVal 18, step 5, max 20 shows 20.
		foreach ( ArtifactTrait trait in Traits.Values ) {
			float val = trait.curVal + trait.modVal;	
			val = Mathf.Clamp(val, 0, trait.maxVal);
			pref = res.localization["ArtifactPerkDescription"][ trait.traidID ];
			descInfo = pref.Replace("#val", val.ToString());
			str += descInfo + "\n";
		}
		
		str += descInfo;
		
		
		return str;
	}
	
	/// <summary>
	/// Expects "progress_selected_blocked", e.g. "3_True_False"; ToBoolean accepts True or False in
	/// any case. Prices and the chance are accumulated from their current values, so this should
	/// run once on a freshly constructed artifact.
	/// </summary>
	public void Load(string loadData) {
		string[] vals = loadData.Split('_');
		artifactProgressLevel = System.Convert.ToInt32( vals[0] );
		isSelected = System.Convert.ToBoolean( vals[1] );
		isBlocked = System.Convert.ToBoolean( vals[2] );
		
		// Replays level-ups from 1 to the saved level without raising it again, so stats, prices
		// and reagents match the saved progress.
		for (int i = 1; i < artifactProgressLevel; i++) {
			_LevelUp(false, false);
		}
	}
	
	public void LevelUp ( bool raseUpLevel = true, bool RenderInfo = false) {
		_LevelUp(raseUpLevel, RenderInfo);
	}
	/// <summary>
	/// In Load the progress level is already final, so every replayed pass picks the same reagent
	/// tier that the last one keeps.
	/// </summary>
	private void _LevelUp ( bool raseUpLevel = true, bool RenderInfo = false) {
		// Each level-up lowers the chance by 20, never below 40: 100, 80, 60, 40, 40.
		chanceToLevel -= 20;
		chanceToLevel = Mathf.Clamp(chanceToLevel, 40, 100);
		if (raseUpLevel) {
			artifactProgressLevel++;
		}
		
		// The baseVal setter rounds curVal, so a fractional step accumulates in baseVal while
		// curVal shows whole numbers.
		artifactValue.baseVal += artifactValue.modVal;
		foreach ( ArtifactTrait trait in Traits.Values ) {
			// The setter resets curVal to the unclamped sum; the clamp below sets it again, e.g.
			// base 18 with step 5 and max 20 ends at 20.
			trait.baseVal += trait.modVal;			
			trait.baseVal = Mathf.Clamp(trait.baseVal, 0, trait.maxVal);
		}

		
		// Gold price doubles per level, held within 200 to 6400, e.g. 100 becomes 200 and 4000
		// becomes 6400.
		price_gold += price_gold;
		price_gold = Mathf.Clamp(price_gold, 200, 6400);		
		
		// Integer division groups levels by three: levels 1-2 give crystall_0, 3-5 crystall_1, 9
		// and above crystall_3.
		int level = Mathf.FloorToInt(artifactProgressLevel / 3);
		level = Mathf.Clamp(level, 0, 3);
		switch ( level ) {
			case 0 : reagentID = "crystall_0"; price_reagent = 3; break;
			case 1 : reagentID = "crystall_1"; price_reagent = 3; break;
			case 2 : reagentID = "crystall_2"; price_reagent = 3; break;
			case 3 : reagentID = "crystall_3"; price_reagent = 3; break;
				
		}
		
		// Load passes false, so replayed level-ups don't broadcast.
		if (RenderInfo)
			Messenger.Broadcast ("RenderInfo_blackSmith");
	}
	
	private void wSplash() {
		// curVal is a percent chance; a roll above it skips the effect.
		if ( Random.Range(0.0f, 100f) > Traits["wSplash"].curVal) return;
		
		gameState.Instance.StartCoroutine( HeroClass.Instance.PerformSplashAttack() );
	}
	
	private void wContr() {
		if ( Random.Range(0.0f, 100f) > Traits["wContr"].curVal) return;
		if ( MonsterClass.tempInstance != null) {	
			battleManager.Instance.HeroAttack();
			// The effect spawns at the monster's position shifted by -1 on z.
			UnityEngine.Object.Instantiate(res.gamePrefabs["efx_conterBlow"], MonsterClass.tempInstance.transform.position - new Vector3(0, 0, 1.0f), Quaternion.identity);
		}		
	}
	
	private void wCrit() {
		// Trait values are percents, added as fractions, so 15 adds 0.15.
		HeroClass.Instance.AllRates["CriticalChance"].AddVal( Traits["wCrit"].curVal * 0.01f );
	}
	
	private void aDodge() {
		HeroClass.Instance.AllRates["Dodge"].AddVal( Traits["aDodge"].curVal * 0.01f );
	}
	
	private void aRepair() {
		if ( Random.Range(0.0f, 100f) > Traits["aRepair"].curVal) return;

		// Restores a shield worth 5 percent of base HP, e.g. 200 HP gives 10.
		int sh_to_repair = Mathf.RoundToInt( HeroClass.Instance._HP.baseVal * 0.05f );
		HeroClass.Instance.UpdateSH( sh_to_repair );
		res.pools["efx_shieldDefence"].Spawn(creatureGUI.POS_HEROICON + new Vector3(14, 5, 0), Quaternion.identity);
	}
	
	private void aBlunt() {
		if ( MonsterClass.tempInstance == null ) return;
		// Subscribes the monster's own handler; each call adds another subscription, so repeated
		// calls on one monster stack it.
		MonsterClass.tempInstance.event_Attack += MonsterClass.tempInstance.aBlunt_hadler;
	}
		
	private void shStrike() {
		// The strike only fires while the hero has shield left; the damage is curVal rounded, e.g.
		// 7.4 deals 7.
		if ( HeroClass.Instance._SH.current_val == 0 ) return;
		if ( MonsterClass.tempInstance != null) {	
			MonsterClass.tempInstance.ApplyDamage( Mathf.RoundToInt( Traits["shStrike"].curVal ) );
		}
	}
	
	private void shStun() {
		if ( MonsterClass.tempInstance == null ) return;
		if ( Random.Range(0.0f, 100f) > Traits["shStun"].curVal) return;
		
		MonsterClass.tempInstance.AttackRate++;
		MonsterClass.tempInstance.GetStunned();
		
		MonsterClass.tempInstance.TimeBuffs.Add( new BuffWrapper( 3, 1, null, SPELL_TYPE.none, MonsterClass.tempInstance.RemoveStun, null, null) );
		// Takes the last entry of TimeBuffs, which is the buff added on the line above, so these
		// two steps must stay together and in order.
		gameController.Instance.event_openBlock += MonsterClass.tempInstance.TimeBuffs[ MonsterClass.tempInstance.TimeBuffs.Count - 1 ].checkTime;		
	}
	
	private void shBlock() {
		if ( MonsterClass.tempInstance == null ) return;
		// shBlock, shRegen and aReflect all add ref handlers to event_attackDamage. Raised as one
		// delegate, they run in subscription order and each sees the val left by the ones before,
		// so a regen that zeroes val leaves a later reflect dealing 0.
		MonsterClass.tempInstance.event_attackDamage += this.shBlock_handler;
	}
	
	public void shBlock_handler( ref int val ) {
		if ( Random.Range(0.0f, 100f) > Traits[ "shBlock" ].curVal) return;					
		// Halves damage, rounding up, so 5 becomes 3 and 1 stays 1.
		val = Mathf.CeilToInt( val * 0.5f );
	}
	
	private void shRegen() {					
		if ( MonsterClass.tempInstance == null ) return;
		MonsterClass.tempInstance.event_attackDamage += this.shRegen_handler;
	}
	
	public void shRegen_handler ( ref int val ) {
		if ( Random.Range(0.0f, 100f) > Traits["shRegen"].curVal) return;
		int tempVal = val;
		// Absorbs the full hit and turns it into healing.
		val = 0;
		// tempVal keeps the original hit, because val has already been zeroed.
		BuffListener.Instance.AddHealth_Amount( tempVal );
	}
	
	private void wDouble() {
		// Alternating the flag stops the extra attack it queues from queuing another, so a
		// successful roll never chains endlessly.
		if ( isWDouble ) {
			isWDouble = false;
			return;
		}
		if ( Random.Range(0.0f, 100f) > Traits["wDouble"].curVal) return;
		
		isWDouble = true;
		// Pushed onto the battle manager's action stack rather than run now.
		battleManager.Instance.actions.Push( battleManager.Instance.HeroAttack );
	}
	
	private void aReflect() {
		if ( MonsterClass.tempInstance == null ) return;
		MonsterClass.tempInstance.event_attackDamage += this.aReflect_handler;
	}
	
	public void aReflect_handler ( ref int val ) {
		if ( Random.Range(0.0f, 100f) > Traits["aReflect"].curVal) return;
		
		// The hit is reflected at full amount while the hero still takes it, since val is left
		// unchanged.
		MonsterClass.tempInstance.ApplyDamage( val );
	}
}

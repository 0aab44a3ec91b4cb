/*
 * Holds one dungeon's configuration and per-player progress, built from parsed table data, and
 * persists that progress with ES2 under tags suffixed by the dungeon id. The constructor parses
 * the numeric modifiers and fills the per-tier monster lists, then calls Load, which can overwrite
 * keys, best run, kills, relic pieces and the raw save. CheckIfDungeonCleared moves shared
 * progress forward in globalVals, changes the status of neighbouring entries in res.dungeonInfos
 * and may queue notifications through globalVals.notifyObjs. Save and AddRelicPiece write progress
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dungeon_infoClass {
	int _currentLevel;
	int _current_reputationAmount;
	
	public int id;
	public int enterFee;
	public string name;
	private int _keysAmount;
	public int artifactsOpened;

	public int dungeonFloors;

	public int dungeonLevels;
	public int reputationAmount;
    public int lastReputationAmount;
    public int chestsAmount;
    public int dungeonAtBonus;
    public int bestDungeonRun;
	public int monstersKilled;
	
	public Vector3 LVL_POS;
	
	public string biomID;
	public string bossID;
	public string dungeonSpriteID;
	
	public string questsID;
	
	public string dungeonBonus_ID;
	public string dungeonBonusDescription_ID;
	
	/// <summary>
	/// Progress state; CheckIfDungeonCleared only acts on a dungeon that is opened, turning it
	/// captured and setting the following list entries to opened and next.
	/// </summary>
	public STATUS status;
	public enum STATUS {
		inactive,opened,next,captured,lost
	}
	
	public TYPE DungeonTYPE;

	public enum TYPE {
		normal,endless
	}

	public string dungeonTYPE;
	
	public bool cleared;
	public bool openFirstTime = true; 
	
	public  Hashtable dungeonTraits = new Hashtable();
	public GAMEOVERTYPE gameOverType;
	
	/// <summary>
	/// Monster IDs per tier: keys 0 to 2 hold cumulative lists built in the constructor, and key 3
	/// holds only the boss.
	/// </summary>
	public  Dictionary<int, List<string>> monstersInLevels = new Dictionary<int, List<string>>();
	
	public button_level dBtn;

	public int artifactLevel;	
	public int relicPiecesAmount;

	public float extraRate_attack;
	public float extraRate_hp;

    public int monsterLevel = 1;
    public float mod_score = 1f;
    public float mod_gold = 1f;

    public List<int> dungeonTraitsLevels = new List<int>();
		
	public int loot_level;
	public int artifact_level;
	
	/// <summary>
	/// Upper bound for keys_amount; the dungeon counts as cleared only when the two are equal.
	/// </summary>
	public int keys_amountMax;

	/// <summary>
	/// String map persisted under its own per-dungeon tag; it stays null unless Load finds that
	/// tag, and Save skips it while null.
	/// </summary>
	public Dictionary<string, string> RawSave;

	public dungeon_infoClass(int id, string[] _dungeonMods, string dungeonTYPE, string startMonstersRaw, string midMonstersRaw, string endMonstersRaw, string bossMonster, int price, int keys_amountMax, int floorAmount, string BIOMID, Hashtable dungeonTraits, List<int> dungeonTraitsLevels, string dungeonBonusDescription_ID, string dungeonBonus_ID, string[] _dungeonBonusRates,int lootLvl, int artifactLvl,int monsterLevel)
	{
        // Parsed with the invariant culture so a value such as "1.5" reads as 1.5 even on devices
        // whose locale uses a decimal comma; index 0 is the score modifier and index 1 the gold
        // modifier.
        mod_score = System.Convert.ToSingle(_dungeonMods[0], System.Globalization.CultureInfo.InvariantCulture);
        mod_gold = System.Convert.ToSingle(_dungeonMods[1], System.Globalization.CultureInfo.InvariantCulture);

        // Copied so the caller's list and this instance don't see each other's later changes,
        // whereas the dungeonTraits Hashtable below is kept by reference and shared.
        this.dungeonTraitsLevels = new List<int>(dungeonTraitsLevels);

        loot_level = lootLvl;
        artifact_level = artifactLvl;

        extraRate_hp = System.Convert.ToSingle(_dungeonBonusRates[0], System.Globalization.CultureInfo.InvariantCulture);
        extraRate_attack = System.Convert.ToSingle(_dungeonBonusRates[1], System.Globalization.CultureInfo.InvariantCulture);

        // Case-sensitive parse; any string other than normal or endless throws ArgumentException.
        DungeonTYPE = (TYPE)System.Enum.Parse(typeof(TYPE), dungeonTYPE);
        this.dungeonTYPE = BIOMID;
			
		this.id = id;
		this.enterFee = price;
		// Throws KeyNotFoundException unless res.localization has a dungeon_names table with an
		// entry for this id.
		this.name = res.localization["dungeon_names"][id.ToString()];
		this.dungeonFloors = floorAmount;
		this.keys_amountMax = keys_amountMax;
        this.monsterLevel = monsterLevel;
			
		this.biomID = BIOMID;
		this.bossID = bossMonster;
		this.dungeonTraits = dungeonTraits;
        this.dungeonBonus_ID = dungeonBonus_ID;
        this.dungeonBonusDescription_ID = dungeonBonusDescription_ID;
		this.cleared = false;
			
		string[] mobs;	
				
		// Tiers are cumulative: the working list keeps growing and each tier stores a copy, so
		// with start "a#b", mid "c" and end "d", tier 0 is [a,b], tier 1 [a,b,c] and tier 2
		// [a,b,c,d]. An empty raw string adds one empty ID.
		mobs = startMonstersRaw.Split(new char[]{'#'});
		List<string> monsterList = new List<string>();
			
		foreach(string mob in mobs)
		{
			monsterList.Add(mob);
		}
		monstersInLevels.Add(0, new List<string>(monsterList));
			
		mobs = midMonstersRaw.Split(new char[]{'#'});
		foreach(string mob in mobs)
		{
			monsterList.Add(mob);
		}
		monstersInLevels.Add(1, new List<string>(monsterList));

		mobs = endMonstersRaw.Split(new char[]{'#'});
		foreach(string mob in mobs)
		{
			monsterList.Add(mob);
		}
		monstersInLevels.Add(2, new List<string>(monsterList));

		// Clearing leaves tiers 0 to 2 intact because they are copies; tier 3 keeps the working
		// list itself, which then holds just the boss.
		monsterList.Clear();
		monsterList.Add(bossMonster);
		monstersInLevels.Add(3, monsterList);

		// Must come after keys_amountMax is assigned, because the keys_amount setter clamps the
		// loaded value to it; with the max still 0, every loaded key count would become 0.
		Load();

        Debug.Log(keys_amount + " keys");
	}
	
	/// <summary>
	/// The setter clamps into 0..keys_amountMax: with a max of 3, setting 5 stores 3 and setting -1
	/// stores 0.
	/// </summary>
	public int keys_amount {
		get
        {
            return _keysAmount;
        }
		set
        {
			_keysAmount = value;
			_keysAmount = Mathf.Clamp(_keysAmount, 0, keys_amountMax); 
		}	
	}

    /// <summary>
    /// Finds the first hero that is not yet playable, whose barrier contains worldLevel and whose
    /// text after the first underscore equals dungeon_current; for example, barrier worldLevel_4
    /// matches when dungeon_current is 4. One notification is queued for a match, and
    /// Convert.ToInt32 throws if that part isn't numeric.
    /// </summary>
    void checkIfNewHeroAvailable() {
        List<heroValues> list = new List<heroValues>();

        foreach (heroValues v in res.heroes.Values)
        {
            list.Add(v);
        }
        heroValues hero = list.Find(delegate(heroValues _item){
            if (_item.isCharacterAvailableToPlay == false && _item.barrier.Contains("worldLevel")) {
                if (System.Convert.ToInt32(_item.barrier.Split('_')[1]) == globalVals.dungeon_current) {
                    return (true);
                }
            }

            return (false);
           });

        if (hero != null)
        {
            globalVals.notifyObjs.Enqueue("notify_newHero");
        }

    }

	/// <summary>
	/// Captures the dungeon when it is opened and all keys are held, then moves
	/// globalVals.dungeon_current forward and unlocks by list position. With 5 dungeons and
	/// dungeon_current at 2, it becomes 3, entry 3 turns opened and entry 4 next. When it reaches
	/// 4, only entry 4 opens; when it reaches 5, nothing changes.
	/// </summary>
	public void CheckIfDungeonCleared() {
		if (status == STATUS.opened) {
			if (keys_amount == keys_amountMax) {
				status = STATUS.captured;
				globalVals.dungeon_current ++;
                // Runs after the increment, so heroes are matched against the newly reached index.
                checkIfNewHeroAvailable();

				int dungeonsCount = res.dungeonInfos.Count;				
				int nextLVL = globalVals.dungeon_current + 1;
				if (globalVals.dungeon_current < dungeonsCount) {
					res.dungeonInfos[globalVals.dungeon_current].status = dungeon_infoClass.STATUS.opened;

					globalVals.notifyObjs.Enqueue("efx_towerLeib");

					if (nextLVL < dungeonsCount) {
						res.dungeonInfos[nextLVL].status = dungeon_infoClass.STATUS.next;
					}
				}
			}
		}				
	}

	public void towerLostHandler() {
		globalVals.notifyObjs.Enqueue("notify_towerLost");	
	}
	
	/// <summary>
	/// Deletes the stored raw-save tag and empties the in-memory copy; RawSave is cleared only when
	/// the tag existed.
	/// </summary>
	public void RemoveRawSave() {
		if (ES2.Exists("gmisc.rw?tag=lInfo_dSave" + id)) {
			ES2.Delete("gmisc.rw?tag=lInfo_dSave" + id);
            RawSave.Clear();
        }
    }

	/// <summary>
	/// Reads only for local saves; a missing tag or a missing dictionary key leaves that field at
	/// its current value.
	/// </summary>
	public void Load() {
		if (globalVals.saveType == SAVETYPE.local) {
			if (ES2.Exists("gmisc.rw?tag=lInfo_d" + id)) {
				Dictionary<string,int> dInfo = new Dictionary<string, int>();

				dInfo = ES2.LoadDictionary<string,int>("gmisc.rw?tag=lInfo_d" + id);
				
				if (dInfo.ContainsKey("levelReached"))
				{
					bestDungeonRun = dInfo["levelReached"];
				}

				if (dInfo.ContainsKey("monstersKilled"))
				{
					monstersKilled = dInfo["monstersKilled"];
					Debug.Log("MonsterKILLED :" + monstersKilled);
				}

				if (dInfo.ContainsKey("gotkey"))
				{
					// Goes through the clamping setter, so a stored count above keys_amountMax is
					// reduced.
					keys_amount = dInfo["gotkey"];
				}
			}
			if (ES2.Exists("gmisc.rw?tag=lInfo_dSave" + id)) {
				RawSave = ES2.LoadDictionary<string, string>("gmisc.rw?tag=lInfo_dSave" + id);
			}

			
			if (ES2.Exists("gmisc.rw?tag=lInfoRel_d" + id)) {
				relicPiecesAmount = ES2.Load<int>("gmisc.rw?tag=lInfoRel_d" + id);
			}
		}		
	}
	
	/// <summary>
	/// Writes the counters into one int dictionary under the lInfo_d tag and relic pieces under a
	/// separate tag, the same layout Load reads back; does nothing for non-local save types.
	/// </summary>
	public void Save() {
		if (globalVals.saveType == SAVETYPE.local) {
			Dictionary<string,int> dInfo = new Dictionary<string, int>();
            dInfo.Add("levelReached", bestDungeonRun);
            dInfo.Add("monstersKilled",monstersKilled);				

            dInfo.Add("gotkey", keys_amount);
				
			ES2.Save(dInfo, "gmisc.rw?tag=lInfo_d" + id);

			ES2.Save(relicPiecesAmount, "gmisc.rw?tag=lInfoRel_d" + id);
			
			if (RawSave != null)
			{
				ES2.Save(RawSave, "gmisc.rw?tag=lInfo_dSave" + id);
			}
		}
	}
	
	/// <summary>
	/// Caps at 4 pieces: from 4, the increment gives 5, which clamps back to 4. The value is saved
	/// at once and, unlike Save, without checking globalVals.saveType.
	/// </summary>
	public void AddRelicPiece() {
		relicPiecesAmount ++;
		
		relicPiecesAmount = Mathf.Clamp(relicPiecesAmount, 0, 4);

        ES2.Save(relicPiecesAmount, "gmisc.rw?tag=lInfoRel_d" + id);
	}
}

/*
 * Keeps the player's lasting state in static fields and stores it through ES2, each value under
 * the SAVE prefix plus its own tag. SaveData writes the plain values, packs the tavern record into
 * one "_"-joined string and builds dictionaries from the dungeon list, player loots, craft
 * reagents and artifact stack. LoadData reads the same tags back, updating only heroes, dungeons,
 * loots and artifacts that already exist, so those lists must be filled before it runs. Load and
 * Merge leave the current value alone when a tag is absent, so a first run or an older save keeps
 * the defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's lasting state. Every collection exists from the start, because gameState adds the
/// defaults before LoadData; a saved entry then replaces its default and a missing one keeps it.
/// </summary>
public static class globalVals
{
	/// <summary>
	/// Every tag in this class starts with this prefix, so changing it leaves all earlier saves
	/// unread.
	/// </summary>
	const string SAVE = "gmisc.rw?tag=";

	public static int gold_Amount;
	public static int saveRunesAmount;
	public static int carrot_amount;
	public static int bombs_Amount;
	/// <summary>
	/// The default of 5 stands until LoadData finds a saved "hearts" or "heartsMax" tag.
	/// </summary>
	public static int heartContainer_amount = 5;
	public static int heartContainer_amountMax = 5;
	// The meat bar shows the hearts, so meat and hearts are one value.
	public static int meat_Amount { get { return heartContainer_amount; } }
	public static int BestGameScore;
	public static int spoils_MaxAmount = 2;
	public static int perks_MaxAmount = 1;
	public static int item_level;
	public static int dungeon_current;

	public static bool HCE;
	public static bool MUTE_MUSIC;
	public static bool MUTE_SOUND;
	public static bool tutorial_rewardTaken;
	public static bool notAllowedToTap;
	public static bool notAllowedToTapGlobal;
	public static bool notAllowedToTapShop;
	public static bool buttonPressed;
	public static bool gameInitialized;
	public static bool gameDungeonInitialized;
	public static string profilePath;
	public static SAVETYPE saveType;

	public static heroValues heroData;
	public static heroStashVals heroStashVals;
	public static dungeon_infoClass dInfo;
	// A field, not a property: QuestClass changes it in place.
	public static tavernStruct TavernData = new tavernStruct(0, 0, 100);

	public static List<ItemLoot> playerLoots = new List<ItemLoot>();
	public static List<ItemLoot> tempLootToAdd = new List<ItemLoot>();
	public static List<Hashtable> spoilsList = new List<Hashtable>();
	public static List<Hashtable> pasivePerks = new List<Hashtable>();
	public static Dictionary<string, float> passivePerkBonuses = new Dictionary<string, float>();
	public static Dictionary<string, bool> notifyInfo_bools = new Dictionary<string, bool>();
	public static Dictionary<string, bool> notifyInfoCurse_bools = new Dictionary<string, bool>();
	public static Dictionary<int, int> LEVELSAVED = new Dictionary<int, int>();
	public static Dictionary<int, string> PERKSSAVED = new Dictionary<int, string>();
	public static Dictionary<int, string> STASHSAVED = new Dictionary<int, string>();
	public static Dictionary<int, int> inhibitors_amount = new Dictionary<int, int>();
	public static Queue<string> notifyObjs = new Queue<string>();

	/// <summary>
	/// True once the notice has been shown; callers set the flag themselves.
	/// </summary>
	public static bool checkNotify(string key)
	{
		// Throws KeyNotFoundException for a key missing from notifyInfo_bools, which is why
		// idol.INI checks ContainsKey before calling it.
		return notifyInfo_bools[key];
	}

	/// <summary>
	/// Fisher-Yates shuffle done in place: for 3 items, i = 2 swaps with j in 0..2 and then i = 1
	/// swaps with j in 0..1. The upper bound of Random.Range for ints is exclusive, so i + 1 lets
	/// an item stay where it is.
	/// </summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	/// <summary>
	/// Public and separate so inhibitor counts can be saved alone; SaveData also calls it.
	/// </summary>
	public static void SAVEINHIBITORS()
	{
		ES2.Save(inhibitors_amount, SAVE + "inhibitors");
	}

	/// <summary>
	/// Gold, runes and the unlimited-energy flag keep the tags the mobile migration reads
	/// (_o, _r, _diff); carrots keep the tag resIndicator writes.
	/// </summary>
	public static void SaveData()
	{
		ES2.Save(gold_Amount, SAVE + "_o");
		ES2.Save(saveRunesAmount, SAVE + "_r");
		ES2.Save(HCE, SAVE + "_diff");
		ES2.Save(carrot_amount, SAVE + "carrotAmount");
		ES2.Save(heartContainer_amount, SAVE + "hearts");
		ES2.Save(heartContainer_amountMax, SAVE + "heartsMax");
		ES2.Save(BestGameScore, SAVE + "bestScore");
		ES2.Save(MUTE_MUSIC, SAVE + "muteMusic");
		ES2.Save(MUTE_SOUND, SAVE + "muteSound");
		ES2.Save(spoils_MaxAmount, SAVE + "spoilsMax");
		ES2.Save(perks_MaxAmount, SAVE + "perksMax");
		ES2.Save(tutorial_rewardTaken, SAVE + "tutorReward");
		ES2.Save(dungeon_current, SAVE + "dCurrent");
		// Five ints in the order hp, at, price, priceMOD, buyTimes, for example "0_0_100_0_0".
		// LoadData splits on "_" and reads them back by position, so both orders must match.
		ES2.Save(TavernData.hp + "_" + TavernData.at + "_" + TavernData.price + "_" + TavernData.priceMOD + "_" + TavernData.buyTimes, SAVE + "tavern");
		// Without a chosen hero no tag is written, and LoadData then falls back to -1.
		if (heroData != null)
			ES2.Save(heroData.HEROID, SAVE + "hero");
		ES2.Save(notifyInfo_bools, SAVE + "notify");
		ES2.Save(notifyInfoCurse_bools, SAVE + "notifyCurse");
		ES2.Save(LEVELSAVED, SAVE + "levelSaved");
		ES2.Save(PERKSSAVED, SAVE + "perksSaved");
		ES2.Save(STASHSAVED, SAVE + "stashSaved");
		SAVEINHIBITORS();

		// Dungeon status, loot stock, reagent stock ("rs", read by xmlParser.LoadCraftLoot), artifact
		// progress (the form Artifact.Load reads) and hero unlocks have no other saver.
		Dictionary<int, int> status = new Dictionary<int, int>();
		// The status enum is saved as its int, so reordering STATUS would change what older saves
		// mean.
		foreach (dungeon_infoClass d in res.dungeonInfos)
			status[d.id] = (int)d.status;
		ES2.Save(status, SAVE + "dStatus");
		Dictionary<string, int> loots = new Dictionary<string, int>();
		// The loot packed in the bag (selected) goes with its stock into the next run.
		Dictionary<string, bool> packed = new Dictionary<string, bool>();
		// Loots that share a lootID write to the same key, and the later one wins.
		foreach (ItemLoot l in playerLoots)
		{
			loots[l.lootID] = l.amount;
			packed[l.lootID] = l.isSelected;
		}
		ES2.Save(loots, SAVE + "loots");
		ES2.Save(packed, SAVE + "packed");
		Dictionary<string, int> reagents = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Hashtable> r in res.craftLoot)
			reagents[r.Key] = (int)r.Value["amount"];
		ES2.Save(reagents, SAVE + "rs");
		Dictionary<int, string> artifacts = new Dictionary<int, string>();
		// Artifacts are keyed by their index in the stack, and LoadData matches them by index, so
		// the stack's order must be the same on every run.
		for (int i = 0; i < Artifact.ArtifactsInStack.Count; i++)
		{
			Artifact a = Artifact.ArtifactsInStack[i];
			// For example "2_True_False", because bool.ToString gives "True" or "False".
			artifacts[i] = a.artifactProgressLevel + "_" + a.isSelected + "_" + a.isBlocked;
		}
		ES2.Save(artifacts, SAVE + "artifacts");
		foreach (heroValues h in res.heroes.Values)
			h.SaveData();
		// The heart refill target; without it CheckHpRestore would measure from DateTime.MinValue.
		if (gameState.Instance != null)
			ES2.Save(gameState.Instance.targetTime.Ticks.ToString(), SAVE + "heartTimer");
	}

	public static void LoadData()
	{
		gold_Amount = Load(SAVE + "_o", gold_Amount);
		saveRunesAmount = Load(SAVE + "_r", saveRunesAmount);
		HCE = Load(SAVE + "_diff", HCE);
		carrot_amount = Load(SAVE + "carrotAmount", carrot_amount);
		heartContainer_amount = Load(SAVE + "hearts", heartContainer_amount);
		heartContainer_amountMax = Load(SAVE + "heartsMax", heartContainer_amountMax);
		BestGameScore = Load(SAVE + "bestScore", BestGameScore);
		MUTE_MUSIC = Load(SAVE + "muteMusic", MUTE_MUSIC);
		MUTE_SOUND = Load(SAVE + "muteSound", MUTE_SOUND);
		spoils_MaxAmount = Load(SAVE + "spoilsMax", spoils_MaxAmount);
		perks_MaxAmount = Load(SAVE + "perksMax", perks_MaxAmount);
		tutorial_rewardTaken = Load(SAVE + "tutorReward", tutorial_rewardTaken);
		dungeon_current = Load(SAVE + "dCurrent", dungeon_current);
		string tavern = Load(SAVE + "tavern", string.Empty);
		if (tavern != string.Empty)
		{
			string[] t = tavern.Split('_');
			// A saved string with fewer than five parts throws IndexOutOfRangeException here, and
			// a part that is not a number makes Convert throw.
			TavernData = new tavernStruct(Convert.ToInt32(t[0]), Convert.ToInt32(t[1]), Convert.ToInt32(t[2]));
			TavernData.priceMOD = Convert.ToInt32(t[3]);
			TavernData.buyTimes = Convert.ToInt32(t[4]);
		}
		// -1 is used only when no hero was saved, and it is looked up with ContainsKey, so a hero
		// id that no longer exists leaves heroData unchanged.
		int heroID = Load(SAVE + "hero", -1);
		if (res.heroes.ContainsKey(heroID))
			heroData = res.heroes[heroID];
		Merge(notifyInfo_bools, SAVE + "notify");
		Merge(notifyInfoCurse_bools, SAVE + "notifyCurse");
		Merge(LEVELSAVED, SAVE + "levelSaved");
		Merge(PERKSSAVED, SAVE + "perksSaved");
		Merge(STASHSAVED, SAVE + "stashSaved");
		Merge(inhibitors_amount, SAVE + "inhibitors");

		Dictionary<int, int> status = new Dictionary<int, int>();
		Merge(status, SAVE + "dStatus");
		// Dungeons with no saved status keep their current one, and saved ids with no matching
		// dungeon are ignored.
		foreach (dungeon_infoClass d in res.dungeonInfos)
			if (status.ContainsKey(d.id))
				d.status = (dungeon_infoClass.STATUS)status[d.id];
		Dictionary<string, int> loots = new Dictionary<string, int>();
		Merge(loots, SAVE + "loots");
		Dictionary<string, bool> packed = new Dictionary<string, bool>();
		Merge(packed, SAVE + "packed");
		// Saved entries whose lootID is no longer in playerLoots are dropped without notice.
		foreach (ItemLoot l in playerLoots)
		{
			if (loots.ContainsKey(l.lootID))
				l.amount = loots[l.lootID];
			if (packed.ContainsKey(l.lootID))
				l.isSelected = packed[l.lootID];
		}
		Dictionary<int, string> artifacts = new Dictionary<int, string>();
		Merge(artifacts, SAVE + "artifacts");
		foreach (KeyValuePair<int, string> a in artifacts)
			if (a.Key < Artifact.ArtifactsInStack.Count)
				Artifact.ArtifactsInStack[a.Key].Load(a.Value);
		string timer = Load(SAVE + "heartTimer", string.Empty);
		// If gameState has no instance yet, the saved timer is not applied.
		if (timer != string.Empty && gameState.Instance != null)
			gameState.Instance.targetTime = new DateTime(Convert.ToInt64(timer));
	}

	/// <summary>
	/// Returns current when the tag is absent, so each caller passes in the field's own value as
	/// its default.
	/// </summary>
	static T Load<T>(string tag, T current)
	{
		return ES2.Exists(tag) ? ES2.Load<T>(tag) : current;
	}

	/// <summary>
	/// Adds or overwrites only the keys found in the save; keys that exist only in target stay as
	/// they are.
	/// </summary>
	static void Merge<K, V>(Dictionary<K, V> target, string tag)
	{
		if (!ES2.Exists(tag))
			return;
		foreach (KeyValuePair<K, V> kv in ES2.LoadDictionary<K, V>(tag))
			target[kv.Key] = kv.Value;
	}
}

/*
 * Checks that the startup load fills the static res and globalVals tables just as the XML files
 * under the resources Data folder hold them, mostly in file order. Each Fact passes this type and
 * the name of a private static method to FreshGame.Run, which calls it with a saves path. The
 * method first calls Boot, which builds the scene objects whose startup loads the tables, and then
 * compares each table with the file that Data reads. Att, Int and Num read single attributes,
 * parsing numbers with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class DataLoadTests
{
	// gameState.Awake parses the data once per process and the tables are static, so each check runs in a FreshGame.
	[Fact]
	public void AwakeLoadsEveryTableAsTheFilesHoldThem() => Fresh(nameof(AwakeLoadsEveryTable));

	[Fact]
	public void EachHeroFindsTheArtifactsTheFileGivesHim() => Fresh(nameof(ArtifactsKeepTheirHero));

	static void AwakeLoadsEveryTable(string saves)
	{
		Boot(saves);
		Assert.Equal(gameState.LANG.en, gameState.Instance.language);

		XElement heroes = Data("en/heroes");
		Assert.Equal(heroes.Elements("hero").Count(), res.heroes.Count);
		// The list position of each hero must equal its HEROID. For example, the third hero
		// element in the file has HEROID 2.
		int h = 0;
		foreach (XElement x in heroes.Elements("hero"))
		{
			heroValues v = res.heroes[h];
			Assert.Equal(h++, v.HEROID);
			Assert.Equal(Att(x, "name"), v.hName);
			Assert.Equal(Att(x, "TYPE"), v.type.ToString());
			Assert.Equal(Int(x, "HP"), v.hp);
			Assert.Equal(Att(x, "ChooseBarrier"), v.barrier);
		}
		Assert.True(res.heroes[0].isCharacterAvailableToPlay);

		XElement monsters = Data("en/monsters");
		// The dictionary keys must match the file's ids in order, not just as a set.
		Assert.Equal(monsters.Elements().Select(x => Att(x, "id")), res.monsters.Keys);
		foreach (XElement x in monsters.Elements())
		{
			monsterValues m = res.monsters[Att(x, "id")];
			Assert.Equal(Att(x, "name"), m.mName);
			// A monster without a traits attribute must get an empty array. One with "a_b" gets
			// the two ids a and b.
			Assert.Equal(Att(x, "traits")?.Split('_') ?? new string[0], m.traitsIDs);
			Assert.Equal(Num(x, "chance"), m.chance);
		}
		Assert.Contains(res.monsters["m_dragon"], res.monstersBiom["Forest02"]);

		// Dungeons sit one level below the root's groups, so they are flattened across all groups
		// before being compared by index.
		List<XElement> dungeons = Data("globalMap").Elements().SelectMany(g => g.Elements()).ToList();
		Assert.Equal(dungeons.Count, res.dungeonInfos.Count);
		for (int i = 0; i < dungeons.Count; i++)
		{
			dungeon_infoClass d = res.dungeonInfos[i];
			Assert.Equal(Int(dungeons[i], "id"), d.id);
			Assert.Equal(res.localization["dungeon_names"][d.id.ToString()], d.name);
			Assert.Equal(Att(dungeons[i], "biom"), d.biomID);
			Assert.True(res.dungeonSpecs.ContainsKey(d.biomID));
			// The startMonsters attribute is '#'-separated and becomes the monster list for level
			// 0. Every monster id on any level must exist in res.monsters.
			Assert.Equal(Att(dungeons[i], "startMonsters").Split('#'), d.monstersInLevels[0]);
			Assert.All(d.monstersInLevels.Values.SelectMany(l => l), id => Assert.True(res.monsters.ContainsKey(id)));
			Assert.Equal(-1, globalVals.LEVELSAVED[d.id]);
		}

		XElement spoils = Data("en/spoils");
		Assert.Equal(spoils.Elements().Select(x => Att(x, "loot_ID")), res.items.Keys);
		// The player's loot list must follow the spoils table in the same order.
		Assert.Equal(res.items.Keys, globalVals.playerLoots.Select(l => l.lootID));

		XElement crafts = Data("crafts");
		Assert.Equal(crafts.Elements().Select(s => s.Name.LocalName), res.CraftReceipts.Keys);
		// The salvage menu needs these three sections.
		Assert.Subset(res.CraftReceipts.Keys.ToHashSet(), new HashSet<string> { "consumables", "mechanics", "foodmaking" });
		// Guards against an empty crafts file, in which case the loops below would assert nothing.
		Assert.NotEmpty(crafts.Elements().Elements());
		foreach (XElement s in crafts.Elements())
		{
			Assert.Equal(s.Elements().Select(r => Att(r, "itemID")), res.CraftReceipts[s.Name.LocalName].Keys);
			foreach (XElement x in s.Elements())
			{
				CraftReceiptClass r = res.CraftReceipts[s.Name.LocalName][Att(x, "itemID")];
				Assert.Equal(Att(x, "itemID"), r.craftID);
				Assert.Equal(Int(x, "price"), r.goldPrice);
				Assert.Equal(Num(x, "chance"), r.chance);
				Assert.Equal(0, r.priceMod);
				Assert.Equal(3, r.reagents.Count);
				for (int i = 0; i < 3; i++)
				{
					// Each reagent attribute reads as id^amount. For example, "x^2" must give the
					// id x and the amount 2.
					string[] g = Att(x, "reagent" + (i + 1)).Split('^');
					Assert.Equal(g[0], r.reagents[i].id);
					Assert.Equal(int.Parse(g[1]), r.reagents[i].amount);
				}
			}
		}
		// Apart from the "none" placeholder, every reagent must name an entry of craftLoot.
		Assert.All(res.CraftReceipts.Values.SelectMany(s => s.Values).SelectMany(r => r.reagents),
			r => Assert.True(r.id == "none" || res.craftLoot.ContainsKey(r.id)));
		Assert.Equal(Data("craft_loot").Elements().Select(x => Att(x, "id")), res.craftLoot.Keys);

		XElement loc = Data("en/localization");
		Assert.Equal(loc.Elements().Select(s => s.Name.LocalName), res.localization.Keys);
		foreach (XElement s in loc.Elements())
			Assert.Equal(s.Elements().ToDictionary(t => Att(t, "id"), t => Att(t, "name")), res.localization[s.Name.LocalName]);

		// Deck card ids may repeat in the file, so they are compared after Distinct.
		Assert.Equal(Data("en/deck_cards").Elements().Select(x => Att(x, "id")).Distinct(), res.deck_cardInfos.Keys);
		Assert.Equal(Data("en/traits").Elements().Select(x => Att(x, "id")), res.traitsDescription.Keys);
		Assert.Equal(Data("en/gamePerks").Elements().Select(x => Att(x, "perkID")), res.perks.Select(p => p.actionID));
		Assert.Equal(Data("en/artifactPerks").Elements().Select(x => Att(x, "perkID")), res.artifactPerks_dict.Keys);
		Assert.Equal(Data("en/inhibitors").Elements().Select(x => Att(x, "loot_ID")), res.InhibitorsHash.Keys);
		Assert.Equal(Data("perks").Elements().Select(x => Att(x, "perkID")), res.HeroPerks.Keys);
		Assert.Equal(Data("quests").Elements().Select(s => s.Name.LocalName), res.quest_description.Keys);
		// Dungeon traits are kept as a list of entries indexed by "id" rather than a keyed table.
		Assert.Equal(Data("dungeonTraits").Elements().Select(x => Att(x, "id")), res.dungeonTraits.Select(t => (string)t["id"]));
		Assert.Equal(Data("dungeonSpoils").Elements().Select(x => Att(x, "loot_id")), res.dungeonItems_List.Select(i => i.lootID));
		Assert.Equal(Data("en/loot").Elements().Select(s => s.Name.LocalName), res.lootDescriptions.Keys);
		Assert.Equal(Data("artifacts").Elements().Count(), Artifact.ArtifactsInStack.Count);
	}

	// The loader hands each artifact its hero; the armory's slot lookup (ButtonArtifact.INI) matches on it.
	static void ArtifactsKeepTheirHero(string saves)
	{
		Boot(saves);
		foreach (XElement x in Data("artifacts").Elements())
		{
			// An artifact is matched by the pair of its type and its artifactID. A miss would
			// leave a null and fail on the next line.
			Artifact a = Artifact.ArtifactsInStack.Find(i => i.artifact_type.ToString() == Att(x, "artifact_Type") && i.artifactID == Int(x, "artifactID"));
			Assert.Equal(Int(x, "heroID"), a.heroID);
		}
		foreach (heroValues hero in res.heroes.Values)
			Assert.Contains(Artifact.ArtifactsInStack, i => i.heroID == hero.HEROID && i.artifact_type == ARTIFACT_TYPE.weapon);
	}

	// The game's first start as the map scene has it: a camera, then gameState, whose Awake loads the tables.
	static void Boot(string saves)
	{
		// The game is made to start with its save folder set to the path that FreshGame supplies.
		EngineHost.Quiet = true;
		Application.persistentDataPath = saves;
		// The tagged camera is created before gameState, matching the order the map scene has.
		new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("gameState").AddComponent<gameState>();
		// An exception recorded while these objects are built fails the check here, before any
		// table is compared.
		Assert.Empty(EngineHost.Exceptions);
	}

	static XElement Data(string name) => XElement.Load(Path.Combine(EngineHost.ResourcesPath, "Data", name + ".xml"));
	static string Att(XElement x, string name) => (string)x.Attribute(name);
	/// <summary>
	/// With the invariant culture, the parse does not depend on the machine's number format.
	/// </summary>
	static int Int(XElement x, string name) => int.Parse(Att(x, name), CultureInfo.InvariantCulture);
	static float Num(XElement x, string name) => float.Parse(Att(x, name), CultureInfo.InvariantCulture);

	static void Fresh(string method) => FreshGame.Run(typeof(DataLoadTests), method);
}

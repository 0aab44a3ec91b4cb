/*
 * Each test names static steps that take a save folder and drive the game through Play with taps,
 * waits and frame runs, then check live objects, screen texts and the values ES2 saved. Tests made
 * of several steps hand one save from step to step, so a later step starts a new Play on the save
 * an earlier step left. Text, Get and Find reach screen texts and non-public fields of game
 * objects, and TapSlot and EarnInRuns wrap the taps that several tests repeat.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, which the static engine state these
/// tests share requires.
/// </summary>
[Collection("engine")]
public class ArmoryTests
{
	[Fact]
	public void TheSecondTapOnASlotEquipsItOnePerTypeAndTheNextRunCountsIt()
	{
		FreshGame.Launches(GetType(), nameof(Equip), nameof(NextRun));
	}

	static void Equip(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.OpenDungeonMenu();
		// A screen point in pixels from the bottom left; the armory it opens is read through
		// ArmoryClass.Instance right after.
		p.Click(440, 340);
		p.Wait(1);
		List<Button_artifactItem> slots = ArmoryClass.Instance.invButtons;
		// Slots 0 and 4 hold two artifacts of one type, the precondition for showing that
		// equipping one unequips the other.
		Artifact blade = slots[0].item, dagger = slots[4].item;
		Assert.Equal(blade.artifact_type, dagger.artifact_type);

		// The first tap shows the slot's artifact, the second equips it; a second weapon takes its place.
		TapSlot(p, slots[0]);
		Assert.Equal(blade.lootName, Get<tk2dTextMesh>(ArmoryClass.Instance, "tMesh_ArtifactName").text);
		Assert.False(blade.isSelected);
		TapSlot(p, slots[0]);
		Assert.True(blade.isSelected);
		TapSlot(p, slots[4]);
		TapSlot(p, slots[4]);
		Assert.True(dagger.isSelected);
		Assert.False(blade.isSelected);

		p.Tap("ArmoryExit");
		p.Wait(5);
		p.NoExceptions();
		// Keys are slot indexes; the middle field follows isSelected, so slot 0 reads False once
		// slot 4 took its place.
		Dictionary<int, string> saved = ES2.LoadDictionary<int, string>("gmisc.rw?tag=artifacts");
		Assert.Equal("1_False_False", saved[0]);
		Assert.Equal("1_True_False", saved[4]);
	}

	static void NextRun(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.EnterDungeon();
		p.NoExceptions();
		// NextRun launches on Equip's save, so slot 4 must come back selected.
		Artifact dagger = Artifact.ArtifactsInStack[4];
		Assert.True(dagger.isSelected);
		// Attack is the hero's base plus the dagger's current value truncated to int, while HP
		// stays at its base.
		Assert.Equal(globalVals.heroData.at + (int)dagger.artifactValue.curVal, HeroClass.Instance._AT.current_val);
		Assert.Equal(globalVals.heroData.hp, HeroClass.Instance._HP.current_val);
	}

	[Fact]
	public void WithoutTheGoldAndReagentTheBlacksmithPaysAndRollsNothing() => FreshGame.Run(GetType(), nameof(RefusedUpgrade));

	static void RefusedUpgrade(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.OpenDungeonMenu();
		int gold = globalVals.gold_Amount;
		p.Tap("prepMenu_Armory");
		p.Wait(1);
		Artifact blade = CraftClass.selected_btnArtifact.itemArtifact;
		// A fresh launch owns no reagent, so the price reads 0 over the needed amount and the
		// upgrade button is inactive.
		Assert.Equal("0/" + blade.price_reagent, Get<tk2dTextMesh>(CraftClass.Instance, "TMesh_reagentPrice").text);
		Assert.True(p.Button("blackSmith_upgrade").GetComponent<ButtonListener>().inactive);

		p.Tap("blackSmith_upgrade");
		p.Wait(4);
		p.NoExceptions();
		// Nothing was spent or rolled: no CraftProcess exists, the level stays 1, the reagent
		// stays 0 and the gold is unchanged.
		Assert.DoesNotContain(EngineHost.Objects, o => o.GetComponent<CraftProcess>() != null);
		Assert.Equal(1, blade.artifactProgressLevel);
		Assert.Equal(0, (int)res.craftLoot[blade.reagentID]["amount"]);
		Assert.Equal(gold, globalVals.gold_Amount);
	}

	[Fact]
	public void TheArmoryRepairsWithTheIronAndGoldOfARun() => FreshGame.Until(GetType(), nameof(EarnRepair), 4, nameof(Repair));

	// Runs (the first launch's as EarnInRuns) until they have brought the iron and gold of a repair.
	static bool EarnRepair(string save)
	{
		// Checked before Play.Launch runs on this folder, so only a call made with no save folder
		// yet equips the gear and plays through EarnInRuns.
		bool first = !System.IO.Directory.Exists(save);
		Play p = Play.Launch(save);
		if (first) EarnInRuns(p, Repairable);
		return p.Earned(Repairable);
	}

	/// <summary>
	/// One iron and 31 gold, the prices of the repair that Repair checks.
	/// </summary>
	static bool Repairable() => (int)res.craftLoot["iron_01"]["amount"] >= 1 && globalVals.gold_Amount >= 31;

	static void Repair(string save)
	{
		Play p = Play.Launch(save);
		Hashtable iron = res.craftLoot["iron_01"];
		int gold = globalVals.gold_Amount, irons = (int)iron["amount"];
		p.OpenDungeonMenu();
		p.Click(440, 340);
		p.Wait(1);
		TapSlot(p, ArmoryClass.Instance.invButtons[0]);
		p.Tap("CraftArtifact");
		p.Wait(1);
		// 15 % of the price (200, as a float: 31) in gold and half the level (1) in iron.
		Assert.Equal("31", Text(Find<Menu_repair>(), "tMesh_goldPrice"));
		Assert.Equal(irons + "/1", Text(Find<Menu_repair>(), "tMesh_metalPrice"));
		p.Tap("armory_repair");
		p.Wait(1);
		p.NoExceptions();
		Assert.Equal(gold - 31, globalVals.gold_Amount);
		Assert.Equal(irons - 1, (int)iron["amount"]);
		// Once paid, the repair button is gone.
		Assert.Null(p.Button("armory_repair"));
		Assert.Equal(1, gameState.Instance.gameLayer);
		p.Tap("ArmoryExit");
		p.Wait(5);
		// Leaving the armory saves: the gold under tag _o and the iron in the rs dictionary.
		Assert.Equal(gold - 31, ES2.Load<int>("gmisc.rw?tag=_o"));
		Assert.Equal(irons - 1, ES2.LoadDictionary<string, int>("gmisc.rw?tag=rs")["iron_01"]);
	}

	[Fact]
	public void EachBossChestGivesARelicPieceSavedForTheDungeonAndCountedOnItsMenu()
	{
		FreshGame.Launches(GetType(), nameof(Relics), nameof(RelicsOnTheMap));
	}

	static void Relics(string save)
	{
		Play p = Play.FirstLaunch(save);
		dungeon_infoClass d = res.dungeonInfos[0];
		EarnInRuns(p, () => d.relicPiecesAmount > 0);
		p.NoExceptions();
		// At least one piece from the chests, and at most 3 of the 4 that the menu counts.
		Assert.InRange(d.relicPiecesAmount, 1, 3);
		Assert.Equal(d.relicPiecesAmount, ES2.Load<int>("gmisc.rw?tag=lInfoRel_d0"));
	}

	static void RelicsOnTheMap(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.TapDungeon(0);
		p.Wait(1.5f);
		p.NoExceptions();
		Assert.InRange(res.dungeonInfos[0].relicPiecesAmount, 1, 3);
		// The dungeon menu shows the pieces held over 4.
		Assert.Equal(res.dungeonInfos[0].relicPiecesAmount + "/4", Text(Find<DungeonMenu>(), "TMesh_RelicAmount"));
	}

	[Fact]
	public void ThreeRunesMakeTheBlacksmithsRollSure() => FreshGame.Run(GetType(), nameof(RunesForTheRate));

	// Runes earned in a run; the pop-up asks for three, and its yes takes them and shows a sure roll.
	static void RunesForTheRate(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Runs(() => globalVals.saveRunesAmount >= 3);
		int runes = globalVals.saveRunesAmount;
		p.OpenDungeonMenu();
		p.Tap("prepMenu_Armory");
		p.Wait(1);
		// The pop-up's "no" lies on the tavern's health button, which takes no tap while the blacksmith is open.
		int gold = globalVals.gold_Amount, tavernHP = globalVals.TavernData.hp;
		p.Tap("PayRunes_ForRate");
		p.Wait(1);
		p.Tap("refuseRuneBuy_blacksmith");
		p.Wait(1);
		Assert.Empty(Play.Alive<BlackSmithMenu_upgradeRunes>());
		Assert.Equal(gold, globalVals.gold_Amount);
		Assert.Equal(tavernHP, globalVals.TavernData.hp);
		p.Tap("PayRunes_ForRate");
		p.Wait(1);
		// The pop-up shows the runes held over the three it asks for.
		Assert.Equal(runes + "/3", Text(Play.Alive<BlackSmithMenu_upgradeRunes>().Single(), "tMesh_number"));
		p.Tap("agreeRuneBuy_blacksmith");
		p.Wait(1);
		p.NoExceptions();
		Assert.Equal(runes - 3, globalVals.saveRunesAmount);
		Assert.True(CraftClass.isRuneAdded);
		// After the runes are paid, the success rate reads 100%, and the pop-up and its button are
		// gone.
		Assert.EndsWith(" 100%", Get<tk2dTextMesh>(CraftClass.Instance, "TMesh_successRate").text);
		Assert.Null(p.Button("PayRunes_ForRate"));
		Assert.Empty(Play.Alive<BlackSmithMenu_upgradeRunes>());
	}

	[Fact]
	public void TheDungeonsBlacksmithSellsShieldsOnlyForGoldAndArmorScrap() => FreshGame.Run(GetType(), nameof(DungeonSmith));

	// A fresh run has the gold (the first-run 175) but no armor scrap: the offer is locked, and leaving grants nothing.
	static void DungeonSmith(string save)
	{
		Play p = Play.FirstRun(save);
		Event_BlackSmith smith = p.Drawn<Event_BlackSmith>("event_blackSmith");
		// The armor offered is 6% of the hero's base HP rounded up: a base of 20 gives 1.2, shown
		// as 2.
		Assert.Equal(Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.06f).ToString(), Text(smith, "textValue_armor"));
		Assert.Equal("0/1", Text(smith, "textValue_metalPrice"));
		int gold = globalVals.gold_Amount, shield = HeroClass.Instance._SH.current_val;
		// With at least 50 gold, the lock comes from the missing scrap, shown as 0/1.
		Assert.True(gold >= 50);
		p.Tap("EventDialog_BlackSmith_GetArmor");
		p.Wait(1);
		// The refused tap leaves the smith open.
		Assert.Contains(smith, Play.Alive<Event_BlackSmith>());
		p.Tap("EventDialog_BlackSmith_Exit");
		p.Wait(2);
		p.NoExceptions();
		Assert.Empty(Play.Alive<Event_BlackSmith>());
		Assert.Equal(gold, globalVals.gold_Amount);
		Assert.Equal(shield, HeroClass.Instance._SH.current_val);
		Assert.Equal(0, gameState.Instance.gameLayer);
	}

	[Fact]
	public void TheRuneMasterOffersEachArtifactInTurnButWantsAnInhibitor() => FreshGame.Run(GetType(), nameof(RuneMaster));

	static void RuneMaster(string save)
	{
		Play p = Play.FirstRun(save);
		EventDialog_RuneMaster master = p.Drawn<EventDialog_RuneMaster>("event_runeMaster");
		// Only unblocked artifacts are offered; the next button moves on to index 1, which 1 %
		// open.Count wraps to 0 when only one is open.
		var open = Artifact.ArtifactsInStack.FindAll(a => !a.isBlocked);
		Assert.Equal(open[0].lootName, Text(master, "name_text"));
		Assert.Equal("0/1", Text(master, "priceVal_text"));
		p.Tap("eventMasterRune_nextArtifact");
		Assert.Equal(open[1 % open.Count].lootName, Text(master, "name_text"));
		p.Tap("eventRuneMaster_upgrade");
		p.Wait(1);
		// No inhibitor was held, so the upgrade takes none and none is added.
		Assert.Equal(0, globalVals.inhibitors_amount[0]);
		p.Tap("eventRuneMaster_goAway");
		p.Wait(2);
		p.NoExceptions();
		Assert.Empty(Play.Alive<EventDialog_RuneMaster>());
		Assert.Equal(0, gameState.Instance.gameLayer);
	}

	// The first weapon and armor equipped in the armory (so the runs go deeper), then runs of dungeon 0, a heart each,
	// until enough holds.
	static void EarnInRuns(Play p, System.Func<bool> enough)
	{
		p.OpenDungeonMenu();
		p.Click(440, 340);
		p.Wait(1);
		// i / 2 taps slots 0, 0, 1, 1: each slot's first tap shows its artifact and the second
		// equips it.
		for (int i = 0; i < 4; i++)
			TapSlot(p, ArmoryClass.Instance.invButtons[i / 2]);
		p.Tap("ArmoryExit");
		p.Wait(5);
		p.Runs(enough);
	}

	static string Text(object owner, string field) => Get<tk2dTextMesh>(owner, field).text;

	/// <summary>
	/// First throws InvalidOperationException when no object has a T.
	/// </summary>
	static T Find<T>() where T : Component => EngineHost.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

	static void TapSlot(Play p, Button_artifactItem slot)
	{
		p.Tap(slot.gameObject);
		p.Wait(0.2f);
	}

	/// <summary>
	/// NonPublic excludes public fields, and private fields of base types are not found; a field
	/// that is not found gives null, and GetValue then throws NullReferenceException.
	/// </summary>
	static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
}

using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The random events of a new level (a dialog over the board), drawn on the next level and answered by typed taps.
[Collection("engine")]
public class EventTests
{
	// The dialog closed: gone, no longer listening to its buttons, the board answering taps again.
	static void Closed(Play p, EventDialogHandler dialog)
	{
		p.Wait(2);
		Assert.True(dialog == null);
		Assert.DoesNotContain(Messenger.eventTable.Values.SelectMany(d => d.GetInvocationList()), d => d.Target is EventDialogHandler);
		Assert.Equal(0, gameState.Instance.gameLayer);
		p.NoExceptions();
	}

	[Fact]
	public void TheBardsSongCosts50GoldOnceAndRaisesTwoRates() => FreshGame.Run(GetType(), nameof(Bard));

	static void Bard(string save)
	{
		Play p = Play.FirstRun(save);
		EventDialog_bard bard = p.Drawn<EventDialog_bard>("event_bard");
		int gold = globalVals.gold_Amount;
		BaseRate durability = HeroClass.Instance.AllRates["Durability"], resist = HeroClass.Instance.AllRates["HeroMagicResist"];
		float d = durability._buffVal, r = resist._buffVal;
		p.Tap("eventBard_accept");
		p.Wait(1.5f);
		Assert.Equal(gold - 50, globalVals.gold_Amount);
		Assert.Equal(d + 0.35f, durability._buffVal, 3);
		Assert.Equal(r + 0.35f, resist._buffVal, 3);
		// Paid once: a second tap is refused.
		p.Tap("eventBard_accept");
		p.Wait(1.5f);
		Assert.Equal(gold - 50, globalVals.gold_Amount);
		Assert.Single(durability.rateBuffs, b => b.ID == "bard_AddCritical");
		p.Tap("eventBard_exit");
		Closed(p, bard);
		Assert.True(guiController.Instance.rIndicator == null);
		// The song lasts the level: the next one starts without it.
		p.PlayLevel(false);
		Assert.Equal(d, durability._buffVal, 3);
		Assert.Equal(r, resist._buffVal, 3);
		Assert.DoesNotContain(durability.rateBuffs, b => b.ID == "bard_AddCritical");
	}

	[Fact]
	public void BetsWinOrLoseTenGoldEachUntilTheHeroGoesAway() => FreshGame.Run(GetType(), nameof(Bets));

	static void Bets(string save)
	{
		Play p = Play.FirstRun(save);
		EventDialog_bets bets = p.Drawn<EventDialog_bets>("event_bets");
		int gold = globalVals.gold_Amount;
		// Each won bet takes one of the opponent's five stakes, each lost one gives him one.
		for (int n = 0; n < 3; n++)
		{
			p.Tap("eventBet_bet");
			p.Wait(1);
			Assert.Equal(gold + 10 * (5 - bets.UgvinCashAmount), globalVals.gold_Amount);
		}
		int after = globalVals.gold_Amount;
		p.Tap("eventBet_goAway");
		Closed(p, bets);
		Assert.Equal(after, globalVals.gold_Amount);
	}

	[Fact]
	public void RestSleepsMeditatesOrRepairs() => FreshGame.Run(GetType(), nameof(Rest));

	static void Rest(string save)
	{
		Play p = Play.FirstRun(save);
		Vital hp = HeroClass.Instance._HP, sh = HeroClass.Instance._SH;
		foreach (string choice in new[] { "sleep", "meditation", "repair" })
		{
			EventDialog_Rest rest = p.Drawn<EventDialog_Rest>("event_rest");
			int level = gameController.Instance.currentDungeonLevel, mana = gameVals.Instance.mana, baseHP = hp.baseVal, life = hp.current_val, shield = sh.current_val;
			p.Tap("EventDialog_Rest_" + choice);
			p.Wait(1);
			// One choice only: the others are refused.
			foreach (string other in new[] { "meditation", "repair" }.Where(o => o != choice))
				p.Tap("EventDialog_Rest_" + other);
			p.Wait(1);
			p.Tap("EventDialog_Rest_away");
			Closed(p, rest);
			int gain = Mathf.RoundToInt(baseHP * 0.15f);
			Assert.Equal(choice == "sleep" ? baseHP + gain : baseHP, hp.baseVal);
			Assert.Equal(choice == "sleep" ? life + gain : life, hp.current_val);
			Assert.Equal(choice == "meditation" ? mana + 5 : mana, gameVals.Instance.mana);
			Assert.Equal(choice == "repair" ? Mathf.Min(shield + Mathf.CeilToInt(level / 5f * 3f), sh.maxVal) : shield, sh.current_val);
		}
	}

	[Fact]
	public void TheGoblinThievesTakeAnItemOrHealth() => FreshGame.Until(GetType(), nameof(Goblins), 3);

	// Items come from chests: runs go on until one is in the bag, each launch after a pause that brings the hearts back
	// (also when the hero falls on a level played for a draw).
	static bool Goblins(string save)
	{
		bool first = !Directory.Exists(save);
		Play p = Play.Launch(save);
		p.EnterDungeon();
		// The bag of the run on the board (a death's new run has its own).
		System.Collections.Generic.List<ButtonInventory> Bag() => InventoryController.Instance.inventory_items;
		if (first)
		{
			// With an empty bag there is nothing to steal: the dialog leaves at once.
			Assert.All(Bag(), b => Assert.True(b.isEmpty));
			p.DrawEvent("event_goblinThiefs");
			p.Wait(2);
			Assert.Empty(Play.Alive<EventDialog_GoblinThieves>());
			Assert.Equal(0, gameState.Instance.gameLayer);
		}
		if (!Board.Reached(p, () => Bag().Any(b => !b.isEmpty)))
		{
			p.QuitAndPause();
			return false;
		}

		// With items, fighting costs a tenth of the base health and keeps them (giving up is refused after).
		EventDialog_GoblinThieves thieves = p.Drawn<EventDialog_GoblinThieves>("event_goblinThiefs");
		if (thieves == null)
		{
			p.QuitAndPause();
			return false;
		}
		Vital hp = HeroClass.Instance._HP;
		int items = Bag().Count(b => !b.isEmpty), life = hp.current_val;
		p.Tap("EventDialog_GoblinThieves_attack");
		p.Wait(1);
		Assert.Equal(Mathf.Max(hp.minVal, life - Mathf.RoundToInt(hp.baseVal * 0.1f)), hp.current_val);
		p.Tap("EventDialog_GoblinThieves_giveup");
		p.Wait(1);
		Assert.Equal(items, Bag().Count(b => !b.isEmpty));
		p.Tap("EventDialog_GoblinThieves_exit");
		Closed(p, thieves);

		// Giving up loses one of them.
		thieves = p.Drawn<EventDialog_GoblinThieves>("event_goblinThiefs");
		if (thieves == null)
		{
			p.QuitAndPause();
			return false;
		}
		items = Bag().Count(b => !b.isEmpty);
		life = hp.current_val;
		p.Tap("EventDialog_GoblinThieves_giveup");
		p.Wait(1);
		Assert.Equal(items - 1, Bag().Count(b => !b.isEmpty));
		Assert.Equal(life, hp.current_val);
		p.Tap("EventDialog_GoblinThieves_exit");
		Closed(p, thieves);
		return true;
	}

	[Fact]
	public void ThePortalGivesNothingATreasureOrTheLastLevel() => FreshGame.Run(GetType(), nameof(Portal));

	static void Portal(string save)
	{
		Play p = Play.FirstRun(save);
		EventDialog_Portal portal = p.Drawn<EventDialog_Portal>("event_portal");
		int gold = globalVals.gold_Amount, level = gameController.Instance.currentDungeonLevel;
		int spoils = globalVals.spoilsList.Sum(s => (int)s["amount"]);
		// The level it may lead to draws no event of its own.
		p.SeedEvent(null);
		p.Tap("EventDialog_Portal_stepIn");
		p.Wait(2);
		if (gameController.Instance.currentDungeonLevel != level)
		{
			// The leap: a dungeon not yet cleared goes on to its last level, and the portal closes.
			Assert.Equal(gameController.Instance.dungeonStages, gameController.Instance.currentDungeonLevel);
			Closed(p, portal);
			return;
		}
		int goldGain = globalVals.gold_Amount - gold, spoilGain = globalVals.spoilsList.Sum(s => (int)s["amount"]) - spoils;
		Assert.True(goldGain == 0 && spoilGain == 0 || goldGain == level * 10 && spoilGain == 0 || goldGain == 0 && spoilGain == 1, goldGain + " gold, " + spoilGain + " spoils");
		// Stepped in once: the portal is closed after.
		p.Tap("EventDialog_Portal_stepIn");
		p.Wait(1);
		Assert.Equal(gold + goldGain, globalVals.gold_Amount);
		p.Tap("EventDialog_Portal_exit");
		Closed(p, portal);
		Assert.Equal(level, gameController.Instance.currentDungeonLevel);
	}

	[Fact]
	public void TheCaravanPays100GoldAndTakesTheHeroOn() => FreshGame.Run(GetType(), nameof(Caravan));

	static void Caravan(string save)
	{
		Play p = Play.FirstRun(save);
		EventDialog_CaravanGuard caravan = p.Drawn<EventDialog_CaravanGuard>("event_caravanGuard");
		int gold = globalVals.gold_Amount, level = gameController.Instance.currentDungeonLevel;
		// The level it leads to draws no event of its own.
		p.SeedEvent(null);
		p.Tap("eventCaravanGuard_accept");
		p.Wait(3);
		Closed(p, caravan);
		Assert.Equal(gold + 100, globalVals.gold_Amount);
		Assert.Equal(level + 1, gameController.Instance.currentDungeonLevel);
	}

	[Fact]
	public void TheCaravanSellsFiveBombsFor200GoldOrIsAttackedForHealth() => FreshGame.Run(GetType(), nameof(CaravanTrade));

	static void CaravanTrade(string save)
	{
		// The first run's gold (175) less the tavern's health (100) is short of the price: the buy is refused.
		Play p = Play.FirstLaunch(save);
		p.OpenDungeonMenu();
		p.Tap("tavern_buyHP");
		p.Wait(1);
		p.Tap("dungeonMenu_start");
		p.Wait(6);
		EventDialog_Caravan caravan = p.Drawn<EventDialog_Caravan>("event_caravan");
		Assert.Equal("200", Play.Text("valPrice"));
		int gold = globalVals.gold_Amount, bombs = gameVals.Instance.bombs;
		Assert.True(gold < 200, gold + " gold");
		p.Tap("eventCaravan_buy");
		p.Wait(1);
		Assert.Equal(gold, globalVals.gold_Amount);
		// The attack costs 7.5 % of the base health, shown on the second page, and brings two bombs.
		Vital hp = HeroClass.Instance._HP;
		int life = hp.current_val, cost = Mathf.CeilToInt(hp.baseVal * 0.075f);
		p.Tap("eventCaravan_attack");
		p.Wait(1);
		Assert.Equal(life - cost, hp.current_val);
		Assert.Equal(cost.ToString(), Play.Text("valHpPrice"));
		p.Tap("eventCaravan_exit");
		Closed(p, caravan);
		Assert.Equal(bombs + 2, gameVals.Instance.bombs);

		// The glossary's reward (250 gold, read to its end) pays: a buy takes 200 and brings five bombs, and the caravan leaves.
		p.ReadGlossary();
		caravan = p.Drawn<EventDialog_Caravan>("event_caravan");
		gold = globalVals.gold_Amount;
		bombs = gameVals.Instance.bombs;
		p.Tap("eventCaravan_buy");
		Closed(p, caravan);
		Assert.Equal(gold - 200, globalVals.gold_Amount);
		Assert.Equal(bombs + 5, gameVals.Instance.bombs);
	}
}

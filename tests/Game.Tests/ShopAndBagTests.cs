using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ShopAndBagTests
{
	[Fact]
	public void TheShopAnswersUnpaidAndRestoresOnlyWhatTheStoreHolds() => FreshGame.Run(GetType(), nameof(Shop));

	static void Shop(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Tap("press_Shop");
		p.Wait(1);
		p.Tap("event_changeToGoldMenu");
		p.Wait(1);
		GameObject[] cards = EngineHost.Objects.Where(o => o.activeInHierarchy && o.GetComponent<ButtonShopCard>() != null).ToArray();
		Assert.Equal(5, cards.Length);
		Assert.Equal(Unibiller.GetPurchasableItemById("dungelot2_buyGold01").localizedTitle, Text(cards[0], "Tmesh_leib"));

		// A card goes to the billing stand-in, which answers unpaid: nothing is granted, the shop says so.
		p.Tap(cards[0]);
		Assert.Equal(res.localization["words"]["BuyInShopFailed"], Play.Text("tMesh_description"));
		Assert.Equal(0, globalVals.gold_Amount);
		// The message takes the tap under it: the card there is not pressed, and the next card's message stays up.
		p.Wait(0.5f);
		p.Tap(cards[1]);
		p.Wait(1);
		Assert.Empty(Play.Alive<LoaderScript>());
		p.Tap(cards[1]);
		p.Wait(0.5f);
		Assert.Equal(res.localization["words"]["BuyInShopFailed"], Play.Text("tMesh_description"));
		p.Click(10, 10);
		p.Wait(1);
		p.Tap("event_exitIMenu_Shop");
		p.Wait(1);

		// Restore with no purchase in the store grants nothing; with the unlimited-energy item bought once it grants it.
		p.Tap("GameShop_Restore");
		Assert.Equal(res.localization["words"]["RetrieveTransactionSuccess"], Play.Text("tMesh_description"));
		Assert.False(globalVals.HCE);
		p.Wait(0.5f);
		p.Click(10, 10);
		p.Wait(1);
		Unibiller.SetPurchaseCount("dungelot2_buyMeat03", 1);
		p.Tap("GameShop_Restore");
		Assert.True(globalVals.HCE);
		p.Wait(0.5f);
		p.Click(10, 10);
		p.Wait(1);

		// Exit from the main page: back to the map, which hides the hearts and saves the flag.
		p.Tap("event_exitIMenu_Shop");
		p.Wait(3);
		Assert.NotNull(p.Button("press_Shop"));
		Assert.False(GlobalGUI.Instance.bar_hearts.selfObject.activeSelf);
		Assert.True(ES2.Load<bool>("gmisc.rw?tag=_diff"));
		p.NoExceptions();
	}

	[Fact]
	public void HeartsGoOnRunsTheUnpaidGoldenMeatGivesNoneAndTimeBringsThemBack()
	{
		FreshGame.Launches(GetType(), Enumerable.Repeat(nameof(EnterAndQuit), 5).Concat(new[] { nameof(BuyGoldenMeat), nameof(Pause), nameof(Restore) }).ToArray());
	}

	// A launch that enters dungeon 0 (a heart; the live timer counts down the next) and quits on its first level.
	static void EnterAndQuit(string save)
	{
		Play p = Play.Launch(save);
		int hearts = globalVals.heartContainer_amount;
		p.OpenDungeonMenu();
		p.Tap("dungeonMenu_start");
		Assert.Equal(hearts - 1, globalVals.heartContainer_amount);
		Assert.StartsWith("00:5", GlobalGUI.Instance.bar_hearts.tMesh_timer.text);
		p.Wait(6);
		p.Quit();
	}

	static void BuyGoldenMeat(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.EnterDungeon();
		p.Tap("EventDialog_buyGoldenMeat");
		Assert.Equal(res.localization["words"]["BuyInShopFailed"], Play.Text("tMesh_description"));
		p.Wait(2);
		Assert.False(globalVals.HCE);
		Assert.Equal(0, globalVals.heartContainer_amount);
		Assert.Null(gameController.Instance);
		// Asked again, the dialog's exit closes it and leaves the map as it was.
		p.EnterDungeon();
		Assert.Contains(EngineHost.Objects, o => o.GetComponent<Event_BuyGoldenMeat>() != null);
		p.Tap("EventDialog_exit");
		p.Wait(2);
		Assert.Null(p.Button("EventDialog_exit"));
		Assert.Equal(0, gameState.Instance.gameLayer);
		p.NoExceptions();
		p.Quit();
	}

	// Time away from the game: the saved refill time lies 115 s in the past, enough for two hearts at 60 s each (the
	// live timer's period).
	static void Pause(string save)
	{
		Application.persistentDataPath = save;
		ES2.Save(DateTime.Now.AddSeconds(-115).Ticks.ToString(), "gmisc.rw?tag=heartTimer");
	}

	// The next launch adds what the time away earned; the live timer then brings the next heart when its time runs out.
	static void Restore(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		Assert.Equal(2, globalVals.heartContainer_amount);
		Assert.Equal("2", GlobalGUI.Instance.bar_hearts.tMesh_value.text);
		Assert.StartsWith("00:0", GlobalGUI.Instance.bar_hearts.tMesh_timer.text);
		Thread.Sleep(gameState.Instance.targetTime - DateTime.Now + TimeSpan.FromSeconds(0.2));
		p.Wait(0.5f);
		Assert.Equal(3, globalVals.heartContainer_amount);
		Assert.Equal("3", GlobalGUI.Instance.bar_hearts.tMesh_value.text);
		p.NoExceptions();
	}

	[Fact]
	public void TheBagSellsCopiesForGoldAndPacksThemForTheNextRun()
	{
		FreshGame.Launches(GetType(), nameof(NoGold), nameof(BuyAndPack), nameof(StillPacked));
	}

	// A fresh save has no gold: the bag offers a copy and the bigger bag at their prices, and refuses both; then
	// the first dungeon menu's tavern notice and runs of dungeon 0 earn the gold for a copy.
	static void NoGold(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Tap("prepMenu_Bag");
		p.Wait(1);
		ItemLoot steak = Steak();
		p.Tap(Item(steak));
		p.Wait(0.5f);
		Assert.Equal("100", Play.Text("btn_buyItemPrice"));
		p.Tap("buy_selected_item");
		p.Wait(0.5f);
		Assert.Equal(0, steak.amount);
		Assert.Equal(0, globalVals.gold_Amount);
		p.Tap("inventory_upgradeBag");
		p.Wait(1);
		Assert.Equal("3000", Play.Text("tMesh_goldPrice"));
		Assert.Equal("0/4", Play.Text("tMesh_skinPrice"));
		Assert.Null(p.Button("bag_upgrade"));
		p.Tap("bag_upgradeExit");
		p.Wait(1);
		Assert.Equal(0, gameState.Instance.gameLayer);
		Assert.Equal(2, globalVals.spoils_MaxAmount);
		p.Tap("prepMenu_exit");
		p.Wait(3);
		Assert.NotNull(p.Button("prepMenu_Bag"));
		p.NoExceptions();
		for (int run = 0; run < 5 && globalVals.gold_Amount < 100; run++)
		{
			p.EnterDungeon();
			for (int n = 0; n < 10 && globalVals.gold_Amount < 100 && !HeroClass.Instance.isDead; n++)
				p.PlayLevel();
			if (HeroClass.Instance.isDead)
				p.BackToMap();
		}
		p.Quit();
	}

	[Fact]
	public void RunsEarnTheBiggerBagWhichTakesGoldAndLeatherAndIsKept() =>
		FreshGame.Until(GetType(), nameof(EarnBag), 14, nameof(BuyBag));

	// Runs of dungeon 0 while the hearts last, then a pause away from the game brings them back.
	static bool EarnBag(string save) =>
		Play.Launch(save).Earned(() => globalVals.gold_Amount >= 3000 && (int)res.craftLoot["leather_01"]["amount"] >= 4);

	static void BuyBag(string save)
	{
		Play p = Play.Launch(save);
		int gold = globalVals.gold_Amount, leather = (int)res.craftLoot["leather_01"]["amount"];
		p.Tap("prepMenu_Bag");
		p.Wait(1);
		p.Tap("inventory_upgradeBag");
		p.Wait(1);
		Assert.Equal(leather + "/4", Play.Text("tMesh_skinPrice"));
		p.Tap("bag_upgrade");
		p.Wait(1);
		Assert.Equal(gold - 3000, globalVals.gold_Amount);
		Assert.Equal(leather - 4, (int)res.craftLoot["leather_01"]["amount"]);
		Assert.Equal(3, globalVals.spoils_MaxAmount);
		Assert.Equal("0/3", Play.Text("tMesh_amount"));
		p.Tap("prepMenu_exit");
		p.Wait(3);
		p.NoExceptions();
		Assert.Equal(3, ES2.Load<int>("gmisc.rw?tag=spoilsMax"));
		Assert.Equal(leather - 4, ES2.LoadDictionary<string, int>("gmisc.rw?tag=rs")["leather_01"]);
	}

	// A copy bought for 100 gold, then packed; back on the map the pack is saved.
	static void BuyAndPack(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		int gold = globalVals.gold_Amount;
		Assert.True(gold >= 100);
		p.Tap("prepMenu_Bag");
		p.Wait(1);
		// The buy button is off until an item is chosen.
		p.Tap("buy_selected_item");
		p.Wait(0.5f);
		Assert.Equal(gold, globalVals.gold_Amount);
		ItemLoot steak = Steak();
		p.Tap(Item(steak));
		p.Wait(0.5f);
		p.Tap("buy_selected_item");
		p.Wait(0.5f);
		Assert.Equal(1, steak.amount);
		Assert.Equal(gold - 100, globalVals.gold_Amount);
		Assert.Equal((gold - 100).ToString(), Play.Text("TMesh_goldAmount"));
		p.Tap(Item(steak));
		p.Wait(0.5f);
		Assert.True(steak.isSelected);
		Assert.Equal("1/2", Play.Text("tMesh_amount"));
		p.Tap("prepMenu_exit");
		p.Wait(3);
		p.NoExceptions();
		p.QuitAndPause();
	}

	// Still packed in the next launch, it goes into the run: its perk raises the hero's attack by a tenth as the run
	// starts, and the run's end spends the copy, which the bag and the save show.
	static void StillPacked(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.Tap("prepMenu_Bag");
		p.Wait(1);
		Assert.True(Steak().isSelected);
		Assert.Equal(1, Steak().amount);
		Assert.Equal("1/2", Play.Text("tMesh_amount"));
		p.Tap("prepMenu_exit");
		p.Wait(3);
		p.EnterDungeon();
		int at = globalVals.heroData.at + globalVals.TavernData.at;
		Assert.Equal((at + Mathf.CeilToInt(at * 0.1f)).ToString(), guiController.Instance.txt_hero_at.text);
		for (int level = 0; level < 30 && !HeroClass.Instance.isDead; level++)
			p.PlayLevel(false);
		p.BackToMap();
		Assert.Equal(0, Steak().amount);
		Assert.False(Steak().isSelected);
		p.Tap("prepMenu_Bag");
		p.Wait(1);
		Assert.Equal("0/2", Play.Text("tMesh_amount"));
		p.NoExceptions();
		p.Quit();
		Assert.Equal(0, ES2.LoadDictionary<string, int>("gmisc.rw?tag=loots")["steak"]);
	}

	[Fact]
	public void ADeathLeavesAStashThatTheGraveGivesBackInALaterRun() => FreshGame.Until(GetType(), nameof(Stash), 3);

	// Runs, while the hearts pay, until one finds the grave on the level where the last one died (each death moves
	// the stash there); the dungeon menu marks that level. A run may fall before it finds the grave, about one in two:
	// then a pause brings the hearts back for the next launch.
	static bool Stash(string save)
	{
		Play p = Play.Launch(save);
		while (StashMenu() == null && globalVals.heartContainer_amount >= res.dungeonInfos[0].enterFee)
		{
			p.OpenDungeonMenu();
			heroStashVals stash = globalVals.heroStashVals;
			if (stash != null)
				Assert.Equal(stash.stashLevel.ToString(), EngineHost.Objects.Select(o => o.GetComponent<CursorItem>()).First(c => c != null).tMesh_level.text);
			p.Tap("dungeonMenu_start");
			p.Wait(6);
			for (int n = 0; n < 30 && !HeroClass.Instance.isDead && StashMenu() == null; n++)
			{
				bool graveLevel = stash != null && gameController.Instance.currentDungeonLevel == stash.stashLevel;
				p.PlayLevel(graveLevel, stop: () => StashMenu() != null);
			}
			if (HeroClass.Instance.isDead)
				p.BackToMap();
		}
		if (StashMenu() == null)
		{
			p.QuitAndPause();
			return false;
		}
		// The stash shows what the death stored; closing it gives it to the hero and empties it.
		heroStashVals vals = globalVals.heroStashVals;
		Assert.Equal(vals.hpVal.ToString(), Play.Text("tMesh_hpVal"));
		Assert.Equal(vals.shVal.ToString(), Play.Text("tMesh_shVal"));
		Assert.Equal(res.localization["words"]["stash_tip"], Play.Text("tMesh_tip"));
		int hp = HeroClass.Instance._HP.baseVal;
		p.Tap("close_stashMenu");
		p.Wait(1);
		Assert.Null(StashMenu());
		Assert.Equal(hp + vals.hpVal, HeroClass.Instance._HP.baseVal);
		Assert.Equal(string.Empty, globalVals.STASHSAVED[0]);
		p.NoExceptions();
		return true;
	}

	static Menu_stash StashMenu() => EngineHost.Objects.Select(o => o.GetComponent<Menu_stash>()).FirstOrDefault(m => m != null);

	static ItemLoot Steak() => globalVals.playerLoots.Find(l => l.lootID == "steak");

	static GameObject Item(ItemLoot loot) =>
		EngineHost.Objects.Select(o => o.GetComponent<Button_inventoryItem>()).First(b => b != null && b.item == loot).uiItem.gameObject;

	// The text of the active text mesh with that name under owner.
	static string Text(GameObject owner, string name) =>
		EngineHost.Objects.First(o => o.name == name && o.activeInHierarchy && o.transform.parent == owner.transform).GetComponent<tk2dTextMesh>().text;
}

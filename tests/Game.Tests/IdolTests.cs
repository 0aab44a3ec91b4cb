using System.Linq;
using UnityEngine;
using Xunit;

// Curses that monsters throw and idols that goblin shamans raise, on the dungeon level reached by typed taps.
[Collection("engine")]
public class IdolTests
{
	static hex_curse Landed() => gameVals.Instance.curseCards.FirstOrDefault();

	static bool Poisoned() => gameController.Instance.event_openBlock.GetInvocationList().Any(d => d.Method.Name == "hero_poison");

	[Fact]
	public void ACurseIsLiftedWithItsManaAndRefusedWithout() => FreshGame.Run(GetType(), nameof(Curse));

	static void Curse(string save)
	{
		Play p = Play.FirstRun(save);
		int price = res.deck_cardInfos["card_heroPoison"].priceVal;
		bool lifted = false, refused = false;
		// Spiders throw their poison curse on sight: one curse is lifted while the mana pays for it, one is tapped
		// without the mana (folded away after the lift).
		for (int n = 0; n < 10 && !(lifted && refused); n++)
		{
			if (lifted) Board.Fold(p, price);
			Board.PlayUntil(p, () => Landed() != null && (lifted ? gameVals.Instance.mana < price : !refused || gameVals.Instance.mana >= price)
				|| lifted && gameVals.Instance.mana >= price);
			p.Wait(1.5f);
			hex_curse curse = Landed();
			if (curse == null) continue;
			// The first curse of its kind was explained once; it poisons the hero as tiles open.
			Assert.True(globalVals.notifyInfoCurse_bools[curse.card.id]);
			Assert.True(Poisoned());
			Board.Settle(p);
			int mana = gameVals.Instance.mana;
			string seen = "mana " + mana + " layer " + gameState.Instance.gameLayer + " price " + curse.GetComponentsInChildren<tk2dTextMesh>().Select(t => t.name + "=" + t.text).FirstOrDefault();
			p.Tap(curse.gameObject);
			p.Wait(1.5f);
			if (mana >= price)
			{
				Assert.True(curse == null, seen);
				Assert.Equal(mana - price, gameVals.Instance.mana);
				Assert.False(Poisoned());
				lifted = true;
			}
			else
			{
				Assert.True(curse != null);
				Assert.Equal(mana, gameVals.Instance.mana);
				Assert.True(Poisoned());
				Assert.True(guiController.Instance.menuQueue.Contains("notify_notEnoughMana") || EngineHost.Objects.Any(o => o.name == "notify_notEnoughMana(Clone)"));
				Board.Settle(p);
				refused = true;
			}
		}
		Assert.True(lifted && refused);
		p.NoExceptions();
	}

	[Fact]
	public void AnIdolActsOnEachOpenedTileUntilItsManaDestroysIt() => FreshGame.Run(GetType(), nameof(Idol));

	static void Idol(string save)
	{
		Play p = Play.FirstRun(save);
		// A goblin shaman raises an idol on an open tile as it shows.
		idol idol = null;
		Board.PlayUntil(p, () => (idol = gameVals.Instance.idols[0].FirstOrDefault()) != null && p.Tiles.Any(b => !b.opened && !b.undiscovered && b.crossed == 0));
		Board.Settle(p);
		int tile = p.Tiles.FindIndex(b => b.blockObject == idol.gameObject);
		HeroClass hero = HeroClass.Instance;
		int heroVitals = hero._HP.current_val + hero._SH.current_val;
		MonsterClass[] monsters = gameVals.Instance.mPrefabs[0].Select(m => m.MonsterClass).ToArray();
		int[] shields = monsters.Select(m => m._SH.current_val).ToArray();
		p.TapTile(p.Tiles.FindIndex(b => !b.opened && !b.undiscovered && b.crossed == 0));
		p.Wait(1.5f);
		if (idol.idolType == idol.IDOLTYPE.attack) Assert.True(hero._HP.current_val + hero._SH.current_val < heroVitals);
		if (idol.idolType == idol.IDOLTYPE.shield) Assert.All(monsters, m => Assert.True(m._SH.current_val > shields[System.Array.IndexOf(monsters, m)]));

		// Without its price in mana, the idol's menu offers a bomb, which a hero without bombs cannot use: the use
		// button, which has no sprite for its off state, is hidden.
		int price = idol.price;
		Board.Fold(p, price);
		if (gameVals.Instance.mana < price)
		{
			p.TapTile(tile);
			p.Wait(1.5f);
			Assert.Equal(1, gameState.Instance.gameLayer);
			Assert.Null(p.Button("menu_idolDescription_use"));
			p.Tap("menu_idolDescription_exit");
			p.Wait(1.5f);
			Assert.Equal(0, gameState.Instance.gameLayer);
			Assert.Contains(idol, gameVals.Instance.idols[0]);
		}
		p.NoExceptions();
	}

	[Fact]
	public void DungeonOnesHealTraitRaisesHealIdols() => FreshGame.Until(GetType(), nameof(HealTrait), 10);

	// Dungeon 1 (open once dungeon 0 is cleared) has the heal idol trait from its first level: its idols are drawn
	// with a 0.4 chance a try, and goblin shamans raise only attack and shield idols.
	static bool HealTrait(string save)
	{
		Play p = Play.Launch(save);
		p.Runs(() => globalVals.dungeon_current > 0);
		System.Func<bool> heal = () => gameController.Instance != null && gameVals.Instance.idols[0].Any(i => i.idolType == idol.IDOLTYPE.heal);
		while (globalVals.heartContainer_amount >= res.dungeonInfos[1].enterFee)
		{
			p.EnterDungeon(1);
			for (int level = 0; level < 30 && !HeroClass.Instance.isDead && !heal(); level++)
				p.PlayLevel(false, stop: heal);
			if (heal())
			{
				p.NoExceptions();
				return true;
			}
			p.BackToMap();
		}
		p.QuitAndPause();
		return false;
	}

	[Fact]
	public void ALevelsTraitIsShownAndItsBuffListens() => FreshGame.Until(GetType(), nameof(Trait), 3);

	// About one level in seven opens with the dungeon's trait (played on across launches, a pause bringing the hearts
	// back): the trait drawn is the level's, and its buff answers the event its data names.
	static bool Trait(string save)
	{
		Play p = Play.Launch(save);
		p.EnterDungeon();
		if (!Board.Reached(p, () => gameController.Instance.DungeonTrait != null, true))
		{
			p.QuitAndPause();
			return false;
		}
		p.Wait(1);
		System.Collections.Hashtable trait = gameController.Instance.DungeonTrait;
		Assert.Contains(trait, res.dungeonTraits);
		Assert.True(guiController.Instance.dungeonTraitPic.gameObject.activeSelf);
		// Its buff waits for its event, or has already acted on the level's start (a mana trait adds a point per tile).
		string[] action = ((string)trait["actionID"]).Split('#');
		bool listens = Messenger.eventTable.ContainsKey(action[0]) && Messenger.eventTable[action[0]].GetInvocationList().Any(d => d.Method.Name == action[1]);
		Assert.True(listens || action[1] == "dungeonTrait_mana" && BuffListener.EXTRA_MANAPOINTS > 0, action[1]);
		p.NoExceptions();
		return true;
	}

	[Fact]
	public void AGoblinThiefTakesGoldAsItWakesAndGivesItBackAsItDies() => FreshGame.Until(GetType(), nameof(Thief), 3);

	// A run that falls before the thief does leaves it to the next launch (after a pause that brings the hearts back).
	static bool Thief(string save)
	{
		Play p = Play.Launch(save);
		p.EnterDungeon();
		monsterPrefab thief = null;
		Board.PlayUntil(p, () => (thief = Play.Alive<monsterPrefab>().FirstOrDefault(m => m.goldAmountHold > 0)) != null);
		// 5 % of the run's gold, rounded up, held between 1 and 10.
		Assert.InRange(thief.goldAmountHold, 1, 10);
		int held = thief.goldAmountHold, gold = globalVals.gold_Amount;
		if (!Board.Reached(p, () => thief.MonsterClass.isDead, true))
		{
			p.QuitAndPause();
			return false;
		}
		p.Wait(1);
		Assert.True(globalVals.gold_Amount >= gold + held, globalVals.gold_Amount + " after, " + gold + " before, " + held + " held");
		p.NoExceptions();
		return true;
	}
}

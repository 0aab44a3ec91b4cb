using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Greedy doors and portals on the dungeon level, met by playing on across runs and launches from a fresh save.
[Collection("engine")]
public class DoorTests
{
	// Runs of dungeon 0 while the hearts last (the run going on first, with inRun), each level played as Play.PlayLevel
	// does (out to its last tile where clear holds), until found holds with the run going on.
	static bool PlayOn(Play p, Func<bool> found, Func<bool> clear, bool inRun = false)
	{
		for (; inRun || globalVals.heartContainer_amount >= res.dungeonInfos[0].enterFee; inRun = false)
		{
			if (!inRun) p.EnterDungeon();
			for (int level = 0; level < 30 && !HeroClass.Instance.isDead; level++)
			{
				p.PlayLevel(clear(), stop: found);
				// A hero who falls in the play that brings it is not going on: the fall's menus take the next taps.
				if (found() && !HeroClass.Instance.isDead) return true;
			}
			p.BackToMap();
		}
		return false;
	}

	[Fact]
	public void AGreedyDoorOpensForTwoRunesAndDropsThreeSpoils() => FreshGame.Until(GetType(), nameof(Door), 4);

	// From level 2 a level may hold a greedy door (15 %); its tap offers it for two runes. Too few (only before the
	// glossary's five runes of the first run) leave it shut; with enough, OK pays them and three spoils drop around it.
	static bool Door(string save)
	{
		Play p = Play.Launch(save);
		var refused = new HashSet<GreedyDoorHandler>();
		while (PlayOn(p, () => Play.Alive<GreedyDoorHandler>().Any(d => !refused.Contains(d)), () => false, refused.Count > 0))
		{
			Board.Settle(p);
			GreedyDoorHandler door = Play.Alive<GreedyDoorHandler>().First(d => !refused.Contains(d));
			int runes = globalVals.saveRunesAmount, spoils = Play.Alive<LootSpoilScript>().Count();
			p.Tap(door.gameObject);
			p.Wait(1);
			Assert.Single(Play.Alive<BuyGreedyDoors>());
			if (runes < door.price)
			{
				Assert.Null(p.Button("notify_buyDoors"));
				Board.Settle(p);
				Assert.Equal(0, GreedyDoorHandler.amountOpened);
				Assert.Equal(runes, globalVals.saveRunesAmount);
				refused.Add(door);
			}
			else
			{
				p.Tap("notify_buyDoors");
				p.Wait(5);
				Assert.Equal(1, GreedyDoorHandler.amountOpened);
				Assert.Equal(runes - door.price, globalVals.saveRunesAmount);
				Assert.Equal(spoils + 3, Play.Alive<LootSpoilScript>().Count());
				Assert.Empty(Play.Alive<BuyGreedyDoors>());
				p.NoExceptions();
				return true;
			}
			Assert.Empty(Play.Alive<BuyGreedyDoors>());
			p.NoExceptions();
		}
		p.QuitAndPause();
		return false;
	}

	[Fact]
	public void APortalKeepsTheRunsLevelForARuneAndTheNextRunStartsThere() =>
		FreshGame.Until(GetType(), nameof(Portal), 4, nameof(Resume));

	static int Level => gameController.Instance.currentDungeonLevel;

	// Every tenth level holds a portal (played out to its last tile to find it; a wired one opens once its monsters
	// are dead); its offer takes one rune and keeps the level for dungeon 0. The run goes on until the hero falls.
	static bool Portal(string save)
	{
		Play p = Play.Launch(save);
		if (PlayOn(p, () => p.Tiles.Any(b => b.opened && b.openAction == b.openPortal), () => Level % 10 == 0))
		{
			Board.Settle(p);
			int runes = globalVals.saveRunesAmount, level = Level;
			p.TapTile(p.Tiles.FindIndex(b => b.openAction == b.openPortal));
			p.Wait(1);
			p.Tap("notify_buyDoors");
			p.Wait(1.5f);
			Assert.Equal(runes - 1, globalVals.saveRunesAmount);
			Assert.Equal(level, globalVals.LEVELSAVED[0]);
			Assert.Empty(Play.Alive<BuyPortal>());
			while (!HeroClass.Instance.isDead) p.PlayLevel(false);
			p.BackToMap();
			p.NoExceptions();
			p.QuitAndPause();
			return true;
		}
		p.QuitAndPause();
		return false;
	}

	// The next launch has the portal's level saved, and dungeon 0 starts there once.
	static void Resume(string save)
	{
		Play p = Play.Launch(save);
		int level = ES2.Load<Dictionary<int, int>>("gmisc.rw?tag=levelSaved")[0];
		Assert.True(level > 0 && level % 10 == 0, level.ToString());
		p.EnterDungeon();
		Assert.Equal(level, Level);
		Assert.Equal(-1, globalVals.LEVELSAVED[0]);
		p.NoExceptions();
	}

	[Fact]
	public void AnAllyIsHiredForGoldAndStrikesOnTheThirdOpenedTile() => FreshGame.Until(GetType(), nameof(Ally), 10);

	// Dungeon 1 (open once dungeon 0 is cleared) offers an ally from level 3 on a coin flip. Hired, its next tap picks
	// its target (a monster in view, else an open tile for none), and each tile opened while a monster is on the board
	// runs its clock down: the third throws its axe for its attack.
	static bool Ally(string save)
	{
		Play p = Play.Launch(save);
		p.Runs(() => globalVals.dungeon_current > 0);
		Func<bool> met = () => gameController.Instance != null && p.Tiles.Any(b => b.opened && b.blockType == block.BLOCKTYPE.ally) && Board.Monster(p) >= 0;
		while (globalVals.heartContainer_amount >= res.dungeonInfos[1].enterFee)
		{
			p.EnterDungeon(1);
			for (int level = 0; level < 30 && !HeroClass.Instance.isDead && !met(); level++)
				p.PlayLevel(false, stop: met);
			if (met() && !HeroClass.Instance.isDead && Hire(p))
				return true;
			// The run is played out, so that no saved run waits at the next start.
			for (int level = 0; level < 30 && !HeroClass.Instance.isDead; level++)
				p.PlayLevel(false);
			p.BackToMap();
		}
		p.QuitAndPause();
		return false;
	}

	static bool Hire(Play p)
	{
		Board.Settle(p);
		global::Ally ally = Play.Alive<global::Ally>().First();
		int gold = globalVals.gold_Amount, monster = Board.Monster(p);
		p.TapTile(p.Tiles.FindIndex(b => b.blockObject == ally.gameObject));
		p.Wait(1);
		p.Tap("notify_buyMerc");
		p.Wait(2);
		Assert.Equal(gold - ally.price, globalVals.gold_Amount);
		Assert.Equal(global::Ally.ALLYSTATUS.active, ally.allyStatus);
		MonsterClass target = Board.MonsterOn(p, monster);
		p.TapTile(monster);
		p.Wait(1);
		int vitals = target._HP.current_val + target._SH.current_val;
		int power = int.Parse(ally.GetComponentsInChildren<tk2dTextMesh>(true).First(t => t.name == "TMesh_Attack").text);
		for (int n = 0; n < 3; n++)
		{
			int closed = p.Tiles.FindIndex(b => !b.opened && !b.undiscovered && b.crossed == 0);
			if (closed < 0 || HeroClass.Instance.isDead || target.isDead)
				return false;
			p.TapTile(closed);
			p.Wait(1.5f);
		}
		// An idol on the board shields or heals the monsters as each tile opens: the blow is told apart without one.
		if (Play.Alive<idol>().Any())
			return false;
		Assert.Equal(Math.Max(0, vitals - power), target.isDead ? 0 : target._HP.current_val + target._SH.current_val);
		p.NoExceptions();
		return true;
	}
}

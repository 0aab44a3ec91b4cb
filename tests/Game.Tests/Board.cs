using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Typed play on the dungeon level that the dungeon's tests share: taps on what lies on the board, opening tiles until
// something shows.
static class Board
{
	// The tile of a monster in view, or -1.
	internal static int Monster(Play p) => p.Tiles.FindIndex(b => b.opened && b.blockObject != null && b.blockObject.GetComponent<monsterPrefab>() != null);

	internal static MonsterClass MonsterOn(Play p, int tile) => p.Tiles[tile].blockObject.GetComponent<monsterPrefab>().MonsterClass;

	// Plays on until done: closes the menus that come (as Play.PlayLevel does), taps the idols its mana pays for (twice
	// at most: a greedy door may lie over one),
	// opens chests, takes what open tiles hold (scrolls aside), opens closed tiles (fighting the monster in view first
	// with fight), fights what is left in view, goes through the open door, and else plays the level out as
	// Play.PlayLevel does (the boss's chest); after a death it starts a new run while a heart is left.
	internal static void PlayUntil(Play p, Func<bool> done, bool fight = false) =>
		Assert.True(Reached(p, done, fight), "not reached, level " + gameController.Instance?.currentDungeonLevel);

	// As PlayUntil, telling whether done was reached on the board.
	internal static bool Reached(Play p, Func<bool> done, bool fight = false)
	{
		var tried = new Dictionary<object, int>();
		int Tries(object o) => tried.TryGetValue(o, out int t) ? t : 0;
		int rest = 0, still = 0, runs = 0;
		string last = "";
		for (int n = 0; n < 1500 && !done() && still < 30; n++)
		{
			if (HeroClass.Instance.isDead)
			{
				if (runs++ == 8 || !Again(p)) break;
				continue;
			}
			string now = gameController.Instance.currentDungeonLevel + " " + p.Tiles.Count(b => b.opened) + " " + gameVals.Instance.mana + " " + HeroClass.Instance._HP.current_val + " " + gameState.Instance.gameLayer + " " + Play.Alive<MonoBehaviour>().Count();
			still = now == last ? still + 1 : 0;
			last = now;
			int closed = p.Tiles.FindIndex(b => !b.opened && !b.undiscovered && b.crossed == 0);
			idol idol = gameVals.Instance.idols[0].FirstOrDefault(i => i.price <= gameVals.Instance.mana && Tries(i) < 2);
			Chest chest = Play.Alive<Chest>().FirstOrDefault(c => c.openEvent != null && Tries(c) < 2);
			int item = p.Tiles.FindIndex(b => b.opened && b.blockObject != null && b.blockObject.GetComponent<monsterPrefab>() == null
				&& b.blockObject.GetComponent<idol>() == null && !new Action[] { b.free, b.OpenLevelDoor, b.openScroll }.Contains(b.openAction)
				&& Tries(b) < 2);
			if (Play.MenuButton() != null || gameState.Instance.gameLayer != 0) p.PlayLevel(false, 1);
			else if (idol != null) { tried[idol] = Tries(idol) + 1; p.TapTile(p.Tiles.FindIndex(b => b.blockObject == idol.gameObject)); }
			else if (chest != null) { tried[chest] = Tries(chest) + 1; p.Reach(chest.gameObject); }
			else if (item >= 0) { tried[p.Tiles[item]] = Tries(p.Tiles[item]) + 1; p.TapTile(item); }
			else if (Monster(p) >= 0 && (fight || closed < 0)) p.TapTile(Monster(p));
			else if (closed >= 0) p.TapTile(closed);
			else if (gameController.Instance.hasMasterKey) p.TapTile(p.Tiles.FindIndex(b => b.blockType == block.BLOCKTYPE.levelDoor));
			else if (rest++ < 10) p.PlayLevel(false);
			p.Wait(1.5f);
		}
		// Out of hearts the play ends on the map, with no board to ask; what was reached is left clear of the notices
		// over it (an idol's notice lies over the tiles).
		if (gameController.Instance != null && done()) Settle(p);
		return gameController.Instance != null && done();
	}

	// After a death: the resurrection menu closed, the game-over screen left for the map, and dungeon 0 entered anew.
	internal static bool Again(Play p)
	{
		p.BackToMap();
		p.EnterDungeon();
		// Without a heart left the map offers to buy one instead.
		return p.Button("EventDialog_buyGoldenMeat") == null;
	}

	// Closes the notices on screen: those with a button, and those that any tap closes.
	internal static void Settle(Play p)
	{
		for (int n = 0; n < 5; n++)
		{
			if (p.Button("notify_nextPage") != null) p.Tap("notify_nextPage");
			else if (Play.NoticeUp()) p.CloseNotice();
			else break;
			p.Wait(1.5f);
		}
	}

	// Folds cards of the hand (2 mana each) while the mana is at least min, once the notices over them are closed.
	internal static void Fold(Play p, int min)
	{
		while (gameVals.Instance.mana >= min && gameVals.Instance.mana >= 2)
		{
			Settle(p);
			p.Tap(cardController.Instance.deck_cards[0].gameObject);
			p.Wait(1);
			p.Tap("menu_cardDescription_foldCard");
			p.Wait(1);
		}
	}
}

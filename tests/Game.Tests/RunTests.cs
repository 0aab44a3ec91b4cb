using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a dungeon level from the start: hexes, what they hold, the key, the door and the next levels.
[Collection("engine")]
public class RunTests
{
	[Fact]
	public void OpeningAHexRevealsItAndLightsItsNeighbours() => FreshGame.Run(GetType(), nameof(OpenHex));

	static void OpenHex(string save)
	{
		Play p = Play.FirstRun(save);
		block b = p.Tiles.First(t => !t.opened && !t.undiscovered);
		List<block> dark = p.Tiles.Where(t => t.undiscovered && System.Math.Abs(t.current_piece_xpos - b.current_piece_xpos) + System.Math.Abs(t.current_piece_ypos - b.current_piece_ypos) == 1).ToList();
		int steps = gameVals.Instance.stepsMade;
		p.TapTile(p.Tiles.IndexOf(b));
		p.Wait(1.5f);
		Assert.True(b.opened);
		Assert.Equal(steps + 1, gameVals.Instance.stepsMade);
		Assert.All(dark, t => Assert.False(t.undiscovered));
		p.NoExceptions();
	}

	[Fact]
	public void ClearingALevelTakesWhatItsTilesHold() => FreshGame.Run(GetType(), nameof(Clear));

	static void Clear(string save)
	{
		Play p = Play.FirstRun(save);
		int score = gameVals.Instance.GameScore;
		p.PlayLevel(true);
		p.NoExceptions();
		// Coins went to the gold, in the HUD as in the save's value; every monster fell, so the level bonus came.
		Assert.True(globalVals.gold_Amount > 0);
		Assert.Equal(globalVals.gold_Amount.ToString(), guiController.Instance.txt_goldAmount.text);
		Assert.True(gameVals.Instance.goldGrabbed > 0);
		Assert.True(gameVals.Instance.GameScore >= score + 250 + 500);
		Assert.Equal(2, gameController.Instance.currentDungeonLevel);
	}

	[Fact]
	public void TheKeyOpensTheDoorToTheNextLevelAndTheRunIsStored() => FreshGame.Run(GetType(), nameof(NextLevel));

	static void NextLevel(string save)
	{
		Play p = Play.FirstRun(save);
		p.PlayLevel(false);
		p.NoExceptions();
		Assert.Equal(2, gameController.Instance.currentDungeonLevel);
		Assert.Equal("Dungeon: 2", guiController.Instance.txt_dungeon_number.text);
		Dictionary<string, string> run = ES2.LoadDictionary<string, string>("gmisc.rw?tag=lInfo_dSave0");
		Assert.Equal("2", run["currentLevel"]);
		Assert.Equal(HeroClass.Instance._HP.current_val.ToString(), run["heartAmount"]);
		// A new board, its door open, its key monster waiting.
		Assert.Equal(30, p.Tiles.Count);
		Assert.Single(p.Tiles, b => b.opened && b.blockType == block.BLOCKTYPE.levelDoor);
		Assert.Single(p.Tiles, b => b.initAction == b.INIT_key);
		Assert.False(gameController.Instance.hasMasterKey);
	}

	[Fact]
	public void TheFifthLevelOffersAPerkAndItsBossDropsTheMasterKey() => FreshGame.Run(GetType(), nameof(Boss));

	static void Boss(string save)
	{
		Play p = Play.FirstRun(save);
		// The red chest that the boss's master key brings, once its notices are closed, where `show` lists it.
		Chest Red() => Play.Alive<Chest>().FirstOrDefault(c => c.chest_type == Chest.CHESTTYPE.red && c.openEvent != null && Scenes.TapPoint(c.gameObject) != null);
		// A run that falls before it is followed by another (a heart each), as a user would.
		for (int run = 0; run < 3 && Red() == null; run++)
		{
			if (run > 0 && !Board.Again(p))
				break;
			while (gameController.Instance.currentDungeonLevel < 5 && !HeroClass.Instance.isDead)
				p.PlayLevel(false);
			if (HeroClass.Instance.isDead) continue;
			Assert.Single(p.Tiles, b => b.initAction == b.INIT_boss);
			// A level play ends after thirty taps that change nothing (a boss's long fight can): the user plays on.
			for (int i = 0; i < 6 && Red() == null && !HeroClass.Instance.isDead; i++)
				p.PlayLevel(false, stop: () => Red() != null);
		}
		// Tapped where `show` lists it, it opens the door.
		Chest red = Red();
		Assert.NotNull(red);
		Vector3? at = Scenes.TapPoint(red.gameObject);
		Assert.NotNull(at);
		p.Click(at.Value.x, at.Value.y);
		p.Wait(1);
		Assert.Null(red.openEvent);
		Assert.True(gameController.Instance.hasMasterKey);
		for (int i = 0; i < 6 && gameController.Instance.currentDungeonLevel == 5 && !HeroClass.Instance.isDead; i++)
			p.PlayLevel(false);
		p.NoExceptions();
		// The perk choice came on the fifth level and its perk is the hero's.
		Assert.Equal(1, gameVals.Instance.skillsLearned);
		Assert.Equal(6, gameController.Instance.currentDungeonLevel);
		Assert.Equal(1, globalVals.dInfo.keys_amount);
		Assert.True(globalVals.checkNotify("notify_firstMasterKey"));
	}
}

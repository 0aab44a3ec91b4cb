using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Death, the game-over screen and the way back to the map; leaving a run and resuming it.
[Collection("engine")]
public class EndOfRunTests
{
	[Fact]
	public void TheHeroDiesTheScoreIsKeptAndTheMapShowsWhatTheRunLeft() => FreshGame.Run(GetType(), nameof(Death));

	static void Death(string save)
	{
		Play p = Play.FirstRun(save);
		int overs = 0;
		Messenger.AddListener("event_gameOver", () => overs++);
		for (int l = 0; l < 30 && !HeroClass.Instance.isDead; l++)
			p.PlayLevel(false);
		Assert.True(HeroClass.Instance.isDead);
		Assert.Equal(1, overs);
		int level = gameController.Instance.currentDungeonLevel, kills = gameVals.Instance.monstersKilled, gold = globalVals.gold_Amount;

		// The resurrection menu, closed, ends the run: the game-over screen scores it and keeps the best run.
		p.Tap("notify_nextPage");
		p.Wait(4);
		p.NoExceptions();
		Assert.NotNull(p.Button("gameOverInfinite_returnToMenu"));
		Assert.Equal(globalVals.BestGameScore.ToString(), Play.Text("tMesh_score"));
		Assert.True(globalVals.BestGameScore >= kills * 100 + level * 1000);
		Dictionary<string, int> info = ES2.LoadDictionary<string, int>("gmisc.rw?tag=lInfo_d0");
		Assert.Equal(level, info["levelReached"]);
		Assert.Equal(kills, info["monstersKilled"]);
		Assert.Equal(level + "_" + Mathf.CeilToInt(level / 5f * 1.5f) + "_" + level, globalVals.STASHSAVED[0]);
		Assert.Null(globalVals.dInfo.RawSave.Count > 0 ? globalVals.dInfo.RawSave : null);

		// Back on the map: the run's gold, the hearts left, the music and the dungeon's best floor.
		p.Click(320, 40);
		p.Wait(1);
		p.Tap("gameOverInfinite_returnToMenu");
		p.Wait(10);
		p.NoExceptions();
		Assert.Equal(gold.ToString(), GlobalGUI.Instance.bar_gold.tMesh_value.text);
		Assert.Equal(globalVals.heartContainer_amount.ToString(), GlobalGUI.Instance.bar_hearts.tMesh_value.text);
		Assert.True(gameState.Instance.mapMusic.activeSelf);
		p.Tap("EventDialog_rateLater");
		p.Wait(3);
		p.TapDungeon(0);
		p.Wait(1.5f);
		Assert.Equal(Mathf.Min(level, globalVals.dInfo.dungeonFloors) + "/" + globalVals.dInfo.dungeonFloors, Play.Text("TMesh_DungeonFloorAmount"));
	}

	[Fact]
	public void AQueuedResurrectionRaisesTheHeroOnceAtHalfHP() => FreshGame.Run(GetType(), nameof(Resurrection));

	static void Resurrection(string save)
	{
		Play p = Play.FirstRun(save);
		HeroClass hero = HeroClass.Instance;
		hero.Misc_Status["resurrect"] = new Queue<bool>(new[] { true });
		hero.ApplyDamage(999, true);
		Assert.False(hero.isDead);
		Assert.Equal(Mathf.CeilToInt(hero._HP.baseVal * 0.5f), hero._HP.current_val);
		Assert.Equal(1, gameVals.Instance.time_ressed);
		hero.ApplyDamage(999, true);
		Assert.True(hero.isDead);
		p.Wait(1);
		Assert.NotNull(p.Button("notify_nextPage"));
		Assert.True(globalVals.notAllowedToTapGlobal);
	}

	[Fact]
	public void AQuitRunResumesOnItsLevelOrStartsAnewForTheFee()
	{
		FreshGame.Launches(GetType(), nameof(PlayAndQuit), nameof(StartAnew), nameof(Continue));
	}

	static void PlayAndQuit(string save)
	{
		Play p = Play.FirstRun(save);
		p.PlayLevel(false);
		p.PlayLevel(false);
		Assert.Equal(3, gameController.Instance.currentDungeonLevel);
		p.Quit();
	}

	// The saved run asks; a new run pays the fee and starts on the first level, and is stored at its next level.
	static void StartAnew(string save)
	{
		Play p = Launch(save);
		int hearts = globalVals.heartContainer_amount;
		p.Tap("EventSave_newGame");
		p.Wait(7);
		p.NoExceptions();
		Assert.Equal(hearts - globalVals.dInfo.enterFee, globalVals.heartContainer_amount);
		Assert.Equal(1, gameController.Instance.currentDungeonLevel);
		p.PlayLevel(false);
		p.Quit();
	}

	static void Continue(string save)
	{
		Play p = Launch(save);
		int hearts = globalVals.heartContainer_amount;
		Dictionary<string, string> run = globalVals.dInfo.RawSave;
		int hp = int.Parse(run["heartAmount"]), mana = int.Parse(run["manaAmount"]), level = int.Parse(run["currentLevel"]);
		p.Tap("EventSave_continueGame");
		p.Wait(7);
		p.NoExceptions();
		Assert.Equal(hearts, globalVals.heartContainer_amount);
		// The new run's level as stored (past its first).
		Assert.True(level > 1);
		Assert.Equal(level, gameController.Instance.currentDungeonLevel);
		Assert.Equal(hp, HeroClass.Instance._HP.current_val);
		// The stored mana, and a mana power-up's when a tile that the level opens by itself holds one.
		Assert.True(gameVals.Instance.mana == mana || gameVals.Instance.mana == mana + 1, gameVals.Instance.mana + " after " + mana);
	}

	// A later launch that taps dungeon 0's start over its saved run.
	static Play Launch(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.TapDungeon(0);
		p.Wait(1.5f);
		p.Tap("dungeonMenu_start");
		p.Wait(2);
		Assert.Null(gameController.Instance);
		return p;
	}
}

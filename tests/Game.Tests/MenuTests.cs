using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The options, credits, glossary, tips and notices: typed sessions from Scenes.Boot.
[Collection("engine")]
public class MenuTests
{
	[Fact]
	public void OptionsMuteMusicAndSoundsAndTheSaveKeepsThemOff() => FreshGame.Launches(GetType(), nameof(FirstLaunchAndQuit), nameof(MuteAndQuit), nameof(StillMuted));

	// The first launch plays the ship intro, not the map's music.
	static void FirstLaunchAndQuit(string save) => Play.FirstLaunch(save).Quit();

	static void MuteAndQuit(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		AudioSource music = soundManager.clipsInDictionary["gameMusic"];
		p.Tap("press_mapMenu_options");
		p.Wait(1);
		p.Tap("press_optionsMusic");
		p.Tap("press_optionsSounds");
		Assert.True(music.mute);
		Assert.True(globalVals.MUTE_SOUND);
		// The social links open their pages (the stand-in only records them); a tap beside the panel closes it.
		p.Tap("press_optionsOpenFacebook");
		p.Tap("press_optionsTwitter");
		Assert.Equal(2, EngineHost.OpenedURLs.Distinct().Count());
		p.Click(50, 900);
		p.Wait(1);
		Assert.Null(p.Button("press_optionsMusic"));
		Assert.False(globalVals.notAllowedToTapGlobal);
		p.NoExceptions();
		p.Quit();
		Assert.True(ES2.Load<bool>("gmisc.rw?tag=muteMusic"));
		Assert.True(ES2.Load<bool>("gmisc.rw?tag=muteSound"));
	}

	static void StillMuted(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.Tap("press_mapMenu_options");
		p.Wait(1);
		Assert.False(soundManager.clipsInDictionary.ContainsKey("gameMusic"));
		Assert.Empty(soundManager.activeSoundClips);
		tk2dBaseSprite sounds = p.Button("press_optionsSounds").GetComponent<button_scale>().selfSprite;
		Assert.Equal(sounds.GetSpriteIdByName("btn_soundsOff"), sounds.spriteId);
		p.NoExceptions();
	}

	[Fact]
	public void CreditsScrollOpenTheirLinksAndGoBackToTheOptions() => FreshGame.Run(GetType(), nameof(Credits));

	static void Credits(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Tap("press_mapMenu_options");
		p.Wait(1);
		p.Tap("press_optionsCredits");
		Assert.Null(p.Button("press_optionsMusic"));
		float y = p.Button("open_prime").transform.position.y;
		p.Wait(2);
		Assert.True(p.Button("open_prime").transform.position.y > y);
		p.Tap("open_prime");
		Assert.Single(EngineHost.OpenedURLs);
		p.Tap("exit_credits");
		p.Wait(1);
		Assert.Null(p.Button("open_prime"));
		Assert.NotNull(p.Button("press_optionsMusic"));
		p.NoExceptions();
	}

	[Fact]
	public void FirstRunTipsShowOnceAndATapClosesThem() => FreshGame.Launches(GetType(), nameof(FirstRunTips), nameof(NoTipsAgain));

	// The first run's key tip; closing it shows the glossary tip; both are gone after a tap each.
	static void FirstRunTips(string save)
	{
		Play p = Play.FirstRun(save);
		Assert.Equal(new[] { "door_key" }, TutorHandler.alltutors.Keys);
		p.Click(320, 940);
		p.Wait(0.5f);
		Assert.Equal(new[] { "t_glossary" }, TutorHandler.alltutors.Keys);
		p.Click(320, 940);
		p.Wait(0.5f);
		Assert.Empty(TutorHandler.alltutors);
		p.NoExceptions();
		p.Quit();
	}

	static void NoTipsAgain(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.EnterDungeon();
		p.Wait(2);
		Assert.Empty(TutorHandler.alltutors);
		p.NoExceptions();
	}

	[Fact]
	public void TheDungeonsOptionsReplayTheTutorial() => FreshGame.Run(GetType(), nameof(ReplayTutorial));

	static void ReplayTutorial(string save)
	{
		Play p = Play.FirstRun(save);
		CloseTips(p);
		p.Tap("press_optionsInGame");
		p.Wait(1);
		Assert.Null(p.Button("press_optionsOpenFacebook"));
		p.Tap("options_tutorialActivator");
		Assert.False(globalVals.checkNotify("notify_firstDoor"));
		Assert.False(globalVals.checkNotify("notify_glossary"));
		// Closing the menu starts the tutorial again, from the key tip.
		p.Click(50, 900);
		p.Wait(1);
		Assert.Null(p.Button("options_tutorialActivator"));
		Assert.Equal(new[] { "door_key" }, TutorHandler.alltutors.Keys);
		p.NoExceptions();
	}

	[Fact]
	public void TheGlossaryPaysItsRewardOnce() => FreshGame.Run(GetType(), nameof(ReadGlossary));

	static void ReadGlossary(string save)
	{
		Play p = Play.FirstRun(save);
		CloseTips(p);
		int gold = globalVals.gold_Amount;
		for (int i = 0; i < 2; i++)
		{
			p.ReadGlossary();
			// The close lies clear of the hand: no card was picked under it.
			Assert.Empty(Play.Alive<menu_cardDescription>());
			Assert.Equal(5, globalVals.saveRunesAmount);
			Assert.Equal(gold + 250, globalVals.gold_Amount);
		}
		p.NoExceptions();
		p.Quit();
		Assert.True(ES2.Load<bool>("gmisc.rw?tag=tutorReward"));
		Assert.Equal(gold + 250, ES2.Load<int>("gmisc.rw?tag=_o"));
		Assert.Equal(5, ES2.Load<int>("gmisc.rw?tag=_r"));
	}

	[Fact]
	public void ARunsBadgesShowOnTheGameOverScreen() => FreshGame.Run(GetType(), nameof(Badges));

	static void Badges(string save)
	{
		Play p = Play.FirstRun(save);
		// The first floor's badge comes as the run starts, the end-of-run ones with the hero's death.
		Assert.Contains(BadgeListener.GainedBadges, b => b.descriptionID == "badge_nub");
		Die(p);
		Assert.Contains(BadgeListener.GainedBadges, b => b.descriptionID == "badge_noItems");
		// The game-over screen's slots show the gained badges in order, the slots left over none.
		Badge[] gained = BadgeListener.GainedBadges.ToArray();
		BadgeInfo[] slots = EngineHost.Objects.Select(o => o.GetComponent<BadgeInfo>()).Where(b => b != null && b.gameObject.activeInHierarchy).ToArray();
		Assert.Equal(5, slots.Length);
		foreach (BadgeInfo slot in slots)
		{
			tk2dTextMesh name = slot.transform.Find("tMesh_name").GetComponent<tk2dTextMesh>();
			Assert.Equal(slot.id < gained.Length, name.gameObject.activeSelf);
			if (slot.id < gained.Length) Assert.Equal(res.localization["badges"][gained[slot.id].descriptionID].Split('#')[0], name.text);
		}
		// Back to the map, the run's badges are dropped; a second run of the launch counts each of its badges once.
		ToTheMap(p);
		Assert.Empty(BadgeListener.GainedBadges);
		p.Tap("EventDialog_rateLater");
		p.Wait(3);
		p.EnterDungeon();
		Die(p);
		Assert.Equal(BadgeListener.GainedBadges.Select(b => b.descriptionID).Distinct(), BadgeListener.GainedBadges.Select(b => b.descriptionID));
		p.NoExceptions();
	}

	[Fact]
	public void AfterARunTheMapAsksForARatingAndItPays() => FreshGame.Run(GetType(), nameof(Rate));

	static void Rate(string save)
	{
		Play p = Play.FirstRun(save);
		Die(p);
		ToTheMap(p);
		// The dialog is a notice of the map: the dungeons' buttons wait until it is closed.
		Assert.False(menu_globalMap.Instance.listButton_levels[0].gameObject.activeSelf);
		int gold = globalVals.gold_Amount, runes = globalVals.saveRunesAmount;
		p.Tap("EventDialog_rateNow");
		p.Wait(3);
		Assert.Single(EngineHost.OpenedURLs);
		Assert.Equal(gold + 500, globalVals.gold_Amount);
		Assert.Equal(runes + 5, globalVals.saveRunesAmount);
		Assert.Equal(globalVals.heartContainer_amountMax, globalVals.heartContainer_amount);
		Assert.Null(p.Button("EventDialog_rateNow"));
		Assert.True(menu_globalMap.Instance.listButton_levels[0].gameObject.activeSelf);
		p.NoExceptions();
		p.Quit();
		Assert.True(ES2.LoadDictionary<string, bool>("gmisc.rw?tag=notify")["notify_rateUs"]);
		Assert.Equal(gold + 500, ES2.Load<int>("gmisc.rw?tag=_o"));
	}

	// Levels played until the hero dies, then the resurrection menu closed: the game-over screen. A board that locks
	// for good (a curse the mana cannot lift, with the key behind it) leaves the hero alive: a killing blow ends him.
	static void Die(Play p)
	{
		int level = 0;
		while (!HeroClass.Instance.isDead && gameController.Instance.currentDungeonLevel != level)
		{
			level = gameController.Instance.currentDungeonLevel;
			p.PlayLevel(false, 200);
		}
		if (!HeroClass.Instance.isDead)
		{
			HeroClass.Instance.ApplyDamage(999, true);
			p.Wait(3);
		}
		p.Tap("notify_nextPage");
		p.Wait(4);
	}

	// From the game-over screen (its spoils notice closed by a tap) back to the map.
	static void ToTheMap(Play p)
	{
		p.Click(320, 40);
		p.Wait(1);
		p.Tap("gameOverInfinite_returnToMenu");
		p.Wait(10);
	}

	// The first run's two tips, each closed by a tap.
	static void CloseTips(Play p)
	{
		for (int i = 0; i < 2; i++)
		{
			p.Click(320, 940);
			p.Wait(0.5f);
		}
	}
}

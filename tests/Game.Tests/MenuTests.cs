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
	public void OptionsMuteMusicAndSoundsAndTheSaveKeepsThemOff() => Launches(nameof(FirstLaunchAndQuit), nameof(MuteAndQuit), nameof(StillMuted));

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
	public void FirstRunTipsShowOnceAndATapClosesThem() => Launches(nameof(FirstRunTips), nameof(NoTipsAgain));

	// The first run's key tip; closing it shows the glossary tip; both are gone after a tap each.
	static void FirstRunTips(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.EnterDungeon();
		Assert.Equal(new[] { "door_key" }, TutorHandler.alltutors.Keys);
		p.Click(320, 80);
		p.Wait(0.5f);
		Assert.Equal(new[] { "t_glossary" }, TutorHandler.alltutors.Keys);
		p.Click(320, 80);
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
		Play p = Play.FirstLaunch(save);
		p.EnterDungeon();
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
		Play p = Play.FirstLaunch(save);
		p.EnterDungeon();
		CloseTips(p);
		for (int i = 0; i < 2; i++)
		{
			p.Tap("glossaryOpen");
			p.Wait(1);
			// The foot of the scrollbar: the end of the book.
			p.Click(620, 180);
			p.Wait(0.5f);
			p.Tap("glossary_close");
			p.Wait(2);
			Assert.Equal(5, globalVals.saveRunesAmount);
			Assert.Equal(250, globalVals.gold_Amount);
		}
		p.NoExceptions();
		p.Quit();
		Assert.True(ES2.Load<bool>("gmisc.rw?tag=tutorReward"));
		Assert.Equal(250, ES2.Load<int>("gmisc.rw?tag=_o"));
		Assert.Equal(5, ES2.Load<int>("gmisc.rw?tag=_r"));
	}

	// The first run's two tips, each closed by a tap.
	static void CloseTips(Play p)
	{
		for (int i = 0; i < 2; i++)
		{
			p.Click(320, 80);
			p.Wait(0.5f);
		}
	}

	// Several launches of the start on one save, each a new process.
	void Launches(params string[] methods)
	{
		string save = Path.Combine(Path.GetTempPath(), "menus_" + Guid.NewGuid().ToString("N"));
		try
		{
			foreach (string m in methods) FreshGame.Run(GetType(), m, save);
		}
		finally { if (Directory.Exists(save)) Directory.Delete(save, true); }
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MapMenuTests
{
	[Fact]
	public void TheTavernSellsHealthForTheNextRunAndRefusesWhatTheGoldCannotPay() => FreshGame.Run(GetType(), nameof(Tavern));

	static void Tavern(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.TapDungeon(0);
		p.Wait(1.5f);
		Assert.Equal("100", Play.Text("tMesh_priceAmount"));
		// The first visit's notice hands the first-run gold on closing.
		p.Tap("notify_nextPage");
		p.Wait(1);
		Assert.Equal(175, globalVals.gold_Amount);

		p.Tap("tavern_buyHP");
		Assert.Equal(75, globalVals.gold_Amount);
		Assert.Equal("75", GlobalGUI.Instance.bar_gold.tMesh_value.text);
		Assert.Equal(200, globalVals.TavernData.price);
		Assert.Equal("110", Play.Text("tMesh_hpAmount"));
		p.Wait(1);
		// 200 is more than the 75 left: nothing is paid or given.
		p.Tap("tavern_buyAT");
		Assert.Equal(75, globalVals.gold_Amount);
		Assert.Equal(0, globalVals.TavernData.at);
		Assert.Equal(200, globalVals.TavernData.price);

		p.Tap("dungeonMenu_start");
		p.Wait(6);
		p.NoExceptions();
		Assert.Equal(110, HeroClass.Instance._HP.current_val);
		Assert.Equal("10_0_200_25_1", ES2.Load<string>("gmisc.rw?tag=tavern"));
	}

	[Fact]
	public void ClearingTheFirstDungeonUnlocksTheSecondHeroWhoIsChosenAndKept()
	{
		FreshGame.Launches(GetType(), nameof(ClearAndChoose), nameof(ChosenHeroKept));
	}

	// A run to the first boss's master key clears dungeon 0; back on the map the Thief is offered and chosen.
	static void ClearAndChoose(string save)
	{
		Play p = Play.FirstRun(save);
		for (int l = 0; l < 30 && !HeroClass.Instance.isDead; l++)
			p.PlayLevel(false);
		p.BackToMap();
		Assert.Equal(1, globalVals.dungeon_current);
		p.Tap("mm_openHeroMenu");
		p.Wait(1);
		p.Tap("chooseHero_right");
		p.Wait(1);
		Assert.Equal("Thief", Play.Text("leib_heroName"));
		Assert.Null(EngineHost.Objects.FirstOrDefault(o => o.name == "tMesh_lockInfo" && o.activeInHierarchy));
		p.Tap("ChooseHero");
		p.Wait(3);
		p.NoExceptions();
		Assert.NotNull(p.Button("mm_openHeroMenu"));
		Assert.Same(res.heroes[1], globalVals.heroData);
		Assert.Equal(1, ES2.Load<int>("gmisc.rw?tag=hero"));
	}

	// The next launch shows the chosen hero, and its run is the Thief's.
	static void ChosenHeroKept(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.Tap("mm_openHeroMenu");
		p.Wait(1);
		Assert.Equal("Thief", Play.Text("leib_heroName"));
		p.Tap("ChooseHero");
		p.Wait(3);
		p.EnterDungeon();
		p.NoExceptions();
		Assert.Equal(res.heroes[1].hp, HeroClass.Instance._HP.current_val);
	}

	[Fact]
	public void ALockedHeroShowsWhyAndCannotBeChosen() => FreshGame.Run(GetType(), nameof(LockedHero));

	static void LockedHero(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Tap("mm_openHeroMenu");
		p.Wait(1);
		Assert.Equal("Knight", Play.Text("leib_heroName"));
		p.Tap("chooseHero_left");
		p.Wait(1);
		Assert.Equal("Thief", Play.Text("leib_heroName"));
		Assert.Contains(res.dungeonInfos[1].name, Play.Text("tMesh_lockInfo"));
		p.Tap("ChooseHero");
		p.Wait(1);
		Assert.Null(p.Button("mm_openHeroMenu"));

		// The panes show the browsed hero's stats and perks.
		p.Tap("chooseHero_right");
		p.Wait(1);
		p.Tap("showHeroAtributesInfo");
		Assert.Equal("100", Play.Text("tMesh_hp"));
		p.Tap("showHeroClassInfo");
		p.Wait(0.5f);
		GameObject perk = EngineHost.Objects.First(o => o.name == "perk_4");
		p.Click(perk.transform.position.x, perk.transform.position.y);
		Assert.Equal("Durability +15", Menu_Skill.Instance.tMesh_description.text);
		p.NoExceptions();
	}

	[Fact]
	public void WithoutTheGoldAndRunesThePerkSlotIsNotOffered() => FreshGame.Run(GetType(), nameof(PerkSlotRefused));

	static void PerkSlotRefused(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Tap("mm_openHeroMenu");
		p.Wait(1);
		p.Tap("upgrageHero_perks");
		p.Wait(1);
		Assert.Equal("1500", Play.Text("tMesh_goldPrice"));
		Assert.Equal("0/4", Play.Text("tMesh_skinPrice"));
		Assert.Null(p.Button("bag_upgradePerk"));
		// The pop-up shields the screen below it, and its exit gives the screen back.
		p.Tap("chooseHero_left");
		Assert.Equal(0, Menu_ChooseHero.Instance.heroID);
		p.Tap("bag_upgradeExit");
		p.Wait(1);
		Assert.Null(p.Button("bag_upgradeExit"));
		Assert.Equal(0, gameState.Instance.gameLayer);
		Assert.Equal(1, globalVals.perks_MaxAmount);
		p.NoExceptions();
	}

	[Fact]
	public void ThePetButtonWaitsForThePet() => FreshGame.Run(GetType(), nameof(NoPet));

	static void NoPet(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.TapDungeon(0);
		p.Wait(1.5f);
		Assert.False(Pet.Instance.isPetAvailable);
		Assert.Null(p.Button("prepMenu_pet"));
		p.NoExceptions();
	}
}

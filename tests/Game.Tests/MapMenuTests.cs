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

	// Runs to the first boss's master key (another after a fall) clear dungeon 0; back on the map the Thief is offered and chosen.
	static void ClearAndChoose(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.Runs(() => globalVals.dungeon_current > 0);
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
	public void RunsEarnThePerkSlotWhichTakesGoldAndRunesAndIsKept() =>
		FreshGame.Until(GetType(), nameof(EarnPerkSlot), 8, nameof(BuyPerkSlot));

	// Runs of dungeon 0 while the hearts last, then a pause away from the game brings them back.
	static bool EarnPerkSlot(string save) =>
		Play.Launch(save).Earned(() => globalVals.gold_Amount >= 1500 && globalVals.saveRunesAmount >= 4);

	static void BuyPerkSlot(string save)
	{
		Play p = Play.Launch(save);
		int gold = globalVals.gold_Amount, runes = globalVals.saveRunesAmount;
		p.Tap("mm_openHeroMenu");
		p.Wait(1);
		p.Tap("upgrageHero_perks");
		p.Wait(1);
		Assert.Equal(runes + "/4", Play.Text("tMesh_skinPrice"));
		p.Tap("bag_upgradePerk");
		p.Wait(1);
		Assert.Equal(gold - 1500, globalVals.gold_Amount);
		Assert.Equal(runes - 4, globalVals.saveRunesAmount);
		Assert.Equal(2, globalVals.perks_MaxAmount);
		p.Tap("ChooseHero");
		p.Wait(3);
		p.NoExceptions();
		Assert.Equal(2, ES2.Load<int>("gmisc.rw?tag=perksMax"));
		Assert.Equal(gold - 1500, ES2.Load<int>("gmisc.rw?tag=_o"));
	}

	[Fact]
	public void ADragonsEggHatchesThePetWhichEatsTheCarrotsOfLaterRunsAndFlies() =>
		FreshGame.Until(GetType(), nameof(EarnPet), 40, nameof(FeedPet));

	// Dungeon 0 cleared, then runs of dungeon 1 (whose dragons lay the egg) until the pet comes, then runs of
	// dungeon 0 until a carrot tile is found.
	static bool EarnPet(string save)
	{
		Play p = Play.Launch(save);
		p.Runs(() => globalVals.dungeon_current > 0);
		p.Runs(() => Pet.Instance.isPetAvailable, 1);
		p.NoExceptions();
		return p.Earned(() => globalVals.carrot_amount > 0);
	}

	static void FeedPet(string save)
	{
		Play p = Play.Launch(save);
		int carrots = globalVals.carrot_amount;
		Assert.True(carrots > 0);
		p.TapDungeon(0);
		p.Wait(1.5f);
		p.Tap("prepMenu_pet");
		p.Wait(1);
		Assert.Equal(carrots.ToString(), Play.Text("tMesh_carrotVal"));
		p.Tap("pet_upgrade");
		p.Wait(1);
		Assert.Equal(0, globalVals.carrot_amount);
		Assert.Equal(1, Pet.Instance.level);
		Assert.Equal("1#" + carrots + "#True", ES2.Load<string>("ginfo.rw?tag=Pet"));
		p.Tap("pet_attackInfo");
		Assert.Equal(res.localization["words"]["pet_attackInfo"], Play.Text("tMesh_description"));
		p.Tap("pet_back");
		p.Wait(1);
		Assert.Null(p.Button("pet_back"));

		// In the run the pet flies at the monsters as they wake (one in ten) and goes back to its pool.
		p.Tap("dungeonMenu_start");
		p.Wait(6);
		Board.PlayUntil(p, () => EngineHost.Objects.Any(o => o.name == "dragon_fly"));
		p.Wait(1.5f);
		Assert.False(EngineHost.Objects.First(o => o.name == "dragon_fly").activeSelf);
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

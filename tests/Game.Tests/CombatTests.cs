using System.Linq;
using UnityEngine;
using Xunit;

// Fights and the hero's and monsters' vitals, on the start's dungeon level reached by typed taps.
[Collection("engine")]
public class CombatTests
{
	// Opens tiles until one shows a monster; its tile index.
	static int RevealMonster(Play p)
	{
		for (int n = 0; n < 40; n++)
		{
			int shown = p.Tiles.FindIndex(b => b.opened && b.blockObject != null && b.blockObject.GetComponent<monsterPrefab>() != null);
			if (shown >= 0)
				return shown;
			if (p.Button("notify_nextPage") != null) p.Tap("notify_nextPage");
			else p.TapTile(p.Tiles.FindIndex(b => !b.opened && !b.undiscovered && b.crossed == 0));
			p.Wait(1.5f);
		}
		return -1;
	}

	[Fact]
	public void HeroFightsAMonsterFromTheDataUntilOneOfThemDies() => FreshGame.Run(GetType(), nameof(Fight));

	static void Fight(string save)
	{
		Play p = Play.FirstRun(save);
		int tile = RevealMonster(p);
		Assert.True(tile >= 0);
		if (p.Button("notify_nextPage") != null) p.Tap("notify_nextPage");
		p.Wait(1);
		MonsterClass m = p.Tiles[tile].blockObject.GetComponent<monsterPrefab>().MonsterClass;
		HeroClass hero = HeroClass.Instance;

		// One exchange per tap on the monster's tile.
		for (int turn = 0; turn < 30 && !m.isDead && !hero.isDead; turn++)
		{
			p.TapTile(tile);
			p.Wait(1.5f);
		}

		Assert.True(m.isDead);
		// The kill went through the tile's kill code: counted, the monster gone, ash left on its tile.
		Assert.Equal(1, gameVals.Instance.monstersKilled);
		Assert.Null(p.Tiles[tile].blockObject);
		Assert.True(p.Tiles[tile].TempObjectsDict.ContainsKey("Ash"));
		p.NoExceptions();
	}

	[Fact]
	public void ShieldTakesTheBlowBeforeHPAndVitalsKeepTheirBounds() => FreshGame.Run(GetType(), nameof(Vitals));

	static void Vitals(string save)
	{
		Play.FirstRun(save);
		HeroClass hero = HeroClass.Instance;
		heroValues h = globalVals.heroData;
		Assert.Equal(h.hp, hero._HP.current_val);
		// The hero's armor, and a shield power-up's when a tile that the level opens by itself holds one.
		int armor = hero._SH.current_val;
		Assert.True(armor == h.armor || armor == h.armor + 2, armor.ToString());

		// The shield soaks what it can; the rest goes to HP. Poison and traps pass the shield.
		hero.ApplyDamage(armor + 3);
		Assert.Equal(0, hero._SH.current_val);
		Assert.Equal(h.hp - 3, hero._HP.current_val);
		hero.UpdateSH(3);
		hero.ApplyDamage(4, true);
		Assert.Equal(3, hero._SH.current_val);
		Assert.Equal(h.hp - 7, hero._HP.current_val);
		// With durability 2 each shield point soaks 2 damage: 5 takes 3 points.
		hero.AllRates["Durability"].AddVal(1f);
		hero.ApplyDamage(5);
		Assert.Equal(0, hero._SH.current_val);
		Assert.Equal(h.hp - 7, hero._HP.current_val);

		hero.UpdateHP(-999, true);
		Assert.Equal(0, hero._HP.current_val);
		Assert.False(hero.isDead);
		hero.UpdateHP(999);
		Assert.Equal(h.hp, hero._HP.current_val);

		// The attack power-up lasts one blow of the hero, not of a monster; a per-level buff ends with the floor.
		hero._AT.AddBuff(new baseVitalBuff(1, 3, ACTIONTYPE.afterPlayerHit, "powerUpBlock_attack"));
		Assert.Equal(h.at + 3, hero._AT.current_val);
		hero._AT.checkBuffs(ACTIONTYPE.afterMonsterHit);
		Assert.Equal(h.at + 3, hero._AT.current_val);
		hero._AT.checkBuffs(ACTIONTYPE.afterPlayerHit);
		Assert.Equal(h.at, hero._AT.current_val);
		hero._SH.AddBuff(new baseVitalBuff(2, 2, ACTIONTYPE.STEP));
		gameController.Instance.turn_event();
		Assert.Equal(2, hero._SH.current_val);
		gameController.Instance.turn_event();
		Assert.Equal(0, hero._SH.current_val);
		hero._AT.AddBuff(new baseVitalBuff(99, 1, ACTIONTYPE.perlevel, "cannibal"));
		Messenger.Broadcast("event_EachFloor");
		Assert.Equal(h.at, hero._AT.current_val);
	}

	[Fact]
	public void MonsterShieldSoaksWoundsAndAResurrectingMonsterRisesOnce() => FreshGame.Run(GetType(), nameof(MonsterVitals));

	static void MonsterVitals(string save)
	{
		Play p = Play.FirstRun(save);
		MonsterClass m = p.Tiles[RevealMonster(p)].blockObject.GetComponent<monsterPrefab>().MonsterClass;
		int hp = m._HP.current_val, kills = gameVals.Instance.monstersKilled;
		m.UpdateSH(3 - m._SH.current_val);
		m.ApplyWound(2);
		Assert.Equal(1, m._SH.current_val);
		Assert.Equal(hp, m._HP.current_val);
		m.ApplyWound(3);
		Assert.Equal(0, m._SH.current_val);
		Assert.Equal(hp - 2, m._HP.current_val);

		new BaseState(STATETYPE.resurrection, ACTIONTYPE.battle, 999, ref m.States);
		m.ApplyDamage(999);
		Assert.False(m.isDead);
		Assert.Equal(Mathf.CeilToInt(hp * 0.5f), m._HP.current_val);
		m.ApplyDamage(999);
		Assert.True(m.isDead);
		p.Wait(1);
		Assert.Equal(kills + 1, gameVals.Instance.monstersKilled);
	}
}

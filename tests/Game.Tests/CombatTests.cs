using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CombatTests : IDisposable
{
	readonly string oldPath = Application.persistentDataPath;
	readonly string dir = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));

	public CombatTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = dir;
		Messenger.eventTable.Clear();
		MonsterClass.MonsterStartEvents = delegate { };
		SpellController._ActiveDebuffs.Clear();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Messenger.eventTable.Clear();
		MonsterClass.Instance = MonsterClass.tempInstance = null;
		globalVals.heroData = null;
		globalVals.dInfo = null;
		globalVals.MUTE_SOUND = false;
		Application.persistentDataPath = oldPath;
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// ---- the scene the fight runs in ----

	static GameObject Obj(string name, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = Obj(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// The game's first start: camera and gameState, whose Awake parses the data (once per process)
	// and fills the prefab pools.
	static void StartGameState()
	{
		Obj("Main Camera", "MainCamera").AddComponent<Camera>().transform.position = new Vector3(320, 480, -100);
		bool parsed = res.monstersBiom.ContainsKey("Forest01") && Pet.Instance != null;
		globalVals.gameInitialized = parsed;
		if (!parsed)
		{
			globalVals.inhibitors_amount.Clear();
			res.monstersList.Clear();
			res.monstersBiom.Clear();
			res.artifactPerks_dict.Clear();
		}
		globalVals.notifyInfoCurse_bools.Clear();
		globalVals.notifyInfo_bools.Clear();
		globalVals.LEVELSAVED.Clear();
		globalVals.PERKSSAVED.Clear();
		globalVals.STASHSAVED.Clear();
		globalVals.playerLoots.Clear();
		Obj("gameState").AddComponent<gameState>();
		EngineHost.Run(0.3f);
		// Its start-up coroutine goes on to the intro screens, which this scene does not have.
		EngineHost.Exceptions.Clear();
	}

	// The pool prefabs this fight spawns, with the parts their users reach for.
	static void PoolPrefab<T>(string id) where T : Component
	{
		if (res.pools[id].prefab.GetComponent<T>() == null)
			res.pools[id].prefab.AddComponent<T>();
	}

	// The dungeon part of the scene: controllers, the hero of the first dungeon, and a floor of
	// blocks for the monster tile.
	static HeroClass EnterDungeon()
	{
		StartGameState();
		globalVals.dInfo = res.dungeonInfos[0];
		globalVals.heroData = res.heroes[0];
		globalVals.MUTE_SOUND = true;
		PoolPrefab<tk2dSprite>("cross");
		PoolPrefab<tk2dSprite>("sprite");
		PoolPrefab<tk2dSprite>("weapon");
		Obj("gc", "gc").AddComponent<gameController>();
		GameObject gui = Child(Obj("game"), "!gui");
		Child(Child(gui, "hero"), "val_mana").AddComponent<tk2dTextMesh>();
		gui.AddComponent<guiController>();
		Obj("battle").AddComponent<battleManager>();
		Obj("tween").AddComponent<tween>();
		monsterTraitListener.Instance.Create();
		gameController.Instance.gVals = new gameVals();
		gameController.Instance.dGenerator = new dungeonGenerator(5, 6);
		for (int f = 0; f < 2; f++)
		{
			for (int i = 0; i < 30; i++)
				gameController.Instance.dGenerator.dungeonBlocksDict[f].Add(new block(BlockObject(i), i % 5, i / 5));
		}
		GameObject h = Obj("hero");
		h.AddComponent<heroGUI>();
		HeroClass hero = h.AddComponent<HeroClass>();
		hero.INI_hero();
		EngineHost.Frame();
		return hero;
	}

	// A tile as the block prefab holds it: a "sprite" child drawn by a tk2d sprite.
	static GameObject BlockObject(int i)
	{
		GameObject go = Obj("dBlock_" + i);
		GameObject spr = Obj("sprite");
		spr.transform.parent = go.transform;
		spr.AddComponent<MeshRenderer>();
		spr.AddComponent<tk2dSprite>();
		go.transform.position = new Vector3(78.2f + i % 5 * 121.5f, 210f + i / 5 * 123f, 65f);
		return go;
	}

	// The first monster of the dungeon's data, on block 12, revealed the way a tile opening does it.
	static MonsterClass Reveal()
	{
		string id = globalVals.dInfo.monstersInLevels[0][0];
		block b = gameController.Instance.dGenerator.dungeonBlocksDict[0][12];
		GameObject go = Obj("monster");
		go.AddComponent<monsterGUI>();
		MonsterClass m = go.AddComponent<MonsterClass>();
		monsterPrefab p = go.AddComponent<monsterPrefab>();
		p.parObj.AddComponent<Animation>();
		p.MonsterClass = m;
		m.monsterPrefabParent = p;
		b.blockObject = go;
		b.blockType = block.BLOCKTYPE.monster;
		b.TempObjectsDict.Add("monsterPrefab", new block.tempObject(go, string.Empty, 2));
		gameController.Instance.monstersAmount++;
		p.INIT(MONSTERTYPE.normal, new monster_struct(res.monsters[id], 0), b);
		EngineHost.Run(0.3f);
		return m;
	}

	// A hero of given stats, with only the game controller around (the turn events).
	static HeroClass Hero(int hp, int at, int armor)
	{
		Obj("gc", "gc").AddComponent<gameController>();
		globalVals.heroData = new heroValues { hp = hp, at = at, armor = armor, durability = 1f, accuracy = 1f };
		HeroClass hero = Obj("hero").AddComponent<HeroClass>();
		hero.INI_hero();
		return hero;
	}

	// ---- tests ----

	[Fact]
	public void HeroFightsAMonsterFromTheDataUntilOneOfThemDies()
	{
		HeroClass hero = EnterDungeon();
		MonsterClass m = Reveal();
		Assert.Same(m, MonsterClass.Instance);
		int heroHP = hero._HP.current_val + hero._SH.current_val;
		int monsterHP = m._HP.current_val;
		int kills = 0, blows = 0, killed = 0;
		Messenger.AddListener("event_LocalMonsterKilled", () => kills++);
		Messenger.AddListener("event_HeroAttack", () => blows++);
		Messenger.AddListener<MonsterClass>("event_MonsterKilled", x => killed++);

		// One exchange per tap on the monster, as monsterPrefab.coClicked starts it.
		for (int turn = 0; turn < 60 && !m.isDead && !hero.isDead; turn++)
		{
			battleManager.Instance.initAttack(m);
			EngineHost.Run(1.5f);
		}

		Assert.True(m.isDead ^ hero.isDead);
		Assert.True(blows > 0);
		if (m.isDead)
		{
			Assert.True(hero._HP.current_val + hero._SH.current_val < heroHP);
			// The kill went through the tile's kill code: counted, tile freed, level bonus.
			Assert.Equal(1, kills);
			Assert.Equal(1, killed);
			Assert.Equal(1, gameVals.Instance.monstersKilled);
			Assert.Null(MonsterClass.Instance);
			Assert.Null(gameController.Instance.dGenerator.dungeonBlocksDict[0][12].blockObject);
			Assert.True(gameController.Instance.levelBonusAchieved);
		}
		else
			Assert.True(m._HP.current_val < monsterHP);
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	[Fact]
	public void ShieldTakesTheBlowBeforeHP()
	{
		HeroClass hero = Hero(50, 5, 3);
		hero.ApplyDamage(5);
		Assert.Equal(0, hero._SH.current_val);
		Assert.Equal(48, hero._HP.current_val);

		// Poison and traps pass the shield.
		hero.UpdateSH(3);
		hero.ApplyDamage(4, true);
		Assert.Equal(3, hero._SH.current_val);
		Assert.Equal(44, hero._HP.current_val);

		// With durability 2 each shield point soaks 2 damage: 5 takes 3 points.
		hero.AllRates["Durability"].AddVal(1f);
		hero.ApplyDamage(5);
		Assert.Equal(0, hero._SH.current_val);
		Assert.Equal(44, hero._HP.current_val);
	}

	[Fact]
	public void VitalsKeepTheirBoundsAndBuffsEndOnTheirTurns()
	{
		HeroClass hero = Hero(50, 5, 0);
		hero.UpdateHP(-999, true);
		Assert.Equal(0, hero._HP.current_val);
		Assert.False(hero.isDead);
		hero.UpdateHP(999);
		Assert.Equal(50, hero._HP.current_val);
		// A max-HP item at full health: base, current and cap all grow.
		hero._HP.AddBaseVal(5);
		hero._HP.AddVal(5);
		hero._HP.RecalculateMaxStrictStat();
		Assert.Equal(55, hero._HP.current_val);
		Assert.Equal(55, hero._HP.maxVal);

		// The attack power-up lasts one blow of the hero, not of a monster.
		hero._AT.AddBuff(new baseVitalBuff(1, 3, ACTIONTYPE.afterPlayerHit, "powerUpBlock_attack"));
		Assert.Equal(8, hero._AT.current_val);
		hero._AT.checkBuffs(ACTIONTYPE.afterMonsterHit);
		Assert.Equal(8, hero._AT.current_val);
		hero._AT.checkBuffs(ACTIONTYPE.afterPlayerHit);
		Assert.Equal(5, hero._AT.current_val);
		Assert.Empty(hero._AT.statBuffs);

		hero._SH.AddBuff(new baseVitalBuff(2, 2, ACTIONTYPE.STEP));
		gameController.Instance.turn_event();
		Assert.Equal(2, hero._SH.current_val);
		gameController.Instance.turn_event();
		Assert.Equal(0, hero._SH.current_val);

		hero._AT.AddBuff(new baseVitalBuff(99, 1, ACTIONTYPE.perlevel, "cannibal"));
		Assert.Equal(6, hero._AT.current_val);
		Messenger.Broadcast("event_EachFloor");
		Assert.Equal(5, hero._AT.current_val);
		Assert.False(Messenger.eventTable.ContainsKey("event_EachFloor"));
	}

	[Fact]
	public void MonsterShieldSoaksWoundsAndAResurrectingMonsterRisesOnce()
	{
		EnterDungeon();
		PoolPrefab<tk2dTextMesh>("textObject");
		MonsterClass m = Reveal();
		int hp = m._HP.current_val;
		m.UpdateSH(3 - m._SH.current_val);
		m.ApplyWound(2);
		Assert.Equal(1, m._SH.current_val);
		Assert.Equal(hp, m._HP.current_val);
		m.ApplyWound(3);
		Assert.Equal(0, m._SH.current_val);
		Assert.Equal(hp - 2, m._HP.current_val);
		m.UpdateSH(1);
		m.ApplyWound(1, true);
		Assert.Equal(1, m._SH.current_val);
		Assert.Equal(hp - 3, m._HP.current_val);

		new BaseState(STATETYPE.resurrection, ACTIONTYPE.battle, 999, ref m.States);
		m.ApplyDamage(999);
		Assert.False(m.isDead);
		Assert.Equal(Mathf.CeilToInt(hp * 0.5f), m._HP.current_val);
		m.ApplyDamage(999);
		Assert.True(m.isDead);
		EngineHost.Frame();
		Assert.Equal(1, gameVals.Instance.monstersKilled);
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
	}

	[Fact]
	public void HeroRisesOnceFromAQueuedResurrectionThenTheRunEnds()
	{
		HeroClass hero = EnterDungeon();
		int overs = 0;
		Messenger.AddListener("event_gameOver", () => overs++);
		hero.Misc_Status["resurrect"] = new System.Collections.Generic.Queue<bool>(new[] { true });

		hero.ApplyDamage(999, true);
		Assert.False(hero.isDead);
		Assert.Equal(Mathf.CeilToInt(hero._HP.baseVal * 0.5f), hero._HP.current_val);
		Assert.Equal(1, gameVals.Instance.time_ressed);
		Assert.Equal(0, overs);

		hero.ApplyDamage(999, true);
		Assert.True(hero.isDead);
		Assert.Equal(1, overs);
		Assert.True(globalVals.notAllowedToTapGlobal);
		EngineHost.Frame();
		Assert.Contains(EngineHost.Objects, o => o.name.StartsWith("menu_ressurection"));
	}
}

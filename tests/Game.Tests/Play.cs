using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A session of the start as a user types it: taps at screen points and waits, found the way `show` lists them
/// (buttons by action id, tiles by index). Runs inside a FreshGame (see FreshGame.Run), so the game's statics
/// start new as in a new process.
/// </summary>
sealed class Play
{
	public readonly string Save;

	/// <summary>Launches the start on a save folder and taps through the title, as after "wait 6, click".</summary>
	public Play(string save)
	{
		Save = save;
		EngineHost.Quiet = true;
		Scenes.Boot(save);
		Wait(5.5f);
		Click(320, 480);
	}

	/// <summary>From a fresh save: the first launch, its ship intro played out to the world map.</summary>
	public static Play FirstLaunch(string save)
	{
		Play p = new Play(save);
		p.Wait(20);
		p.NoExceptions();
		return p;
	}

	/// <summary>From a fresh save: the first launch, then dungeon 0 entered and its first level laid out.</summary>
	public static Play FirstRun(string save)
	{
		Play p = FirstLaunch(save);
		p.EnterDungeon();
		return p;
	}

	/// <summary>A launch on the save folder: the first one plays the intro, a later one waits for the map.</summary>
	public static Play Launch(string save)
	{
		if (!System.IO.Directory.Exists(save)) return FirstLaunch(save);
		Play p = new Play(save);
		p.Wait(4);
		return p;
	}

	/// <summary>Runs of the dungeon from the map, each played until the hero falls, while the hearts pay and until enough holds.</summary>
	public void Runs(Func<bool> enough, int dungeon = 0)
	{
		while (!enough() && globalVals.heartContainer_amount >= res.dungeonInfos[dungeon].enterFee)
			RunToTheEnd(dungeon);
	}

	/// <summary>The dungeon from the map until the hero falls; the resurrection menu closed, the game-over screen leads back.</summary>
	public void RunToTheEnd(int dungeon = 0)
	{
		EnterDungeon(dungeon);
		for (int level = 0; level < 30 && !HeroClass.Instance.isDead; level++)
			PlayLevel(false);
		BackToMap();
	}

	/// <summary>Runs (as Runs) until enough holds, then quits with a pause (as QuitAndPause); tells whether enough holds.</summary>
	public bool Earned(Func<bool> enough, int dungeon = 0)
	{
		Runs(enough, dungeon);
		QuitAndPause();
		return enough();
	}

	/// <summary>Quits, then time passes away from the game: the saved refill time lies back far enough for every heart.</summary>
	public void QuitAndPause(int seconds = 300)
	{
		Quit();
		ES2.Save(DateTime.Now.AddSeconds(-seconds).Ticks.ToString(), "gmisc.rw?tag=heartTimer");
	}

	/// <summary>
	/// Plays the shown level until the next one starts, and that start draws the named dungeon event (a 5 % draw, then
	/// one of the list): as in SeedEvent.
	/// </summary>
	public void DrawEvent(string id)
	{
		SeedEvent(id);
		PlayLevel(false);
	}

	/// <summary>
	/// The next level's start draws the named dungeon event, or none for null: as the level's floor event goes out, just
	/// before that draw, the engine's random numbers are seeded (as a test may) where it falls so.
	/// </summary>
	public void SeedEvent(string id)
	{
		bool drawn = false;
		Messenger.AddListener("event_EachFloor", () =>
		{
			var ids = gameController.Instance.DungeonEventIDs;
			for (int seed = 0; !drawn; seed++)
			{
				UnityEngine.Random.seed = seed;
				drawn = id == null ? UnityEngine.Random.value >= 0.05f : UnityEngine.Random.value < 0.05f && UnityEngine.Random.Range(0, ids.Count) == ids.IndexOf(id);
				UnityEngine.Random.seed = seed;
			}
		});
	}

	/// <summary>
	/// As DrawEvent, with the event's dialog then up over the board, its buttons slid in. The menus queued before it
	/// (a level trait's notice, drawn first, or the fifth level's perk choice) are closed first, as a user would.
	/// Null when the hero fell in the level's play: no next level, no draw.
	/// </summary>
	public T Drawn<T>(string id) where T : EventDialogHandler
	{
		DrawEvent(id);
		if (HeroClass.Instance.isDead) return null;
		Wait(2);
		for (int n = 0; n < 3 && !Alive<T>().Any(); n++)
		{
			if (Alive<InfoDungeonTrait>().Any()) CloseNotice();
			else if (MenuButton() != null) Tap(MenuButton());
			Wait(2);
		}
		T dialog = Alive<T>().FirstOrDefault();
		Assert.True(dialog != null, id + " not up on level " + gameController.Instance.currentDungeonLevel + ": " + string.Join(", ", EngineHost.Objects.Where(o => o.activeInHierarchy && o.name.EndsWith("(Clone)") && !o.name.StartsWith("deck_card")).Select(o => o.name)));
		Assert.Equal(1, gameState.Instance.gameLayer);
		return dialog;
	}

	/// <summary>The dungeon's glossary opened, read to its end (the foot of its scrollbar) and closed.</summary>
	public void ReadGlossary()
	{
		Tap("glossaryOpen");
		Wait(1);
		Click(620, 180);
		Wait(0.5f);
		Tap("glossary_close");
		Wait(2);
	}

	/// <summary>After a death: the resurrection menu closed, the game-over screen left, the map's notices closed.</summary>
	public void BackToMap()
	{
		for (int n = 0; n < 10 && Button("gameOverInfinite_returnToMenu") == null; n++)
		{
			if (Button("notify_nextPage") != null) Tap("notify_nextPage");
			else Click(320, 40);
			Wait(1.5f);
		}
		Tap("gameOverInfinite_returnToMenu");
		Wait(10);
		for (int n = 0; n < 5 && (Button("notify_nextPage") ?? Button("EventDialog_rateLater")) != null; n++)
		{
			Tap(Button("notify_nextPage") != null ? "notify_nextPage" : "EventDialog_rateLater");
			Wait(3);
		}
	}

	public void Wait(float seconds) => EngineHost.Run(seconds);

	/// <summary>A notice over the board that any tap closes: the tap at its top edge, clear of the tiles and the hand.</summary>
	public void CloseNotice() => Click(320, 900);

	/// <summary>Whether such a notice is up.</summary>
	public static bool NoticeUp() => Alive<MonoBehaviour>().Any(m => m is SimpleItemNotify || m is DialogHandlerAnalog || m is Notify_curse || m is InfoDungeonTrait);

	/// <summary>click X Y: press and release at a screen point, a frame each.</summary>
	public void Click(float x, float y)
	{
		foreach (bool held in new[] { true, false })
		{
			EngineHost.SetMouse(new Vector3(x, y, 0), held);
			EngineHost.Frame();
		}
	}

	public void Quit() => EngineHost.Quit();

	/// <summary>Taps the active button that broadcasts the action id, where `show` places it.</summary>
	public void Tap(string actionID)
	{
		GameObject b = Button(actionID);
		Assert.True(b != null, "no active button " + actionID);
		Click(At(b).x, At(b).y);
	}

	public GameObject Button(string actionID) =>
		EngineHost.Objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponents<MonoBehaviour>().Any(mb => ActionID(mb) == actionID));

	static string ActionID(MonoBehaviour mb) => mb.GetType().GetField("ACTION_ID")?.GetValue(mb) as string;

	/// <summary>A dungeon's button on the map.</summary>
	public void TapDungeon(int id) => Tap(menu_globalMap.Instance.listButton_levels[id].gameObject);

	/// <summary>A tile of the board (dBlock_i on the shown floor).</summary>
	public void TapTile(int i) => Tap(Tiles[i].selfObject);

	public System.Collections.Generic.List<block> Tiles => gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor];

	public void Tap(GameObject go) => Click(At(go).x, At(go).y);

	/// <summary>A chest, a scroll or a spoil on the board, tapped where `show` places it (Scenes.TapPoint), else at its middle.</summary>
	public void Reach(GameObject go)
	{
		Vector3 at = Scenes.TapPoint(go) ?? At(go);
		Click(at.x, at.y);
	}

	static Vector3 At(GameObject go) => go.transform.position - Camera.main.transform.position;

	/// <summary>From the map: dungeon id's menu, the first visit's tavern notice closed (it pays the first-run gold).</summary>
	public void OpenDungeonMenu(int id = 0)
	{
		TapDungeon(id);
		Wait(1.5f);
		if (Button("notify_nextPage") != null)
		{
			Tap("notify_nextPage");
			Wait(1);
		}
	}

	/// <summary>
	/// From the map: dungeon id's menu, its start, the gates and the first level laid out. A run that a quit left is
	/// asked about first: it is started anew.
	/// </summary>
	public void EnterDungeon(int id = 0)
	{
		OpenDungeonMenu(id);
		Tap("dungeonMenu_start");
		Wait(6);
		if (Button("EventSave_newGame") != null)
		{
			Tap("EventSave_newGame");
			Wait(7);
		}
	}

	/// <summary>
	/// Plays the shown level as a user reading `show` would: closes what a menu asks for, lifts a curse while the
	/// mana allows, fights the monster in view, opens a chest (three taps at most), takes a spoil lying on the board and what an open
	/// tile holds (but a portal), opens the next closed tile, and walks through the door once it is open (with
	/// clear, only after every tile is open).
	/// Returns when the level number changes, the hero dies, stop() holds or nothing is left to do.
	/// </summary>
	public void PlayLevel(bool clear = true, int maxTaps = 300, Func<bool> stop = null)
	{
		int level = gameController.Instance.currentDungeonLevel, still = 0;
		string last = null;
		var tried = new System.Collections.Generic.Dictionary<object, int>();
		int Tries(object o) => tried.TryGetValue(o, out int t) ? t : 0;
		var taken = new System.Collections.Generic.HashSet<LootSpoilScript>();
		for (int n = 0; n < maxTaps && still < 30 && gameController.Instance != null && gameController.Instance.currentDungeonLevel == level && !HeroClass.Instance.isDead && stop?.Invoke() != true; n++)
		{
			// Thirty taps that change nothing end the play: what is left needs another choice.
			string now = Tiles.Count(b => b.opened) + "/" + gameVals.Instance.monstersKilled + "/" + HeroClass.Instance._HP.current_val + "/" + globalVals.gold_Amount + "/" + gameVals.Instance.mana + "/" + EngineHost.Objects.Count();
			still = now == last ? still + 1 : 0;
			last = now;
			GameObject menuButton = MenuButton();
			hex_curse curse = Alive<hex_curse>().FirstOrDefault(c => c.card != null && c.card.priceVal + gameVals.Instance.extraManaPrice <= gameVals.Instance.mana);
			// A chest whose item found no free slot swaps it on each tap: three taps are enough.
			Chest chest = Alive<Chest>().FirstOrDefault(c => c.openEvent != null && Tries(c) < 3);
			LootSpoilScript spoil = Alive<LootSpoilScript>().FirstOrDefault(s => !taken.Contains(s));
			block monster = Tiles.FirstOrDefault(b => b.opened && b.blockObject != null && b.blockObject.GetComponent<monsterPrefab>() != null);
			block item = Tiles.FirstOrDefault(b => b.opened && b.openAction != b.free && b.openAction != b.OpenLevelDoor && b.openAction != b.openPortal && b.blockObject != null
				&& b.blockObject.GetComponent<monsterPrefab>() == null && Tries(b) < 2);
			block closed = Tiles.FirstOrDefault(b => !b.opened && !b.undiscovered && b.crossed == 0);
			if (menuButton != null) Tap(menuButton);
			else if (NoticeUp()) CloseNotice();
			else if (curse != null) Tap(curse.gameObject);
			else if (monster != null) TapTile(Tiles.IndexOf(monster));
			else if (chest != null) { tried[chest] = Tries(chest) + 1; Reach(chest.gameObject); }
			else if (spoil != null) { taken.Add(spoil); Reach(spoil.gameObject); }
			else if (item != null) { tried[item] = Tries(item) + 1; TapTile(Tiles.IndexOf(item)); }
			else if (gameController.Instance.hasMasterKey && !clear) TapTile(Tiles.FindIndex(b => b.blockType == block.BLOCKTYPE.levelDoor));
			else if (closed != null) TapTile(Tiles.IndexOf(closed));
			else if (gameController.Instance.hasMasterKey) TapTile(Tiles.FindIndex(b => b.blockType == block.BLOCKTYPE.levelDoor));
			Wait(1.5f);
		}
		Wait(3);
	}

	/// <summary>A button of the menu on top (its layer answers taps), a closing one first; null with no menu up.</summary>
	public static GameObject MenuButton() => EngineHost.Objects.Where(o => o.activeInHierarchy && o.name != "btn_nextLevel"
		&& o.GetComponents<base_button>().Any(b => b.button_layer == gameState.Instance.gameLayer && b.collider != null))
		.OrderBy(o => new[] { "close", "exit", "End", "next", "back", "goAway" }.Any(w => o.GetComponent<base_button>().ACTION_ID.Contains(w)) ? 0 : 1).FirstOrDefault();

	/// <summary>The active components of a kind.</summary>
	public static System.Collections.Generic.IEnumerable<T> Alive<T>() where T : Component =>
		EngineHost.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());

	/// <summary>The text of the active object of that name, as `show` prints it.</summary>
	public static string Text(string name) => EngineHost.Objects.First(o => o.name == name && o.activeInHierarchy).GetComponent<tk2dTextMesh>().text;

	public void NoExceptions() => Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
}

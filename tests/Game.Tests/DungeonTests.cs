using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class DungeonTests
{
	[Fact]
	public void EnteringADungeonTakesTheFeeAndLaysOutTheFirstLevel() => FreshGame.Run(GetType(), nameof(Enter));

	static void Enter(string save)
	{
		Play p = Play.FirstLaunch(save);
		dungeon_infoClass d = res.dungeonInfos[0];
		int hearts = globalVals.heartContainer_amount;

		// The menu shows the dungeon; back closes it, and the map's button opens it again.
		p.TapDungeon(0);
		p.Wait(1.5f);
		Assert.Equal(d.name, Text("TMesh_DungeonLeib"));
		Assert.Equal("0/" + d.dungeonFloors, Text("TMesh_DungeonFloorAmount"));
		p.Tap("dungeonMenu_back");
		p.Wait(1);
		Assert.Null(p.Button("dungeonMenu_start"));
		p.TapDungeon(0);
		p.Wait(1.5f);

		p.Tap("dungeonMenu_start");
		Assert.Equal(hearts - d.enterFee, globalVals.heartContainer_amount);
		Assert.Equal((hearts - d.enterFee).ToString(), GlobalGUI.Instance.bar_hearts.tMesh_value.text);
		p.Wait(6);
		p.NoExceptions();
		Assert.Equal(hearts - d.enterFee, ES2.Load<int>("gmisc.rw?tag=hearts"));

		// The first level: 30 tiles, the door open, one key monster beside the content of the dungeon's kind.
		Assert.Equal(1, gameController.Instance.currentDungeonLevel);
		Assert.Equal(30, p.Tiles.Count);
		Assert.Single(p.Tiles, b => b.opened && b.blockType == block.BLOCKTYPE.levelDoor);
		Assert.Single(p.Tiles, b => b.initAction == b.INIT_key);
		Assert.Contains(p.Tiles, b => !b.opened && !b.undiscovered);
		Assert.False(globalVals.notAllowedToTapGlobal);
	}

	[Fact]
	public void WithFewerHeartsThanTheFeeNoRunBegins()
	{
		string save = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hearts_" + System.Guid.NewGuid().ToString("N"));
		try
		{
			for (int i = 0; i < 5; i++)
				FreshGame.Run(GetType(), nameof(EnterAndQuit), save);
			FreshGame.Run(GetType(), nameof(StartWithoutHearts), save);
		}
		finally { System.IO.Directory.Delete(save, true); }
	}

	// A launch (the first one plays the ship intro) that enters dungeon 0 and quits on its first level.
	static void EnterAndQuit(string save)
	{
		Play p = System.IO.Directory.Exists(save) ? new Play(save) : Play.FirstLaunch(save);
		p.Wait(4);
		p.EnterDungeon();
		Assert.NotNull(gameController.Instance);
		p.Quit();
	}

	static void StartWithoutHearts(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		Assert.Equal(0, globalVals.heartContainer_amount);
		p.EnterDungeon();
		p.NoExceptions();
		Assert.Null(gameController.Instance);
		Assert.Equal(0, globalVals.heartContainer_amount);
		Assert.Contains(EngineHost.Objects, o => o.GetComponent<Event_BuyGoldenMeat>() != null);
		// The dialog's exit closes it and leaves the map as it was.
		p.Tap("EventDialog_exit");
		p.Wait(2);
		Assert.Null(p.Button("EventDialog_exit"));
		Assert.Equal(0, gameState.Instance.gameLayer);
		p.NoExceptions();
	}

	static string Text(string name) => EngineHost.Objects.First(o => o.name == name && o.activeInHierarchy).GetComponent<tk2dTextMesh>().text;
}

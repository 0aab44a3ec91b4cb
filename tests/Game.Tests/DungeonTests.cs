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
		p.OpenDungeonMenu();
		Assert.Equal(d.name, Play.Text("TMesh_DungeonLeib"));
		Assert.Equal("0/" + d.dungeonFloors, Play.Text("TMesh_DungeonFloorAmount"));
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
}

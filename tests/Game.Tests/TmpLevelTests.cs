using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class TmpLevelTests
{
	readonly ITestOutputHelper o;
	public TmpLevelTests(ITestOutputHelper o) { this.o = o; }
	void Click(float x, float y) { EngineHost.SetMouse(new Vector3(x, y, 0), true); EngineHost.Frame(); EngineHost.SetMouse(new Vector3(x, y, 0), false); EngineHost.Frame(); }
	[Fact]
	public void Tmp()
	{
		string dir = Path.Combine(Path.GetTempPath(), "tmplvl_" + Guid.NewGuid().ToString("N"));
		TmpScenes.Boot(dir);
		EngineHost.Run(3); Click(320, 480); EngineHost.Run(6); Click(320, 480); EngineHost.Run(6); Click(320, 480); EngineHost.Run(25);
		dungeon_infoClass got = null;
		Messenger.AddListener<dungeon_infoClass>("dungeonMenu_open", d => got = d);
		button_level b = menu_globalMap.Instance.listButton_levels[0];
		Vector3 sp = Camera.main.WorldToScreenPoint(b.transform.position);
		o.WriteLine("btn world " + b.transform.position + " screen " + sp + " active " + b.gameObject.activeInHierarchy + " sprite " + (b.selfSprite != null) + " collider " + (b.collider != null));
		o.WriteLine("dungeon1 status " + res.dungeonInfos[1].status + " btn1 active " + menu_globalMap.Instance.listButton_levels[1].gameObject.activeInHierarchy);
		Click(sp.x, sp.y);
		EngineHost.Run(1);
		o.WriteLine("got " + (got == null ? "null" : got.id.ToString()) + " gold " + globalVals.gold_Amount);
		foreach (var e in EngineHost.Exceptions) o.WriteLine("EXC " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault());
		GlobalGUI.Instance.ChangeValue("gold", 50);
		EngineHost.Run(1);
		o.WriteLine("gold after " + globalVals.gold_Amount + " text " + GlobalGUI.Instance.bar_gold.tMesh_value.text);
		EngineHost.Quit();
		globalVals.gameInitialized = false;
		TmpScenes.Boot(dir);
		EngineHost.Run(3); Click(320, 480); EngineHost.Run(6); Click(320, 480); EngineHost.Run(6); Click(320, 480); EngineHost.Run(25);
		foreach (button_level bl in menu_globalMap.Instance.listButton_levels) o.WriteLine("btn " + bl.id + " active " + bl.gameObject.activeInHierarchy + " " + (bl.dInfo == null ? "" : bl.dInfo.status.ToString()) + " spr " + bl.selfSprite.spriteId);
		o.WriteLine("hearts text " + GlobalGUI.Instance.bar_hearts.tMesh_value.text + " gold " + GlobalGUI.Instance.bar_gold.tMesh_value.text);
		foreach (var e in EngineHost.Exceptions) o.WriteLine("EXC " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
	}
}

using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

[Collection("engine")]
public class BootTests
{
	[Fact]
	public void BootReachesTheWorldMapAndTheNextRunStartsFromTheSave()
	{
		string dir = Path.Combine(Path.GetTempPath(), "boot_" + Guid.NewGuid().ToString("N"));
		try
		{
			// First run: the prompt, a tap through the intro, then the first-launch ship intro to dungeon 0.
			var run = new Run(dir);
			run.Wait(5.5f);
			Assert.Equal((string)run.Static("res", "localization")["words"]["pressToStart"], (string)run.Static("start_logo", "Instance").txt.txt.text);
			Assert.False((bool)run.Static("globalVals", "HCE"));
			run.Click();
			// A map button tapped while the ship sails: the intro's block takes the tap, no level loads.
			run.Wait(5);
			run.Click(180, 60);
			run.Wait(1);
			Assert.Null(run.Find("inventory"));
			run.Wait(11);
			Assert.Empty(run.Exceptions);
			Assert.True((bool)run.Static("globalVals", "notifyInfo_bools")["notify_shipIntro"]);
			Assert.Same(run.Static("menu_globalMap", "Instance").listButton_levels[0], run.Static("res", "dungeonInfos")[0].dBtn);
			dynamic gui = run.Static("GlobalGUI", "Instance");
			Assert.Equal("0", (string)gui.bar_gold.tMesh_value.text);
			gui.ChangeValue("gold", 175);
			run.Wait(1);
			// Once the hero has arrived, the same button opens the bag.
			run.Click(180, 60);
			run.Wait(1);
			Assert.NotNull(run.Find("inventory"));
			run.Quit();

			// Next run: no ship intro; the map opens with the saved gold and a button per dungeon.
			run = new Run(dir);
			run.Wait(5.5f);
			run.Click();
			run.Wait(3);
			Assert.Empty(run.Exceptions);
			gui = run.Static("GlobalGUI", "Instance");
			Assert.Equal("175", (string)gui.bar_gold.tMesh_value.text);
			Assert.Equal(((int)run.Static("globalVals", "heartContainer_amountMax")).ToString(), (string)gui.bar_hearts.tMesh_value.text);
			dynamic dungeons = run.Static("res", "dungeonInfos");
			int shown = 0;
			foreach (dynamic b in run.Static("menu_globalMap", "Instance").listButton_levels)
				if (b.gameObject.activeSelf && ReferenceEquals(dungeons[b.id].dBtn, b)) shown++;
			Assert.Equal((int)dungeons.Count, shown);
			Assert.False((bool)run.Static("globalVals", "notAllowedToTapGlobal"));
			run.Quit();
		}
		finally
		{
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
	}

	// One run of the example program as its own process has it.
	sealed class Run : FreshGame
	{
		public Run(string saveFolder)
		{
			Type("UnityEngine.EngineHost").GetField("Quiet").SetValue(null, true);
			Call("Scenes", "Boot", saveFolder);
		}

		public dynamic Static(string type, string member) =>
			Type(type).GetField(member)?.GetValue(null) ?? Type(type).GetProperty(member).GetValue(null);

		object Call(string type, string method, params object[] args) =>
			Type(type).GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);

		public IList Exceptions => (IList)Static("UnityEngine.EngineHost", "Exceptions");
		public void Wait(float seconds) => Call("UnityEngine.EngineHost", "Run", seconds);
		public void Quit() => Call("UnityEngine.EngineHost", "Quit");
		public object Find(string name) => Call("UnityEngine.GameObject", "Find", name);

		// Press and release at a screen point (the middle unless given), a frame each.
		public void Click(float x = 320, float y = 480)
		{
			object at = Activator.CreateInstance(Type("UnityEngine.Vector3"), x, y, 0f);
			foreach (bool held in new[] { true, false })
			{
				Call("UnityEngine.EngineHost", "SetMouse", at, held);
				Call("UnityEngine.EngineHost", "Frame");
			}
		}
	}
}

// The start: does the engine's part (save folder, scenes, frames, input, screen) and boots the game.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

string save = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dungeon-game", "save");
Console.WriteLine("save folder: " + save);
Scenes.Boot(save);

string line;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	if (w[0] == "quit") break;
	if (w[0] == "click" && w.Length == 3 && Num(w[1], out float x) && Num(w[2], out float y))
	{
		EngineHost.SetMouse(new Vector3(x, y, 0), true);
		EngineHost.Frame();
		EngineHost.SetMouse(new Vector3(x, y, 0), false);
		EngineHost.Frame();
	}
	else if (w[0] == "wait" && w.Length == 2 && Num(w[1], out float s)) EngineHost.Run(s);
	else if (w[0] == "show" && w.Length == 1) Show();
	else Console.WriteLine("usage: click X Y | wait SECONDS | show | quit");
}
EngineHost.Quit();

static bool Num(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

// Each active object showing a visible text or playing a sound, each active button with its action id and screen
// point (tk2d items with the method their click sends or a bag item's loot, armory slots with their artifact), each
// chest and spoil on the board, and on the dungeon level each tile of the board.
static void Show()
{
	foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
		if (text != null && text.text != "" && text.color.a > 0) Console.WriteLine("text   " + path + ": " + text.text.Replace("\n", " / "));
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null && audio.clip != null) Console.WriteLine("audio  " + path + ": " + audio.clip.name + (audio.mute ? " (muted)" : ""));
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			// A chest and a spoil on the board, at a point where a tap reaches them.
			if (mb is Chest || mb is LootSpoilScript)
			{
				Vector3? tap = Scenes.TapPoint(go);
				string what = mb is Chest c ? "chest  " + path + ": " + c.chest_type + (c.openEvent != null ? " closed" : " open") : "spoil  " + path;
				Console.WriteLine(what + (tap.HasValue ? " at " + Math.Round(tap.Value.x) + " " + Math.Round(tap.Value.y) : " (covered)"));
			}
			if (mb is tk2dUIItem item && go.GetComponent<ButtonListener>() == null && go.GetComponent<LootSpoilScript>() == null)
			{
				// A bag item shows its loot.
				ItemLoot l = go.transform.parent?.GetComponent<Button_inventoryItem>()?.item;
				string what = l != null ? l.lootName + " x" + l.amount + (l.isSelected ? " packed" : "")
					: item.SendMessageOnClickMethodName != "" ? item.SendMessageOnClickMethodName
					: string.Join(", ", go.GetComponents<MonoBehaviour>().Where(b => b != item).Select(b => b.GetType().Name));
				Console.WriteLine("item   " + path + ": " + what + " at " + At(go));
			}
			if (mb is Button_artifactItem slot) Console.WriteLine("slot   " + path + ": " + slot.item.lootName + (slot.item.isSelected ? " (equipped)" : "") + " at " + At(go));
			FieldInfo f = mb.GetType().GetField("ACTION_ID");
			if (f == null || (string)f.GetValue(mb) == "") continue;
			string extra = mb is button_level b && b.dInfo != null ? " (dungeon " + b.id + ", " + b.dInfo.status + ")" : "";
			Console.WriteLine("button " + path + ": " + f.GetValue(mb) + extra + " at " + At(go));
		}
	}
	gameController gc = gameController.instance;
	if (gc == null || gc.dGenerator == null) return;
	foreach (block b in gc.dGenerator.dungeonBlocksDict[gc.currentFLoor])
	{
		string what = !b.opened ? (b.undiscovered ? "hidden" : "closed") : "open " + b.blockType;
		if (b.opened) foreach (string held in b.TempObjectsDict.Keys.Where(k => k != "blockMisk" && k != "efx_ray")) what += " " + held;
		MonsterClass m = b.blockObject != null ? b.blockObject.GetComponent<monsterPrefab>()?.MonsterClass : null;
		if (b.opened && m != null && m.mVals != null) what += " " + m.mVals.mName + " HP " + m._HP.current_val + " AT " + m._AT.current_val;
		Console.WriteLine("tile   " + b.selfObject.name + " at " + At(b.selfObject) + ": " + what);
	}
}

// Where a user taps to hit the object: its screen point under the main camera.
static string At(GameObject go)
{
	Vector3 p = go.transform.position - (Camera.main != null ? Camera.main.transform.position : Vector3.zero);
	return Math.Round(p.x) + " " + Math.Round(p.y);
}

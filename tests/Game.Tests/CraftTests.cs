/*
 * Checks that loading the craft recipes applies a saved price change only to the recipe the save
 * names, leaving every other recipe at 0. The constructor points the save folder at a temp
 * directory unique to the instance, and Dispose restores the old path, resets the engine and
 * deletes that directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CraftTests : IDisposable
{
	readonly string oldPath = Application.persistentDataPath;
	readonly string dir = Path.Combine(Path.GetTempPath(), "crafts_" + Guid.NewGuid().ToString("N"));

	public CraftTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = dir;
		// As gameState.Awake sets it before parsing the data.
		globalVals.saveType = SAVETYPE.file;
	}

	public void Dispose()
	{
		Application.persistentDataPath = oldPath;
		EngineHost.Reset();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	[Fact]
	public void SavedPriceChangesAreReadPerRecipe()
	{
		XElement file = XElement.Load(Path.Combine(EngineHost.ResourcesPath, "Data", "crafts.xml"));
		// The first recipe of the first section, in file order, is the one given a change.
		string itemID = (string)file.Elements().SelectMany(s => s.Elements()).First().Attribute("itemID");
		// The dictionary maps a recipe's itemID to its change, so here only that recipe expects 3.
		ES2.Save(new Dictionary<string, int> { { itemID, 3 } }, "ginfo.rw?tag=_py");

		res.CraftReceipts = xmlParser.Instance.LoadCraftsReceipts();

		foreach (Dictionary<string, CraftReceiptClass> section in res.CraftReceipts.Values)
			foreach (CraftReceiptClass recipe in section.Values)
				Assert.Equal(recipe.craftID == itemID ? 3 : 0, recipe.priceMod);
	}
}

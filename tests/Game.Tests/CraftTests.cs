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
	public void RecipesLoadFromTheGameDataAsTheFileHoldsThem()
	{
		res.CraftReceipts = xmlParser.Instance.LoadCraftsReceipts();

		XElement file = XElement.Load(Path.Combine(EngineHost.ResourcesPath, "Data", "crafts.xml"));
		Assert.Equal(file.Elements().Select(s => s.Name.LocalName).OrderBy(n => n), res.CraftReceipts.Keys.OrderBy(n => n));
		// The salvage menu needs these three sections.
		Assert.Contains("consumables", res.CraftReceipts.Keys);
		Assert.Contains("mechanics", res.CraftReceipts.Keys);
		Assert.Contains("foodmaking", res.CraftReceipts.Keys);

		int recipes = 0;
		foreach (XElement section in file.Elements())
		{
			Dictionary<string, CraftReceiptClass> loaded = res.CraftReceipts[section.Name.LocalName];
			Assert.Equal(section.Elements().Count(), loaded.Count);
			foreach (XElement r in section.Elements())
			{
				CraftReceiptClass recipe = loaded[(string)r.Attribute("itemID")];
				Assert.Equal((string)r.Attribute("itemID"), recipe.craftID);
				Assert.Equal(int.Parse((string)r.Attribute("price")), recipe.goldPrice);
				Assert.Equal(float.Parse((string)r.Attribute("chance"), System.Globalization.CultureInfo.InvariantCulture), recipe.chance);
				Assert.Equal(0, recipe.priceMod);
				Assert.Equal(3, recipe.reagents.Count);
				for (int i = 0; i < 3; i++)
				{
					string[] reagent = ((string)r.Attribute("reagent" + (i + 1))).Split('^');
					Assert.Equal(reagent[0], recipe.reagents[i].id);
					Assert.Equal(int.Parse(reagent[1]), recipe.reagents[i].amount);
				}
				recipes++;
			}
		}
		Assert.True(recipes > 0);
	}

	[Fact]
	public void SavedPriceChangesAreReadPerRecipe()
	{
		XElement file = XElement.Load(Path.Combine(EngineHost.ResourcesPath, "Data", "crafts.xml"));
		string itemID = (string)file.Elements().SelectMany(s => s.Elements()).First().Attribute("itemID");
		ES2.Save(new Dictionary<string, int> { { itemID, 3 } }, "ginfo.rw?tag=_py");

		res.CraftReceipts = xmlParser.Instance.LoadCraftsReceipts();

		foreach (Dictionary<string, CraftReceiptClass> section in res.CraftReceipts.Values)
			foreach (CraftReceiptClass recipe in section.Values)
				Assert.Equal(recipe.craftID == itemID ? 3 : 0, recipe.priceMod);
	}
}

/*
 * Checks that game progress survives a save and reload, and that Messenger removes an event id
 * once its last listener is gone. The save test points persistentDataPath at a fresh temp folder
 * and sets many globalVals statics. It calls SaveData, resets those statics to different values,
 * then calls LoadData and asserts that every saved value came back. A finally block puts the
 * statics and the path back and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SaveLoadTests
{
	[Fact]
	public void ProgressSavedInOneRunIsReadBackInTheNext()
	{
		string oldPath = Application.persistentDataPath;
		string dir = Path.Combine(Path.GetTempPath(), "saveload_" + Guid.NewGuid().ToString("N"));
		// A unique folder per run keeps this save apart from other tests' saves and from any real
		// one.
		Application.persistentDataPath = dir;
		heroValues hero = new heroValues { HEROID = 7 };
		// The hero is registered under id 7 so that after loading, globalVals.heroData can be
		// asserted to be this same instance.
		res.heroes[7] = hero;
		try
		{
			// First run: progress made, then saved as on quit.
			globalVals.gold_Amount = 1234;
			globalVals.saveRunesAmount = 9;
			globalVals.HCE = true;
			globalVals.heartContainer_amount = 2;
			globalVals.BestGameScore = 4321;
			globalVals.MUTE_SOUND = true;
			globalVals.carrot_amount = 3;
			globalVals.heroData = hero;
			globalVals.TavernData.hp += 10;
			globalVals.TavernData.price = 200;
			globalVals.notifyInfo_bools["notify_firstDoor"] = true;
			globalVals.LEVELSAVED[0] = 4;
			globalVals.STASHSAVED[0] = "30_5_2";
			globalVals.inhibitors_amount[1] = 2;
			globalVals.SaveData();

			// Next run: the defaults gameState puts in place, including a key the save lacks.
			Defaults();
			// Each reset differs from the saved value, so a passing assert can only come from
			// LoadData, not from a leftover.
			globalVals.notifyInfo_bools["notify_firstDoor"] = false;
			globalVals.notifyInfo_bools["notify_newInThisRun"] = false;
			globalVals.LEVELSAVED[0] = -1;
			globalVals.STASHSAVED[0] = string.Empty;
			globalVals.inhibitors_amount[1] = 0;
			globalVals.LoadData();

			Assert.Equal(1234, globalVals.gold_Amount);
			Assert.Equal(9, globalVals.saveRunesAmount);
			Assert.True(globalVals.HCE);
			Assert.Equal(2, globalVals.heartContainer_amount);
			Assert.Equal(4321, globalVals.BestGameScore);
			Assert.True(globalVals.MUTE_SOUND);
			Assert.Equal(3, globalVals.carrot_amount);
			Assert.Same(hero, globalVals.heroData);
			Assert.Equal(10, globalVals.TavernData.hp);
			Assert.Equal(200, globalVals.TavernData.price);
			Assert.True(globalVals.checkNotify("notify_firstDoor"));
			Assert.False(globalVals.checkNotify("notify_newInThisRun"));
			Assert.Equal(4, globalVals.LEVELSAVED[0]);
			Assert.Equal("30_5_2", globalVals.STASHSAVED[0]);
			Assert.Equal(2, globalVals.inhibitors_amount[1]);
		}
		finally
		{
			// Later tests in the "engine" collection share these statics, so they are restored
			// even when an assert fails.
			res.heroes.Remove(7);
			Defaults();
			globalVals.notifyInfo_bools.Clear();
			globalVals.LEVELSAVED.Clear();
			globalVals.STASHSAVED.Clear();
			globalVals.inhibitors_amount.Clear();
			Application.persistentDataPath = oldPath;
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
	}

	static void Defaults()
	{
		globalVals.gold_Amount = globalVals.saveRunesAmount = globalVals.BestGameScore = globalVals.carrot_amount = 0;
		globalVals.heartContainer_amount = 5;
		globalVals.HCE = globalVals.MUTE_SOUND = false;
		globalVals.heroData = null;
		globalVals.TavernData = new tavernStruct(0, 0, 100);
	}

	[Fact]
	public void MessengerDropsEmptyIdsAndRejectsMismatchedTypes()
	{
		int got = 0;
		Callback<int> add = v => got += v;
		Messenger.AddListener<int>("test_saveload_gold", add);
		Messenger.Broadcast("test_saveload_gold", 5);
		Assert.Equal(5, got);
		// A string broadcast on an id whose listener takes an int must throw, not be delivered.
		Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("test_saveload_gold", "five"));
		Messenger.RemoveListener<int>("test_saveload_gold", add);
		// Removing the only listener removes the id's entry, so the next broadcast reaches nobody
		// and got stays 5.
		Assert.False(Messenger.eventTable.ContainsKey("test_saveload_gold"));
		Messenger.Broadcast("test_saveload_gold", 5);
		Assert.Equal(5, got);
	}
}

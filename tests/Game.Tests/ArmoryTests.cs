using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ArmoryTests
{
	[Fact]
	public void TheSecondTapOnASlotEquipsItOnePerTypeAndTheNextRunCountsIt()
	{
		string save = Path.Combine(Path.GetTempPath(), "armory_" + System.Guid.NewGuid().ToString("N"));
		try
		{
			FreshGame.Run(GetType(), nameof(Equip), save);
			FreshGame.Run(GetType(), nameof(NextRun), save);
		}
		finally { Directory.Delete(save, true); }
	}

	static void Equip(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.TapDungeon(0);
		p.Wait(1.5f);
		p.Click(440, 230);
		p.Wait(1);
		List<Button_artifactItem> slots = ArmoryClass.Instance.invButtons;
		Artifact blade = slots[0].item, dagger = slots[4].item;
		Assert.Equal(blade.artifact_type, dagger.artifact_type);

		// The first tap shows the slot's artifact, the second equips it; a second weapon takes its place.
		TapSlot(p, slots[0]);
		Assert.Equal(blade.lootName, Get<tk2dTextMesh>(ArmoryClass.Instance, "tMesh_ArtifactName").text);
		Assert.False(blade.isSelected);
		TapSlot(p, slots[0]);
		Assert.True(blade.isSelected);
		TapSlot(p, slots[4]);
		TapSlot(p, slots[4]);
		Assert.True(dagger.isSelected);
		Assert.False(blade.isSelected);

		p.Tap("ArmoryExit");
		p.Wait(5);
		p.NoExceptions();
		Dictionary<int, string> saved = ES2.LoadDictionary<int, string>("gmisc.rw?tag=artifacts");
		Assert.Equal("1_False_False", saved[0]);
		Assert.Equal("1_True_False", saved[4]);
	}

	static void NextRun(string save)
	{
		Play p = new Play(save);
		p.Wait(4);
		p.EnterDungeon();
		p.NoExceptions();
		Artifact dagger = Artifact.ArtifactsInStack[4];
		Assert.True(dagger.isSelected);
		Assert.Equal(globalVals.heroData.at + (int)dagger.artifactValue.curVal, HeroClass.Instance._AT.current_val);
		Assert.Equal(globalVals.heroData.hp, HeroClass.Instance._HP.current_val);
	}

	[Fact]
	public void WithoutTheGoldAndReagentTheBlacksmithPaysAndRollsNothing() => FreshGame.Run(GetType(), nameof(RefusedUpgrade));

	static void RefusedUpgrade(string save)
	{
		Play p = Play.FirstLaunch(save);
		p.TapDungeon(0);
		p.Wait(1.5f);
		p.Tap("prepMenu_Armory");
		p.Wait(1);
		Artifact blade = CraftClass.selected_btnArtifact.itemArtifact;
		Assert.Equal("0/" + blade.price_reagent, Get<tk2dTextMesh>(CraftClass.Instance, "TMesh_reagentPrice").text);
		Assert.True(p.Button("blackSmith_upgrade").GetComponent<ButtonListener>().inactive);

		p.Tap("blackSmith_upgrade");
		p.Wait(4);
		p.NoExceptions();
		Assert.DoesNotContain(EngineHost.Objects, o => o.GetComponent<CraftProcess>() != null);
		Assert.Equal(1, blade.artifactProgressLevel);
		Assert.Equal(0, (int)res.craftLoot[blade.reagentID]["amount"]);
		Assert.Equal(0, globalVals.gold_Amount);
	}

	static void TapSlot(Play p, Button_artifactItem slot)
	{
		Vector3 at = slot.transform.position - Camera.main.transform.position;
		p.Click(at.x, at.y);
		p.Wait(0.2f);
	}

	static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
}

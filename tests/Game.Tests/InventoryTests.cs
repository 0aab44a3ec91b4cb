using System.Linq;
using Xunit;

// The dungeon's two item slots, reached by typed taps.
[Collection("engine")]
public class InventoryTests
{
	static bool Rated(string rate, string id) => HeroClass.Instance.AllRates[rate].rateBuffs.Any(b => b.ID == id);

	[Fact]
	public void AnItemTakenActsAndItsPassiveLeavesWithIt() => FreshGame.Until(GetType(), nameof(Item), 3);

	static bool Item(string save)
	{
		Play p = Play.Launch(save);
		p.EnterDungeon();
		ButtonInventory slot = null;
		// Boots (heal when used, add dodge while carried) once the hero is hurt, or a vial (poisons a chosen monster,
		// adds magic resistance while carried) with a monster in view, from a chest; the hearts' runs may find neither,
		// and the next launch (after a pause) plays on.
		if (!Board.Reached(p, () => (slot = InventoryController.Instance?.inventory_items.FirstOrDefault(s => !s.isEmpty
			&& (s.child_objLoot.ref_item.actionID_active == "item_heal" ? HeroClass.Instance._HP.current_val < HeroClass.Instance._HP.maxVal
			: s.child_objLoot.ref_item.actionID_active == "item_poison" && Board.Monster(p) >= 0))) != null))
		{
			p.QuitAndPause();
			return false;
		}
		p.Wait(1);
		ItemSpoil item = slot.child_objLoot.ref_item;
		bool boots = item.actionID_active == "item_heal";
		string rate = boots ? "Dodge" : "HeroMagicResist", passive = (boots ? "item_agilityPassive_" : "item_magicResistPassive") + item.base_passiveVal;
		Assert.True(Rated(rate, passive), passive);
		Vital hp = HeroClass.Instance._HP;
		int before = hp.current_val, tile = Board.Monster(p);

		// The slot shows the item; close leaves it, use acts and empties the slot.
		p.Tap(slot.gameObject);
		p.Wait(1);
		p.Tap("inventory_close");
		p.Wait(1);
		Assert.False(slot.isEmpty);
		p.Tap(slot.gameObject);
		p.Wait(1);
		p.Tap("inventory_itemUse");
		p.Wait(1);
		if (boots) Assert.Equal(System.Math.Min(hp.maxVal, before + item.final_activeVal), hp.current_val);
		else
		{
			// The vial waits for its monster.
			MonsterClass m = Board.MonsterOn(p, tile);
			p.Wait(1);
			Assert.True(InventoryController.Instance.choosingTarget);
			p.TapTile(tile);
			p.Wait(1);
			Assert.Contains(m.TimeBuffs, b => b.spellType == SPELL_TYPE.monsterPoisoned);
		}
		p.Wait(1);
		Assert.True(slot.isEmpty);
		Assert.False(Rated(rate, passive));
		p.NoExceptions();
		return true;
	}

	[Fact]
	public void TheVialsPoisonWoundsItsMonsterOnEachOpenedTileTenTimes() => FreshGame.Until(GetType(), nameof(Poison), 3);

	// A vial in a slot, a monster in view and closed tiles: the poisoned monster loses 5 % of its base health on each
	// tile opened, ten times at most, and then the poison leaves both turn events.
	static bool Poison(string save)
	{
		Play p = Play.Launch(save);
		p.EnterDungeon();
		ButtonInventory slot = null;
		if (!Board.Reached(p, () => (slot = InventoryController.Instance?.inventory_items.FirstOrDefault(s => !s.isEmpty
			&& s.child_objLoot.ref_item.actionID_active == "item_poison")) != null && Board.Monster(p) >= 0 && Closed(p) >= 3))
		{
			p.QuitAndPause();
			return false;
		}
		p.Wait(1);
		int tile = Board.Monster(p);
		MonsterClass m = Board.MonsterOn(p, tile);
		p.Tap(slot.gameObject);
		p.Wait(1);
		p.Tap("inventory_itemUse");
		p.Wait(2);
		p.TapTile(tile);
		p.Wait(1);
		BuffWrapper poison = m.TimeBuffs.Single(b => b.spellType == SPELL_TYPE.monsterPoisoned);
		int wound = UnityEngine.Mathf.CeilToInt(m._HP.baseVal * 0.05f);
		int n = 0;
		for (int taps = 0; taps < 20 && n < 10 && Closed(p) > 0 && !m.isDead && !HeroClass.Instance.isDead; taps++)
		{
			int hp = m._HP.current_val, opened = p.Tiles.Count(b => b.opened);
			p.TapTile(p.Tiles.FindIndex(b => !b.opened && !b.undiscovered && b.crossed == 0));
			p.Wait(1.5f);
			// A tap that opened nothing (the board held back) is no turn.
			int turns = p.Tiles.Count(b => b.opened) - opened;
			Assert.Equal(System.Math.Max(0, hp - turns * wound), m._HP.current_val);
			n += turns;
		}
		Assert.Equal(10 - n, poison.repeatTime);
		// Its tenth wound ends it: it leaves both turn events.
		if (n == 10)
		{
			Assert.DoesNotContain(gameController.Instance.event_openBlock.GetInvocationList(), d => d.Target == poison);
			Assert.DoesNotContain(gameController.Instance.preTurn_event.GetInvocationList(), d => d.Target == poison);
		}
		p.NoExceptions();
		return true;
	}

	static int Closed(Play p) => p.Tiles.Count(b => !b.opened && !b.undiscovered && b.crossed == 0);
}

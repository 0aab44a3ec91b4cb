using System.Linq;
using Xunit;

// The dungeon's two item slots, reached by typed taps.
[Collection("engine")]
public class InventoryTests
{
	static bool Rated(string rate, string id) => HeroClass.Instance.AllRates[rate].rateBuffs.Any(b => b.ID == id);

	[Fact]
	public void AnItemTakenActsAndItsPassiveLeavesWithIt() => FreshGame.Run(GetType(), nameof(Item));

	static void Item(string save)
	{
		Play p = Play.FirstRun(save);
		ButtonInventory slot = null;
		// Boots (heal when used, add dodge while carried) once the hero is hurt, or a vial (poisons a chosen monster,
		// adds magic resistance while carried) with a monster in view, from a chest.
		Board.PlayUntil(p, () => (slot = InventoryController.Instance?.inventory_items.FirstOrDefault(s => !s.isEmpty
			&& (s.child_objLoot.ref_item.actionID_active == "item_heal" ? HeroClass.Instance._HP.current_val < HeroClass.Instance._HP.maxVal
			: s.child_objLoot.ref_item.actionID_active == "item_poison" && Board.Monster(p) >= 0))) != null);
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
	}
}

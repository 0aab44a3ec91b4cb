using System.Linq;
using Xunit;

// The dungeon's two item slots, reached by typed taps.
[Collection("engine")]
public class InventoryTests
{
	static bool Dodging(string id) => HeroClass.Instance.AllRates["Dodge"].rateBuffs.Any(b => b.ID == id);

	[Fact]
	public void APotionTakenHealsAndItsPassiveLeavesWithIt() => FreshGame.Run(GetType(), nameof(Potion));

	static void Potion(string save)
	{
		Play p = Play.FirstRun(save);
		Vital hp = HeroClass.Instance._HP;
		ButtonInventory slot = null;
		// Boots from a chest heal when used; while carried they add to the hero's dodge.
		Board.PlayUntil(p, () => (slot = InventoryController.Instance.inventory_items.FirstOrDefault(s => !s.isEmpty
			&& s.child_objLoot.ref_item.actionID_active == "item_heal")) != null && hp.current_val < hp.maxVal);
		p.Wait(1);
		ItemSpoil boots = slot.child_objLoot.ref_item;
		string passive = "item_agilityPassive_" + boots.base_passiveVal;
		Assert.True(Dodging(passive));
		int before = hp.current_val;

		// The slot shows the item; close leaves it, use heals and empties the slot.
		Board.Tap(p, slot);
		p.Wait(1);
		p.Tap("inventory_close");
		p.Wait(1);
		Assert.False(slot.isEmpty);
		Board.Tap(p, slot);
		p.Wait(1);
		p.Tap("inventory_itemUse");
		p.Wait(2);
		Assert.Equal(System.Math.Min(hp.maxVal, before + boots.final_activeVal), hp.current_val);
		Assert.True(slot.isEmpty);
		Assert.False(Dodging(passive));
		p.NoExceptions();
	}
}

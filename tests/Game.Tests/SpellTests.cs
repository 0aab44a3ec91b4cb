using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Spell scrolls, the hand of cards and curses on the dungeon level, reached by typed taps.
[Collection("engine")]
public class SpellTests
{
	static int Value(deck_cardInfo card, string effect) => Convert.ToInt32(card.Values[effect]);

	static int Vitals(MonsterClass m) => m.isDead ? 0 : m._HP.current_val + m._SH.current_val;

	[Fact]
	public void AScrollCastsItsSpellOnTheChosenMonsterAndFreesTheBoard() => FreshGame.Run(GetType(), nameof(Scroll));

	static void Scroll(string save)
	{
		Play p = Play.FirstRun(save);
		// Scrolls lie on the levels after the first; the mana must pay for one.
		Scroll_spell scroll = null;
		Board.PlayUntil(p, () => (scroll = Scroll_spell.spells.FirstOrDefault()) != null && Board.Monster(p) >= 0 && scroll.price <= gameVals.Instance.mana);
		int tile = Board.Monster(p);
		MonsterClass m = Board.MonsterOn(p, tile);
		int mana = gameVals.Instance.mana, price = scroll.price, before = Vitals(m);
		Assert.Equal("enemy", scroll.card.usedOn);

		// The fire scroll waits for its target; the tap on the monster casts it there instead of fighting. The scroll
		// is tapped where `show` places it: on the top row an item slot lies over its middle.
		p.Reach(scroll.gameObject);
		p.Wait(0.5f);
		Assert.True(SpellController.Instance.choosingTarget);
		p.TapTile(tile);
		p.Wait(2);
		Assert.Equal(mana - price, gameVals.Instance.mana);
		Assert.Equal(Math.Max(0, before - Value(scroll.card, "dmg")), Vitals(m));
		Assert.True(scroll == null);
		Assert.False(SpellController.Instance.choosingTarget);
		Assert.False(globalVals.notAllowedToTapGlobal);
		p.NoExceptions();
	}

	[Fact]
	public void ACardOfTheHandIsUsedFoldedOrPutBack() => FreshGame.Run(GetType(), nameof(Cards));

	static void Cards(string save)
	{
		Play p = Play.FirstRun(save);
		List<button_deckCard> hand = cardController.Instance.deck_cards;
		Assert.Equal(5, hand.Count);
		int mana = gameVals.Instance.mana;

		// A card taken shows its menu over the board; exit puts it back.
		p.Tap(hand[0].gameObject);
		p.Wait(1);
		Assert.Equal(1, gameState.Instance.gameLayer);
		p.Tap("menu_cardDescription_exit");
		p.Wait(1);
		Assert.Equal(0, gameState.Instance.gameLayer);
		Assert.Equal(mana, gameVals.Instance.mana);

		// Folding costs 2 mana and deals a new card.
		button_deckCard folded = hand[0];
		p.Tap(folded.gameObject);
		p.Wait(1);
		p.Tap("menu_cardDescription_foldCard");
		p.Wait(1);
		Assert.Equal(mana - 2, gameVals.Instance.mana);
		Assert.DoesNotContain(folded, hand);
		Assert.Equal(5, hand.Count);

		// After a blow, with the mana for both, the heal card pays its price and heals; the fire card burns the monster fought.
		Vital hp = HeroClass.Instance._HP;
		int Price(string id) => hand.First(c => c.card.id == id).card.priceVal;
		Board.PlayUntil(p, () => hp.current_val < hp.maxVal && MonsterClass.Instance != null && !MonsterClass.Instance.isDead
			&& gameVals.Instance.mana >= Price("card_heal") + Price("card_fire"), true);
		MonsterClass m = MonsterClass.Instance;
		foreach (string id in new[] { "card_heal", "card_fire" })
		{
			button_deckCard card = hand.First(c => c.card.id == id);
			int before = id == "card_heal" ? hp.current_val : Vitals(m), paid = gameVals.Instance.mana - card.card.priceVal;
			int value = Value(card.card, id == "card_heal" ? "heal" : "dmg");
			p.Tap(card.gameObject);
			p.Wait(1);
			p.Tap("menu_cardDescription_useCard");
			p.Wait(2);
			Assert.Equal(paid, gameVals.Instance.mana);
			if (id == "card_heal") Assert.Equal(Math.Min(hp.maxVal, before + value), hp.current_val);
			else Assert.Equal(Math.Max(0, before - value), Vitals(m));
			Assert.DoesNotContain(card, hand);
		}
		Assert.Equal(0, gameState.Instance.gameLayer);
		p.NoExceptions();
	}
}

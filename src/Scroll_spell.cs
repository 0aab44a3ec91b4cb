using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spell scroll lying on an opened block: a random enabled Spell card with a mana price (card price
/// plus the dungeon's extra mana price). Tapping it pays and casts the spell through
/// "menuScrollSpell_cast"; an enemy spell first waits for a tapped monster. Crystals lower the
/// price, a stunned hero cannot cast, and isFree makes the next cast cost nothing.
/// </summary>
public class Scroll_spell : MonoBehaviour
{
	public static List<Scroll_spell> spells = new List<Scroll_spell>();
	public static bool isFree;

	public tk2dBaseSprite selfSprite;
	public tk2dSprite sprite_icon;
	public tk2dTextMesh tMesh_price;

	public deck_cardInfo card;
	public int price;
	public bool blockSpell;

	bool isActive = true;
	block currentBlock;

	public void INI_scroll(block b)
	{
		currentBlock = b;
		List<deck_cardInfo> pool = new List<deck_cardInfo>();
		foreach (deck_cardInfo c in res.deck_cardInfos.Values)
		{
			if (c.type == deck_cardInfo.TYPE.Spell && c.enabled) pool.Add(c);
		}
		card = pool[UnityEngine.Random.Range(0, pool.Count)];
		price = card.priceVal + gameVals.Instance.extraManaPrice;
		sprite_icon.SetSprite(card.sprID);
		creatureGUI.SetText(tMesh_price, price.ToString());
		spells.Add(this);
		if (HeroClass.Instance.States.Find(s => s.stateType == STATETYPE.stuned) != null)
		{
			Deactivate();
		}
	}

	void OnDestroy()
	{
		spells.Remove(this);
	}

	void Update()
	{
		if (!Input.GetMouseButtonDown(0) || blockSpell || !isActive || globalVals.notAllowedToTapGlobal) return;
		if (SpellController.Instance.choosingTarget || SpellController.Instance.isSpellCasting) return;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider == collider)
		{
			Cast();
		}
	}

	void Cast()
	{
		int cost = isFree ? 0 : price;
		if (cost > gameVals.Instance.mana)
		{
			guiController.Instance.AddMenuToQueue("notify_notEnoughMana");
			return;
		}
		Tween.Scale<GameObject>(gameObject, 1f, 1.15f, 0.15f, null, EasingType.Sine, Easing.EaseWithReturn);
		if (card.usedOn == "enemy")
		{
			blockSpell = true;
			SpellController.Instance.ChooseEnemy();
			StartCoroutine(chooseEnemy());
			return;
		}
		Pay();
		Messenger.Broadcast<deck_cardInfo, Scroll_spell>("menuScrollSpell_cast", card, this);
	}

	void Pay()
	{
		if (isFree)
		{
			isFree = false;
			return;
		}
		gameVals.Instance.mana -= price;
	}

	/// <summary>
	/// The next tap picks the target: a monster, boss or key block ("dBlock_&lt;id&gt;") whose
	/// monster is still there gets the spell; any other tap cancels.
	/// </summary>
	IEnumerator chooseEnemy()
	{
		// Skips the tap that started the targeting.
		yield return new WaitForSeconds(0.2f);
		while (!Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.gameObject.name.Contains("dBlock_"))
		{
			int blockID = Convert.ToInt32(hit.collider.gameObject.name.Split('_')[1]);
			block b = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor][blockID];
			if ((b.blockType == block.BLOCKTYPE.monster || b.blockType == block.BLOCKTYPE.boss || b.blockType == block.BLOCKTYPE.key)
				&& b.blockObject != null && b.openAction != new Action(b.free))
			{
				MonsterClass.tempInstance = b.blockObject.GetComponent<monsterPrefab>().MonsterClass;
				Pay();
				Messenger.Broadcast<deck_cardInfo, Scroll_spell>("menuScrollSpell_cast", card, this);
			}
		}
		SpellController.Instance.UnChooseEnemy(this);
	}

	/// <summary>
	/// Called by the caster once the spell goes off: the scroll leaves its block.
	/// </summary>
	public void end()
	{
		// The scroll leaves spells when it is destroyed (OnDestroy), at the end of the frame, so
		// loops over spells that end scrolls do not skip entries.
		currentBlock.DestroyScroll();
		currentBlock.TempObjectsDict.Remove("spell_scroll");
		currentBlock.blockObject = null;
	}

	/// <summary>
	/// Sells the scroll for the card's gold price.
	/// </summary>
	public void Sell()
	{
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(card.goldPrice, 0f));
		end();
	}

	public void Deactivate()
	{
		isActive = false;
		SetAlpha(0.5f);
	}

	public void Activate()
	{
		isActive = true;
		SetAlpha(1f);
	}

	/// <summary>
	/// val may be negative (crystals lower the price).
	/// </summary>
	public void changePrice(int val)
	{
		price += val;
		creatureGUI.SetText(tMesh_price, price.ToString());
		res.pools["efx_level_less"].Spawn(tMesh_price.transform.position - new Vector3(0f, 0f, 1f), Quaternion.identity);
	}

	void SetAlpha(float a)
	{
		Color c = selfSprite.color;
		c.a = a;
		selfSprite.color = c;
	}
}

using UnityEngine;

/// <summary>
/// Totem standing on a block. While it stands, every opened block makes it act: the shield idol
/// gives each monster on the floor 1 shield, the heal idol 1 HP, the attack idol hits the hero for
/// 1 and the eye idol springs a trap on the hero one time in four. Tapping it pays its mana price
/// and destroys it; without the mana the idol menu offers a bomb instead. Crystals lower the price.
/// </summary>
public class idol : MonoBehaviour
{
	public enum IDOLTYPE
	{
		shield,
		heal,
		randomTrap,
		attack
	}

	public tk2dBaseSprite selfSprite;
	public tk2dTextMesh tMesh_price;
	public IDOLTYPE idolType;
	public int price;

	block currentBlock;
	int floor;
	bool isStanding;

	public void INI(block b, string spriteID, int price, IDOLTYPE idolType)
	{
		currentBlock = b;
		this.price = price;
		this.idolType = idolType;
		selfSprite.SetSprite(spriteID);
		creatureGUI.SetText(tMesh_price, price.ToString());

		floor = gameController.Instance.currentFLoor;
		gameVals.Instance.idols[floor].Add(this);
		// Registered on the block so a block reset removes the idol too.
		b.TempObjectsDict["idol"] = new block.tempObject(gameObject, res.pools.ContainsKey("idol") ? "idol" : string.Empty, 1);
		gameController.Instance.event_openBlock += Act;
		isStanding = true;

		// The first idol of each kind with a notice flag explains itself once.
		string notifyID = "notify_totem" + idolType;
		if (globalVals.notifyInfo_bools.ContainsKey(notifyID) && !globalVals.checkNotify(notifyID))
		{
			globalVals.notifyInfo_bools[notifyID] = true;
			GameObject o = Instantiate(Resources.Load("menus/notify_totem"), new Vector3(320, 480, -10), Quaternion.identity) as GameObject;
			o.GetComponent<NotifyTotem>().INI(this);
		}
	}

	void OnDisable()
	{
		if (!isStanding) return;
		isStanding = false;
		if (gameController.Instance != null)
		{
			gameController.Instance.event_openBlock -= Act;
		}
		if (gameVals.Instance != null)
		{
			gameVals.Instance.idols[floor].Remove(this);
		}
	}

	void Act()
	{
		switch (idolType)
		{
			// A monster whose tile opened on this tap is not awake yet (no vitals) and is left out.
			case IDOLTYPE.shield:
				foreach (monsterPrefab m in gameVals.Instance.mPrefabs[floor])
					if (m.MonsterClass._SH != null) m.MonsterClass.UpdateSH(1);
				break;
			case IDOLTYPE.heal:
				foreach (monsterPrefab m in gameVals.Instance.mPrefabs[floor])
					if (m.MonsterClass._HP != null) m.MonsterClass.UpdateHP(1);
				break;
			case IDOLTYPE.attack:
				HeroClass.Instance.ApplyDamage(1);
				break;
			case IDOLTYPE.randomTrap:
				if (Random.value >= 0.25f) return;
				// Same damage as a trap tile: 5% of max HP, rounded.
				HeroClass.Instance.ApplyDamage(Mathf.RoundToInt(HeroClass.Instance._HP.maxVal * 0.05f), false);
				break;
		}
		Tween.Scale<GameObject>(gameObject, 1f, 1.15f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
	}

	public void GetHit()
	{
		gameVals.Instance.selectedIdol = this;
		if (price <= gameVals.Instance.mana)
		{
			gameVals.Instance.mana -= price;
			DestroyIdol();
			return;
		}
		guiController.Instance.AddMenuToQueue("menu_idolDescription");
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

	public void DestroyIdol()
	{
		if (!isStanding) return;
		res.pools["efx_deadTotem"].Spawn(new Vector3(transform.position.x, transform.position.y, -60), Quaternion.identity);
		if (Messenger.eventTable.ContainsKey("event_totemKill")) Messenger.Broadcast("event_totemKill");
		currentBlock.removeIdol(this);
		currentBlock.blockObject = null;
		block.tempObject t = currentBlock.TempObjectsDict["idol"];
		currentBlock.TempObjectsDict.Remove("idol");
		// The release disables the idol, which unhooks it (OnDisable).
		t.deleteObject();
		OnDisable();
	}
}

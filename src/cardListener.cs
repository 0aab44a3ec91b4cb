using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Applies the effect of a played card or cast spell, sent on "cardListener". A card's effects are
/// its value/bool entries (deck_cards valueN/boolN = "name_value"); each name picks an action
/// here that reads its value. Enemy effects hit the chosen monster (MonsterClass.tempInstance) or,
/// with none chosen, the monster being fought.
/// </summary>
public class cardListener : MonoBehaviour
{
	#region Singleton
	private static cardListener instance;
	public static cardListener Instance {
		get {
			if (instance == null) {
				instance = new GameObject("cardListener").AddComponent<cardListener>();
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
	#endregion

	public Dictionary<string, Action<deck_cardInfo, object>> actions = new Dictionary<string, Action<deck_cardInfo, object>>();

	/// <summary>
	/// Must run once: a second call throws on duplicate keys.
	/// </summary>
	public void Create()
	{
		actions.Add("dmg", dmg);
		actions.Add("heal", heal);
		Messenger.AddListener<deck_cardInfo>("cardListener", Use);
	}

	/// <summary>
	/// An effect name with no action throws KeyNotFoundException.
	/// </summary>
	public void Use(deck_cardInfo card)
	{
		foreach (string id in card.effectActionsId)
		{
			actions[id](card, card.Values[id]);
		}
	}

	/// <summary>
	/// A float value counts as that many points; a bool true counts as the full amount.
	/// </summary>
	static int Amount(object value, int full)
	{
		if (value is bool) return (bool)value ? full : 0;
		return Mathf.RoundToInt(Convert.ToSingle(value));
	}

	static MonsterClass Target()
	{
		if (MonsterClass.tempInstance != null) return MonsterClass.tempInstance;
		return MonsterClass.Instance;
	}

	void dmg(deck_cardInfo card, object value)
	{
		MonsterClass m = Target();
		if (m == null) return;
		m.ApplyWound(Amount(value, m._HP.current_val));
	}

	void heal(deck_cardInfo card, object value)
	{
		Vital hp = HeroClass.Instance._HP;
		HeroClass.Instance.ApplyHeal(Amount(value, hp.maxVal - hp.current_val));
	}
}

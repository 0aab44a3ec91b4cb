/*
 * Loads assets from Resources into the res registries, building each path from a folder and an id.
 * The fixed pool and sound id lists are first extended with every weapon and sound id from
 * res.monstersList. Prefabs, pools, sounds and menus then load in that order, and the sprite
 * atlases come last: one shared atlas and one for each dungeon's type. Pools are added only for
 * ids not yet present, while the other registries are assigned by key and replace any earlier
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills res.gamePrefabs, res.pools, res.music, res.menus and res.spriteAtlas from Resources, under the
/// names their readers use. Runs once per process from gameState.Awake, after the data tables, since
/// the monsters' weapons and sounds and the dungeons' bioms come from the data.
/// </summary>
public static class resLoader {
	/// <summary>
	/// These load from "prefabs/" into res.gamePrefabs as single prefabs, separate from the pools.
	/// </summary>
	static string[] prefabIDs = {
		"Hex_GameItem", "NotifyUseItem", "buff_show", "button_Inventory", "cell_inventory", "chestPrefab", "curse_notify", "deck_card",
		"efx_bag", "efx_conterBlow", "efx_fireball", "efx_ice", "efx_suddenDeath", "hex_ally", "hex_bag", "hex_banner", "hex_curse",
		"hex_portal", "hex_scroll", "icon_spoil", "idol", "miasmas", "monsterPrefab", "objIcon", "powerUp_blue", "powerUp_white",
		"prefab_traitInfo", "showVal", "sprite", "successfull_buy"
	};
	// Pool names: each is also the name of its prefab and of every copy (poolHandler reads it back).
	static string[] poolIDs = {
		"DungeonKey", "audioClip", "bubbleSpeech", "chestPrefab", "coin", "cross", "crossFinger", "crystall", "damageFlow", "dragon_egg",
		"dragon_fly", "efx_altarHealSpark", "efx_altarManaSpark", "efx_altarSkills", "efx_bers", "efx_blackSmoke", "efx_blind",
		"efx_blockBats", "efx_blueFlow", "efx_broke_bottle", "efx_card_distraction", "efx_card_distractionBurned", "efx_coinClicked",
		"efx_coinsMove", "efx_damageBurst", "efx_deadTotem", "efx_doorOpen", "efx_enemyExplosion", "efx_fear", "efx_goldenClick",
		"efx_greyFlow", "efx_heal", "efx_healMonster", "efx_heartHeal", "efx_heartPickUp", "efx_idolClick", "efx_idolSpawn",
		"efx_level_less", "efx_manaEnd", "efx_moneyCountPoints", "efx_monsterPrefabKilled", "efx_poisoned", "efx_redFlow", "efx_runaway",
		"efx_shieldAdded", "efx_shieldDefence", "efx_sleep", "efx_stun", "efx_swordBright", "efx_swordPickUp", "efx_weakness",
		"efx_yellowFlow", "greedyDoor", "hex_carrot", "hex_heart", "hex_mana", "icon_gameOverSprite", "idol", "itemSpoil",
		"kniveThroughing", "monsterPrefab", "resIndicator", "sprite", "sword", "textObject", "trapDamage", "weapon",
		"valuePriceAnimation", "box_death", "tileDieMetallPool", "DamageFlowEnemy"
	};
	/// <summary>
	/// Loaded from "sounds/" with "as AudioClip", so a missing clip is stored as null.
	/// </summary>
	static string[] musicIDs = {
		"Blok1", "Blok2", "Drop_Gem_02", "Intro_ship_02", "Vorota_open", "acid", "armor_boost", "arrow", "artefact_find", "attack_boost",
		"bats", "buy", "chest_fall", "cloth", "coins_1", "coward", "craft_bad", "craft_good", "critical hit", "curse", "fireball",
		"footsteps 2 stone", "heal", "key_find", "lose", "music_dungeon", "music_map", "notification", "paper", "pot_break", "scroll",
		"spell", "stone", "stuff", "sweep", "unlock_door", "win_fanfare_5", "coin_drop1", "coin_drop2", "swing", "swing2", "swing3",
		"hit 1", "hit 2", "flaskOpen_0", "flaskOpen_1", "flaskShake_0", "flaskShake_1"
	};
	/// <summary>
	/// Loaded from "menus/" into res.menus under the same id.
	/// </summary>
	static string[] menuIDs = {
		"notify_battle", "notify_notEnoughShield", "notify_notEnoughWeapon", "notify_DungeonTrait", "menu_buyLoot", "menu_reward",
		"menu_choosePerk", "menu_ressurection", "menu_cardDescription", "notify_notEnoughMana", "menu_tavern", "menu_goblinShop",
		"notify_newLoot", "menu_stash", "menu_monsterFullDescription"
	};

	public static void LoadAll() {
		// The arrays are copied into lists so adding monster ids leaves the static arrays
		// unchanged.
		List<string> pools = new List<string>(poolIDs);
		List<string> sounds = new List<string>(musicIDs);
		// Each monster's weapons become pool ids and its sounds become clip ids; several monsters
		// may name the same one.
		foreach (monsterValues m in res.monstersList) {
			pools.AddRange(m.weaponsID);
			sounds.AddRange(m.soundsID);
		}
		foreach (string id in prefabIDs) {
			// A missing prefab is stored as null here.
			res.gamePrefabs[id] = (GameObject)Resources.Load("prefabs/" + id);
		}
		foreach (string id in pools) {
			// Dictionary.Add throws on a duplicate key, and monster weapon ids can repeat, so each
			// id is checked first.
			if (!res.pools.ContainsKey(id)) {
				// Effects sit in "effects/", as the ones loaded directly by name.
				res.pools.Add(id, new GameObjectPool((GameObject)Resources.Load((id.StartsWith("efx_") ? "effects/" : "prefabs/") + id)));
			}
		}
		foreach (string id in sounds) {
			res.music[id] = Resources.Load("sounds/" + id) as AudioClip;
		}
		foreach (string id in menuIDs) {
			res.menus[id] = (GameObject)Resources.Load("menus/" + id);
		}
		// The shared atlas is stored under a fixed key, separate from the per-dungeon atlases.
		res.spriteAtlas["gameCollection"] = (tk2dSpriteCollectionData)Resources.Load("atlas/gameCollection", typeof(tk2dSpriteCollectionData));
		foreach (dungeon_infoClass d in res.dungeonInfos) {
			// Keyed by dungeonTYPE, so dungeons of the same type load and store the same atlas.
			res.spriteAtlas[d.dungeonTYPE] = (tk2dSpriteCollectionData)Resources.Load("atlas/" + d.dungeonTYPE, typeof(tk2dSpriteCollectionData));
		}
	}
}

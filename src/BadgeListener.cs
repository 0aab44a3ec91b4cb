/*
 * Tracks badges earned during one run and collects them in the static GainedBadges list. Awake
 * only listens for "INIBADGES" and "CloseBADGES": the first hooks every badge handler to gameplay
 * events and to gameController's event_openBlock, and the second zeroes all counters, unhooks the
 * handlers and empties the list. Counting handlers bump a private counter on each event and award
 * once a threshold is reached. The handlers hooked to event_gameOver instead read end-of-run state
 * from gameController, gameVals, globalVals, the Artifact stack and SpellController. Before adding
 * a badge, most handlers call checkarray to see whether its id is already present, and most unhook
 * themselves after awarding.
 */
using UnityEngine;
using System.Collections.Generic;

public class BadgeListener : MonoBehaviour{

	/// <summary>
	/// Per-run event counters, each raised by one handler and zeroed by CloseBadges; several are
	/// also zeroed when their badge is awarded.
	/// </summary>
	private int badge_looter_val;
	private int badge_bloody_val;
	private int badge_totemHater_val;
	private int badge_miss_val;
	private int badge_critHits_vals;
	private int badge_spellCaster_val;
	private int badge_nub_val;
	private int goldenCoins;
	private int copperCoins;
	private int cellsOpened;
	private int monstersKilled;

	/// <summary>
	/// Static, so it is shared by every instance and keeps its badges after this component is
	/// destroyed, until CloseBadges clears it.
	/// </summary>
	public static List<Badge> GainedBadges=new List<Badge>();
	
	
	/// <summary>
	/// Only the two control messages are hooked here, so nothing is counted until "INIBADGES" is
	/// broadcast.
	/// </summary>
	void Awake () {
		Messenger.AddListener("INIBADGES",INIBADGES);
		Messenger.AddListener("CloseBADGES",CloseBadges);
	}

	// A second copy (a reloaded map's, which gameState destroys) stops listening.
	void OnDestroy () {
		Messenger.RemoveListener("INIBADGES",INIBADGES);
		Messenger.RemoveListener("CloseBADGES",CloseBadges);
	}
	
	/// <summary>
	/// Zeroing the counters here lets the next INIBADGES start every threshold from zero.
	/// </summary>
	void CloseBadges(){		
		badge_nub_val=0;
		cellsOpened=0;
		monstersKilled=0;
		copperCoins=0;
		goldenCoins=0;
		badge_critHits_vals=0;
		badge_miss_val=0;
		badge_totemHater_val=0;
		badge_bloody_val=0;
		badge_looter_val=0;

		// Unhooking badge_miss and badge_killBlow does not reset a counter. Handlers that were
		// already removed when their badge was awarded are simply absent.
		gameController.Instance.event_openBlock-=badge_traveler;
		Messenger.RemoveListener<MonsterClass>("event_MonsterKilled", badge_warrior);
		Messenger.RemoveListener("Perform_Magic",badge_spellCaster);
		Messenger.RemoveListener("event_TakeGoldenCoin",badge_goldenCoin);
		Messenger.RemoveListener("event_TakeCopperCoin",badge_copperCoin);
		Messenger.RemoveListener("event_EachFloor",badge_nub);
		Messenger.RemoveListener("event_gameOver",badge_wizdom);
		Messenger.RemoveListener("event_MakeCriticalHit",badge_critHits);
		Messenger.RemoveListener("event_HeroMiss",badge_miss);
		Messenger.RemoveListener("event_badge_killBlow",badge_killBlow);
		Messenger.RemoveListener("event_totemKill",badge_totemHater);
		Messenger.RemoveListener("event_floor_cleared",badge_bloody);
		Messenger.RemoveListener("event_chestLoot",badge_looter);
		Messenger.RemoveListener("event_gameOver",badge_bountyKiller);
		Messenger.RemoveListener("event_gameOver",badge_ressMania);
		Messenger.RemoveListener("event_gameOver",badge_lucky);
		Messenger.RemoveListener("event_gameOver",badge_noArmor);
		Messenger.RemoveListener("event_gameOver",badge_noItems);
		Messenger.RemoveListener("event_gameOver",badge_altarFound);
		Messenger.RemoveListener("event_gameOver",badge_survival);


		// Cleared after unhooking, so that checkarray no longer finds this run's ids and the next
		// run can award them again.
		GainedBadges.Clear ();
	}

	/// <summary>
	/// The seven handlers on event_gameOver run once at the end of the run; the others count events
	/// while the game is played.
	/// </summary>
	void INIBADGES () {
		gameController.Instance.event_openBlock+=badge_traveler;
		Messenger.AddListener<MonsterClass>("event_MonsterKilled", badge_warrior);
		Messenger.AddListener("event_TakeGoldenCoin",badge_goldenCoin);
		Messenger.AddListener("event_TakeCopperCoin",badge_copperCoin);
		Messenger.AddListener("event_EachFloor",badge_nub);
		Messenger.AddListener("Perform_Magic",badge_spellCaster);
		Messenger.AddListener("event_gameOver",badge_wizdom);
		Messenger.AddListener("event_MakeCriticalHit",badge_critHits);
		Messenger.AddListener("event_HeroMiss",badge_miss);
		Messenger.AddListener("event_badge_killBlow",badge_killBlow);
		Messenger.AddListener("event_totemKill",badge_totemHater);
		Messenger.AddListener("event_floor_cleared",badge_bloody);
		Messenger.AddListener("event_chestLoot",badge_looter);
		Messenger.AddListener("event_gameOver",badge_bountyKiller);
		Messenger.AddListener("event_gameOver",badge_ressMania);
		Messenger.AddListener("event_gameOver",badge_lucky);
		Messenger.AddListener("event_gameOver",badge_noArmor);
		Messenger.AddListener("event_gameOver",badge_noItems);
		Messenger.AddListener("event_gameOver",badge_altarFound);
		Messenger.AddListener("event_gameOver",badge_survival);
	}

	/// <summary>
	/// Reaching floor 20 before game over qualifies; ending on floor 19 does not.
	/// </summary>
	void badge_survival(){
		if(gameController.Instance.currentFLoor>=20 && checkarray("badge_survival")){
			GainedBadges.Add(new Badge(5,30,0.02f,5000,0.05f,"badge_survival"));
			Messenger.RemoveListener("event_gameOver",badge_survival);
		}
	}

	void badge_altarFound(){
		if(gameVals.Instance.vals_altarFound>0 && checkarray("badge_altarFound")){
			GainedBadges.Add(new Badge(2,5,0.00f,750,0.01f,"badge_altarFound"));
			Messenger.RemoveListener("event_gameOver",badge_altarFound);
		}
	}

	/// <summary>
	/// Counts loot entries marked selected; the badge needs that count to be zero.
	/// </summary>
	void badge_noItems(){
		int LOOTs=globalVals.playerLoots.FindAll(delegate(ItemLoot _item) {
			return _item.isSelected ;
		}).Count;

		if(LOOTs==0 && checkarray("badge_noItems")){
			GainedBadges.Add(new Badge(2,12,0.02f,1000,0.01f,"badge_noItems"));
			Messenger.RemoveListener("event_gameOver",badge_noItems);
		}
	}

	/// <summary>
	/// Looks for any armor artifact with isSelected set; the badge needs that search to return
	/// null.
	/// </summary>
	void badge_noArmor(){
		Artifact art=Artifact.ArtifactsInStack.Find (delegate(Artifact _item) {
			bool isSel=true;
			return _item.artifact_type==ARTIFACT_TYPE.armor && _item.isSelected==isSel;
		});
		if(art==null && checkarray("badge_noArmor")){
			GainedBadges.Add(new Badge(2,12,0.00f,1500,0.00f,"badge_noArmor"));
			Messenger.RemoveListener("event_gameOver",badge_noArmor);
		}
	}

	/// <summary>
	/// Linear search of GainedBadges by descriptionID; returns true when no badge with that id has
	/// been gained yet and false when one has.
	/// </summary>
	bool checkarray(string id){
		Badge badge=GainedBadges.Find (delegate(Badge _b) {
			return _b.descriptionID==id;
		});
		if(badge!=null){
			return false;
		}
		return true;
	}

	void badge_lucky(){
		if(gameVals.Instance.vals_stepedOnTraps==0 && checkarray("badge_lucky")){
			GainedBadges.Add(new Badge(1,5,0.00f,500,0.00f,"badge_lucky"));
			Messenger.RemoveListener("event_gameOver",badge_lucky);
		}
	}

	/// <summary>
	/// More than two resurrections, so at least three are needed.
	/// </summary>
	void badge_ressMania(){
		if(gameVals.Instance.time_ressed>2 && checkarray("badge_ressMania")){
			GainedBadges.Add(new Badge(3,10,0.00f,1250,0.00f,"badge_ressMania"));
			Messenger.RemoveListener("event_gameOver",badge_ressMania);
		}
	}
	/// <summary>
	/// More than two elite kills, so the third elite kill is the first count that qualifies.
	/// </summary>
	void badge_bountyKiller(){
		if(gameVals.Instance.killed_eliteMonsters>2 && checkarray("badge_bountyKiller")){
			GainedBadges.Add(new Badge(4,25,0.00f,2000,0.05f,"badge_bountyKiller"));
			Messenger.RemoveListener("event_gameOver",badge_bountyKiller);
		}
	}
	/// <summary>
	/// Awarded on the second event_chestLoot of the run.
	/// </summary>
	void badge_looter(){
		badge_looter_val++;
		if (badge_looter_val>=2  && checkarray("badge_looter")) {
			GainedBadges.Add(new Badge(2,25,0.01f,1000,0.05f,"badge_looter"));
			Messenger.RemoveListener("event_chestLoot",badge_looter);
			badge_looter_val=0;
		}
	}
	/// <summary>
	/// Awarded on the third event_floor_cleared, after which the handler unhooks itself.
	/// </summary>
	void badge_bloody(){
		badge_bloody_val++;
		if (badge_bloody_val>=3) {
			badge_bloody_val=0;
			Messenger.RemoveListener("event_floor_cleared",badge_bloody);
			GainedBadges.Add(new Badge(1,20,0.01f,500,0.05f,"badge_bloody"));
		}
	}
	/// <summary>
	/// Awarded on the sixth totem kill.
	/// </summary>
	void badge_totemHater(){
		badge_totemHater_val++;
		if (badge_totemHater_val>=6 && checkarray("badge_totemHater")) {
			badge_totemHater_val=0;
			GainedBadges.Add(new Badge(2,10,0.00f,1250,0.00f,"badge_totemHater"));
			Messenger.RemoveListener("event_totemKill",badge_totemHater);
		}
	}
	/// <summary>
	/// Uses no counter; the first event_badge_killBlow that passes the checkarray test awards it.
	/// </summary>
	void badge_killBlow(){
		if (checkarray("event_badge_killBlow")) {
			Messenger.RemoveListener("event_badge_killBlow",badge_killBlow);
			GainedBadges.Add(new Badge(3,15,0.00f,1500,0.00f,"badge_killBlow"));
		}

	}
	/// <summary>
	/// Awarded on the fifth miss; the counter is reset but the handler stays hooked, so later
	/// misses keep counting while checkarray stops a second copy.
	/// </summary>
	void badge_miss(){
		badge_miss_val++;
		if (badge_miss_val>=5 && checkarray("badge_miss")) {
			GainedBadges.Add(new Badge(1,5,0.00f,250,0.00f,"badge_miss"));
			badge_miss_val=0;
		}
	}
	/// <summary>
	/// Awarded on the tenth critical hit.
	/// </summary>
	void badge_critHits(){
		badge_critHits_vals++;
		if (badge_critHits_vals>=10 && checkarray("badge_critHits")) {
			GainedBadges.Add(new Badge(3,10,0.00f,1000,0.00f,"badge_critHits"));
			Messenger.RemoveListener("event_MakeCriticalHit",badge_critHits);
			badge_critHits_vals=0;
		}
	}
	/// <summary>
	/// Walks the spell buttons; the first one that has a card at level 5 ends the loop, and the
	/// badge is added if its id is not yet gained.
	/// </summary>
	void badge_wizdom(){
		foreach (button_spell item in SpellController.Instance.spellBtns) {	
			if(item.card!=null){
				if(item.level==5){
					if(checkarray("badge_wizdom")){
						GainedBadges.Add(new Badge(5,20,0.00f,2500,0.05f,"badge_wizdom"));
						Messenger.RemoveListener("event_gameOver",badge_wizdom);
					}
					break;
				}
	
			}
		}
	}
	/// <summary>
	/// The test is greater than 10, so the eleventh spell cast awards it.
	/// </summary>
	void badge_spellCaster(){
		badge_spellCaster_val++;
		if (badge_spellCaster_val>10 && checkarray("badge_spellCaster")) {
			Messenger.RemoveListener("Perform_Magic",badge_spellCaster);
			GainedBadges.Add(new Badge(3,15,0.00f,500,0.05f,"badge_spellCaster"));
			badge_spellCaster_val=0;
		}
	}
	/// <summary>
	/// The counter is always at least 1 after the increment, so the first event_EachFloor awards
	/// it.
	/// </summary>
	void badge_nub(){
		badge_nub_val++;
		if (badge_nub_val>0 && checkarray("badge_nub")) {
			Messenger.RemoveListener("event_EachFloor",badge_nub);
			GainedBadges.Add(new Badge(0,5,0.00f,100,0.00f,"badge_nub"));
		}
	}
	/// <summary>
	/// The test is greater than 14, so the fifteenth golden coin awards it; the copper handler
	/// below uses the same threshold.
	/// </summary>
	void badge_goldenCoin(){
		goldenCoins++;
		if (goldenCoins>14 && checkarray("badge_goldenCoin")) {
			Messenger.RemoveListener("event_TakeGoldenCoin",badge_goldenCoin);
			GainedBadges.Add(new Badge(2,10,0.01f,500,0.00f,"badge_goldenCoin"));
		}
	}
	void badge_copperCoin(){
		copperCoins++;
		if (copperCoins>14 && checkarray("badge_copperCoin")) {
			Messenger.RemoveListener("event_TakeCopperCoin",badge_copperCoin);
			GainedBadges.Add(new Badge(1,5,0.01f,250,0.00f,"badge_copperCoin"));
		}
	}
	/// <summary>
	/// Hooked through a C# event on gameController rather than Messenger; the 301st opened block
	/// awards it.
	/// </summary>
	void badge_traveler(){
		cellsOpened++;
		if (cellsOpened>300 && checkarray("badge_traveler")) {
			GainedBadges.Add(new Badge(2,10,0.00f,1000,0.00f,"badge_traveler"));
			gameController.Instance.event_openBlock-=badge_traveler;
			cellsOpened=0;
		}
	}
	/// <summary>
	/// The monster argument is not read; every kill counts, and the twentieth awards the badge.
	/// </summary>
	void badge_warrior(MonsterClass m){
		monstersKilled++;
		if (monstersKilled>19 && checkarray("badge_warrior")) {
			GainedBadges.Add(new Badge(3,25,0.00f,1500,0.00f,"badge_warrior"));
			Messenger.RemoveListener<MonsterClass>("event_MonsterKilled",badge_warrior);
			monstersKilled=0;
		}
	}
}

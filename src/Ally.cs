/*
 * A buyable helper on the dungeon board. It shows a price, and a tap while it is inactive opens a
 * buy menu; Buy either charges gold or shakes the helper when gold is short. Once bought,
 * checkTime is subscribed to the block-open event, so every opened block counts the timer down,
 * and at zero an axe is thrown at targetMonster, dealing power damage when it lands. The target is
 * picked by the player through chooseEnemy, or at random by FindMonster when none is set. The
 * static all_allies list holds each enabled helper, and OnDisable removes it and unsubscribes.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
public class Ally : MonoBehaviour {

	public int price = 50;
	/// <summary>
	/// Number of block openings between throws; checkTime resets timer back to this value after
	/// each throw.
	/// </summary>
	int maxTimer = 3;
	int timer = 3;
	int power = 1;

	[SerializeField]
	private GameObject obj_at;

	[SerializeField]
	private GameObject obj_val;

	[SerializeField]
	private tk2dSprite sprite_val;


	[SerializeField]
	private tk2dTextMesh TMesh_Val;
	[SerializeField]
	private tk2dTextMesh TMesh_Attack;
	[SerializeField]
	private MonsterClass targetMonster;

	public ALLYSTATUS allyStatus = ALLYSTATUS.inactive;
	public enum ALLYSTATUS{
		inactive,
		active
	}

	private Vector3 basePos;

	private block b;
	private bool isClicked = false;
	private bool isDizzling = false;

	/// <summary>
	/// Keys into res.music; one of them is picked at random per purchase or throw.
	/// </summary>
	private string[] coinDrops = new string[]{"coin_drop1", "coin_drop2"};
	private string[] throwattackSounds = new string[]{"swing", "swing2", "swing3"};

	public static List<Ally> all_allies = new List<Ally>();

	public void Start ()
	{
		// With the "h_leader" perk active, the price drops from 50 to 25 and power is scaled by
		// 1.5.
		BasePerk lp = HeroClass.Instance.activatedPerks.Find((BasePerk item) => item.id == "h_leader");
		float coeff = 1;
		if (lp != null) {
			price = 25;
			coeff = 1.5f;
		}


		// The shake in dizzle jitters around this point and then returns to it.
		basePos = transform.position;

		obj_at.SetActiveRecursively(false);

		TMesh_Val.text = price.ToString();
		TMesh_Val.Commit();

		all_allies.Add (this);

		StartCoroutine(coStart());

		// Multiplier grows by one for every multiple of 5 below the current dungeon level. For
		// example, level 12 counts i = 5 and 10, so the multiplier is 3; with the perk, 3 × 1.5 =
		// 4.5 rounds up to power 5, and without it power is 3.
		int multiplier = 1;

		for (int i = 1; i < gameController.Instance.currentDungeonLevel; i++)
		{
			if (i % 5 == 0)
			{
				multiplier++;
			}
		}

		power = Mathf.CeilToInt (multiplier * coeff);
		power = Mathf.Clamp(power, 1, 999);
	}

	/// <summary>
	/// Applies the perk-priced values unconditionally (price 25, coefficient 1.5) with the same
	/// level multiplier as Start, and writes both labels.
	/// </summary>
	public void INI ()
	{
		price = 25;
		float coeff = 1.5f;
		
		
		int multiplier = 1;
		
		for (int i = 1; i < gameController.Instance.currentDungeonLevel; i++)
		{
			if (i % 5 == 0)
			{
				multiplier++;
			}
		}
		
		power = Mathf.CeilToInt (multiplier * coeff);
		power = Mathf.Clamp(power, 1, 999);

		TMesh_Val.text = price.ToString();
		TMesh_Attack.text = power.ToString ();
	}


	/// <summary>
	/// Pop-in of the value badge: grows from 0 to 1.1 over 0.2 s, then settles to 1; the 0.21 s
	/// wait lets the first tween finish first.
	/// </summary>
	private IEnumerator coStart(){
		Tween.Scale<GameObject> (obj_val, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		yield return new WaitForSeconds(0.21f);
		Tween.Scale<GameObject> (obj_val, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
	}

	public void clicked(block b){
		if(allyStatus == ALLYSTATUS.inactive){
			GameObject go = Instantiate(Resources.Load("menus/notify_merc"), new Vector3 (320, 480, -10), Quaternion.identity) as GameObject;
			go.GetComponent<BuyMerc>().INI(this);
		}else{
			// An already bought helper uses a tap only to retarget.
			checkMonster ();

		}
	}

	public void Buy ()
	{
		// Not enough gold: shake for 6 steps of 0.05 s and leave the helper inactive.
		if(price > globalVals.gold_Amount){
			StartCoroutine(dizzle(6, gameObject));
			isClicked = false;
		}else{
			soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]], 1f, 1f, false);
			soundManager.playSound((AudioClip)Resources.Load("sounds/buy"), 1f, 1f, false);
			StartCoroutine(coBuy());
			// Equal delegates compare by target and method, so OnDisable can remove this same
			// handler with a freshly built delegate.
			gameController.Instance.event_openBlock += new globalDelegate(checkTime);
			allyStatus = ALLYSTATUS.active;
		}
	}

	IEnumerator coBuy(){
		TMesh_Attack.text = power.ToString ();
		TMesh_Attack.Commit ();
		int amount = price;
		// The gold deduction runs on gameState's coroutine host rather than on this object.
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(-amount, 0f));

		// A coin effect flies from a fixed screen point to the helper while the badge waits 0.65
		// s.
		GameObject eff = res.pools["efx_coinsMove"].Spawn(new Vector3(35, 928, -2), Quaternion.identity);
		eff.GetComponent<movingEffectHandler>().INI(new Vector3(transform.position.x, transform.position.y, -2), "endCoinSparcles", 0.6f);

		yield return new WaitForSeconds(0.65f);

		Tween.Scale<GameObject>(obj_val, 1f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.11f);
		// The price badge becomes a countdown: the clock sprite with maxTimer as its number,
		// tilted by -5 degrees while the text stays upright.
		sprite_val.SetSprite("clock");
		obj_val.transform.eulerAngles = new Vector3 (0, 0, -5f);
		TMesh_Val.text = maxTimer.ToString ();
		TMesh_Val.Commit ();
		TMesh_Val.transform.eulerAngles = Vector3.zero;

		obj_at.SetActiveRecursively(true);
		Tween.Scale<GameObject>(obj_val, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		Tween.Scale<GameObject>(obj_at, 0f, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);

		yield return new WaitForSeconds(0.21f);
		Tween.Scale<GameObject>(obj_val, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		Tween.Scale<GameObject>(obj_at, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		// Right after purchase the player is asked to pick a target.
		StartCoroutine (chooseEnemy());
	}

	private void checkMonster(){
		StartCoroutine (chooseEnemy());
	}

	public IEnumerator dizzle(int amount, GameObject selfObject){
		// Only one shake runs at a time; a second call while shaking returns at once.
		if(isDizzling){
			yield break;
		}

		isDizzling = true;
		Vector3 pos = basePos;

		while(amount > 0){
			// Each step places the object at a random point within 5 units of basePos on x and y.
			selfObject.transform.position = new Vector3(UnityEngine.Random.Range(pos.x - 5, pos.x + 5), UnityEngine.Random.Range(pos.y - 5, pos.y + 5), pos.z);
			amount--;
			yield return new WaitForSeconds(0.05f);
		}
		selfObject.transform.position = basePos;
		isDizzling = false;
	}

	bool returnBlockName(string name){
		if(!name.Contains("dBlock_")){
			return false;
		}
		return true;

	}
	/// <summary>
	/// Enters enemy-pick mode, then polls every frame until the next mouse press. The 0.2 s wait
	/// lets the press that started it pass, since GetMouseButtonDown is true only in the frame of
	/// the press. Any press ends the loop whether or not it set a target.
	/// </summary>
	IEnumerator chooseEnemy(){
		
		yield return new WaitForSeconds(0.05f);
		SpellController.Instance.ChooseEnemy();
		bool clicked = false;
		yield return new WaitForSeconds(0.2f);
		while(!clicked){
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					
					string name = hit.collider.gameObject.name;

					// A hit on anything whose name lacks "dBlock_" cancels the pick without
					// changing the target.
					if(!returnBlockName(name)){
						clicked = true;
						SpellController.Instance.UnChooseEnemy(null);
						yield break;
					}

					// The block id is the text after the first underscore, e.g. "dBlock_17" gives
					// 17, looked up on the current floor.
					string[] _tempString = 	name.Split('_');
					int blockID = Convert.ToInt32(_tempString[1]);
					block selectedBlock = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor][blockID];

					if(selectedBlock.blockType == block.BLOCKTYPE.monster || selectedBlock.blockType == block.BLOCKTYPE.boss || selectedBlock.blockType == block.BLOCKTYPE.key){
						// Only monster, boss or key blocks with a spawned object, whose open
						// action is not their own free method, become the target.
						if(selectedBlock.blockObject != null && selectedBlock.openAction != new Action(selectedBlock.free)){
							MonsterClass.tempInstance = selectedBlock.blockObject.GetComponent<monsterPrefab>().MonsterClass;
							targetMonster = MonsterClass.tempInstance;
						}
					}
				}
				clicked = true;
				SpellController.Instance.UnChooseEnemy(null);
			}
			yield return 0;
		}
		isClicked = false;
	}

	void checkTime ()
	{
		// With no target, one is drawn at random; if none exists this opening is skipped and the
		// timer does not move.
		if (targetMonster == null)
		{
			monsterPrefab temp = FindMonster ();
			
			if (temp == null)
			{
				return;
			}
			else
			{
				targetMonster = temp.MonsterClass;
			}
		}

		timer--;
		// With maxTimer 3, the third counted opening throws and restarts the count at 3.
		if(timer == 0){
			soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0, throwattackSounds.Length)]], 0.7f, 1.3f, false);

			GameObject go = res.pools["weapon"].Spawn(transform.position - new Vector3(0,0,5), Quaternion.identity);
			go.GetComponent<tk2dSprite>().SetSprite("weapon_Axe");
			// The axe flies 5 units toward the camera in z for 0.35 s, and GetAttacked runs when
			// it arrives.
			gameController.Instance.StartCoroutine(tween.use.moveAndrot(go.transform, targetMonster.transform.position - new Vector3(0,0,5), 0.35f, GetAttacked));

			Tween.Scale<GameObject> (go, 0.65f, 1.1f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
			timer = maxTimer;
		}

		TMesh_Val.text = timer.ToString();

		Tween.Scale<tk2dTextMesh> (TMesh_Val.gameObject, 1f, 1.2f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
	}

	void GetAttacked ()
	{
		// The target may have been cleared while the axe was in flight.
		if (targetMonster == null)
			return;
		
		targetMonster.ApplyWound (power);
	}

	private monsterPrefab FindMonster(){
		
		// Draws only from list 0 of mPrefabs; returns null when that list is empty.
		if(gameVals.Instance.mPrefabs[0].Count == 0){
			return null;
		}
		
		monsterPrefab w = gameVals.Instance.mPrefabs[0][UnityEngine.Random.Range(0, gameVals.Instance.mPrefabs[0].Count)];
		return w;
	}

	void OnDisable ()
	{
		all_allies.Remove (this);

		// Only a bought helper subscribed to the event, so only it unsubscribes.
		if (allyStatus == ALLYSTATUS.active){
			gameController.Instance.event_openBlock -= new globalDelegate(checkTime);
		}
	}


}

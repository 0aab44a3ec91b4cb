/*
 * Runs the chest-loot pop-up. Awake parents it to the camera, hides its result widgets and raises
 * gameState's gameLayer. A "generate_loot" message runs coGenerateLoot, which clears any earlier
 * loot, rolls an artifact kind, places its icon in ItemInfo, greys out the unpressed chest
 * buttons, plays the reveal effects and, through End, shows the OK button. Either
 * "ChestMenu_close" or coEND lowers gameLayer again and destroys the pop-up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotifyNewLoot : MonoBehaviour 
{
	
	[SerializeField]	GameObject ItemInfo;
	[SerializeField]	button_scale btnOk;
	[SerializeField]	tk2dSpriteAnimator sprAnimator;
	[SerializeField]	tk2dTextMesh lootName;
	[SerializeField]	ParticleSystem ps;
	
	[SerializeField]	tk2dTextMesh tip;
	
	GameObject lastLootObj;
	bool isEnding;
	
	public List<tk2dSprite> chestBtns_sprite = new List<tk2dSprite>();
	
	public List<Button_chest> chestBtns = new List<Button_chest>();
	
	void Awake()
	{
		globalVals.notAllowedToTapGlobal = false;
		
		btnOk.gameObject.SetActive(false);
		sprAnimator.gameObject.SetActive(false);
		
		lootName.gameObject.SetActive(false);
		
		gameObject.transform.parent = Camera.main.transform;
		ItemInfo.transform.localScale = new Vector3(0,0,0);
		gameObject.transform.localPosition = new Vector3(320, 480, 20);
		
		// The layer is raised once here; coChestMenu_close and coEND each lower it by one before
		// destroying the object.
		gameState.Instance.gameLayer ++;
	}

	void OnEnable()
    {
		Messenger.AddListener("generate_loot", generate_loot);
		Messenger.AddListener("ChestMenu_close", ChestMenu_close);
		
		
    }

    void OnDisable()
    {
		Messenger.RemoveListener("generate_loot", generate_loot);
		Messenger.RemoveListener("ChestMenu_close", ChestMenu_close);
		
    }
	
	void ChestMenu_close()
	{
		StartCoroutine(coChestMenu_close());
	}
	
	IEnumerator coChestMenu_close()
	{
		gameState.Instance.gameLayer --;
		yield return new WaitForSeconds(0.2f);
		
		
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
	
	void generate_loot()
	{
		
		StartCoroutine(coGenerateLoot());
	}
	
	IEnumerator coGenerateLoot()
	{
		
		// On a repeat roll the earlier icon is shrunk and destroyed first, so ItemInfo holds one
		// loot icon at a time.
		if (lastLootObj != null)
		{
			Tween.Scale<Transform>(ItemInfo, 1,0,0.1f, null, EasingType.Sine, Easing.EaseIn);
			
			yield return new WaitForSeconds(0.1f);
			
			Destroy(lastLootObj);
			
			yield return new WaitForSeconds(0.2f);
		}
		
		
		foreach(Button_chest b in chestBtns)
		{
			b.allowToOpenChest = false;
		}
		
		// type is fixed at 1, so the artifact branch below runs on every roll.
		int type = 1;
		
		
		GameObject artObj = null;
		
		if (type == 1)
		{
			
			// Equal weights give weapon, shield and armor a one-in-three chance each; the index
			// from Choose maps to the case labels.
			List<float> Artifact_type = new List<float>();
			
			Artifact_type.Add(40);
			Artifact_type.Add(40);
			Artifact_type.Add(40);
			
			var _type = Choose(Artifact_type);
			
			string typeID = string.Empty;
			
			switch (_type)
			{
				case 0:	typeID = "weapon"; break;
				case 1:	typeID = "shield"; break;
				case 2:	typeID = "armor"; break;
			}
			
			Vector3 pos_art = new Vector3(0,48,-0.1f);
			artObj = Instantiate(res.gamePrefabs["icon_spoil"], pos_art, Quaternion.identity) as GameObject;
			artObj.transform.parent = ItemInfo.gameObject.transform;
			artObj.transform.localPosition = pos_art;
			artObj.GetComponent<icon_spoil>().iniArtifact(typeID);
			
			lootName.text = artObj.GetComponent<icon_spoil>().artifact.lootName;
			lootName.maxChars = lootName.text.Length;
			lootName.Commit();
		}
		
		lastLootObj = artObj;
		
		// This loop needs at least three entries in both chestBtns and chestBtns_sprite. Unpressed
		// buttons become dark, half-transparent grey chests and are disallowed, while the pressed
		// one is left as is.
		for (int a = 0; a < 3; a ++)
		{
			if (!chestBtns[a].buttonPressed)
			{
				chestBtns_sprite[a].SetSprite("chestBig_closedGrey");
				chestBtns_sprite[a].color = new Color(0,0,0,0.5f);
				
				chestBtns[a].disallow = true;
			}
		}
		
		yield return new WaitForSeconds(0.15f);
		
		Tween.Scale<Transform>(ItemInfo, 0,1f,0.2f, null, EasingType.Sine, Easing.EaseOut);
		
		yield return new WaitForSeconds(0.3f);
		
		ps.Play(true);
		sprAnimator.gameObject.SetActive(true);
		// endAnim hides the animator object when the clip completes.
		sprAnimator.AnimationCompleted += endAnim;
		sprAnimator.Play();
		
		lootName.gameObject.SetActive(true);
		// The name pops from 0.7 to full scale and back to 0.7 over about 0.3 s.
		Tween.Scale<tk2dTextMesh>(lootName.gameObject, 0.7f,1f,0.15f, null, EasingType.Sine, Easing.EaseOut);
		
		yield return new WaitForSeconds(0.16f);
		Tween.Scale<tk2dTextMesh>(lootName.gameObject, 1f,0.7f,0.15f, null, EasingType.Sine, Easing.EaseIn);
		
		gameVals.Instance.chestAmount -= 1;

		End();
	}

	void End()
	{
		Tween.ChangeAlpha<tk2dTextMesh>(tip.gameObject, 1,0,0.2f, null, EasingType.Sine, Easing.EaseIn);
		
		btnOk.gameObject.SetActive(true);
		Tween.Scale<Transform>(btnOk.gameObject, 0,1,0.2f, null, EasingType.Sine, Easing.EaseOut);
	}
	
	void Start()
	{
		for (int a = 0; a < 3; a ++)
		{
			chestBtns_sprite[a].SetSprite("chestBig_closed");
			
			chestBtns[a].disallow = false;
		}
		
	}
	
	void endAnim(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		anim.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Picks an index with a chance proportional to its weight by walking a random point down the
	/// cumulative weights. With weights 40, 40, 40 the total is 120: a point of 50 fails 50 &lt;
	/// 40, drops to 10, then passes 10 &lt; 40 and returns 1. Random.value can equal 1, which gives
	/// a point of 120 that passes no test, so the last index is returned.
	/// </summary>
	int Choose(List<float> probs)
	{
		float total = 0;
		
		foreach (float elem in probs)
		{
			total += elem;
		}
		
		float randomPoint = UnityEngine.Random.value * total;
		
		for (int i = 0; i < probs.Count; i ++)
		{
			if (randomPoint < probs[i])
			{
				return i;
			}
			
			randomPoint -= probs[i];
		}
		
		return probs.Count - 1;
	}
	
	/// <summary>
	/// Each frame, a left-button press starts coEND; the isEnding flag set there makes later
	/// presses stop at once.
	/// </summary>
	IEnumerator coUpdate()
	{
		while(true)
		{
			if (Input.GetMouseButtonDown(0))
			{
				StartCoroutine(coEND());
			}
			
			yield return 0;
		}
	}
	
	IEnumerator coEND()
	{
		if (isEnding)
		{
			yield break;
		}
		
		ps.Stop(true);
		
		isEnding = true;
		
		Tween.Scale<Transform>(ItemInfo, 1,0,0.15f, null, EasingType.Sine, Easing.EaseIn);
		
		
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(0.2f);
		Mathf.Clamp(gameState.Instance.gameLayer --,0,99999);
		
		
		
		Destroy(gameObject);
	}
}

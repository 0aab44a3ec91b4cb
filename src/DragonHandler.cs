/*
 * Drives the dragon's idle and reaction visuals. These are random eye blinks with eye wandering,
 * eyelid moods, chance-based roars and smoke puffs, and a level-up sequence that flashes every
 * sprite part, plays the roar animation and starts the fire particles. The bool flags keep effects
 * from overlapping: isBlinkingEyes blocks random lid changes during a blink, isRoaring blocks
 * smoke while a roar lasts, and isSmoking gives smoke a 4 s cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonHandler : MonoBehaviour
{
	public ParticleSystem ps_smoke;
	public ParticleSystem ps_fire;
	
	public Animator animator;
	
	[SerializeField]tk2dSpriteAnimator animation_eyesBlink;
	[SerializeField]Transform transform_eye;
	
	bool isBlinkingEyes;
	bool isRoaring;
	bool isSmoking;
	
	Vector3 position_eyes_standart=new Vector3(80.5f, 125, -0.4f);
	
	[SerializeField]List<tk2dBaseSprite> dragonParts=new List<tk2dBaseSprite>();
	
	public void eyeBlinkWithChance()
	{
		// Blinks on only about 35% of calls, because any Random.value below 0.65 returns early.
		if(Random.value<0.65f)
			return;
		
		animation_eyesBlink.Sprite.SetSprite("eyelid_");
		isBlinkingEyes=true;
		animation_eyesBlink.Play();
		
		StartCoroutine(changeEyePosition(0.3f, Random.Range(0.6f, 1.4f)));
	}
	
	/// <summary>
	/// The target is picked up front within 5 units of the resting point (80.5, 125). The eye moves
	/// there 0.3 s into the blink, holds for 0.6 to 1.4 s, then resets and clears isBlinkingEyes.
	/// </summary>
	IEnumerator changeEyePosition(float tillBlinkTime, float afterBlinkTime)
	{
		float x=Random.Range(75.5f, 85.5f);
		float y=Random.Range(120f, 130f);
		
		yield return new WaitForSeconds(tillBlinkTime);
		transform_eye.localPosition=new Vector3(x, y, -0.4f);
		
		yield return new WaitForSeconds(afterBlinkTime);
		transform_eye.localPosition=position_eyes_standart;
		isBlinkingEyes=false;
	}
	
	public void angryEyeLids()
	{
		animation_eyesBlink.Sprite.SetSprite("eyelid_1");
	}
	
	public void normalEyeLids()
	{
		animation_eyesBlink.Sprite.SetSprite("eyelid_");
		transform_eye.localPosition=position_eyes_standart;
	}
	
	public void changeLidsRandomly()
	{
		if(isBlinkingEyes)
			return;
			
		// The else branch draws a fresh Random.value, so the odds are 70% eyelid_, 27% eyelid_0
		// (0.3 × 0.9) and 3% eyelid_1.
		if(Random.value<0.7f)
		{
			animation_eyesBlink.Sprite.SetSprite("eyelid_");
		}
		else if(Random.value<0.9f)
		{
			animation_eyesBlink.Sprite.SetSprite("eyelid_0");
		}
		else
		{
			animation_eyesBlink.Sprite.SetSprite("eyelid_1");
		}
			
	}
	
	public void faceEyes()
	{
		transform_eye.localPosition=new Vector3(90, 125, -0.4f);
	}
	
	public void makeRoarRandom()
	{
		if(Random.value<0.85f)
			return;
		
		animator.SetBool("allowToRoar", true);
		isRoaring=true;
		// The roar lasts 1.5 s, after which removeRoar clears the animator bool and isRoaring.
		Invoke("removeRoar", 1.5f);
	}
	
	public void Smoke()
	{
		if(Random.value<0.75f)
			return;
		
		if(isRoaring)
			return;
		
		if(isSmoking)
			return;
		
		// Clearing and stopping the system, children included, before Play restarts the puff from
		// an empty system.
		ps_smoke.Clear();
		ps_smoke.Stop(true);
		ps_smoke.Play(true);
		
		isSmoking=true;
		
		Invoke("ChangeSmokeStatus", 4f);
	}
	
	void ChangeSmokeStatus()
	{
		isSmoking=false;
	}
	
	void removeRoar()
	{
		if(animator!=null)
			animator.SetBool("allowToRoar", false);
		
		isRoaring=false;
	}
	
	/// <summary>
	/// Flashes each part between black and light grey over 0.3 s. The coroutine starts the roar as
	/// that tween ends and the fire 0.6 s later; MakeRoar runs the same coroutine without the
	/// flash.
	/// </summary>
	public void DragonLevelUp()
	{
		for(int i=0; i<dragonParts.Count; i++)
		{
			Tween.ChangeColor<tk2dBaseSprite>(dragonParts[i].gameObject, new Color(0f, 0f, 0f, 1f), new Color(0.8f, 0.8f, 0.8f, 1f), 0.3f, null, EasingType.Quadratic, Easing.EaseWithReturn, false, 0f);
		}
		StartCoroutine(coDragonLevelUp());
	}
	
	IEnumerator coDragonLevelUp()
	{
		yield return new WaitForSeconds(0.3f);
		animator.Play("dragon_roar");
		//fire effect
		yield return new WaitForSeconds(0.6f);
		ps_fire.Play(true);
	}
	
	public void MakeRoar()
	{
		StartCoroutine(coDragonLevelUp());
	}
}

/*
 * Shows a hero card announcing the hero unlocked at the current dungeon level, attached to the
 * main camera. OnEnable sets gameLayer to 1, picks the hero, and starts coStart, which plays the
 * fanfare, animates the card in and schedules coCloseSelf. coCloseSelf closes the card after two
 * seconds. coClose is a faster close path, and the isClosing flag lets only one of the two close
 * routines run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class NewHeroNotificator : baseNotificator
{
	[SerializeField]
	private tk2dSprite heroSprite;
	[SerializeField]
	private tk2dBaseSprite bgSprite;

    private bool isClosing = false;

	public void OnEnable () {
		// Parenting to the main camera keeps the card fixed on screen at this local offset.
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(320f, 480f, 90f);
		gameState.Instance.gameLayer = 1;

        List<heroValues> _tempHeroes = new List<heroValues>();
        foreach (heroValues _item in res.heroes.Values)
        {
            _tempHeroes.Add(_item);
        }
        // The heroes are copied into a list so List.Find can be used. The match is a hero not yet
        // playable whose barrier contains "worldLevel" and whose second '_' segment equals
        // dungeon_current; "worldLevel_3" matches when dungeon_current is 3.
        heroValues hEntry = _tempHeroes.Find(_item => !_item.isCharacterAvailableToPlay && _item.barrier.Contains("worldLevel") && Convert.ToInt32(_item.barrier.Split('_')[1]) == globalVals.dungeon_current);
        heroSprite.SetSprite(hEntry.hCardIconID);
		
		StartCoroutine(coStart());
	}

	private IEnumerator coStart()
	{
		soundManager.playSound(res.music["win_fanfare_5"], 1f, 1f, false);
		Tween.ChangeAlpha(bgSprite.gameObject, 0f, 0.75f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		Tween.Scale(heroSprite.gameObject, 0f, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.1f);
        // Tints the sprite from black to white with a return ease over 0.4s, starting while it is
        // still scaling up.
        Tween.ChangeColor(heroSprite.gameObject, new Color(0f, 0f, 0f, 1f), new Color(1f, 1f, 1f, 1f), 0.4f, null, EasingType.Sine, Easing.EaseWithReturn);
        StartCoroutine(coCloseSelf());
	}

  

	private IEnumerator coUpdate()
	{
		yield return new WaitForSeconds(1f);
		while(true)
        {
			// After a one second delay, each mouse release starts coClose, and isClosing turns
			// repeat releases into no-ops.
			if(Input.GetMouseButtonUp(0))
            {
				StartCoroutine(coClose());
            }
			yield return null;
        }
	}

    private IEnumerator coCloseSelf()
    { 
      yield return new WaitForSeconds(2f);
      // Skips the timed close if coClose has already started closing the card.
      if (isClosing)
      {
          yield break;
      }
      isClosing = true;
      Tween.ChangeAlpha(bgSprite.gameObject, 0.75f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
      yield return new WaitForSeconds(0.1f);
      Tween.Scale(gameObject, 1f, 0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
      yield return new WaitForSeconds(0.15f);
      
      gameState.Instance.gameLayer = 0;
      Destroy(gameObject);
    }

	private IEnumerator coClose()
	{ 
	  // Whichever close routine sets isClosing first runs alone; the other exits here.
	  if(isClosing)
      {
	    yield break;
      }
      isClosing = true;
      Tween.ChangeAlpha(bgSprite.gameObject, 0.75f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
      Tween.Scale(gameObject, 1f, 0f, 0.15f, null, EasingType.Sine, Easing.EaseIn);
      yield return new WaitForSeconds(0.15f); 
      gameState.Instance.gameLayer = 0;
      StopCoroutine("coCloseSelf");
      Destroy(gameObject);
	}
}

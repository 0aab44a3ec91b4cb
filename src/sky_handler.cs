/*
 * Drives one drifting sky sprite and its shadow. On enable, it registers in activeMiscObj and
 * starts Live, which places it at random and picks a sprite variant. Live then fades the sprite
 * in, moves it right over a random lifetime and fades it out during the last time_fade seconds,
 * calling DisableObj at the end.
 */
using UnityEngine;
using System.Collections;

public class sky_handler : BaseMap_miscObjs {

	/// <summary>
	/// Shared by every instance: it holds the last variant chosen, so two consecutive spawns never
	/// show the same sprite.
	/// </summary>
	static public int tempID = 3;
	
	[SerializeField]
	private float liveTime_min;
	[SerializeField]
	private float liveTime_max;
	
	[SerializeField]
	private float time_fade;
	
	[SerializeField]
	private float speed_min;
	[SerializeField]
	private float speed_max;
	
	[SerializeField]
	private int index_max;
	
	[SerializeField]
	private tk2dSprite sprite_sky;
	
	[SerializeField]
	private tk2dSprite sprite_shadow;

    public override void OnEnable()
    {
        activeMiscObj.Add(this);
        StartCoroutine(Live());
    }

	IEnumerator Live() {
        int curIndex = Random.Range(0, index_max);

        transform.localPosition = new Vector3(Random.Range(-40, 320), Random.Range(20, 900), -179.5f);
        // Random.Range with ints excludes the upper bound, so variants run from 0 to index_max-1;
        // index_max must be at least 2 or this loop can't find a different index.
        do
        {
            curIndex = Random.Range(0, index_max);
        }
        while (curIndex == tempID);

        tempID = curIndex;

        sprite_sky.SetSprite("sky_" + curIndex);
        sprite_shadow.SetSprite("sky_" + curIndex);

        Tween.ChangeAlpha<tk2dBaseSprite>(sprite_sky.gameObject, 0, 1, time_fade, null, EasingType.Sine, Easing.EaseOut);
        Tween.ChangeAlpha<tk2dBaseSprite>(sprite_shadow.gameObject, 0f, 0.38f, time_fade, null, EasingType.Sine, Easing.EaseOut);

        // Drift distance on x is random between speed_min*10 and speed_max*10; for example, speeds
        // of 2 to 5 give 20 to 50 units.
        Vector3 endPos = transform.position + new Vector3(Random.Range(speed_min * 10, speed_max * 10), 0, 0);
        float lifeTime = Random.Range(liveTime_min, liveTime_max);

        Tween.MoveLerp(transform, transform.position, endPos, lifeTime, null, EasingType.Linear, Easing.EaseOut, false);

        yield return new WaitForSeconds(lifeTime - time_fade);
        Tween.ChangeAlpha<tk2dBaseSprite>(sprite_sky.gameObject, 1f, 0, time_fade, null, EasingType.Sine, Easing.EaseIn);
        Tween.ChangeAlpha<tk2dBaseSprite>(sprite_shadow.gameObject, 0.38f, 0f, time_fade, new System.Action(DisableObj), EasingType.Sine, Easing.EaseIn);
	}

}

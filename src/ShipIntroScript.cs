/*
 * Plays the ship intro: the ship slides in from the right and stops, a hero animates and walks
 * off, and the level signs then pulse in a loop. A coroutine started in Start bobs the scene
 * continuously by amplitude. StartIntro sets amplitude to 6, and StopShip, SetShip and SettleShip
 * set it to 1.5. Tween callbacks chain the steps: StartIntro's move ends in StopShip, the hero's
 * animation-completed event calls HeroGo, and HeroGo's move ends in HeroIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipIntroScript : MonoBehaviour {
    [SerializeField]
    private List<GameObject> list_signs = new List<GameObject>();    
    [SerializeField]
    private GameObject obj_sign;
 
    [SerializeField]
    private tk2dSpriteAnimator animation_waves;
    [SerializeField]
    private tk2dSpriteAnimator animation_hero;


    [SerializeField]
    private button_level btnLevel;

    [SerializeField]
    private Transform obj_hero;
    [SerializeField]
    private Transform selfTransorm;
    [SerializeField]
    private Transform shipTransform;

    /// <summary>
    /// Set in Awake and OnEnable and cleared in OnDisable, so it is null while this object is
    /// inactive.
    /// </summary>
    public static ShipIntroScript Instance;
    public Collider BlockCollider;
   

    /// <summary>
    /// Read by coShake on each cycle. It starts at 0, so there is no vertical movement until a
    /// method sets it.
    /// </summary>
    private float amplitude;

    private void Awake()
    {
        Instance = this as ShipIntroScript;
    }

    void OnEnable()
    {
        Instance = this as ShipIntroScript;
    }

    void OnDisable()
    {
        Instance = null;
        animation_waves.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(coShake());
    }
	
    public void StartIntro()
    {
        BlockCollider.enabled = true;
        btnLevel.INI(0);
        btnLevel.gameObject.SetActive(true);
        btnLevel.render(true);

        amplitude = 6;

        Vector3 startPos = new Vector3(471f, -144f, -2f);
        Vector3 endPos = new Vector3(10f, -144f, -2f);
        // The ship moves 461 units along x over 12 seconds and ends where SetShip places it
        // directly.
        Tween.MoveLerp(shipTransform, startPos, endPos, 12f, StopShip, EasingType.Linear, Easing.EaseOut);
        soundManager.playSound(res.music["Intro_ship_02"], 0.7f, 1f, false);
    }

    public void StopShip()
    {
        amplitude = 1.5f;
        Tween.ChangeAlpha(animation_waves.Sprite.gameObject, 1f, 0f, 0.4f, null, EasingType.Sine, Easing.EaseIn);
        obj_hero.gameObject.SetActive(true);
        // HeroGo detaches itself, so it runs once per StopShip call.
        animation_hero.AnimationCompleted += HeroGo;
        animation_hero.Play();
    }

    void HeroGo(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {        
        animation_hero.AnimationCompleted -= HeroGo;
        animation_hero.Play(animation_hero.GetClipByName("heroMove"));
        Tween.MoveLerp(obj_hero, obj_hero.localPosition, new Vector3(220, 265, -10f), 3f, HeroIn, EasingType.Sine, Easing.EaseOut);
    }

    void HeroIn()
    {
        Tween.Scale(btnLevel.gameObject, 1f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
        StartCoroutine(coShowSigns());
        BlockCollider.enabled = false;
        obj_hero.gameObject.SetActive(false);        
        soundManager.playSound((AudioClip)Resources.Load("sounds/notificatio_learning"), 0.8f, 1f, false);
    }

    IEnumerator coShake()
    {
        while (true)
        {
            // Each cycle tweens up by amplitude over 1.5 seconds with EaseWithReturn easing. The
            // equal wait lets one tween finish before the next starts, and a new amplitude applies
            // from the next cycle.
            Tween.MoveLerp(selfTransorm, selfTransorm.localPosition, selfTransorm.localPosition + new Vector3(0, amplitude, 0), 1.5f, null, EasingType.Linear, Easing.EaseWithReturn);
            yield return new WaitForSeconds(1.5f);
        }
    }

    public void SetShip()
    {
        amplitude = 1.5f;
        animation_waves.gameObject.SetActive(false);
        shipTransform.localPosition = new Vector3(10f, -144f, -2f);
    }

    public void SettleShip()
    {
        amplitude = 1.5f;
        Tween.ChangeAlpha(animation_waves.Sprite.gameObject, 1f, 0f, 0.4f, null, EasingType.Sine, Easing.EaseIn);
    }

    public IEnumerator coShowSigns()
    {        
        obj_sign.SetActive(true);

        while (true) {
            // Needs at least three entries in list_signs. All three are hidden, then shown one by
            // one 0.25 seconds apart with a scale-up, and the cycle restarts after 0.2 seconds.
            for (int i = 0; i < 3; i++) {
                GameObject o = list_signs[i].gameObject;
                o.SetActive(false);
            }
            for (int i = 0; i < 3; i++) {
                GameObject o = list_signs[i].gameObject;
                o.SetActive(true);                
                Tween.Scale(o, 0f, 1f, 0.2f, null, EasingType.Quintic, Easing.EaseOut);
                yield return new WaitForSeconds(0.25f);
            }
            yield return new WaitForSeconds(0.2f);
        }       
    }


}

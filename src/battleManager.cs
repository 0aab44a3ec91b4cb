/*
 * Runs the turn-based fight between the hero and one monster. CoIniFight pushes attack delegates
 * onto the shared actions stack and sets delay_timer, while the coUpdate loop started in OnEnable
 * pops one delegate at a time, waits delay_timer and then clears the fighting flag. HeroAttack and
 * MonsterAttack spawn pooled projectiles and tween them between fixed GUI positions, handing
 * SendAttack to the tween as its callback. fightingMonster is the shared target for both sides,
 * and HeroAttack also copies it into MonsterClass.Instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class battleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the last battleManager that woke.
    /// </summary>
    public static battleManager Instance;
    public battleMenu bM;

    [HideInInspector]
    public bool fighting = false;
    /// <summary>
    /// Gap in seconds between popped actions. It is 0.31 while the hero's shield value is above 0,
    /// otherwise 0.1.
    /// </summary>
    float delay_timer = 0;
    public MonsterClass fightingMonster;

    public GameObject obj_damageWeapon;

    [HideInInspector]
    public bool isDamageRot = false;

    [HideInInspector]
    public Stack<Action> actions = new Stack<Action>();
    /// <summary>
    /// Range(0, Length) with int bounds excludes the upper bound, so the index is 0, 1 or 2.
    /// </summary>
    string[]throwattackSounds ={"swing","swing2","swing3"};

    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        // The pump loop must run for anything pushed onto actions to execute.
        StartCoroutine(coUpdate());
    }
    public bool chooseAttackSide()
    {
        bool value = false;
        // True only when the hero holds a state of type firstStrike.
        if (HeroClass.Instance.States.Find(x => x.stateType == STATETYPE.firstStrike) != null)
        {
            value = true;
        }
        return value;
    }
    public void iniFight()
    {

        // Guards against starting a second battle while one is active.
        if (gameController.Instance.isInBattle)
            return;
        

        // The first-battle notice is queued only once, because the flag is set before the menu is
        // queued.
        if (!globalVals.checkNotify("notify_firstBattle"))
        {
            globalVals.notifyInfo_bools["notify_firstBattle"] = true;
            guiController.Instance.AddMenuToQueue("notify_battle");
        }

        gameController.Instance.event_startBattle();

        Invoke("coStartBattleEvents", 0.3f);
        
    }
    public void coStartBattleEvents()
    { 
    }
    public void initAttack(MonsterClass m)
    {
        StartCoroutine(CoIniFight(m));
    }
    void EnemyWeapon()
    {
        GameObject obj = null;
        // A weapon ID that names its own pool spawns from that pool. Otherwise a random ID is
        // drawn from weaponsID and shown as a sprite on the generic weapon pool.
        if (res.pools.ContainsKey(MonsterClass.Instance.mVals.weaponsID[0]))
        {
            obj = res.pools[MonsterClass.Instance.mVals.weaponsID[0]].Spawn(creatureGUI.POS_MONSTERICON, Quaternion.identity);
            Tween.MoveSlerp(obj.transform, obj.transform.position, creatureGUI.POS_HEROICON, 0.4f, MonsterClass.Instance.SendAttack, EasingType.Cubic, Easing.EaseIn);
            Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
        }
        else
        {
            string txt = MonsterClass.Instance.mVals.weaponsID[UnityEngine.Random.Range(0, MonsterClass.Instance.mVals.weaponsID.Count)];
            obj = res.pools["weapon"].Spawn(creatureGUI.POS_MONSTERICON, Quaternion.identity);
            obj.GetComponent<tk2dSprite>().SetSprite(txt);
            if (txt == "weapon_arrow")
            {
                obj.transform.rotation = Quaternion.LookRotation(MonsterClass.Instance.transform.position - creatureGUI.POS_HEROICON, Vector3.forward);
                // Keeps only the z and w parts of the look rotation so the arrow turns in the
                // screen plane.
                obj.transform.rotation = new Quaternion(0, 0, obj.transform.rotation.z, obj.transform.rotation.w);
                Tween.MoveSlerp(obj.transform, obj.transform.position, creatureGUI.POS_HEROICON, 0.4f, MonsterClass.Instance.SendAttack, EasingType.Cubic, Easing.EaseIn);
                Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
            else
            {
                gameController.Instance.StartCoroutine(tween.use.moveAndrot(obj.transform, creatureGUI.POS_HEROICON, 0.4f, MonsterClass.Instance.SendAttack, tween.OBJSTATE.None));
                Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
        }
        // Pulses the monster's model up to 1.15 scale and back as it throws.
        Tween.Scale(MonsterClass.Instance.monsterPrefabParent.gameObject, 1.0f, 1.15f, 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);

    }
    IEnumerator CoIniFight(MonsterClass m)
    {
        if (fighting)
            yield break;
        
        fighting = true;

        gameController.Instance.preTurn_event();
        // Waits one frame after preTurn_event before reading the monster.
        yield return 0;
        if (m != null )
        {

            fightingMonster = m;

            // A monster with AttackRate 0 attacks this turn and has its rate refilled. Because the
            // stack is LIFO, MonsterAttack (pushed last) runs before HeroAttack.
            if (m.AttackRate == 0)
            {
                RefillMonsterRate(m);

                if (HeroClass.Instance._SH.current_val > 0)
                {
                    delay_timer = 0.31f;
                }
                else
                {
                    delay_timer = 0.1f;
                }

                actions.Push(() => HeroAttack());
                actions.Push(() => MonsterAttack());
            }
            else
            {
                if (HeroClass.Instance._SH.current_val > 0)
                {
                    delay_timer = 0.31f;
                }
                else
                {
                    delay_timer = 0.1f;
                }
                actions.Push(() => HeroAttack());


                // With only the hero attacking, the turn guard is released at once instead of
                // waiting for coUpdate.
                fighting = false;
            }


        }
        else
        {
            fighting = false;
        }
        // Counted right after the pushes, so two actions with a shield give 2 × 0.31 = 0.62 s
        // before turn_event fires.
        yield return new WaitForSeconds((actions.Count * delay_timer));

        gameController.Instance.turn_event();
    }
    void RefillMonsterRate(MonsterClass m)
    {
        m.refillRate();
    }
    IEnumerator coUpdate()
    {
        while (true)
        {
            // Pops at most one action per pass. For example, MonsterAttack runs, then after
            // delay_timer the flag clears and HeroAttack is popped on a following frame.
            if (actions.Count != 0)
            {
                var act = actions.Pop();
                act();
                yield return new WaitForSeconds(delay_timer);
                fighting = false;
            }
            yield return null;

        }
    }
    public void HeroAttack()
    {

        if (fightingMonster == null)
            return;

        if (fightingMonster.isDead)
            return;

        // Makes MonsterClass.Instance name the monster being fought, for code that reads Instance,
        // such as fleeFromBattle.
        MonsterClass.Instance = fightingMonster;

        GameObject obj = res.pools["damageFlow"].Spawn(creatureGUI.POS_HEROICON, Quaternion.identity);

        Tween.MoveSlerp(obj.transform, obj.transform.position, creatureGUI.POS_MONSTERICON, 0.35f, null, EasingType.Linear, Easing.EaseOut);

        soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0,throwattackSounds.Length)]], 0.7f, 1.3f, false);
        StartCoroutine(HeroAttack_handler(fightingMonster));
    }
    IEnumerator HeroAttack_handler(MonsterClass m)
    {
        // Matches the 0.35 s flight of the damageFlow object so damage lands when it arrives.
        yield return new WaitForSeconds(0.35f);
        if (m != null)
        {
            HeroClass.Instance.SendAttack(m);
        }
    }

    public void MonsterAttack()
    {

        if (fightingMonster == null)
            return;

        if (fightingMonster.isDead)
            return;

        // Skips the throw when the monster has no HP left even though isDead is not yet set.
        if (fightingMonster._HP.current_val == 0)
            return;

        GameObject obj = null;
        if (res.pools.ContainsKey(fightingMonster.mVals.weaponsID[0]))
        {
            obj = res.pools[fightingMonster.mVals.weaponsID[0]].Spawn(creatureGUI.POS_MONSTERICON, Quaternion.identity);

            // The default empty weapon ID makes the projectile fly straight, without spinning.
            gameController.Instance.StartCoroutine(coMonsterSendAttack(obj));


            soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0, throwattackSounds.Length)]], 0.7f, 1.3f, false);
        }
        else
        {
            string txt = fightingMonster.mVals.weaponsID[UnityEngine.Random.Range(0, fightingMonster.mVals.weaponsID.Count)];
            obj = res.pools["weapon"].Spawn(creatureGUI.POS_MONSTERICON, Quaternion.identity);
            obj.GetComponent<tk2dSprite>().SetSprite(txt);
            if (txt == "weapon_arrow")
            {
                // Arrows and stones get their own sounds. Other weapons use a random swing sound.
                soundManager.playSound(res.music["arrow"], 0.8f, 1.3f, false);
                obj.transform.rotation = Quaternion.LookRotation(fightingMonster.transform.position - creatureGUI.POS_HEROICON, Vector3.forward);
                obj.transform.rotation = new Quaternion(0, 0, obj.transform.rotation.z, obj.transform.rotation.w);

                gameController.Instance.StartCoroutine(coMonsterSendAttack(obj, txt));
                Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
            else
            {


                if (txt == "weapon_stone")
                {
                    soundManager.playSound(res.music["stone"], 0.8f, 1.0f, false);
                }
                else
                {
                    soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0, throwattackSounds.Length)]], 0.6f, 1.3f, false);
                }

                gameController.Instance.StartCoroutine(coMonsterSendAttack(obj, txt));
                Tween.Scale(obj, 0.3f, 1.4f, 0.4f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
        }
        Tween.Scale(fightingMonster.monsterPrefabParent.gameObject, 1.0f, 1.15f, 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);

    }

    IEnumerator coMonsterSendAttack(GameObject o, string wID = "")
    {
        // Remembers the last projectile sent at the hero in obj_damageWeapon.
        obj_damageWeapon = o;
        // With shield above 0 the projectile aims at the armor icon, otherwise at the hero icon.
        // Arrows and pooled weapons (empty ID) slide straight with isDamageRot false. Other
        // sprites spin along the way with isDamageRot true, taking 0.2 s toward armor and 0.3 s
        // toward the hero.
        if (HeroClass.Instance._SH.current_val > 0)
        {
            if (wID == string.Empty || wID == "weapon_arrow")
            {
                isDamageRot = false;
                Tween.MoveSlerp(o.transform, o.transform.position, creatureGUI.POS_HEROARMOR, 0.3f, fightingMonster.SendAttack, EasingType.Cubic, Easing.EaseIn);
            }
            else
            {
                isDamageRot = true;

                gameController.Instance.StartCoroutine(tween.use.moveAndrot(o.transform, creatureGUI.POS_HEROARMOR, 0.2f, fightingMonster.SendAttack, tween.OBJSTATE.None));
            }
        }
        else
        {
            if (wID == string.Empty || wID == "weapon_arrow")
            {
                isDamageRot = false;
                Tween.MoveSlerp(o.transform, o.transform.position, creatureGUI.POS_HEROICON, 0.3f, fightingMonster.SendAttack, EasingType.Cubic, Easing.EaseIn);
            }
            else
            {
                isDamageRot = true;

                gameController.Instance.StartCoroutine(tween.use.moveAndrot(o.transform, creatureGUI.POS_HEROICON, 0.3f, fightingMonster.SendAttack, tween.OBJSTATE.None));
            }
        }
        yield return 0;
    }
    void HitHeroArmor()
    {
        // The effect spawns one unit lower in z than the armor position.
        res.pools["efx_idolClick"].Spawn(creatureGUI.POS_HEROARMOR - new Vector3(0, 0, 1), Quaternion.identity);

    }
    /// <summary>
    /// Variant that throws from the given monster's own transform position instead of the monster
    /// icon. It always aims at the hero icon, with the shield ignored, and plays quieter sounds at
    /// volume 0.3.
    /// </summary>
    public void MonsterAttack(MonsterClass m)
    {
        if (m.isDead)
            return;

        GameObject obj = null;
        if (res.pools.ContainsKey(m.mVals.weaponsID[0]))
        {
            obj = res.pools[m.mVals.weaponsID[0]].Spawn(m.transform.position, Quaternion.identity);
            Tween.MoveSlerp(obj.transform, obj.transform.position, creatureGUI.POS_HEROICON, 0.3f, m.SendAttack, EasingType.Cubic, Easing.EaseIn);
            Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);

            soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0, throwattackSounds.Length)]], 0.3f, 1.3f, false);
        }
        else
        {
            string txt = m.mVals.weaponsID[UnityEngine.Random.Range(0, m.mVals.weaponsID.Count)];
            obj = res.pools["weapon"].Spawn(m.transform.position, Quaternion.identity);
            obj.GetComponent<tk2dSprite>().SetSprite(txt);
            if (txt == "weapon_arrow")
            {
                soundManager.playSound(res.music["arrow"], 0.3f, 1.3f, false);
                obj.transform.rotation = Quaternion.LookRotation(m.transform.position - creatureGUI.POS_HEROICON, Vector3.forward);
                obj.transform.rotation = new Quaternion(0, 0, obj.transform.rotation.z, obj.transform.rotation.w);
                Tween.MoveSlerp(obj.transform, obj.transform.position, creatureGUI.POS_HEROICON, 0.3f, m.SendAttack, EasingType.Cubic, Easing.EaseIn);
                Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
            else
            {
                soundManager.playSound(res.music[throwattackSounds[UnityEngine.Random.Range(0, throwattackSounds.Length)]], 0.3f, 1.3f, false);
                gameController.Instance.StartCoroutine(tween.use.moveAndrot(obj.transform, creatureGUI.POS_HEROICON, 0.3f, m.SendAttack, tween.OBJSTATE.None));
                Tween.Scale(obj, 0.3f, 1.4f, 0.35f, null, EasingType.Sine, Easing.EaseWithReturn);
            }
        }
        Tween.Scale(m.monsterPrefabParent.gameObject, 1.0f, 1.15f, 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);

    }
    public void calculateCritical(ref float criticalRate)
    {

        float fortune_add = 0;

        // fortune_add is 0 here, so the chance is a flat 0.1.
        float criticalProb = 0.1f + fortune_add;

        // Float Range includes both ends, so a roll of exactly 0.1 still counts as a critical.
        if (UnityEngine.Random.Range(0f, 1f) <= criticalProb)
        {
            criticalRate = 2;
            print("CRITICAL!");
        }
        else
        {
            criticalRate = 1;
        }
    }
    public int calculateDamage()
    {
        float criticalRate = 1;
        calculateCritical(ref criticalRate);
        // Base damage 5: a critical gives RoundToInt(5 × 2) = 10, otherwise 5.
        int final_value = Mathf.RoundToInt(5f * criticalRate);
        return final_value;
    }

    public void event_firstStrike(bool isHeroFirstStrike)
    {
    }

    public void fleeFromBattle()
    {
        // Resets the game layer to 0, sends the current MonsterClass.Instance away and lets taps
        // through again.
        gameState.Instance.gameLayer = 0;
        MonsterClass.Instance.LeaveMonster();
        globalVals.notAllowedToTap = false;
    }
}

/*
 * Gives the player a pet dragon whose level sets its stats. Its progress is kept in one save
 * entry. The constructor publishes the newest instance through a static field, loads the saved
 * level, carrots and availability, and fills the stats. A game calls AttackMonster, which may
 * start a coroutine that flies a pooled dragon in, wounds the monster and flies it out. Feeding
 * moves carrots from the global stock to the pet and saves. UpdateLevel must then be called
 * separately to turn an exact carrot total into a level-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pet
{
    /// <summary>
    /// Holds the most recently constructed Pet, because the constructor overwrites it each time.
    /// </summary>
    public static Pet Instance;

    public int val_attack;
    public float val_chance;
    public float val_critChance;

    public int level;
    public int level_max = 6;
    /// <summary>
    /// Exact carrot count needed for the next level, set by CalculateLevelStats.
    /// </summary>
    public int carrot_levelUp;
    public int carrot_currentAmount;
    public bool isPetAvailable;
    public Pet()
    {
        // The defaults set here stay in place only when no save entry exists, because Load
        // overrides them.
        Instance = this;
        level = 1;
        isPetAvailable = false;
        Load();
    }

    public void AttackMonster(MonsterClass m)
    {
        // Random.value lies in [0,1], so the attack happens with probability val_chance; at level
        // 1 (0.1) that is about one call in ten.
        if (UnityEngine.Random.value > val_chance)
            return;

        // Pet is a plain class, so the coroutine runs on gameController.Instance.
        gameController.Instance.StartCoroutine(coAttack(m));
       
            
    }

    IEnumerator coAttack(MonsterClass m)
    {
        soundManager.playSound((AudioClip)Resources.Load("sounds/pet_fly_by"), 0.7f, 1);
        // Spawns the dragon from the pool at x = 1100, at the monster's height, with z = -25.
        GameObject obj_dragon = res.pools["dragon_fly"].Spawn(new Vector3(1100, m.monsterPrefabParent.transform.position.y, -25), Quaternion.identity);
        // The target is 25 units toward the viewer from the monster.
        Tween.MoveLerp(
            obj_dragon.transform,
            obj_dragon.transform.position,
            m.monsterPrefabParent.transform.position - new Vector3(0, 0, 25),
            0.4f,
            ease: EasingType.Quadratic,
            easingFunction: Easing.EaseIn
            );

        // Damage lands 0.3 s into the 0.4 s approach tween.
        yield return new WaitForSeconds(0.3f);
        int attackVal = val_attack;
        // A crit doubles the damage, for example 6 becomes 12 at level 5.
        if (val_critChance > UnityEngine.Random.value)
            attackVal *= 2;

        m.ApplyWound(attackVal, true);

        // 0.41 s outlasts the 0.4 s tween, so the approach has finished before the exit move
        // starts from the dragon's current position.
        yield return new WaitForSeconds(0.41f);

        // Flies 900 units to the left of wherever the dragon now is.
        Tween.MoveLerp(
            obj_dragon.transform,
            obj_dragon.transform.position,
            obj_dragon.transform.position - new Vector3(900, 0, 0),
            0.4f,
            ease: EasingType.Quadratic,
            easingFunction: Easing.EaseIn
            );
        yield return new WaitForSeconds(0.41f);
        // Returns the object to the same pool it came from.
        res.pools["dragon_fly"].Unspawn(obj_dragon);
    }

    public void Load()
    {
        if (ES2.Exists("ginfo.rw?tag=Pet"))
        {
            // The stored format is "level#carrots#available", as written by Save, e.g.
            // "3#40#True". Fewer than three parts throws IndexOutOfRangeException.
            string[] valArr = ES2.Load<string>("ginfo.rw?tag=Pet").Split('#');
            level = Convert.ToInt32(valArr[0]);
            carrot_currentAmount = Convert.ToInt32(valArr[1]);
            isPetAvailable = Convert.ToBoolean(valArr[2]);
        }
        // Runs whether or not a save entry existed, so the stats always match the current level.
        CalculateLevelStats();
    }

    public void Save()
    {
        // bool.ToString yields "True" or "False", which Convert.ToBoolean in Load reads back.
        string fullVal = level + "#" + carrot_currentAmount + "#" + isPetAvailable;
        ES2.Save(fullVal, "ginfo.rw?tag=Pet");
    }

    public void FeedWithCarrot(int val)
    {
        // The global stock is not checked, so it can go negative. UpdateLevel is not called here.
        globalVals.carrot_amount -= val;
        carrot_currentAmount += val;
        soundManager.playSound((AudioClip)Resources.Load("sounds/pet_eat"), 0.7f, 1);
        Save();
    }

    public void UpdateLevel()
    {
        // Only exact equality levels up. For example, at level 1 a pet with 25 carrots levels up,
        // but one with 30 does not.
        if (carrot_currentAmount == carrot_levelUp)
        {
            carrot_currentAmount = 0;

            level++;
            // Recalculating before Save means the broadcast goes out with the new stats already in
            // place and stored.
            CalculateLevelStats();
            Save();
            Messenger.Broadcast("pet_levelUp");
        }
        
    }
    void CalculateLevelStats()
    {
        // A level outside 1–6 matches no case and leaves the previous stats untouched.
        switch (level)
        {
            case 1:
                carrot_levelUp = 25;
                val_attack = 1;
                val_chance = 0.1f;
                val_critChance = 0.05f;
                break;
            case 2:
                carrot_levelUp = 50;
                val_attack = 2;
                val_chance = 0.2f;
                val_critChance =  0.07f;
                break;
            case 3:
                carrot_levelUp = 75;
                val_attack = 3;
                val_chance = 0.3f;
                val_critChance = 0.09f;
                break;
            case 4:
                carrot_levelUp = 100;
                val_attack = 4;
                val_chance =0.4f;
                val_critChance = 0.12f;
                break;
                case 5:
                carrot_levelUp = 150;
                val_attack = 6;
                val_chance = 0.5f;
                val_critChance = 0.15f;
                break;
                case 6:
                carrot_levelUp = 200;
                val_attack = 7;
                val_chance = 0.6f;
                val_critChance = 0.2f;

                break;
        }
    }
}

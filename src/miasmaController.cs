/*
 * A poison cloud on a block that lasts three block openings. Awake subscribes MakeTurn to the
 * global open-block event. INI ties the cloud to its block, subscribes StepInMiasma to that
 * block's own open event and records the dungeon level. Each global opening counts time down from
 * 3. At zero the particles stop, both handlers are removed, and 1.5 seconds later the cloud leaves
 * the block's temp objects. Stepping in damages the hero and lowers accuracy, once at most.
 */
using UnityEngine;
using System.Collections;

public class miasmaController : MonoBehaviour {

    [SerializeField] private ParticleSystem ps;

    int current_level;
    int time = 3;

    block parentBlock;

    void OnDisable()
    {
        if (gameController.instance != null)
            gameController.instance.event_openBlock -= MakeTurn;
    }
    void Awake()
    {
        // Requires gameController.instance to exist when the cloud is created.
        gameController.instance.event_openBlock += MakeTurn;
    }

    public void INI(block parentBlock)
    {
        parentBlock.TempObjects.Add(new block.tempObject(gameObject));
        parentBlock.localEvent_openBlock += StepInMiasma;
        this.parentBlock = parentBlock;
        current_level = gameController.Instance.currentDungeonLevel;
        gameObject.transform.parent = parentBlock.selfObject.transform;
    }
    void MakeTurn()
    {
        // Once the dungeon level has gone past the recorded one, the cloud stops counting and
        // never runs its end sequence.
        if(current_level < gameController.Instance.currentDungeonLevel)
        {
            gameController.instance.event_openBlock -= MakeTurn;
            return;
        }
        time--;
        if (time == 0)
        {
            StartCoroutine(coEnd());
            gameController.Instance.event_openBlock -= MakeTurn;
            if (parentBlock != null)
                parentBlock.localEvent_openBlock -= StepInMiasma;
            
        }
    }
    IEnumerator coEnd()
    {
        ps.Stop(true);
        yield return new WaitForSeconds(1.5f);
        // Finds the temp-object entry that wraps this cloud's game object and removes it from the
        // block.
        parentBlock.TempObjects.Remove(parentBlock.TempObjects.Find((block.tempObject item) => item.o == gameObject));
    }



    public void StepInMiasma()
    {
        // Damage is 3% of base HP rounded up: base HP 110 gives 3.3, so 4.
        int val_ = Mathf.CeilToInt(HeroClass.Instance._HP.baseVal * 0.03f);
        HeroClass.Instance.ApplyDamage(val_);

        res.pools["efx_poisoned"].Spawn(HeroClass.Instance.gameObject.transform.position - new Vector3(0f, 10f, 41f), Quaternion.identity);

        HeroClass.Instance.AllRates["Accuracy"].AddBuff(new baseRateBuff(0, -0.02f, ACTIONTYPE.perlevel, "MiasmaDebuff"));

        // Unsubscribing here makes the effect apply only on the first step into the cloud.
        parentBlock.localEvent_openBlock -= StepInMiasma;
    }
}

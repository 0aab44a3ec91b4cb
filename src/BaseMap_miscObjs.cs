/*
 * Pooled scene objects register themselves in a shared static list while enabled and leave it when
 * disabled. DisableObj, called directly or after a delay through DisableOnTime, returns the object
 * to the pool named by poolID and detaches it from its parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseMap_miscObjs : MonoBehaviour 
{
    [SerializeField] protected string poolID;
    public static List<BaseMap_miscObjs> activeMiscObj = new List<BaseMap_miscObjs>();
    public virtual void OnEnable()
    {
        activeMiscObj.Add(this);
    }
    public virtual void OnDisable()
    {
        activeMiscObj.Remove(this);
    }

    /// <summary>
    /// The wait runs as a coroutine on this object, so it ends without returning the object if the
    /// object is deactivated first.
    /// </summary>
    public void DisableOnTime(float time)
    {
        StartCoroutine(coDisableOnTime(time));
    }
    IEnumerator coDisableOnTime(float time)
    {
        yield return new WaitForSeconds(time);
        DisableObj();
    }
    public virtual void DisableObj()
    {
        res.pools[poolID].Unspawn(gameObject);
        transform.parent = null;
    }
}

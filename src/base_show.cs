/*
 * Gives subclasses an overridable coShow coroutine that only yields once.
 */
using UnityEngine;
using System.Collections;

public class base_show : MonoBehaviour {

    public virtual IEnumerator coShow() {
        yield return 0;
    }


}

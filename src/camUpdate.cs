/*
 * While p is set, the camera's y is held between deadEndVal and 0 each physics step. Update sets
 * stop once y reaches deadEndVal, and from then on, or whenever p is null, the camera is detached
 * from its parent.
 */
using UnityEngine;

public class camUpdate : MonoBehaviour {
    public Transform p;

    public float deadEndVal;

    bool stop = false;

    void Start() {
        
	}
    void FixedUpdate()
    {
        if (p != null && !stop) {
            transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, deadEndVal, 0), transform.position.z);
            
        } else {
            transform.parent = null;
        }
    }

    // Update is called once per frame
    void Update () {
        if (p != null) {
            if (deadEndVal >= transform.position.y) {
                stop = true;
            }
        }
	}
}

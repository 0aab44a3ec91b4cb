using UnityEngine;

public class towerHero : MonoBehaviour {
	public LayerMask mask;

	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only hits on this object's own collider are logged; the mask field is not used for this
		// test.
		if(collider.Raycast(ray,out hit,100000000)){
			Debug.Log(hit.collider.name);
		}
	}
}

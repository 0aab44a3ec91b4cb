/*
 * Persistent singleton: the first instance survives scene loads, duplicates destroy themselves,
 * UnParent detaches it.
 */
using UnityEngine;

public class border_sprite : MonoBehaviour {
	public static border_sprite Instance;
	void Awake () {
		if(Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else{
			if(this != Instance){
				DestroyImmediate(gameObject);
			}
		}
	}
	public void UnParent(){
		transform.parent = null;
	}
}

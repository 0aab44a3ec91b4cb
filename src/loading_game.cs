using UnityEngine;
using System.Collections;

public class loading_game : MonoBehaviour {
	
	// Use this for initialization
	private IEnumerator Start () {
		// Loads scene index 1 from the build list; this scene only forwards to it.
		Application.LoadLevel(1);
		yield return 0;
	}
}

/*
 * Building an instance stores it in the static Instance, so the most recently built one is the one
 * kept.
 */
using UnityEngine;

public class container {
	public static container Instance;

	public container(){
		Instance = this;
	}
}

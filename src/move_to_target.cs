/*
 * After a short delay, slides the object from its position on the first frame to a fixed target,
 * with the first Update capturing the start point and time.
 */
using UnityEngine;

[System.Serializable]
public partial class move_to_target : MonoBehaviour {
	public move_to_target() 
	{
		speedMove = 1.2f;
		targetPos = new Vector3(135, 340, 0);
		waiting = 0.25f;
		once = true;
        once2 = true;
    }
	
	public virtual void Update () {
		 if(once == true)
		 {
		 startPos = transform.position;
		 startTime = Time.timeSinceLevelLoad + waiting;
			 myTransform = transform;
			 once = false;
		 }

		waiting -= Time.deltaTime;
		 
			 if(waiting < 0)
			 {
					 // Lerp clamps t at 1, so at speed 1.2 the object arrives about 0.83 s after
					 // the delay ends and then stays at the target.
					 myTransform.position = Vector3.Lerp(startPos, targetPos, speedMove * (Time.timeSinceLevelLoad-startTime) );        
			 }
	}

	public virtual void Main () {
	}
}

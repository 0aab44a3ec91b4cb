/*
 * Shows a floating damage number that sums every hit until it fades. SetDamage adds to the total,
 * reactivates the object, restarts the timer, pops the text through scaleBlink, tilts it to a
 * random angle from angles and spawns a burst effect. LateUpdate commits the text each frame and,
 * once timer reaches maxTime, starts fadeOut, which hides the object and zeroes the total. The
 * prepareToFade flag links the two: a new hit clears it, which ends a running fade loop on its
 * next frame.
 */
using UnityEngine;
using System.Collections;

public class damageListener : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh txtMesh;

	[SerializeField]
	private float maxTime;
	private float timer;
	[SerializeField]
	private int number;

	[SerializeField]
	private Color splashColor;

	public string poolID;

	[SerializeField]
	private float[] angles = new float[7];
	private bool prepareToFade;
	public void SetDamage(int val)
	{
		prepareToFade = false;
		timer = 0f;
		// Hits add up, e.g. 5 then 3 shows 8, until fadeOut resets number to 0.
		number+=val;
		txtMesh.text = number.ToString();
		gameObject.SetActiveRecursively(true);
		StartCoroutine(scaleBlink(txtMesh,1,1.2f,0.1f));
		txtMesh.transform.rotation = Quaternion.Euler(new Vector3(txtMesh.transform.eulerAngles.x,txtMesh.transform.eulerAngles.y,angles[UnityEngine.Random.Range(0,angles.Length)]));
		res.pools["efx_damageBurst"].Spawn(gameObject.transform.position,txtMesh.transform.rotation);
	}

	public void LateUpdate () {
		txtMesh.Commit();
		timer += Time.deltaTime*1;
		if(timer >= maxTime && !prepareToFade)
		{
			prepareToFade = true;
			StartCoroutine(fadeOut());
		}
	}
	public IEnumerator fadeOut()
	{
		var t = 0f;
		while(prepareToFade)
		{
			// t grows by deltaTime/0.2 per frame, so the fade to transparent black lasts 0.2 s.
			t+= Time.deltaTime*1/0.2f;
			txtMesh.color = Color.Lerp(new Color(0,0,0,1),new Color(0,0,0,0),t);
			if(t >= 1)
			{
				gameObject.SetActiveRecursively(false);
				number = 0;
				yield break;
			}
			yield return 0;
		}
	}
	
	public IEnumerator scaleBlink (tk2dTextMesh spr, float startScale, float size, float timer)
	{
		var t = 0f;
		//while the sprite should be visible
		while(gameObject.active)
		{
			if(!gameObject.active)
			{
				yield break;
			}
			if(t < 1)//scaleUp
			{
				// Each phase advances t by deltaTime/timer, so with the 0.1 passed by SetDamage
				// each phase lasts 0.1 s.
				t+=Time.deltaTime*(1/timer);
				spr.scale = Vector3.Lerp(new Vector3(startScale,startScale,1), new Vector3(size,size,1),t);
				spr.color = Color.Lerp(new Color(0,0,0,1),splashColor,t);
			}
			else if(t>1 && t < 2)//sccaleDown
			{
				t+=Time.deltaTime*(1/timer);
				spr.scale = Vector3.Lerp(new Vector3(size,size,1), new Vector3(startScale,startScale,1),t);
				spr.color = Color.Lerp(splashColor,new Color(0,0,0,1),t);
			} 
			else if (t>=2)//colorBlink has finished - exit
			{
				yield break;
			}
			yield return true;
		}
	}
}

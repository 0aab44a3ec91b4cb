/*
 * Provides frame-by-frame animations for transforms, tk2d sprites, sliced and clipped sprites and
 * text meshes: moves, slides, spins, scaling, colour and alpha fades, and blinks. Nearly every
 * public method is an iterator that does nothing until a caller runs it with StartCoroutine, and
 * callers can reach the component through the static use field that Awake sets; a few helpers
 * start coroutines on this component themselves. Each tween advances a progress value t by
 * Time.deltaTime divided by its duration and stops once t reaches 1, often easing through 1 -
 * cos(t·π/2), and may end with a callback, a deactivation or a Destroy. Shared state is limited to
 * use, the tempObjects table of blinking texts that Messenger destroy events clear, and the
 * boolActions flags that stop named colour blinks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Coroutines given to this component's StartCoroutine run on it, so deactivating or destroying
/// this GameObject halts them mid-tween, leaving targets at intermediate values and skipping their
/// end actions and callbacks.
/// </summary>
public class tween : MonoBehaviour {

    /// <summary>
    /// Holds the last instance whose Awake or OnLevelWasLoaded ran; it stays null until some tween
    /// component has awakened, and a second instance overwrites the first.
    /// </summary>
    public static tween use;

    public enum ROTSIDE
    {
        None, RIGHT, LEFT
    }

    /// <summary>
    /// Chooses the axis for the slide methods: HOR works on x, VERT on y, and None leaves the
    /// position unchanged in the methods that branch on it.
    /// </summary>
    public enum SIDE {
        None, HOR, VERT
    }

    /// <summary>
    /// Tells the OBJSTATE overloads what to do with the GameObject once the tween ends; each of
    /// those methods tests only for the value it handles, Destroy or Deactivate, and leaves the
    /// object alone for any other value.
    /// </summary>
    public enum OBJSTATE {
        None, Deactivate, Activate, Destroy
    }

    /// <summary>
    /// Read only by the FADESTATE fade overload, which switches the object on before fading for
    /// Activate and acts after the fade for Deactivate and Destroy.
    /// </summary>
    public enum FADESTATE {
        None, Deactivate, Activate, Destroy
    }

    /// <summary>
    /// Chooses the display mode in showText, where only blink has a branch.
    /// </summary>
    public enum TEXTSHOW_MODE {
        normal, blink
    }

    /// <summary>
    /// Blinking text objects keyed by the event name passed to the private ShowTextBlinked; an
    /// entry lives until DestroyObject removes it together with its object, and a repeated name
    /// makes Dictionary.Add throw before a second listener is registered.
    /// </summary>
    Dictionary<string, GameObject> tempObjects = new Dictionary<string, GameObject>();

    public enum EVENT_TYPE { destroy }
    /// <summary>
    /// Messenger listener for the "destroy_" + name events that ShowTextBlinked registers. The
    /// string it receives is used as the tempObjects key, so the sender must pass the bare event
    /// name, not the prefixed one; an unknown name throws KeyNotFoundException. Destroying the
    /// object also ends that text's blink loop, which runs only while the object exists.
    /// </summary>
    void DestroyObject(string _ev)
    {
        Destroy(tempObjects[_ev]);
        tempObjects.Remove(_ev);
        Messenger.RemoveListener<string>("destroy_" + _ev, DestroyObject);

    }

    /// <summary>
    /// Starts a camera-relative text that stays until the "destroy_" + eventName event arrives; the
    /// coroutine runs on this component, so the caller needs no StartCoroutine of its own.
    /// </summary>
    public void showText(string textID, string eventName, Vector3 pos, TEXTSHOW_MODE _mode)
    {
        if (_mode == TEXTSHOW_MODE.blink)
        {
            StartCoroutine(ShowTextBlinked(textID, eventName, pos));
            return;
        }
    }

    /// <summary>
    /// Spawns a gradient text from the textObj resource at (320, 480, -1) on layer 9, fades it in
    /// over 0.2 s, and after 0.75 s starts a 0.2 s fade-out and destroys the object. The fade-in
    /// runs alongside the wait, so the text is fully opaque for about 0.55 s.
    /// </summary>
    public IEnumerator showLogoText(string textID, Color col1, Color col2)
    {
        GameObject _t = Resources.Load("textObj") as GameObject;
        GameObject spr = Instantiate(_t, new Vector3(320, 480, -1), Quaternion.identity) as GameObject;
        spr.layer = 9;
        tk2dTextMesh _text = spr.GetComponent<tk2dTextMesh>();
        _text.text = textID;
        _text.useGradient = true;
        _text.color = col1;
        _text.color2 = col2;
        // Commit rebuilds the text mesh from the new text and colours; every text-mesh change in
        // this class is followed by one.
        _text.Commit();

        // This alpha overload activates the object first, and because its last argument is true it
        // leaves the object active when the fade ends.
        StartCoroutine(alpha(_text, 0, 1, 0.2f, true));
        yield return new WaitForSeconds(0.75f);
        StartCoroutine(alpha(_text, 1, 0, 0.2f, true));
        Destroy(spr);

        yield return 0;
    }

    /// <summary>
    /// Creates a text parented to the main camera and pulses its alpha until the object is
    /// destroyed, which happens only through DestroyObject when the matching destroy event arrives.
    /// maxChars is raised to the text length before the text is assigned, so every character of
    /// textID has room in the mesh.
    /// </summary>
    IEnumerator ShowTextBlinked(string textID, string eventName, Vector3 pos)
    {
        GameObject _t = Resources.Load("textObj") as GameObject;
        GameObject o = Instantiate(_t, pos, Quaternion.identity) as GameObject;
        o.layer = 15;
        o.transform.parent = Camera.main.transform;
        // Setting the position again after parenting makes pos a position relative to the camera,
        // not the world position that Instantiate received.
        o.transform.localPosition = pos;
        tk2dTextMesh _text = o.GetComponent<tk2dTextMesh>();
        _text.maxChars = textID.Length;
        _text.text = textID;
        _text.Commit();

        // The object is stored before the listener is added, so a destroy event can find its key;
        // a duplicate eventName throws here and ends this coroutine.
        tempObjects.Add(eventName, o);
        Messenger.AddListener<string>("destroy_" + eventName.ToString(), DestroyObject);

        // t runs from 0 to 1 twice per second (deltaTime × 2), so each rising or falling phase
        // lasts 0.5 s and one full blink lasts 1 s.
        float t = 0;
        bool fadeOut = true;
        while (o)
        {
            t += Time.deltaTime * 2f;
            // When a phase completes, fadeOut flips and t restarts at 0; the new phase starts from
            // the value the old one ended on (1 after a rise, 0 after a fall), so the alpha never
            // jumps.
            if (t > 1)
            {
                if (fadeOut)
                {
                    fadeOut = false;
                }
                else
                {
                    fadeOut = true;
                }
                t = 0f;
            }

            // While fadeOut is true the alpha rises from 0 to 1. The eased factor 1 - cos(t·π/2)
            // gives 0 at t = 0, about 0.29 at t = 0.5 and 1 at t = 1, so the change starts slowly
            // and speeds up.
            if (fadeOut)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(0f, 1f, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
                _text.Commit();
            }
            else
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(1f, 0f, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
                _text.Commit();
            }
            // Yielding true, 0 or null all just resume the coroutine on the next frame, which is
            // how every loop in this class steps once per frame.
            yield return true;
        }
    }

    /// <summary>
    /// Blinks a camera-relative text exactly like the event-driven overload, but it is not
    /// registered anywhere and destroys the object itself once time seconds have passed. Example:
    /// time = 3 makes _t grow by deltaTime/3 and reach 1 after about 3 s, roughly three 1-second
    /// blinks.
    /// </summary>
    public IEnumerator ShowTextBlinked(string textID, Vector3 pos, float time)
    {
        GameObject txtPrefab = Resources.Load("textObj") as GameObject;
        GameObject o = Instantiate(txtPrefab, pos, Quaternion.identity) as GameObject;
        o.layer = 15;
        o.transform.parent = Camera.main.transform;
        o.transform.localPosition = pos;
        tk2dTextMesh _text = o.GetComponent<tk2dTextMesh>();
        _text.maxChars = textID.Length;
        _text.text = textID;
        _text.Commit();

        // t drives the 1-second blink cycle, while _t measures the total lifetime against time.
        float t = 0;
        float _t = 0;
        bool fadeOut = true;
        while (o)
        {
            t += Time.deltaTime * 2f;
            _t += Time.deltaTime * (1f / time);
            // The lifetime check runs before the phase update, so the final frame destroys the
            // object without writing another alpha.
            if (_t >= 1)
            {
                Destroy(o);
                yield break;
            }
            if (t > 1)
            {
                if (fadeOut)
                {
                    fadeOut = false;
                }
                else
                {
                    fadeOut = true;
                }
                t = 0f;
            }

            if (fadeOut)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(0f, 1f, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
                _text.Commit();
            }
            else
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(1f, 0f, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
                _text.Commit();
            }
            yield return true;
        }
    }

    /// <summary>
    /// Moves the sprite to position and plays a two-half burst. In the first timer/2 seconds it
    /// activates, fades to alpha 1, grows to a random uniform scale and spins at 170°/s; in the
    /// second half it shrinks to 0 and fades to alpha 0. The last fade passes on = false, so it
    /// deactivates the sprite, which also ends the rotateSprite loop because that loop runs only
    /// while the object is active.
    /// </summary>
    public IEnumerator sparkEffect(tk2dSprite sprite, Vector3 position, float timer)
    {
        StopCoroutine("ScaleSprite");
        StopCoroutine("fade");
        StopCoroutine("rotateSprite");

        sprite.transform.position = position;
        StartCoroutine(fade(sprite, 1, timer / 2f, true));
        // The float Random.Range returns a value between 0.8 and 1.8 with both ends included; the
        // scale tween keeps the sign of any mirrored axis.
        StartCoroutine(ScaleSprite(sprite, Random.Range(0.8f, 1.8f), timer / 2f, tween.OBJSTATE.None));
        StartCoroutine(rotateSprite(sprite, 170f));
        yield return new WaitForSeconds(timer / 2f);
        StopCoroutine("ScaleSprite");
        StopCoroutine("fade");
        StartCoroutine(ScaleSprite(sprite, 0, timer / 2f, tween.OBJSTATE.None));
        StartCoroutine(fade(sprite, 0, timer / 2f, false));
    }

    /// <summary>
    /// Shakes a transform for timer seconds. Every frame adds an independent random offset in
    /// [-force, force] to the current local x and y, so the displacement accumulates like a random
    /// walk, and the local z is forced to 0. The world position recorded at the start is restored
    /// when the time is up; if the coroutine is stopped early, that restore never happens.
    /// </summary>
    public IEnumerator dribbling(Transform transformOb, float force, float timer)
    {
        // The world position is stored because that is what gets restored, while the shaking
        // itself works on localPosition.
        Vector3 parPos = transformOb.position;
        float t = 0;
        
        StopCoroutine("dribbling");
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            transformOb.localPosition = new Vector3(transformOb.localPosition.x + Random.Range(-force, force), transformOb.localPosition.y + Random.Range(-force, force), 0);
            // yield return 0 waits one frame, like the yields of true elsewhere in this class.
            yield return 0;
        }

        transformOb.position = parPos;
    }

    /// <summary>
    /// Sets the text and colour, then pops it: its scale grows from 0 to 10 over 0.2 s while it
    /// slides up by offSet over 0.5 s. After 0.5 s it shrinks back to 0 over 0.2 s, and because
    /// that call passes on = false, the text is deactivated at the end.
    /// </summary>
    public IEnumerator ShowText(tk2dTextMesh obText, float offSet, string text, Color col)
    {
        obText.text = text;
        obText.color = col;
        obText.Commit();

        StartCoroutine(tk2dScaleText(obText, 0, 10f, 0.2f, true));
        StartCoroutine(SlideOffSet(obText.transform, obText.transform.position, offSet, 0.5f, SIDE.VERT));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(tk2dScaleText(obText, 10, 0, 0.2f, false));
    }

    /// <summary>
    /// Same pop as the string overload; the text is the string followed directly by num, so "x" and
    /// 3 give "x3".
    /// </summary>
    public IEnumerator ShowText(tk2dTextMesh obText, float offSet, string text, int num, Color col)
    {
        obText.text = text + string.Empty + num;
        obText.color = col;
        obText.Commit();

        StartCoroutine(tk2dScaleText(obText, 0, 10f, 0.2f, true));
        StartCoroutine(SlideOffSet(obText.transform, obText.transform.position, offSet, 0.5f, SIDE.VERT));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(tk2dScaleText(obText, 10, 0, 0.2f, false));
    }

    /// <summary>
    /// Same pop with only the number as text; string.Empty + num turns the integer into its decimal
    /// text, so -5 gives "-5".
    /// </summary>
    public IEnumerator ShowText(tk2dTextMesh obText, float offSet, int num, Color col)
    {
        obText.text = string.Empty + num;
        obText.color = col;
        obText.Commit();

        StartCoroutine(tk2dScaleText(obText, 0, 10f, 0.2f, true));
        StartCoroutine(SlideOffSet(obText.transform, obText.transform.position, offSet, 0.5f, SIDE.VERT));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(tk2dScaleText(obText, 10, 0, 0.2f, false));
    }

    /// <summary>
    /// Fades a text out and back in forever, each half taking interval seconds. yield return
    /// StartCoroutine suspends this loop until the nested alphaT fade finishes. Deactivating the
    /// text does not stop it, because alphaT switches the object back on at the start of every
    /// fade; only destroying the text component ends the loop.
    /// </summary>
    public IEnumerator BlinkText(tk2dTextMesh text, float interval)
    {

        while (true)
        {
            if (text == null)
            {
                yield break;
            }
            // The fades run 1→0 and then 0→1, so the text is fully opaque at the end of each
            // cycle.
            yield return StartCoroutine(alphaT(text, 1, 0, interval, true));
            yield return StartCoroutine(alphaT(text, 0, 1, interval, true));
        }
    }

    /// <summary>
    /// Pulses the sprite's scale between its scale at the start and (size, size, 1) until the
    /// object is destroyed or deactivated. t grows by 0.5/timer per second, so each half of the
    /// cycle takes timer seconds; the first half lerps from the start scale toward size, the second
    /// half back again, both with the running t, and t returns to 0 once it reaches 1.
    /// </summary>
    public IEnumerator scaleBlink(tk2dBaseSprite spr, float size, float timer)
    {
        GameObject o = spr.gameObject;
        Vector3 startScale = spr.scale;

        float t = 0;
        while (o)
        {
            // Once the object is deactivated the pulse ends for good; reactivating it does not
            // resume the pulse.
            if (!o.active)
            {
                yield break;
            }
            if (t < (1f / 2f))
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.scale = Vector3.Lerp(startScale, new Vector3(size, size, 1), t);
            }
            else if (t > (1f / 2f) && t < 1)
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.scale = Vector3.Lerp(new Vector3(size, size, 1), startScale, t);
            }
            else if (t >= 1)
            {
                t = 0;
            }
            yield return true;
        }
    }

    /// <summary>
    /// Plays one out-and-back pulse on localScale: from (startSize, startSize, 1) to (size, size,
    /// 1) in timer seconds, then back to startSize in another timer seconds. The second leg starts
    /// from whatever scale the first leg left, and either leg ends early if the transform is
    /// destroyed or its object is inactive, leaving the scale where it was.
    /// </summary>
    public IEnumerator scaleBlink(Transform o, float startSize, float size, float timer)
    {
        Vector3 startScale = new Vector3(startSize, startSize, 1);

        float t = 0;
        GameObject ob = o.gameObject;
        while (t < 1)
        {
            if (o == null || !ob.active)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            o.localScale = Vector3.Lerp(startScale, new Vector3(size, size, 1), t);
            yield return 0;
        }

        t = 0;
        startScale = o.localScale;
        while (t < 1)
        {
            if (o == null || !ob.active)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            o.localScale = Vector3.Lerp(startScale, new Vector3(startSize, startSize, 1), t);
            yield return 0;
        }

    }

    /// <summary>
    /// Plays one pulse on a text mesh that ends when t reaches 1. t grows by 0.45/timer per second,
    /// so each half lasts 0.5/(0.45/timer) ≈ 1.11·timer seconds; for example, timer = 0.9 gives
    /// about 1 s per half. The starting z is startSize, while the target z is 1.
    /// </summary>
    public IEnumerator scaleBlink(tk2dTextMesh spr, float startSize, float size, float timer)
    {
        GameObject o = spr.gameObject;
        Vector3 startScale = new Vector3(startSize, startSize, startSize);

        float t = 0;
        while (o)
        {
            if (!o.active)
            {
                yield break;
            }
            if (t < 0.5f)
            {
                t += Time.deltaTime * (0.45f / timer);
                spr.scale = Vector3.Lerp(startScale, new Vector3(size, size, 1), t);
            }
            else if (t > 0.5f && t < 1)
            {
                t += Time.deltaTime * (0.45f / timer);
                spr.scale = Vector3.Lerp(new Vector3(size, size, 1), startScale, t);
            }
            else if (t >= 1)
            {
                yield break;
            }
            // Commit pushes the new scale into the text mesh every frame.
            spr.Commit();
            yield return true;
        }
    }

	/// <summary>
	/// Waits delay seconds, then moves the transform's world position in a straight line to end
	/// over timer seconds, and calls act at the end. The start point is captured before the delay,
	/// so any movement made during the delay is overwritten by the first step. act is skipped when
	/// the transform is destroyed mid-move.
	/// </summary>
	public IEnumerator moveTo(Transform tempTransform, Vector3 end, float delay, float timer, Action act = null)
    {
        Vector3 start = tempTransform.position;

        float t = 0;
        yield return new WaitForSeconds(delay);
        while (t < 1)
        {
            if (tempTransform == null)
            {
                yield break;
            }
            t += Time.deltaTime * ((1f / timer));
            tempTransform.position = Vector3.Lerp(start, end, t);
            yield return 0;
        }
        if (act != null)
        {
            act();
        }
    }
    /// <summary>
    /// Moves to end in world space while spinning about z at 400°/s, and a destroyed transform ends
    /// the loop quietly. Here timer is a speed: rate = timer / distance, so 200 units with timer
    /// 400 give rate 2 and a 0.5 s trip.
    /// </summary>
    public IEnumerator moveAndrot(Transform obTransform, Vector3 end, float timer)
    {
        if (obTransform == null)
        {
            yield break;
        }
        Vector3 start = obTransform.position;
        float rate = (1f / Vector3.Distance(start, end)) * timer;
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * rate;
            if (obTransform == null)
            {
                break;
            }
            obTransform.Rotate((Vector3.forward*Time.deltaTime)*400);
            obTransform.position = Vector3.Lerp(start, end, t);
            yield return 0;
        }
    }

    /// <summary>
    /// Spins about z at 600°/s while moving to end over exactly timer seconds on localPosition.
    /// start keeps the current x and y but takes end's z, so depth is not tweened. Afterwards it
    /// destroys the object if asked and the object still exists, and it calls act even when the
    /// transform was destroyed and the loop broke early.
    /// </summary>
    public IEnumerator moveAndrot(Transform obTransform, Vector3 end, float timer, Action act, OBJSTATE objState = OBJSTATE.None)
    {
        if (obTransform == null)
        {
            yield break;
        }
        Vector3 start = obTransform.position;

        float t = 0;

        start = new Vector3(start.x, start.y, end.z);
        while (t < 1)
        {

            if (obTransform == null)
            {
                break;
            }
            obTransform.Rotate((Vector3.forward * Time.deltaTime) * 600);
            t += Time.deltaTime * (1f / timer);
            obTransform.localPosition = Vector3.Lerp(start, end, t);
            yield return 0;
        }
        if (objState == OBJSTATE.Destroy && obTransform != null)
        {
            Destroy(obTransform.gameObject);
        }
        if (act != null)
        {
            act();
        }
    }

    /// <summary>
    /// Speed-based variant spinning at 400°/s in world space. The rate is timer / distance,
    /// measured from the original start before its z is replaced with end.z. After the loop act and
    /// then act2 run, also when the transform was destroyed mid-flight.
    /// </summary>
    public IEnumerator moveAndrot(Transform obTransform, Vector3 end, float timer, Action act, Action act2)
    {
        if (obTransform == null)
        {
            yield break;
        }
        Vector3 start = obTransform.position;
        float rate = (1f / Vector3.Distance(start, end)) * timer;
        float t = 0;

        start = new Vector3(start.x, start.y, end.z);
        while (t < 1)
        {
            t += Time.deltaTime * rate;
            if (obTransform == null)
            {
                break;
            }
            obTransform.Rotate((Vector3.forward * Time.deltaTime) * 400);
            obTransform.position = Vector3.Lerp(start, end, t);
            yield return 0;
        }
        if (act != null)
        {
            act();
        }
        if (act2 != null)
        {
            act2();
        }
    }

	/// <summary>
	/// Moves in world space at speed units per second, with no null check and no callback. If start
	/// equals end, the distance is 0 and, with a positive speed, the rate becomes infinite; the
	/// first frame then lands on end because Vector3.Lerp clamps t to 1.
	/// </summary>
	public IEnumerator moveToSimple(Transform obTransform, Vector3 end, float speed)
    {
        Vector3 start = obTransform.position;
        float rate = (1f / Vector3.Distance(start, end)) * speed;
        float t = 0;
        StopCoroutine("moveTo");
		while (t < 1)
        {
            t += Time.deltaTime * rate;
            obTransform.position = Vector3.Lerp(start, end, t);
            yield return 0;
        }
    }

	/// <summary>
	/// Moves linearly in local space to end over time seconds, starting from the local position
	/// when the coroutine begins, and stops quietly if the transform is destroyed. 1 / time is
	/// float division because time is a float.
	/// </summary>
	public IEnumerator moveByTime(Transform obTransform, Vector3 end, float time)
	{
		Vector3 start = obTransform.localPosition;
		float t = 0;
		while (t < 1)
		{
            if (obTransform == null)
            {
                yield break;
            }
			t += Time.deltaTime * (1 / time);
			obTransform.localPosition = Vector3.Lerp(start, end, t);
            yield return 0;
		}
	}

	/// <summary>
	/// Each frame slerps from the current rotation toward end by the eased factor 1 - cos(t·π/2),
	/// so the remaining angle shrinks faster than the easing alone. After speed seconds the factor
	/// reaches 1 and the rotation lands on end; speed is therefore a duration in seconds.
	/// </summary>
	public IEnumerator rotateTo(Transform obRotate, Quaternion end, float speed)
	{
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime * (1f / speed);
			obRotate.localRotation = Quaternion.Slerp(obRotate.rotation, end, 1f - Mathf.Cos(t * Mathf.PI * 0.5f));
			yield return 0;
		}
	}

	/// <summary>
	/// Moves from the given start, not from the current position, to end in local space over timer
	/// seconds, so the object snaps to start on the first frame.
	/// </summary>
	public IEnumerator Slide(Transform obTransform, Vector3 start, Vector3 end, float timer)
    {
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime * (1f / timer);
            if (obTransform == null)
            {
                break;
            }
			obTransform.localPosition = Vector3.Lerp(start, end, t);
			yield return 0;
		}
    }

    /// <summary>
    /// Same as the plain Slide; endAction runs after the loop even when the transform was destroyed
    /// and the loop broke early.
    /// </summary>
    public IEnumerator Slide(Transform obTransform, Vector3 start, Vector3 end, float timer, Action endAction)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            if (obTransform == null)
            {
                break;
            }
            obTransform.localPosition = Vector3.Lerp(start, end, t);
            yield return 0;
        }
        if(endAction != null)
        {
            endAction();
        }
    }

	/// <summary>
	/// Moves along one axis by end units from start (start.y for VERT, start.x for HOR) with the
	/// ease 1 - cos(t·π/2). Only that local coordinate is rewritten each frame, so other code can
	/// move the other axes at the same time. Example: start.y 100 and end 50 give about 100 +
	/// 50·0.29 ≈ 114.6 at half time. With SIDE.None nothing moves, but the loop still lasts timer
	/// seconds.
	/// </summary>
	public IEnumerator SlideOffSet(Transform obTransform, Vector3 start, float end, float timer, SIDE side)
	{
		float t = 0;
		while (t < 1)
        {
            if (obTransform == null)
            {
                yield break;
            }
			t += Time.deltaTime * (1f / timer);
			
			if(side == SIDE.VERT)
				obTransform.localPosition = new Vector3(obTransform.localPosition.x, Mathf.Lerp(start.y, start.y + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.z);
			else if(side == SIDE.HOR)
				obTransform.localPosition = new Vector3(Mathf.Lerp(start.x, start.x + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.y, obTransform.localPosition.z);
            yield return true;
		}
	}

	/// <summary>
	/// Runs the four-argument SlideOffSet as a coroutine of this component, so the slide measures
	/// its offset from the transform's local position at this moment and stops only with this
	/// component's object.
	/// </summary>
	public void SlideOffSetFunc(Transform obTransform, float end, float timer, SIDE side)
	{
		StartCoroutine(SlideOffSet(obTransform, end, timer, side));
	}

	/// <summary>
	/// Runs the four-argument Slide as a coroutine of this component.
	/// </summary>
	public void SlideFunc(Transform obTransform, Vector3 start, Vector3 end, float timer)
	{
		StartCoroutine(Slide(obTransform, start, end, timer));
	}



    /// <summary>
    /// Same eased one-axis offset as the overload that takes start, but start is read from the
    /// transform's local position when the coroutine begins.
    /// </summary>
    public IEnumerator SlideOffSet(Transform obTransform, float end, float timer, SIDE side)
    {
        if (obTransform == null)
        {
            yield break;
        }
        float t = 0;
        Vector3 start = obTransform.localPosition;

        while (t < 1)
        {
            if (obTransform == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);

            if (side == SIDE.VERT)
                obTransform.localPosition = new Vector3(obTransform.localPosition.x, Mathf.Lerp(start.y, start.y + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.z);
            else if (side == SIDE.HOR)
                obTransform.localPosition = new Vector3(Mathf.Lerp(start.x, start.x + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.y, obTransform.localPosition.z);
            yield return true;
        }
    }

    /// <summary>
    /// Offset slide that can destroy the object afterwards; the Destroy is reached only when the
    /// loop completes, because a destroyed transform leaves earlier through yield break.
    /// </summary>
    public IEnumerator SlideOffSet(Transform obTransform, float end, float timer, SIDE side, OBJSTATE objState)
    {
        if (obTransform == null)
        {
            yield break;
        }
        float t = 0;
        Vector3 start = obTransform.localPosition;

        while (t < 1)
        {
            if (obTransform == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);

            if (side == SIDE.VERT)
                obTransform.localPosition = new Vector3(obTransform.localPosition.x, Mathf.Lerp(start.y, start.y + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.z);
            else if (side == SIDE.HOR)
                obTransform.localPosition = new Vector3(Mathf.Lerp(start.x, start.x + end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), obTransform.localPosition.y, obTransform.localPosition.z);
            yield return true;
        }

        if (objState == OBJSTATE.Destroy)
        {
            Destroy(obTransform.gameObject);
        }
    }

    /// <summary>
    /// Unlike the offset slides, end here is an absolute coordinate: for HOR it replaces x of the
    /// starting local position, otherwise y. timer acts as a speed, rate = timer / distance, so
    /// start y 0, end 300 and timer 600 give rate 2 and a 0.5 s move.
    /// </summary>
    public IEnumerator SlideOffSetSpeed(Transform obTransform, float end, float timer, SIDE side)
    {
        if (obTransform == null)
        {
            yield break;
        }
        float t = 0;
        Vector3 start = obTransform.localPosition;
        Vector3 endPos = new Vector3(0, 0, 0);
        if (side == SIDE.HOR)
            endPos = new Vector3(end, start.y, start.z);
        else
            endPos = new Vector3(start.x, end, start.z);

        float rate = (1f / Vector3.Distance(start, endPos)) * timer;

        while (t < 1)
        {
            if (obTransform == null)
            {
                yield break;
            }
            t += Time.deltaTime * rate;

            if (side == SIDE.VERT && obTransform != null)
                obTransform.position = Vector3.Lerp(start, endPos, t);
            yield return true;
        }
    }

    /// <summary>
    /// Slides to an absolute coordinate in world space at timer units per second; the end position
    /// changes x for HOR and y otherwise, taken from the world position at the start. If the
    /// transform is destroyed, the loop keeps running until t reaches 1 and only skips the writes.
    /// </summary>
    public IEnumerator SlideSpeed(Transform obTransform, float end, float timer, SIDE side)
    {
        float t = 0;
        Vector3 start = obTransform.position;
        Vector3 endPos = new Vector3(0, 0, 0);
        if (side == SIDE.HOR)
            endPos = new Vector3(end, start.y, start.z);
        else
            endPos = new Vector3(start.x, end, start.z);

        float rate = (1f / Vector3.Distance(start, endPos)) * timer;

        while (t < 1)
        {
            t += Time.deltaTime * rate;

            if (side == SIDE.VERT && obTransform != null)
                obTransform.position = Vector3.Lerp(start, endPos, t);
            yield return true;
        }
    }

    /// <summary>
    /// Moves in world space from the current position to end at timer units per second. VERT and
    /// HOR follow the same straight line, while None leaves the object in place for the duration.
    /// </summary>
    public IEnumerator SlideSpeed(Transform obTransform, Vector3 end, float timer, SIDE side)
    {
        float t = 0;
        Vector3 start = obTransform.position;
        float rate = (1f / Vector3.Distance(start, end)) * timer;

        while (t < 1)
        {
            t += Time.deltaTime * rate;

            if (side == SIDE.VERT && obTransform != null)
                obTransform.position = Vector3.Lerp(start, end, t);
            else if (side == SIDE.HOR && obTransform != null)
                obTransform.position = Vector3.Lerp(start, end, t);
            yield return true;
        }
    }

    /// <summary>
    /// Same as the previous overload, but from a caller-given start, so the object snaps to start
    /// on the first frame.
    /// </summary>
    public IEnumerator SlideSpeed(Transform obTransform, Vector3 start, Vector3 end, float timer, SIDE side)
    {
        float t = 0;
		float rate = (1f / Vector3.Distance(start, end)) * timer;
		
        while (t < 1)
        {
            t += Time.deltaTime * rate;
			
			if(side == SIDE.VERT && obTransform != null)
				obTransform.position = Vector3.Lerp(start, end, t);
			else if(side == SIDE.HOR && obTransform != null)
				obTransform.position = Vector3.Lerp(start, end, t);
			yield return true;
        }
    }

    public IEnumerator cameraFade()
    {
        yield return 0;
    }
	
	/// <summary>
	/// Activates the sprite, then eases its alpha from start to end over timer seconds while
	/// forcing its RGB to black (0, 0, 0); with on = false it is deactivated at the end. Example:
	/// start 0 and end 1 give alpha ≈ 0.29 at half time.
	/// </summary>
	public IEnumerator fade(tk2dSprite objSpr, float start, float end, float timer, bool on)
    {
        
        GameObject obj = objSpr.gameObject;
		obj.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(0,0,0, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }
		if(on == false)
			obj.SetActive(false);
    }

    /// <summary>
    /// Eases alpha from the sprite's current alpha to end while keeping its RGB; the sprite is
    /// activated first and, when on is false, deactivated afterwards.
    /// </summary>
    public IEnumerator fade(tk2dSprite objSpr, float end, float timer, bool on)
    {

        GameObject obj = objSpr.gameObject;
        float start = objSpr.color.a;
        obj.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }
        if (on == false)
            obj.SetActive(false);
    }

    /// <summary>
    /// Instantly sets the sprite to black with alpha end. The one-frame yield comes before the
    /// optional deactivation, so with on = false the sprite stays active for one more frame.
    /// </summary>
    public IEnumerator fade(tk2dSprite objSpr, float end, bool on)
    {

        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        objSpr.color = new Color(0,0,0,end);
        yield return true;

        if (on == false)
            obj.SetActive(false);
    }

    /// <summary>
    /// Eases alpha from the current value to end while keeping RGB. SetActiveRecursively switches
    /// every child as well, unlike the SetActive calls elsewhere in this class.
    /// </summary>
    public IEnumerator fade(tk2dBaseSprite objSpr, float end, float timer, FADESTATE fadeState)
    {
        GameObject obj = objSpr.gameObject;
        float a = objSpr.color.a;
        
        float t = 0;
        if (fadeState == FADESTATE.Activate)
        {
            obj.SetActiveRecursively(true);
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

        if (fadeState == FADESTATE.Destroy)
        {
            Destroy(obj);
        }
        else if (fadeState == FADESTATE.Deactivate)
        {
            obj.SetActiveRecursively(false); 
        }
    }

    /// <summary>
    /// Eases only the green channel from its current value to colEnd; the other channels are
    /// overwritten every frame with the fixed values R = 0, B = 1 and A = 0.2, whatever the sprite
    /// had before.
    /// </summary>
    public IEnumerator colorChangeG(tk2dSlicedSprite spr, float colEnd, float timer)
    {
        Color colStart = spr.color;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            spr.color = new Color(0,
                                 Mathf.Lerp(colStart.g, colEnd, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)), 1,0.2f);
            yield return true;
        }
    }
    /// <summary>
    /// Blue counterpart of colorChangeG: eases blue to colEnd while writing R = 1, G = 0 and A =
    /// 0.2 every frame.
    /// </summary>
    public IEnumerator colorChangeB(tk2dSlicedSprite spr, float colEnd, float timer)
    {
        Color colStart = spr.color;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            spr.color = new Color(1,0,
                                 Mathf.Lerp(colStart.b, colEnd, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),0.2f);
            yield return true;
        }
    }
	/// <summary>
	/// Changes colour by linear Color.Lerp from the sprite's colour at the start to col over timer
	/// seconds, and stops silently if the sprite is destroyed.
	/// </summary>
	public IEnumerator colorChange(tk2dBaseSprite spr, Color col, float timer)
    {
        Color colStart = spr.color;
        
        float t = 0;
        while (t < 1)
        {
            if (spr == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            spr.color = Color.Lerp(colStart, col, t);
            yield return true;
        }
    }

    public IEnumerator _colorChange(ParticleSystem.Particle p, Color col, float timer)
    {
		
        Color colStart = p.color;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            p.color =   Color.Lerp(colStart, col, t);
            yield return true;
        }
    }

	/// <summary>
	/// Linear colour change that calls act only when the change completes; a destroyed sprite
	/// leaves through yield break, so act is skipped.
	/// </summary>
	public IEnumerator colorChange(tk2dBaseSprite spr, Color col, float timer, Action act)
    {
        Color colStart = spr.color;
        
        float t = 0;
        while (t < 1)
        {
            if (spr == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            spr.color = Color.Lerp(colStart, col, t);
            yield return true;
        }

        if (act != null)
        {
            act();
        }
    }

    /// <summary>
    /// Blinks from the start colour to col1 and back while the object is active, timer seconds per
    /// half. The string "null" opts out of the stop flag; any other name is registered in
    /// boolActions as true, and setting that entry to false from outside ends the blink on the next
    /// frame. With oneShot the loop ends after one cycle, and on exit the name is removed from
    /// boolActions.
    /// </summary>
    public IEnumerator colorBlink(tk2dBaseSprite spr, Color col1, float timer, bool oneShot, string boolName)
    {
        Color colStart = spr.color;
        GameObject o = spr.gameObject;

        float t = 0;
        if (boolName != "null")
        {
            // Removing the entry first lets a new blink reuse a name that an older one still
            // holds. Both blinks then watch the same entry, and whichever ends first removes it,
            // after which the other can no longer be stopped through the flag.
            if (boolActions.ContainsKey(boolName))
            {
                boolActions.Remove(boolName);
            }
            boolActions.Add(boolName, true);
        }
        while (o.active)
        {
            // A missing key means keep going, so a blink started with "null" ends only by
            // deactivation or oneShot.
            if (boolActions.ContainsKey(boolName) && !boolActions[boolName])
                break;
            if (t < (1f / 2f))
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(colStart, col1, t);
            }
            else if (t > (1f / 2f) && t < 1)
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col1, colStart, t);
            }
            else if (t >= 1)
            {
                if (!oneShot)
                {
                    t = 0;
                }
                else
                {
                    break;
                }
            }
            yield return true;
        }
        // Dictionary.Remove returns false for an absent key, so the "null" case needs no guard
        // here.
        boolActions.Remove(boolName);
    }



    /// <summary>
    /// Stop flags for the named colorBlink overloads: a blink writes true under its name, callers
    /// write false to stop it, and the blink removes the entry when it ends.
    /// </summary>
    public Dictionary<string, bool> boolActions = new Dictionary<string, bool>();

    /// <summary>
    /// Runs a named blink between col0 and col1 that ends when the object is destroyed or its flag
    /// turns false, then eases back to col0. Without oneShot, t resets after reaching 2, so a cycle
    /// lasts 2·timer seconds. With oneShot, once t reaches 2 it neither repeats nor stops by itself
    /// while its flag is true: it holds until the flag is set false or the entry disappears; with
    /// "null" it ends at that point.
    /// </summary>
    public IEnumerator colorBlink(tk2dBaseSprite spr, Color col0, Color col1, float timer, bool oneShot, string boolName)
    {
        GameObject o = spr.gameObject;

        float t = 0;

        if (boolName != "null")
        {
            if (boolActions.ContainsKey(boolName))
            {
                boolActions.Remove(boolName);
            }
            boolActions.Add(boolName, true);
            print(boolName);
        }
        while (true)
        {
            if (o == null)
            {
                break;
            }
            
            if (boolActions.ContainsKey(boolName) && !boolActions[boolName])
                break;

            t += Time.deltaTime * (1f / timer);
            if (t < 1)
            {
                spr.color = Color.Lerp(col0, col1, t / (1f / 2f));
            }
            else if (t >= 1 && t < 2)
            {
                
                spr.color = Color.Lerp(col1, col0, t / (1f / 2f));
            }
            else if (t >= 2)
            {
                if (!oneShot)
                {
                    t = 0;
                }
                else
                {
                    if (boolActions.ContainsKey(boolName))
                    {
                        if (!boolActions[boolName])
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                
            }
            yield return true;
        }
        
        // The closing ease starts from whatever colour the loop left and always lasts 0.6 s (rate
        // 1/0.6 per second), whatever timer is.
        t = 0;
        Color colStart = spr.color;
        while (t < 1)
        {
            t += Time.deltaTime * (1f/0.6f);
            spr.color = Color.Lerp(colStart, col0, t);
            yield return true;
        }

    }
	
    /// <summary>
    /// Unnamed blink col0 → col1 → col0, timer seconds per half, repeating until the object is
    /// destroyed or deactivated, or stopping after one cycle with oneShot; the colour is then set
    /// exactly to col0.
    /// </summary>
    public IEnumerator colorBlink(tk2dBaseSprite spr, Color col0, Color col1, float timer, bool oneShot)
    {
        GameObject o = spr.gameObject;

        float t = 0;
        StopCoroutine("colorBlink");
        while (true)
        {
            if (o == null)
            {
                break;
            }
            if (!o.active)
            {
                break;
            }
            if (t < (1f / 2f))
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col0, col1, t);
            }
            else if (t > (1f / 2f) && t < 1)
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col1, col0, t);
            }
            else if (t >= 1)
            {
                if (!oneShot)
                {
                    t = 0;
                }
                else
                {
                    break;
                }
                
            }
            yield return true;
        }

        spr.color = col0;
        
    }

    /// <summary>
    /// Text-mesh blink: eases col0 to col1 over timer seconds, holds col1 for duratation seconds,
    /// eases back over timer and snaps to col0. Without oneShot it repeats by starting a fresh copy
    /// of itself, so once that copy is started, stopping the coroutine from the first call no
    /// longer affects the blink. Example: timer 0.25 and duratation 1 give a cycle of about 1.5 s.
    /// </summary>
    public IEnumerator colorBlink(tk2dTextMesh spr, Color col0, Color col1, float timer, float duratation, bool oneShot)
    {
        GameObject o = spr.gameObject;

        float t = 0;
        while (t < 1)
        {
            if (o == null)
            {
                break;
            }
            t += Time.deltaTime * (1f / timer);
            spr.color = Color.Lerp(col0, col1, t);
            
            spr.Commit();
          
            yield return true;
            
        }
        yield return new WaitForSeconds(duratation);
        t = 0;
        while (t < 1)
        {
            if (o == null)
            {
                break;
            }
            t += Time.deltaTime * (1f / timer);
            spr.color = Color.Lerp(col1, col0, t);
           
            spr.Commit();  
            
            yield return true; 
        }


        spr.color = col0;
       
        spr.Commit();

        if (!oneShot)
        {
            StartCoroutine(colorBlink(spr, col0, col1, timer, duratation, oneShot));
        }
        yield break;
    }

    /// <summary>
    /// Same unnamed blink, but with no activity check, so it keeps running on a deactivated object.
    /// When it ends, by destruction or after one cycle with oneShot, the colour is set to col0 and
    /// act runs.
    /// </summary>
    public IEnumerator colorBlink(tk2dBaseSprite spr, Color col0, Color col1, float timer, bool oneShot, Action act)
    {
        GameObject o = spr.gameObject;

        float t = 0;
        StopCoroutine("colorBlink");
        while (true)
        {
            if (o == null)
            {
                break;
            }
            if (t < (1f / 2f))
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col0, col1, t);
            }
            else if (t > (1f / 2f) && t < 1)
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col1, col0, t);
            }
            else if (t >= 1)
            {
                if (!oneShot)
                {
                    t = 0;
                }
                else
                {
                    break;
                }

            }
            yield return true;
        }
        spr.color = col0;
        if (act != null)
        {
            act();
        }
        
    }

    /// <summary>
    /// Pulses only the alpha between _from and _to, with the RGB frozen at the sprite's values at
    /// the start, timer seconds per half, until the object is destroyed or deactivated; there is no
    /// one-shot mode.
    /// </summary>
    public IEnumerator alphaBlink(tk2dBaseSprite spr, float _from, float _to, float timer)
    {
        Color colStart = new Color(spr.color.r, spr.color.g, spr.color.b, _from), col1 = new Color(spr.color.r, spr.color.g, spr.color.b, _to);
        
        GameObject o = spr.gameObject;

        float t = 0;
        while (true)
        {
            if(o == null)
            {
                yield break;
            }
            if (!o.active)
            {
                yield break;
            }
            if (t < (1f / 2f))
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(colStart, col1, t);
            }
            else if (t > (1f / 2f) && t < 1)
            {
                t += Time.deltaTime * ((1f / 2f) / timer);
                spr.color = Color.Lerp(col1, colStart, t);
            }
            else if (t >= 1)
            {
                t = 0;
            }
            yield return true;
        }
    }

	/// <summary>
	/// Linear colour change for a text mesh with a Commit every frame; unlike the sprite version,
	/// it does not check for a destroyed text.
	/// </summary>
	public IEnumerator colorChange(tk2dTextMesh spr, Color col, float timer)
    {
        Color colStart = spr.color;
       
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            spr.color = Color.Lerp(colStart, col, t);
			spr.Commit();
            yield return true;
        }
    }

    /// <summary>
    /// Eases alpha from start to end while keeping RGB, then calls act; act also runs when the
    /// object was destroyed and the loop broke early.
    /// </summary>
    public IEnumerator alpha(tk2dBaseSprite objSpr, float start, float end, float timer, Action act)
    {
        float t = 0;
        GameObject ob = objSpr.gameObject;
        while (t < 1)
        {
            if (ob == null)
            {
                break;
            }
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

        if(act != null)
        {
            act();
        }
    }

    /// <summary>
    /// Eases alpha from the sprite's current value to end; a destroyed object ends the coroutine
    /// without further writes.
    /// </summary>
    public IEnumerator alpha(tk2dBaseSprite objSpr, float end, float timer)
    {
        float t = 0;
        float startAlpha = objSpr.color.a;
        GameObject o = objSpr.gameObject;
        while (t < 1)
        {
            if (o == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(startAlpha, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }
    }

    /// <summary>
    /// With on = true an inactive object is switched on before the fade; with on = false the object
    /// is left as it is during the fade and switched off afterwards. Example: start 1, end 0 and
    /// timer 0.4 give alpha ≈ 0.71 after 0.2 s.
    /// </summary>
    public IEnumerator alpha(tk2dBaseSprite objSpr, float start, float end, float timer, bool on)
    {
        
        float t = 0;
        GameObject ob = objSpr.gameObject;

        if (on && !ob.active)
        {
            ob.SetActive(true);
        }
        while (t < 1)
        {
            if(objSpr == null)
            {
                yield break;
            }
			t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
			yield return true;
        }
        
        if(on == false)
            ob.SetActive(false);
    }

    /// <summary>
    /// Eases a tk2dSprite's alpha from its current value; it does not change whether the object is
    /// active.
    /// </summary>
    public IEnumerator alpha(tk2dSprite objSpr, float end, float timer)
    {
        float t = 0;
        
        float a = objSpr.color.a;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return null;
        }

    }

    /// <summary>
    /// Like the previous overload, plus on: true activates an inactive object first, false
    /// deactivates it after the fade.
    /// </summary>
    public IEnumerator alpha(tk2dSprite objSpr, float end, float timer, bool on)
    {
        float t = 0;
        GameObject ob = objSpr.gameObject;

        float a = objSpr.color.a;
        if (on && !ob.active)
        {
            ob.SetActive(true);
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

        if (on == false)
            ob.SetActive(false);
    }

    /// <summary>
    /// Eases a sliced sprite's alpha from start to end over timer seconds without touching whether
    /// the object is active.
    /// </summary>
    public IEnumerator alpha(tk2dSlicedSprite objSpr, float start, float end, float timer)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }
    }

    /// <summary>
    /// Sliced-sprite fade from start to end with the same on rules: activate an inactive object
    /// first when true, deactivate at the end when false.
    /// </summary>
    public IEnumerator alpha(tk2dSlicedSprite objSpr, float start, float end, float timer, bool on)
    {
        float t = 0;
        GameObject ob = objSpr.gameObject;

        if (on && !ob.active)
        {
            ob.SetActive(true);
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

        if (on == false)
            ob.SetActive(false);
    }

    /// <summary>
    /// Sliced-sprite fade from the current alpha to end with the same activation rules as the
    /// overload above.
    /// </summary>
    public IEnumerator alpha(tk2dSlicedSprite objSpr, float end, float timer, bool on)
    {
        float t = 0;
        GameObject ob = objSpr.gameObject;

        float a = objSpr.color.a;
        if (on && !ob.active)
        {
            ob.SetActive(true);
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

        if (on == false)
            ob.SetActive(false);
    }

    /// <summary>
    /// Sliced-sprite fade from the current alpha to end; it does not change whether the object is
    /// active.
    /// </summary>
    public IEnumerator alpha(tk2dSlicedSprite objSpr, float end, float timer)
    {
        float t = 0;
        float a = objSpr.color.a;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

    }

    /// <summary>
    /// Eases an animated sprite's alpha from start to end over timer seconds.
    /// </summary>
    public IEnumerator alpha(tk2dAnimatedSprite objSpr, float start, float end, float timer)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }
    }

    /// <summary>
    /// Eases an animated sprite's alpha from its current value to end.
    /// </summary>
    public IEnumerator alpha(tk2dAnimatedSprite objSpr, float end, float timer)
    {
        float t = 0;
        float a = objSpr.color.a;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(
                        objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return true;
        }

    }

    /// <summary>
    /// Always activates the text first, then eases the alpha of color and, when useGradient is set,
    /// of color2 as well, so both ends of a gradient fade together; on = false deactivates the text
    /// at the end.
    /// </summary>
    public IEnumerator alpha(tk2dTextMesh objSpr, float start, float end, float timer, bool on)
    {
        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            if (objSpr == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            if (objSpr.useGradient)
                objSpr.color2 = new Color(objSpr.color2.r, objSpr.color2.g, objSpr.color2.b, Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.Commit();

            yield return true;
        }
        if (on == false)
            obj.SetActive(false);
    }

    /// <summary>
    /// Same as the previous overload, but starting from the current alpha of color; color2 is eased
    /// from that same value, not from its own alpha.
    /// </summary>
    public IEnumerator alpha(tk2dTextMesh objSpr, float end, float timer, bool on)
    {
        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        float a = objSpr.color.a, t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            if (objSpr.useGradient)
                objSpr.color2 = new Color(objSpr.color2.r, objSpr.color2.g, objSpr.color2.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.Commit();
           
            yield return true;
        }
        if (on == false)
            obj.SetActive(false);
    }

    /// <summary>
    /// Fade used by BlinkText: activates the text, then eases both color and color2 from start to
    /// end whatever useGradient says. It aborts as soon as the object is destroyed or deactivated,
    /// and in that case skips the on = false deactivation.
    /// </summary>
    public IEnumerator alphaT(tk2dTextMesh objSpr, float start, float end, float timer, bool on = true)
    {
        if (objSpr == null)
        {
            yield break;
        }
        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        float a = start;
        
        float t = 0;
        while (t < 1)
        {
            // !obj uses Unity's overloaded bool conversion, so a destroyed object counts as
            // missing here.
            if (!obj || !obj.active)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.color2 = new Color(objSpr.color2.r, objSpr.color2.g, objSpr.color2.b, Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.Commit();

            yield return true;
        }
        if (on == false)
            obj.SetActive(false);
    }


    /// <summary>
    /// Eases the text's alpha from its current value to end. Here on = true means destroy the
    /// object afterwards, the reverse sense of on in the alpha overloads, where false switches the
    /// object off.
    /// </summary>
    public IEnumerator alphaDestroy(tk2dTextMesh objSpr, float end, float timer, bool on)
    {
        GameObject obj = objSpr.gameObject;
        float a = objSpr.color.a;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b,
                                     Mathf.Lerp(a, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.Commit();
        
            yield return true;
        }
        if (on == true)
            Destroy(obj);
    }

    /// <summary>
    /// Same as the previous overload, but starting from an explicit alpha.
    /// </summary>
    public IEnumerator alphaDestroy(tk2dTextMesh objSpr, float start, float end, float timer, bool on)
    {
        GameObject obj = objSpr.gameObject;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b,
                                     Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            objSpr.Commit();

            yield return true;
        }
        if (on == true)
            Destroy(obj);
    }

    /// <summary>
    /// Sets the alpha at once; with on = false the object is switched off before the single-frame
    /// yield, unlike the instant fade overload, which waits a frame first.
    /// </summary>
    public IEnumerator alpha(tk2dSprite objSpr, float end, bool on)
    {
        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, end);
       
        if (on == false)
            obj.SetActive(false);
        yield return true;
    }

    /// <summary>
    /// Sets a text mesh's alpha at once and commits it before the optional deactivation.
    /// </summary>
    public IEnumerator alpha(tk2dTextMesh objSpr, float end, bool on)
    {
        GameObject obj = objSpr.gameObject;
        obj.SetActive(true);
        objSpr.color = new Color(objSpr.color.r, objSpr.color.g, objSpr.color.b, end);
        objSpr.Commit();
        if (on == false)
            obj.SetActive(false);
        yield return true;
    }

	/// <summary>
	/// Moves the object to layer 15, then sends it in a straight world-space line at timer units
	/// per second while spinning about z at 1000°/s, and destroys it on arrival. If the object is
	/// destroyed on the way, the coroutine ends without another Destroy.
	/// </summary>
	public IEnumerator throwAmmo(Transform obTransform, Vector3 end, float timer)
	{
		obTransform.gameObject.layer = 15;
		Vector3 start = obTransform.position;
        float rate = (1f / Vector3.Distance(start, end)) * timer;
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * rate;
            if (obTransform == null)
            {
                yield break;
            }
            obTransform.Rotate(new Vector3(0, 0, 1000) * Time.deltaTime);
            obTransform.position = Vector3.Lerp(start, end, t);
            yield return 0;
        }
		if(obTransform != null)
			Destroy(obTransform.gameObject);
	}

    /// <summary>
    /// Spins about z at speed degrees per second, independent of frame rate, for as long as the
    /// object stays active; deactivating the object is the only way this loop ends by itself.
    /// </summary>
    public IEnumerator rotateSprite(tk2dSprite selfSprite, float speed)
    {
        Transform selfTransform = selfSprite.transform;
        GameObject self = selfSprite.gameObject;
        while(self.active)
        {
            selfTransform.Rotate(new Vector3(0,0,1) * speed * Time.deltaTime);
            yield return 0;
        }
    }

    /// <summary>
    /// Turns toward the absolute z angle ang by slerping from the current rotation with the eased
    /// factor each frame; after timer seconds the factor reaches 1 and the rotation equals the
    /// target. Example: ang 90 ends at a 90° z rotation wherever it started.
    /// </summary>
    public IEnumerator rotateSprite(tk2dBaseSprite selfSprite, float ang, float timer)
    {
        Transform selfTransform = selfSprite.transform;
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            
            Quaternion target = Quaternion.Euler(0, 0, ang);

            selfTransform.rotation = Quaternion.Slerp(selfTransform.rotation, target, 1f - Mathf.Cos(t * Mathf.PI * 0.5f));
            
            yield return 0;
        }
    }

	/// <summary>
	/// Eases the tk2dSprite's scale on all three axes to end. The object must carry a tk2dSprite,
	/// because GetComponent returns null otherwise and the scale read then throws. The object is
	/// activated before the tween and, when on is false, deactivated afterwards.
	/// </summary>
	public IEnumerator ScaleSprite(GameObject ob, float end, float timer, bool on)
	{
        if (ob == null)
        {
            yield break;
        }
        if (on && !ob.active)
        {
            ob.SetActive(true);
        }
		tk2dSprite obSprite = ob.GetComponent<tk2dSprite>();
		Vector3 startScale = obSprite.scale;
		ob.SetActive(true);
		float t = 0;
		while(t < 1)
		{
            if (ob == null)
            {
                yield break;
            }
			t += Time.deltaTime * (1f / timer);
			obSprite.scale = new Vector3(
					Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
					Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
					Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
			yield return 0;
		}
		
		if(on == false)
			ob.SetActive(false);
		
	}

    /// <summary>
    /// Eased uniform scale of the object's tk2dSprite, with no activation handling and no null
    /// checks.
    /// </summary>
    public IEnumerator ScaleSprite(GameObject ob, float end, float timer)
    {
        tk2dSprite obSprite = ob.GetComponent<tk2dSprite>();
        Vector3 startScale = obSprite.scale;
        
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }

    }

    /// <summary>
    /// Same scale tween, then calls act with the GameObject that was scaled.
    /// </summary>
    public IEnumerator ScaleSprite(GameObject ob, float end, float timer, Action<GameObject> act)
    {
        tk2dSprite obSprite = ob.GetComponent<tk2dSprite>();
        Vector3 startScale = obSprite.scale;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }

        if (act != null)
        {
            act(ob);
        }

    }

	/// <summary>
	/// Changes only the sliced sprite's width (dimensions.x), linearly from its current value to
	/// end over timer seconds, keeping the height. At the end, Deactivate switches the object off
	/// and act runs after that; a destroyed sprite ends the coroutine with neither.
	/// </summary>
	public IEnumerator ScaleSpriteSide(tk2dSlicedSprite obSprite, float end, float timer, Action act, OBJSTATE objState)
	{
		float dimX = obSprite.dimensions.x;
		float t = 0;
		while(t < 1)
		{
			if(obSprite == null)
			{
				yield break;
			}
			t += Time.deltaTime * (1f / timer);
			obSprite.dimensions = new Vector2(Mathf.Lerp(dimX, end, t), obSprite.dimensions.y);
			yield return 0;
		}
		if(objState == OBJSTATE.Deactivate)
		{
			obSprite.gameObject.SetActive(false);
		}
        if (act != null)
            act();
	}

    /// <summary>
    /// Width tween without a callback; Deactivate is the only end state it handles.
    /// </summary>
    public IEnumerator ScaleSpriteSide(tk2dSlicedSprite obSprite, float end, float timer, OBJSTATE objState)
    {
        float dimX = obSprite.dimensions.x;
        float t = 0;
        base.StopCoroutine("ScaleSpriteSide");
        while (t < 1)
        {
            if (obSprite == null)
            {
                yield break;
            }
            t += Time.deltaTime * (1f / timer);
            obSprite.dimensions = new Vector2(Mathf.Lerp(dimX, end, t), obSprite.dimensions.y);
            yield return 0;
        }
        if (objState == OBJSTATE.Deactivate)
        {
            obSprite.gameObject.SetActive(false);
        }

    }

	/// <summary>
	/// Animates the clipped sprite's top-right clip corner: HOR lerps its x from the current clip
	/// width to end, VERT lerps its y from the current clip height, and the other coordinate is set
	/// to the current width or height. ForceBuild rebuilds the mesh each frame so the new clip
	/// shows. Here act runs before the optional deactivation, the reverse of the sliced version.
	/// </summary>
	public IEnumerator ScaleSpriteSide(tk2dClippedSprite obSprite, float end, float timer, Action act, OBJSTATE objState, SIDE side)
	{
		float dimX = obSprite.ClipRect.width;
		float dimY = obSprite.ClipRect.height;
		float t = 0;
        base.StopCoroutine("ScaleSpriteSide");
		while(t < 1)
		{
			if(obSprite == null)
			{
				yield break;
			}
			t += Time.deltaTime * (1f / timer);
			if(side == SIDE.HOR)
				obSprite._clipTopRight = new Vector2(Mathf.Lerp(dimX, end, t), dimY);
			else if(side == SIDE.VERT)
				obSprite._clipTopRight = new Vector2(dimX, Mathf.Lerp(dimY, end, t));
			obSprite.ForceBuild();
			yield return 0;
		}
		if ( act != null )
			act();
		if(objState == OBJSTATE.Deactivate)
		{
			obSprite.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Eases the scale to end while keeping mirroring: an axis that starts negative gets -end as
    /// its target. Example: start (-1, 1, 1) and end 2 give the target (-2, 2, 2). z always eases
    /// to plain end, and Destroy removes the object afterwards.
    /// </summary>
    public IEnumerator ScaleSprite(tk2dBaseSprite obSprite, float end, float timer, OBJSTATE objState)
    {
        
        Vector3 startScale = obSprite.scale;
        float t = 0;
        float xMod = end, yMod = end;
        if (startScale.x < 0)
        {
            xMod *= -1;
        }
        if(startScale.y < 0)
        {
            yMod *= -1;
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    Mathf.Lerp(startScale.x, xMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, yMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }
        if (objState == OBJSTATE.Destroy)
        {
            Destroy(obSprite.gameObject);
        }
        yield return true;

    }

    /// <summary>
    /// Same sign-preserving scale tween for a text mesh, committing the mesh every frame.
    /// </summary>
    public IEnumerator ScaleSprite(tk2dTextMesh obSprite, float end, float timer, OBJSTATE objState)
    {

        Vector3 startScale = obSprite.scale;
        float t = 0;
        float xMod = end, yMod = end;
        if (startScale.x < 0)
        {
            xMod *= -1;
        }
        if (startScale.y < 0)
        {
            yMod *= -1;
        }
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    Mathf.Lerp(startScale.x, xMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, yMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));

            obSprite.Commit();
            yield return 0;
        }
        if (objState == OBJSTATE.Destroy)
        {
            Destroy(obSprite.gameObject);
        }
        yield return true;
    }

    /// <summary>
    /// Sign-preserving scale tween from an explicit uniform start. z goes from 0.1 to end, and
    /// because the sign test looks at start, a negative start flips both the x and y targets.
    /// </summary>
    public IEnumerator ScaleSprite(tk2dBaseSprite obSprite,float start, float end, float timer, OBJSTATE objState = OBJSTATE.None)
    {

        Vector3 startScale = new Vector3(start, start, 0.1f);
        float t = 0;
        float xMod = end, yMod = end;
        if (startScale.x < 0)
        {
            xMod *= -1;
        }
        if (startScale.y < 0)
        {
            yMod *= -1;
        }
        while (t < 1)
        {

            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    Mathf.Lerp(startScale.x, xMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, yMod, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }
        if (objState == OBJSTATE.Destroy)
        {
            Destroy(obSprite.gameObject);
        }
        yield return true;

    }

    /// <summary>
    /// Eases only x to end; y stays at its start value and z is forced to 1 every frame.
    /// </summary>
    public IEnumerator ScaleSpriteX(tk2dSprite obSprite, float end, float timer)
	{
		Vector3 startScale = obSprite.scale;
		
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime * (1f / timer);
			obSprite.scale = new Vector3(
					Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
					startScale.y,
					1);
			yield return 0;
		}
		yield return true;
	}

    /// <summary>
    /// Eases only y to end; x stays at its start value and z is forced to 1 every frame.
    /// </summary>
    public IEnumerator ScaleSpriteY(tk2dSprite obSprite, float end, float timer)
    {
        Vector3 startScale = obSprite.scale;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obSprite.scale = new Vector3(
                    startScale.x,
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    1);
            
            yield return 0;
        }
        yield return true;

    }

    /// <summary>
    /// Scales y linearly at timer scale units per second: rate = timer / |end - start.y|, so y from
    /// 1 to 3 with timer 4 gives rate 2 and a 0.5 s tween.
    /// </summary>
    public IEnumerator ScaleSpriteYSpeed(tk2dSprite obSprite, float end, float timer)
    {
        Vector3 startScale = obSprite.scale;
        Vector3 endScale = new Vector3(obSprite.scale.x, end, obSprite.scale.z);
        float t = 0;

        float rate = (1f / Vector3.Distance(startScale, endScale)) * timer;
        
        while (t < 1)
        {
            
            t += Time.deltaTime * rate;
            
            obSprite.scale =
                
                Vector3.Lerp(startScale, endScale, t);

            yield return 0;
        }
        yield return true;

    }

	/// <summary>
	/// Eases a transform's localScale uniformly to end on all axes; the object is always activated
	/// first, and on = false deactivates it afterwards.
	/// </summary>
	public IEnumerator ScaleObject(Transform obTransform, float end, float timer, bool on)
	{
        GameObject ob = obTransform.gameObject;
		Vector3 startScale = obTransform.localScale;
		ob.SetActive(true);
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime * (1f / timer);
			obTransform.localScale = new Vector3(
					Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
					Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
					Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
			yield return 0;
		}
		
		if(on == false)
			ob.SetActive(false);
		
		yield return true;
	}

    /// <summary>
    /// Eases localScale x and y from start to end, leaving z unchanged.
    /// </summary>
    public IEnumerator ScaleObject(Transform obTransform, float start, float end, float timer, bool on)
    {
        GameObject ob = obTransform.gameObject;
        
        ob.SetActive(true);
        float t = 0;
        while(t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obTransform.localScale = new Vector3(
                    Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    obTransform.localScale.z);
            yield return 0;
        }

        if(on == false)
            ob.SetActive(false);

        yield return true;
    }

    /// <summary>
    /// GameObject form of the uniform localScale tween, with the same activation rules.
    /// </summary>
    public IEnumerator ScaleObject(GameObject ob, float end, float timer, bool on)
    {
        Transform obTransform = ob.transform;
        Vector3 startScale = obTransform.localScale;
        ob.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obTransform.localScale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }

        if (on == false)
            ob.SetActive(false);

        yield return true;
    }

    /// <summary>
    /// Uniform localScale tween that destroys the object at the end when objState is Destroy.
    /// </summary>
    public IEnumerator ScaleObject(GameObject ob, float end, float timer, OBJSTATE objState)
    {
        Transform obTransform = ob.transform;
        Vector3 startScale = obTransform.localScale;
        ob.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            obTransform.localScale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
            yield return 0;
        }

        if (objState == OBJSTATE.Destroy)
            Destroy(ob);

        yield return true;
    }

    /// <summary>
    /// Uniform scale tween on the tk2dSprite's own scale rather than the transform's localScale,
    /// with the same activation rules as ScaleObject.
    /// </summary>
    public IEnumerator tk2dScaleObject(GameObject ob, float end, float timer, bool on)
    {
        tk2dSprite obTransform = ob.GetComponent<tk2dSprite>();
        Vector3 startScale = obTransform.scale;
        ob.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);

            obTransform.scale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.z, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)));
           
            yield return 0;
        }

        if (on == false)
            ob.SetActive(false);

        yield return true;
    }

        

    /// <summary>
    /// Eases a text mesh's x and y scale from its current value to end, keeping z and committing
    /// every frame.
    /// </summary>
    public IEnumerator tk2dScaleText(tk2dTextMesh ob, float end, float timer)
    {
        Vector3 startScale = ob.scale;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            ob.scale = new Vector3(
                    Mathf.Lerp(startScale.x, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(startScale.y, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    ob.scale.z);
            ob.Commit();
            yield return 0;
        }

        yield return true;
    }

    /// <summary>
    /// Scales a text from start to end, as ShowText uses it; on = false deactivates the text when
    /// the tween ends.
    /// </summary>
    public IEnumerator tk2dScaleText(tk2dTextMesh ob, float start, float end, float timer, bool on)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * (1f / timer);
            ob.scale = new Vector3(
                    Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    Mathf.Lerp(start, end, 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f)),
                    ob.scale.z);
            ob.Commit();
            yield return 0;
        }

        if (!on)
            ob.gameObject.SetActive(false);

        yield return true;
    }

    /// <summary>
    /// Eases only the alpha of the colour property PropertyName on the particle renderer's material
    /// to the value to, linearly over timer seconds. Renderer.material gives this renderer its own
    /// material instance, so other objects sharing the material are not faded.
    /// </summary>
    public IEnumerator particleFade(ParticleSystem ps, float to, float timer, string PropertyName)
    {
        Color colStart = ps.renderer.material.GetColor(PropertyName);
        GameObject obj = ps.gameObject;
        float t = 0;

        if (obj == null)
        {
            yield break;
        }
        
        while (t < 1)
        {
            if (obj == null)
            {
                yield break;
            }

            t += Time.deltaTime * (1f / timer);
            ps.renderer.material.SetColor(PropertyName,
                                          Color.Lerp(colStart, new Color(colStart.r, colStart.g, colStart.b, to), t));
            yield return 0;
        }
    }

    /// <summary>
    /// Stores this instance in use when the component loads, before any Start method runs.
    /// </summary>
    void Awake()
    {
        use = this;
    }
    
    /// <summary>
    /// Points use back at this instance each time a scene finishes loading; if several instances
    /// receive the message, the last one to handle it wins.
    /// </summary>
    void OnLevelWasLoaded()
    {
        use = this;
    }

}

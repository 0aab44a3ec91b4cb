/*
 * Static helpers that animate objects frame by frame. Each public method starts its
 * underscore-named coroutine on gameState.Instance, which advances a progress value t by
 * Time.deltaTime / duration until it reaches 1. The coroutine maps t through an easing function
 * and writes the lerped value into a transform, sprite, text mesh or the gold counter. The generic
 * type argument only selects which component branch runs. Most loops stop early when the target is
 * destroyed or inactive, and whether the optional callback still runs then differs per method.
 * Choose picks a weighted random index, and transfromVals stops MoveLerp from stacking moves on
 * one transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public static class Tween
{
    /// <summary>
    /// Transforms with a MoveLerp in flight. MoveLerp adds each one and _MoveLerp removes it on
    /// every exit, so a second move on the same transform is dropped until the first ends.
    /// </summary>
    public static List<Transform> transfromVals = new List<Transform>();

    /// <summary>
    /// Picks an index with probability proportional to its weight. With {1, 3} the sum is 4, and a
    /// roll of 0.5 gives rnd = 2; that is not below 1, so rnd becomes 1, which is below 3, giving
    /// index 1.
    /// </summary>
    public static int Choose(List<float> probs)
    {
        float sum = 0f;
        foreach (float f in probs)
        {
            sum += f;
        }
        float rnd = UnityEngine.Random.value * sum;
        for (int i = 0; i < probs.Count; i++)
        {
            if (rnd < probs[i])
            {
                return i;
            }
            rnd -= probs[i];
        }
        // Reached when the roll equals the sum, since Random.value can return 1, so the last index
        // wins. An empty list gives -1.
        return (probs.Count - 1);
    }

    /// <summary>
    /// Same weighted pick as the List overload, over an array.
    /// </summary>
    public static int Choose(float[] probs)
    {
        float sum = 0f;
        foreach (float f in probs)
        {
            sum += f;
        }
        float rnd = UnityEngine.Random.value * sum;
        for (int i = 0; i < probs.Length; i ++)
        {
            if (rnd < probs[i])
            {
                return i;
            }
            rnd -= probs[i];
        }
        return (probs.Length - 1);
    }

    public static void ChangeAlpha<T>(GameObject o, float startA, float endA, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        if(o == null)
            return;
        // The coroutine runs on gameState.Instance rather than on o, so deactivating o does not
        // halt it from outside; the loop checks o itself.
        gameState.Instance.StartCoroutine(_changeAlpha<T>(o, startA, endA, time, act, ease, easingFunction));
    }

    public static IEnumerator _changeAlpha<T>(GameObject o, float startA, float endA, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseOut;
        var t = 0.0f;
        // Activates o first so the activeSelf check inside the loops passes on the first frame.
        o.SetActive(true);

        // IsAssignableFrom is true when T is the component type or one of its bases, so a shared
        // base type takes the text branch first. A derived sprite type as T matches neither branch
        // and goes straight to the callback.
        if (typeof(T).IsAssignableFrom(typeof(tk2dTextMesh)))
        {
            var temp_text = o.GetComponent<tk2dTextMesh>();
            // Colours are captured once, so only alpha animates and RGB stays at its starting
            // values for both gradient colours.
            Color temp_C = temp_text.color;
            Color temp_C2 = temp_text.color2;
            while (t < 1f)
            {
                if (o == null || !o.activeSelf)
                    yield break;

                // With time 0.5 at 60 fps each frame adds about 0.033, so the loop runs for about
                // 30 frames.
                t += Time.deltaTime / time;

                temp_text.color = new Color(temp_C.r, temp_C.g, temp_C.b, Mathf.Lerp(startA, endA, easingFunction((double)t, ease)));
                temp_text.color2 = new Color(temp_C2.r, temp_C2.g, temp_C2.b, Mathf.Lerp(startA, endA, easingFunction((double)t, ease)));

                // Commit rebuilds the text mesh so the new colours appear.
                temp_text.Commit();

                yield return null;
            }

        }
        else if (typeof(T).IsAssignableFrom(typeof(tk2dBaseSprite)))
        {
            var tempSprite = o.GetComponent<tk2dBaseSprite>();

            Color temp_C = tempSprite.color;
            while (t < 1f)
            {
                if (o == null || !o.activeSelf)
                    yield break;

                t += Time.deltaTime / time;

                tempSprite.color = new Color(temp_C.r, temp_C.g, temp_C.b, Mathf.Lerp(startA, endA, easingFunction((double)t, ease)));

                yield return null;
            }
        }

        // The callback is skipped if o was deactivated or destroyed, which also covers the yield
        // break exits in the loops.
        if (o != null && o.active && act != null)
            act();
    }

    public static void ChangeColor<T>(GameObject o, Color StartColor, Color EndColor, float time, [Optional, DefaultParameterValue(null)]Action act,
                                      [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, bool isSlerp = false, float pauseTime = 0f)
    {
        if(o == null)
            return;
        gameState.Instance.StartCoroutine(_ChangeColor<T>(o, StartColor, EndColor, time, act, ease, easingFunction, isSlerp, pauseTime));
    }

    public static IEnumerator _ChangeColor<T>(GameObject o, Color StartColor, Color EndColor, float time, [Optional, DefaultParameterValue(null)]Action act,
                                              [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, bool isSlerp = false, float pauseTime = 0f)
    {
        var t = 0.0f;

        // Optional delay before the tween; o is checked again afterwards because it may have been
        // destroyed during the wait.
        if (pauseTime != 0f)
            yield return new WaitForSeconds(pauseTime);

        easingFunction = easingFunction ?? Easing.EaseOut;
        
        if (o == null)
            yield break;
        if (typeof(T).IsAssignableFrom(typeof(tk2dTextMesh)))
        {
            var temp_text = o.GetComponent<tk2dTextMesh>();

            while (t < 1f)
            {
                if (o == null || !o.active)
                    yield break;

                t += Time.deltaTime / time;

                // Color.Lerp clamps its factor to 0..1, so eased values outside that range hold
                // the start or end colour.
                temp_text.color = Color.Lerp(new Color(StartColor.r, StartColor.g, StartColor.b, StartColor.a), new Color(EndColor.r, EndColor.g, EndColor.b, EndColor.a), easingFunction((double)t, ease));

                temp_text.Commit();

                yield return null;
            }

        }
        else if (typeof(T).IsAssignableFrom(typeof(tk2dBaseSprite)))
        {
            var temp_sprite = o.GetComponent<tk2dBaseSprite>();
            // A linear RGBA lerp by default, or Colorx.Slerp when isSlerp is set.
            if (!isSlerp)
            {
                while (t < 1f)
                {
                    // Unlike the text and slerp loops this one uses break, so the callback below
                    // still runs when o was deactivated but not destroyed.
                    if (o == null || !o.active)
                        break;
                    
                    t += Time.deltaTime / time;
                    
                    temp_sprite.color = Color.Lerp(new Color(StartColor.r, StartColor.g, StartColor.b, StartColor.a), new Color(EndColor.r, EndColor.g, EndColor.b, EndColor.a), easingFunction((double)t, ease));
                    
                    yield return null;
                }
            }
            else
            {
                while (t < 1f)
                {
                    if (o == null || !o.active)
                        yield break;
                    
                    t += Time.deltaTime / time;
                    
                    temp_sprite.color = Colorx.Slerp(StartColor, EndColor, easingFunction((double)t, ease));
                    
                    yield return null;
                }
            }

        }
        
        if (o == null)
            yield break;

        if (act != null)
            act();
    }

    public static void Rotate(Transform selfTransform, float speed)
    {
        // Spins about Z at speed degrees per second for as long as the object stays active, with
        // no end time.
        gameState.Instance.StartCoroutine(_Rotate(selfTransform, speed));
    }


    public static IEnumerator _Rotate(Transform selfTransform, float speed)
    {
        var self = selfTransform.gameObject;

        // Stops on the first frame the object is inactive; reactivating it does not resume the
        // spin.
        while (self.active)
        {
            selfTransform.Rotate(new Vector3(0f, 0f, 1f) * speed * Time.deltaTime);
            yield return 0;
        }
    }


    /// <summary>
    /// easingFunction defaults to EaseInOut when not passed. size.x and size.y are the start
    /// and end Z angles in degrees.
    /// </summary>
    public static IEnumerator _Rotate(Transform selfTransform, float time, Vector2 size, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;
        var t = 0.0f;

        while (t < 1f)
        {

            t += Time.deltaTime / time;

            // Mathf.Lerp clamps the eased factor, so the angle stays between size.x and size.y
            // even if the easing overshoots.
            selfTransform.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(size.x, size.y, easingFunction((double)t, ease)));

            yield return 0;
        }
    }





    public static void Fill<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, TWEENSIDE tweenSide = TWEENSIDE.HOR)
    {
        // Does nothing when no gameState instance exists.
        if (gameState.Instance != null)
            gameState.Instance.StartCoroutine(_Fill<T>(o, startSize, endSize, time, act, ease, easingFunction, tweenSide));
    }

    public static IEnumerator _Fill<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, TWEENSIDE tweenSide = TWEENSIDE.HOR)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;

        var t = 0.0f;


        // An inactive object ends the tween before the callback, while later exits through break
        // still reach it.
        if (!o.active)
            yield break;
        if (typeof(T).IsAssignableFrom(typeof(tk2dTiledSprite)))
        {
            var spr = o.GetComponent<tk2dTiledSprite>();
            // The untouched dimension is captured at the start. A HOR tween from startSize 0 to
            // endSize 200 sets the width to 100 when the eased factor is 0.5, and the height stays
            // fixed.
            var height = spr.dimensions.y;
            var width = spr.dimensions.x;
            while (t < 1f)
            {
                if (o == null || !o.active)
                    break;
                t += Time.deltaTime / time;
                if (tweenSide == TWEENSIDE.HOR)
                    spr.dimensions = new Vector2(Mathf.Lerp(startSize, endSize, easingFunction((double)t, ease)), height);
                else
                    spr.dimensions = new Vector2(width, Mathf.Lerp(startSize, endSize, easingFunction((double)t, ease)));

                // Build regenerates the sprite mesh so the new dimensions appear.
                spr.Build();

                yield return null;
            }
        }
        else if (typeof(T).IsAssignableFrom(typeof(tk2dClippedSprite)))
        {
            var spr = o.GetComponent<tk2dClippedSprite>();
            while (t < 1f)
            {
                if (o == null || !o.active)
                    break;
                t += Time.deltaTime / time;
                // Only the clip rectangle's width or height animates, with its origin pinned at 0,
                // 0. The other side is read from the current rect each frame.
                if (tweenSide == TWEENSIDE.HOR)
                    spr.ClipRect = new Rect(0f, 0f, Mathf.Lerp(startSize, endSize, easingFunction((double)t, ease)), spr.ClipRect.height);
                else
                    spr.ClipRect = new Rect(0f, 0f, spr.ClipRect.width, Mathf.Lerp(startSize, endSize, easingFunction((double)t, ease)));

                spr.Build();

                yield return null;
            }
        }

        if (act != null)
            act();

    }


    public static void ScaleSide<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, TWEENSIDE side = TWEENSIDE.HOR)
    {
        gameState.Instance.StartCoroutine(_ScaleSide<T>(o, startSize, endSize, time, act, ease, easingFunction, side));
    }


    public static IEnumerator _ScaleSide<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, TWEENSIDE side = TWEENSIDE.HOR)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;

        var t = 0.0f;
        var startScale = new Vector3(0f, 0f, 0f);

        // Only a GameObject T, or a base of it, is handled; any other T skips the animation and
        // only runs the callback.
        if (typeof(T).IsAssignableFrom(typeof(GameObject)))
        {
            // The animated axis starts at startSize and the other keeps the current scale; z is
            // forced to 1.
            if (side == TWEENSIDE.HOR)
                startScale = new Vector3(startSize, o.transform.localScale.y, 1f);
            else
                startScale = new Vector3(o.transform.localScale.x, startSize, 1f);

            while (t < 1f)
            {
                if (o == null || !o.active)
                    break;

                t += Time.deltaTime / time;

                // The end value rereads the other axis every frame, so only the chosen axis
                // changes unless something else rescales the object meanwhile.
                if (side == TWEENSIDE.HOR)
                    o.transform.localScale = Vector3.Lerp(startScale, new Vector3(endSize, o.transform.localScale.y, 1f), easingFunction((double)t, ease));
                else
                    o.transform.localScale = Vector3.Lerp(startScale, new Vector3(o.transform.localScale.x, endSize, 1f), easingFunction((double)t, ease));

                yield return null;
            }
        }
        // Runs even after an early stop on deactivation, since the loop exits with break rather
        // than yield break.
        if (act != null)
            act();
    }

    // Calls without a type argument take the type the typed callers use most for each tween.
    public static void Scale(GameObject o, float startSize, float endSize, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null) { Scale<GameObject>(o, startSize, endSize, time, act, ease, easingFunction); }
    /// <summary>
    /// Goes to the Transform branch of _Scale, which scales the transform of o.gameObject.
    /// </summary>
    public static void Scale(Transform o, float startSize, float endSize, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null) { Scale<Transform>(o.gameObject, startSize, endSize, time, act, ease, easingFunction); }
    public static void ChangeAlpha(GameObject o, float startA, float endA, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null) { ChangeAlpha<tk2dBaseSprite>(o, startA, endA, time, act, ease, easingFunction); }
    public static void ChangeColor(GameObject o, Color StartColor, Color EndColor, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null, bool isSlerp = false, float pauseTime = 0f) { ChangeColor<tk2dBaseSprite>(o, StartColor, EndColor, time, act, ease, easingFunction, isSlerp, pauseTime); }
    public static void Fill(GameObject o, float startSize, float endSize, float time, Action act = null, EasingType ease = EasingType.Linear, Func<double, EasingType, float> easingFunction = null, TWEENSIDE tweenSide = TWEENSIDE.HOR) { Fill<tk2dTiledSprite>(o, startSize, endSize, time, act, ease, easingFunction, tweenSide); }

    public static void Scale<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        gameState.Instance.StartCoroutine(_Scale<T>(o, startSize, endSize, time, act, ease, easingFunction));
    }

    public static IEnumerator _Scale<T>(GameObject o, float startSize, float endSize, float time, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;

        var t = 0.0f;
        var startScale = new Vector3(0f, 0f, 0f);
        // An inactive object returns before the callback. Deactivation inside the loops also uses
        // yield break, so a scale that is cut short never calls act.
        if (!o.active)
            yield break;
        // Branches are tried in order: GameObject, Transform, tk2dTextMesh, tk2dBaseSprite. Each
        // sets a uniform x and y scale with z at 1; for startSize 1 and endSize 0.9 an eased
        // factor of 0.5 gives 0.95.
        if (typeof(T).IsAssignableFrom(typeof(GameObject)))
        {
            startScale = new Vector3(startSize, startSize, 1f);
            while (t < 1f)
            {
                if (o == null || !o.active)
                    yield break;

                t += Time.deltaTime / time;

                o.transform.localScale = Vector3.Lerp(startScale, new Vector3(endSize, endSize, 1f), easingFunction((double)t, ease));

                yield return null;
            }
        }
        else if (typeof(T).IsAssignableFrom(typeof(Transform)))
        {
            startScale = new Vector3(startSize, startSize, 1f);
            var transformTemp = o.transform;
            while (t < 1f)
            {
                if (o == null || !o.active)
                    yield break;

                t += Time.deltaTime / time;

                transformTemp.localScale = Vector3.Lerp(startScale, new Vector3(endSize, endSize, 1f), easingFunction((double)t, ease));

                yield return null;
            }

        }
        else if (typeof(T).IsAssignableFrom(typeof(tk2dTextMesh)))
        {
            startScale = new Vector3(startSize, startSize, 1f);
            var tempObj = o.GetComponent<tk2dTextMesh>();

            while (t < 1f)
            {
                if (o == null || !o.active)
                    yield break;

                t += Time.deltaTime / time;

                // Text meshes carry their own scale, applied by Commit, instead of the
                // transform's.
                tempObj.scale = Vector3.Lerp(startScale, new Vector3(endSize, endSize, 1f), easingFunction((double)t, ease));
                tempObj.Commit();
                yield return null;
            }
        }
        else if (typeof(T).IsAssignableFrom(typeof(tk2dBaseSprite)))
        {
            startScale = new Vector3(startSize, startSize, 1f);
            var tempObj = o.GetComponent<tk2dBaseSprite>();
            bool isFlip = tempObj.FlipX; // на всякий случай сохранить свойство для работы с "рукой"
            
            while (t < 1f)
            {
                if (o == null || !o.active)
                    yield break;

                t += Time.deltaTime / time;

                tempObj.scale = Vector3.Lerp(startScale, new Vector3(endSize, endSize, 1f), easingFunction((double)t, ease));

                // Reapplies the flip captured before the tween, after each write replaces the
                // sprite's scale vector.
                if (isFlip)
                    tempObj.FlipX = true;

                yield return null;
            }

        }
        if (act != null)
            act();
    }


    public static void ChangeValueGold(int fromVal, int toVal, float timer, [Optional, DefaultParameterValue(null)]tk2dTextMesh textMesh, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)] EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        gameState.Instance.StartCoroutine(_ChangeValueGold(fromVal, toVal, timer, textMesh, act, ease, easingFunction));
    }

    public static IEnumerator _ChangeValueGold(int fromVal, int toVal, float timer, [Optional, DefaultParameterValue(null)]tk2dTextMesh textMesh, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;

        var t = 0.0f;
        while (t < 1f)
        {
            t += Time.deltaTime / timer;
            // Writes the shared gold total directly every frame, truncated to an int: from 0 to
            // 100, an eased factor of 0.497 gives 49.
            globalVals.gold_Amount = (int)(Mathf.Lerp((float)fromVal, (float)toVal, easingFunction((double)t, ease)));

            // The text mesh is optional; without one only globalVals.gold_Amount changes.
            if (textMesh != null)
            {
                textMesh.text = globalVals.gold_Amount.ToString();
                textMesh.Commit();
            }


            yield return null;
        }

        if (act != null)
            act();
    }




    public static void MoveSlerp(Transform obTransform, Vector3 pos_start, Vector3 pos_end, float timer, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        gameState.Instance.StartCoroutine(_MoveSlerp(obTransform, pos_start, pos_end, timer, act, ease, easingFunction));
    }


    public static IEnumerator _MoveSlerp(Transform obTransform, Vector3 pos_start, Vector3 pos_end, float timer, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;
        GameObject o = obTransform.gameObject;
        var t = 0.0f;
        // Random.Range with ints excludes the maximum, so the arc height is a whole number from
        // -65 to 64, picked once per move.
        int randomDir = UnityEngine.Random.Range(-65, 65);

        while (t < 1f)
        {
            // Only destruction ends the move early; deactivation is not checked here.
            if (o == null)
                break;

            t += Time.deltaTime / timer;

            easingFunction((double)t, ease);


            var v3Delta = pos_end - pos_start;
            Vector3 v3Pos = pos_start;
            // Position follows a straight line by raw t plus an arc. The x offset cos(t·π) runs
            // from +1 to -1, and the y offset sin(t·π)·randomDir peaks at t = 0.5; with randomDir
            // 40 the midpoint sits 40 units higher in y than the line's midpoint.
            v3Pos.x += v3Delta.x * t + (Mathf.Cos(t * Mathf.PI) * 1);
            v3Pos.y += v3Delta.y * t + (Mathf.Sin(t * Mathf.PI) * randomDir);
            v3Pos.z += v3Delta.z * t;

            obTransform.position = v3Pos;

            yield return null;
        }
        if (act != null)
            act();
    }

    public static void MoveLerp(Transform obTransform, Vector3 pos_start, Vector3 pos_end, float timer, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, bool isAbsolute = false)
    {
        // A transform that is already moving is ignored: the new call neither restarts the move
        // nor runs its callback.
        if (transfromVals.Contains(obTransform))
        {
            return;
        }
        transfromVals.Add(obTransform);
        gameState.Instance.StartCoroutine(_MoveLerp(obTransform, pos_start, pos_end, timer, act, ease, easingFunction, isAbsolute));
    }


    public static IEnumerator _MoveLerp(Transform obTransform, Vector3 pos_start, Vector3 pos_end, float timer, [Optional, DefaultParameterValue(null)]Action act, [Optional, DefaultParameterValue(EasingType.Linear)]EasingType ease, Func<double, EasingType, float> easingFunction = null, bool isAbsolute = false)
    {
        easingFunction = easingFunction ?? Easing.EaseInOut;
        GameObject o = obTransform.gameObject;
        var t = 0.0f;

        while (t < 1f)
        {
            // A destroyed object compares equal to null, so RemoveAll clears its entry along with
            // any other destroyed ones, and the callback still runs.
            if (o == null)
            {
                transfromVals.RemoveAll(item => item == null);
                if (act != null)
                    act();
                yield break;
            }
            // Deactivation mid-move also ends the move, frees the transform for a new MoveLerp and
            // runs the callback.
            if (!o.active)
            {
                transfromVals.Remove(obTransform);
                if (act != null)
                    act();
                yield break;
            }

            t += Time.deltaTime / timer;

            // isAbsolute moves in world space; otherwise the move goes through localPosition,
            // relative to the parent.
            if (!isAbsolute)
                obTransform.localPosition = Vector3.Lerp(pos_start, pos_end, easingFunction((double)t, ease));
            else
                obTransform.position = Vector3.Lerp(pos_start, pos_end, easingFunction((double)t, ease));

            yield return null;
        }

        // Normal completion frees the transform before the callback, so act can start a new
        // MoveLerp on it.
        transfromVals.Remove(obTransform);
        if (act != null)
            act();
    }
}

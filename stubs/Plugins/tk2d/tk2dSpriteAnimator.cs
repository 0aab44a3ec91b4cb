// Stands in for tk2d's sprite animator: clips have blank art, so a clip only takes half a second and then reports completion.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name = "";
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	const float BlankClipLength = 0.5f;
	float clipTime;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip current;
	bool playing;

	// The animator drives the sprite on its own object, adding one if the object has none.
	public tk2dBaseSprite Sprite
	{
		get
		{
			tk2dBaseSprite s = GetComponent<tk2dBaseSprite>();
			return s != null ? s : gameObject.AddComponent<tk2dSprite>();
		}
	}

	// Any clip name is known: a blank clip is made the first time it is asked for.
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		tk2dSpriteAnimationClip clip = clips.Find(c => c.name == name);
		if (clip == null) { clip = new tk2dSpriteAnimationClip { name = name }; clips.Add(clip); }
		return clip;
	}

	// Plays the current clip again, or the first (default) clip.
	public void Play() => Play(current ?? (clips.Count > 0 ? clips[0] : GetClipByName("")));
	public void Play(string name) => Play(GetClipByName(name));
	public void Play(tk2dSpriteAnimationClip clip)
	{
		current = clip;
		clipTime = 0f;
		playing = clip != null;
	}

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		if (clipTime < BlankClipLength) return;
		playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, current);
	}
}

// Stands in for tk2d's sprite animator: clips have blank art, so a clip only takes time (frames / fps) and then reports completion.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public const float BlankClipLength = 0.5f;
	public string name = "";
	public string[] frames = new string[0];
	public float fps = 30f;

	public float Duration => frames.Length > 0 && fps > 0 ? frames.Length / fps : BlankClipLength;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	float clipTime;
	int shownFrame = -1;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool IsPlaying { get; private set; }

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
	public void Play() => Play(CurrentClip ?? (clips.Count > 0 ? clips[0] : GetClipByName("")));
	public void Play(string name) => Play(GetClipByName(name));
	public void Play(tk2dSpriteAnimationClip clip)
	{
		CurrentClip = clip;
		clipTime = 0f;
		shownFrame = -1;
		IsPlaying = clip != null;
	}

	public void Stop() { IsPlaying = false; }

	void Update()
	{
		if (!IsPlaying) return;
		tk2dSpriteAnimationClip clip = CurrentClip;
		clipTime += Time.deltaTime;
		if (clip.frames.Length > 0)
		{
			int frame = Mathf.Min((int)(clipTime * clip.fps), clip.frames.Length - 1);
			if (frame != shownFrame) { shownFrame = frame; Sprite.SetSprite(clip.frames[frame]); }
		}
		if (clipTime < clip.Duration) return;
		IsPlaying = false;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}
}

/*
 * Plays one-shot sounds and id-keyed music on AudioSource objects spawned from the "audioClip"
 * pool, running its coroutines on gameState.Instance. A sound is unspawned after waiting for its
 * clip's length. Music stays registered in clipsInDictionary until EndMusic returns it to the
 * pool, while DeactivateMusic only hides it, so a later playMusic with the same id reactivates it.
 * Fades set the volume every frame along an easing curve.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;

public static class soundManager{
	/// <summary>
	/// An entry whose object was destroyed compares equal to null; playMusic and the id-based fade
	/// remove such an entry when they find one.
	/// </summary>
	public static Dictionary<string,AudioSource> clipsInDictionary = new Dictionary<string, AudioSource>();
	public static List<AudioSource> activeMusicClips = new List<AudioSource>();
	public static List<AudioSource> activeSoundClips = new List<AudioSource>();
	public static void playSound(AudioClip clip,float volume = 1,float startSpeed = 1,bool isFaded = false){
		if(globalVals.MUTE_SOUND){
			return;
		}
		gameState.Instance.StartCoroutine(coPlaySound(clip,volume,startSpeed,isFaded));
	}
	public static void playMusic(AudioClip clip,string id,bool loop,bool isAwake,float startVolume = 1){
		// A live source under this id is only reactivated, not restarted, and this happens even
		// while music is muted, because the mute check comes afterwards.
		if(clipsInDictionary.ContainsKey(id)){
			if(clipsInDictionary[id] != null){
				clipsInDictionary[id].gameObject.SetActive(true);
				return;
			}else{
				clipsInDictionary.Remove(id);
			}
		}
		if(globalVals.MUTE_MUSIC){
			return;
		}
		GameObject o = res.pools["audioClip"].Spawn(new Vector3(0,0,0),Quaternion.identity);
		AudioSource _sorce = o.GetComponent<AudioSource>();
		_sorce.minDistance = 10;
		_sorce.loop = false;
		_sorce.playOnAwake = isAwake;
		_sorce.clip = clip;
		_sorce.Play();
		_sorce.volume = startVolume;
		_sorce.loop = loop;
		// Add would throw on a duplicate id, but the branch above has already returned or removed
		// the entry for any existing id.
		clipsInDictionary.Add(id,_sorce);
		activeMusicClips.Add(_sorce);
		return;
	}
	public static void FadeMusic(string id,float _from,float _to,float time,Action<string> act = null,EasingType ease = EasingType.Linear,Func<double,EasingType,float> easingFunction = null){
		gameState.Instance.StartCoroutine(coFadeMusic(id,_from,_to,time,act,ease,easingFunction));
	}	
	public static void FadeMusic(AudioSource source,float _from,float _to,float time,Action act = null,EasingType ease = EasingType.Linear,Func<double,EasingType,float> easingFunction = null){
		gameState.Instance.StartCoroutine(coFadeMusic(source,_from,_to,time,act,ease,easingFunction));
	}	
	static IEnumerator coFadeMusic(string id,float _from,float _to,float time,Action<string> act = null,EasingType ease = EasingType.Linear,Func<double,EasingType,float> easingFunction = null){
		if(!clipsInDictionary.ContainsKey(id)){
			yield break;
		}
		easingFunction = easingFunction ?? Easing.EaseOut;
		AudioSource _sorce = clipsInDictionary[id];
		if(_sorce == null){
			clipsInDictionary.Remove(id);
			yield break;
		} 
		// A start volume of -1 means the fade begins at the source's current volume.
		if(_from == -1){
			_from = _sorce.volume;
		}
		float t = 0.0f;
		while (t < 1f){
			if(_sorce == null){
				yield break;
			} 
			// With time 2 and 0.02 s frames, t gains 0.01 per frame, so the fade ends after about
			// 100 frames.
			t += Time.deltaTime / time;
			_sorce.volume = Mathf.Lerp(_from,_to,easingFunction(t,ease));
			yield return null;
		}
		// The callback receives the id, so EndMusic can be passed in to release the music once it
		// has faded out.
		if(act != null){
			act(id);
		}
		yield break;
	}
	static IEnumerator coFadeMusic(AudioSource source,float _from,float _to,float time,Action act = null,EasingType ease = EasingType.Linear,Func<double,EasingType,float> easingFunction = null){
		
		easingFunction = easingFunction ?? Easing.EaseOut;
		AudioSource _sorce = source;
		if(_from == -1){
			_from = _sorce.volume;
		}
		float t = 0.0f;
		while (t < 1f){
			t += Time.deltaTime / time;
			_sorce.volume = Mathf.Lerp(_from,_to,easingFunction(t,ease));
			yield return null;
		}
		if(act != null){
			act();
		}
		yield break;
	}
	static IEnumerator coFadeSound(AudioSource _sorce,float _from,float _to,float time,EasingType ease = EasingType.Linear,Func<double,EasingType,float> easingFunction = null){

		easingFunction = easingFunction ?? Easing.EaseOut;
		if(_from == -1){
			_from = _sorce.volume;
		}
		float t = 0.0f;
		while (t < 1f){
			t += Time.deltaTime / time;
			_sorce.volume = Mathf.Lerp(_from,_to,easingFunction(t,ease));
			yield return null;
		}
		yield break;
	}
	public static void EndMusic(string id){
		if(!clipsInDictionary.ContainsKey(id)){
			return;
		}
		AudioSource _sorce = clipsInDictionary[id];
		_sorce.Stop();
		res.pools["audioClip"].Unspawn(_sorce.gameObject);
		// Removing the source from both collections means a later playMusic with this id spawns a
		// new source.
		clipsInDictionary.Remove(id);
		activeMusicClips.Remove(_sorce);
	}	
	public static void DeactivateMusic(string id){
		if(!clipsInDictionary.ContainsKey(id)){
			return;
		}
		AudioSource _sorce = clipsInDictionary[id];
		// The dictionary entry is kept, which lets playMusic reactivate this source instead of
		// spawning another.
		_sorce.gameObject.SetActive(false);
	}	
	public static IEnumerator coPlaySound(AudioClip clip,float volume = 1,float startSpeed = 1,bool isFaded = false){
		if(!res.pools.ContainsKey("audioClip")){
			yield break;
		}
		GameObject o = res.pools["audioClip"].Spawn(new Vector3(0,0,0),Quaternion.identity);
		AudioSource _sorce = o.GetComponent<AudioSource>();
		_sorce.loop = false;
		_sorce.playOnAwake = true;
		_sorce.clip = clip;
		_sorce.volume = volume;
		_sorce.pitch = startSpeed;
		_sorce.Play();
		
		if(isFaded){
			// This fade from 0 to 1 over one second overrides the volume that was set above.
			gameState.Instance.StartCoroutine(coFadeSound(_sorce,0,1,1,EasingType.Sine));
		}
		
		activeSoundClips.Add(_sorce);
		// A null clip has no length to wait for, so the reset and unspawn below are skipped.
		if(clip == null){
			yield break;
		}
		// Resets pitch, volume, loop and clip, so the pooled object's next use starts from default
		// settings.
		yield return new WaitForSeconds(clip.length);
		if(o != null){
			_sorce.loop = false;
			_sorce.playOnAwake = true;
			_sorce.pitch = 1;
			_sorce.clip = null;
			_sorce.volume = 1;
			res.pools["audioClip"].Unspawn(o);
		}
		yield return 0;
	}
}

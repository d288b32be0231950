using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the music on one looping source and each sound effect on a source of its own, so that a
/// sound can be stopped or checked by name.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager> {
	AudioSource bgm;
	Dictionary<string, AudioSource> seSources = new Dictionary<string, AudioSource>();

	public void PlayBGM(string name) {
		if (bgm == null) {
			bgm = gameObject.AddComponent<AudioSource>();
			bgm.loop = true;
		}
		bgm.clip = Resources.Load<AudioClip>(name);
		bgm.Play();
	}

	public void StopBGM() {
		if (bgm != null) {
			bgm.Stop();
		}
	}

	public void PlaySE(string name) {
		seSource(name).Play();
	}

	public void StopSE() {
		foreach (AudioSource source in seSources.Values) {
			source.Stop();
		}
	}

	public void StopSE(string name) {
		seSource(name).Stop();
	}

	public bool IsPlayingSE(string name) {
		return seSource(name).isPlaying;
	}

	/// <summary>
	/// Mutes or unmutes all sound; Game reads AudioListener.pause for the sound toggle.
	/// </summary>
	public void switchSound() {
		AudioListener.pause = !AudioListener.pause;
		Debug.Log("sound " + (AudioListener.pause ? "off" : "on"));
	}

	AudioSource seSource(string name) {
		AudioSource source;
		if (!seSources.TryGetValue(name, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>(name);
			seSources[name] = source;
		}
		return source;
	}
}

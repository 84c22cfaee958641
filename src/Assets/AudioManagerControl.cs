/*
 * Keeps a table from clip name to clip, built in Awake from the inspector array. Other scripts use
 * it to play, restart, stop or change the volume of the AudioSource on whatever GameObject they
 * pass in.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManagerControl : MonoBehaviour {

	public AudioClip[] AudioClips;

	private Dictionary<string, AudioClip> audioNamesToClips = new Dictionary<string, AudioClip>();

	private void Awake(){
		for(int i=0;i<AudioClips.Length;i++){
			// Keys are clip asset names, so two clips with the same name make Dictionary.Add
			// throw.
			audioNamesToClips.Add(AudioClips[i].name,AudioClips[i]);		
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void PlaySound (GameObject gameObject, string soundName, bool isLoop) {
		AudioSource audio = gameObject.GetComponent<AudioSource> ();
		audio.Stop ();
		// An unknown soundName throws KeyNotFoundException from the indexer before anything plays.
		audio.clip = audioNamesToClips [soundName];
		audio.loop = isLoop;
		audio.Play ();
	}

	public void PlaySoundIfNot (GameObject gameObject, string soundName, bool isLoop) {
		AudioSource audio = gameObject.GetComponent<AudioSource> ();
		// Returns early when the same clip is already playing, so a call repeated every frame does
		// not restart it.
		if (audio.isPlaying && audio.clip == audioNamesToClips [soundName])
			return;

		audio.Stop ();
		audio.clip = audioNamesToClips [soundName];
		audio.loop = isLoop;
		audio.Play ();
	}

	public void StopSound (GameObject gameObject, string soundName) {
		AudioSource audio = gameObject.GetComponent<AudioSource> ();
		// A null name stops whatever is playing. Otherwise the source stops only if its current
		// clip has that name, so a newer sound on the same source is left alone.
		if (soundName == null)
			audio.Stop ();
		else if (audio.clip.name.Equals (soundName))
			audio.Stop ();
	}

	public void SetVolume(GameObject gameObject, float volume) {
		AudioSource audio = gameObject.GetComponent<AudioSource> ();
		audio.volume = volume;
	}
}

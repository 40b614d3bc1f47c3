/*
 * Singleton audio player for random sound effects and faded background music. Awake indexes each
 * child SoundCollection by GameObject name, and PlayRandomEffect plays a random clip from the
 * named set on this object's source, at a world point, or on a given source, only while the
 * effects setting is on. Music starts and stops at once or through the FadeAudio coroutine, and
 * musicIsPlaying tracks whether music should be playing so SetMusic can react when the music
 * preference changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class Sounds : MonoBehaviour {

	/// <summary>
	/// Used only as the starting capacity of the effect dictionary.
	/// </summary>
	private const int ACTIVE_EFFECTS = 16;
	public enum FadeType { None, In, Out }
	
	private float fadeTime = 4f;
	
	// singleton instance
	private static Sounds instance;
	
	public AudioSource gameMusic;
	
	private AudioListener audioListener;
	
	private Dictionary<string, AudioClip[]> audioClips;
	private MatchSettings matchSettings;
	
	private bool musicIsPlaying;
	
	// get the singleton
	public static Sounds GetInstance()
	{
		if (!instance)
		{
			Object something = FindObjectOfType(typeof(Sounds));
			if (!something) 
			{
				Debug.LogError("There needs to be one active Sounds script on a GameObject in your scene.");
				return null;
			}
			
			instance = (Sounds)something;
		}
		
		return instance;
	}
	
	void Awake()
	{
		GameObject mSetGO = GameObject.Find("matchSettings");
		
		if (!mSetGO) {
			Debug.LogError("You have to have a matchSettings game object in your scene.");
		} else {
			matchSettings = mSetGO.GetComponent<MatchSettings>();
			
			if (matchSettings == null)
				Debug.LogError("You have to have a MatchSettings script on your matchSettings game object");
		}
					
		audioListener = gameObject.GetComponent<AudioListener>();
		audioClips = new Dictionary<string, AudioClip[]>(ACTIVE_EFFECTS);
		
		SoundCollection[] collections = transform.GetComponentsInChildren<SoundCollection>();
		for (int i = 0; i < collections.Length; i++) {
			string name = collections[i].name;
			audioClips.Add(name, collections[i].audioClips);
		}
		
		musicIsPlaying = false;
	}
	
	public void StopMusic(FadeType fade) {
		// Cleared first, so a later SetMusic(true) does not restart music that was stopped on
		// purpose.
		musicIsPlaying = false;
		if (fade != FadeType.Out)
			gameMusic.Stop();
		else
			StartCoroutine(FadeAudio(gameMusic, fadeTime, FadeType.Out));
	}
	public void StartMusic(FadeType fade) {
		musicIsPlaying = true;
		// A fade-out still running from the last stop would stop this music when it ends.
		StopAllCoroutines();
		
		// With the music preference off nothing plays, but musicIsPlaying stays true so turning
		// the preference on later fades it in.
		if (matchSettings.MusicOn) {
			if (fade != FadeType.In)
				gameMusic.Play();
			else
				StartCoroutine(FadeAudio(gameMusic, fadeTime, FadeType.In));
		}
	}
	
	public void SetMusic(bool play) {
		// Turning music back on fades it in only if it was meant to be playing and the music
		// setting is on.
		if (musicIsPlaying && play) {
			if (matchSettings.MusicOn)
				StartCoroutine(FadeAudio(gameMusic, fadeTime, FadeType.In));
		} else if(musicIsPlaying && !play) {
			// The fades are started by reference, which StopCoroutine by name does not stop; they
			// are this object's only coroutines, so all are stopped.
			StopAllCoroutines();
			gameMusic.Stop();
		}
	}

	public void PlayRandomEffect(string name) {
		if (!matchSettings.SoundEffectsOn)
			return;
			
		if (audioClips.ContainsKey(name)) {
			AudioClip[] clips = audioClips[name];
			int i = Random.Range(0, clips.Length);
			audio.PlayOneShot(clips[i]);
		} else {
			Debug.LogError("no such sound effect: " + name);
		}
	}
	
	public void PlayRandomEffect(Vector3 worldCoords, string name) {
		if (!matchSettings.SoundEffectsOn)
			return;

		if (audioClips.ContainsKey(name)) {
			AudioClip[] clips = audioClips[name];
			int i = Random.Range(0, clips.Length);
			// PlayClipAtPoint places a temporary source at the point, so the effect is heard
			// positionally.
			AudioSource.PlayClipAtPoint(clips[i], worldCoords);
		} else {
			Debug.LogError("no such sound effect: " + name);
		}
	}

	public void PlayRandomEffect(AudioSource audioSource, string name) {
		if (!matchSettings.SoundEffectsOn)
			return;

		if (audioClips.ContainsKey(name)) {
			AudioClip[] clips = audioClips[name];
			int i = Random.Range(0, clips.Length);
			audioSource.PlayOneShot(clips[i]);
		} else {
			Debug.LogError("no such sound effect: " + name);
		}
	}
	
	IEnumerator FadeAudio(AudioSource audioSource, float timer, FadeType fadeType) {
		if (fadeType == FadeType.In) {
		    audioSource.volume = 0f;
		    audioSource.Play();
		}

		// A fade-out always starts from full volume, whatever the current volume.
		float start = fadeType == FadeType.In ? 0f : 1f;
		float end = fadeType == FadeType.In ? 1f : 0f;
		float i = 0.0f;
		float step = 1.0f / timer;
		
		// Example with timer 4 at 60 fps: step is 0.25, i grows by about 0.0042 a frame and passes
		// 1 after roughly 240 frames, or 4 s. The wait is shorter than a frame, so the loop
		// resumes once per frame; Lerp clamps i, so the last pass sets the end volume.
		while (i <= 1.0f) {
			i += step * Time.deltaTime;
			audioSource.volume = Mathf.Lerp(start, end, i);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}
		
		if (fadeType == FadeType.Out) {
			audioSource.volume = 0f;
			audioSource.Stop();
		}
	}
}

/*
 * Plays background music from one persistent object, starting a new random track whenever the
 * current one ends, and applies the stored music setting as volume 1 or 0.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public static SoundManager soundManager = null;
	public static bool soundEnable;
	public AudioSource mainAudioSource;
	public AudioClip[] musicSound = new AudioClip[0];	
	// Use this for initialization
	void Start () {
		// A later copy removes its whole GameObject, so only the first instance survives scene
		// loads.
		if (soundManager != null)
		{
			Destroy(this.gameObject);
			return;			
		}
		
		DontDestroyOnLoad (this);
		soundManager = this;
		mainAudioSource = GetComponent<AudioSource> ();
		soundEnable = bool.Parse (PlayerPrefs.GetString ("music"));
		if (!soundEnable)
			mainAudioSource.volume = 0;					
		StartCoroutine(PlayRandomMusic());		
	}
	
	/// <summary>
	/// Does not flip soundEnable itself; it stores and applies whatever value the caller has
	/// already set.
	/// </summary>
	public void SwitchSound(){
		Debug.Log (soundEnable);
		PlayerPrefs.SetString("music", soundEnable.ToString());
		if (soundEnable)
			mainAudioSource.volume = 1;
		else			
			mainAudioSource.volume = 0;
	}

	public IEnumerator PlayRandomMusic() {
		int currentTrack = Random.Range (0, musicSound.Length);
		int oldTrack = currentTrack;
		mainAudioSource.audio.clip = musicSound [currentTrack];
		mainAudioSource.audio.Play ();
		
		while (true) {
			yield return new WaitForSeconds (mainAudioSource.audio.clip.length);
			// Redraws until the pick differs from the last track; with a single track the loop is
			// skipped and that track repeats.
			while (currentTrack == oldTrack && musicSound.Length > 1) {
				currentTrack = Random.Range (0, musicSound.Length);
			}
			oldTrack = currentTrack;
			mainAudioSource.audio.clip = musicSound [currentTrack];
			mainAudioSource.audio.Play ();
		}
	}
}

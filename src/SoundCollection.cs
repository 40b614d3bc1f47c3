/*
 * Named list of clips that Sounds indexes as one random effect.
 */
using UnityEngine;

public class SoundCollection : MonoBehaviour {
	
	public AudioClip[] audioClips;

}

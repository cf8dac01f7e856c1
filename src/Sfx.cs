using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class Sfx : MonoBehaviour {

    AudioSource clip; // the sound to be played

    void Start () {
    	clip = GetComponent <AudioSource>(); // retrieve it in a script
    	clip.Play (); // play the sound
    }

    void Update () {
		if ( !clip.isPlaying ) {
			Destroy ( gameObject ); // destroy after sound is played
		}
	}

	public static void PlaySoundEffect ( GameObject sfx ) {
        // The tag is spelled "AudioListner"; the scene tag must match it exactly, or the lookup
        // returns null.
        GameObject audioListener = GameObject.FindWithTag ( "AudioListner" );

		GameObject SFX = Instantiate ( sfx );
		SFX.transform.position = audioListener.transform.position;
	}
}

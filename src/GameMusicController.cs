using UnityEngine;

/// <summary>
/// Persistent music player; the first instance survives scene loads and later copies destroy
/// themselves in Awake.
/// </summary>
public class GameMusicController : MonoBehaviour {

	private static GameMusicController instanceRef;

	//call first function to occur in a Unity scene
	//allows for deslaring instance references to track original music prefab
	void Awake(){
		//before this scene, the instance ref is null
		if ( instanceRef == null ) {
			//assign our instance ref to this game object
			instanceRef = this;
			// prevent the game object (this) from being destroyed when a new scene is loaded
			DontDestroyOnLoad ( gameObject );
		} else {
			// if this ref isnt empty or this ref isnt this object
			// destroy the new scene music prefab
			DestroyImmediate ( gameObject );
		}
	}

	public AudioClip mainMenu;
	public AudioClip[] battleMusic;

	void Start () {

		DontDestroyOnLoad (this);

		GetComponent<AudioSource>().clip = mainMenu;

		GetComponent<AudioSource>().volume = GameSettingsController.GetCurrentVolume();

		GetComponent<AudioSource>().Play ();
	}

	//some way of stopping the Do Not Destroy method (same thing as a custom destroy method)
	void DestroyInstanceOfSelf(){

		GameObject MusicGO = GameObject.Find ( gameObject.name );
		//check if we have a reference to our current music game object
		if ( MusicGO != null ) {
			//check if we are looking at the game object that we have a scene references to
			if ( MusicGO == gameObject ){
				//if so, set the var to null and move on
				MusicGO = null;
			}else {
				//otherwise destroy the existing instance
				Destroy ( MusicGO );
			}
		}
	}

	public void PlayBattleMusic () {

		// Range with ints excludes its max, so rand is 1..Length and rand-1 is a valid index; an
		// empty array throws.
		int rand = Random.Range (1, battleMusic.Length+1);

		GetComponent<AudioSource>().clip = battleMusic[rand-1];
		GetComponent<AudioSource>().Play ();
	}

	public void PlayMenuMusic () {

		GetComponent<AudioSource>().clip = mainMenu;
		GetComponent<AudioSource>().Play ();
	}
}

/*
 * Drives the settings screen: graphics quality and music volume are stored in PlayerPrefs and
 * applied at once, while Update highlights the icon for the stored quality level. The static
 * defaults run only once each, guarded by "Init" flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsController : MonoBehaviour {

    public Slider volumeControl;

    public Image iconHigh;
    public Image iconMedium;
    public Image iconLow;

    public Color32 selectedColor;
    public Color32 unselectedColor;

    GameObject GameMusic;

    void Start () {
        // SetVolume depends on this lookup finding an object tagged GameMusic that has an
        // AudioSource.
        GameMusic = GameObject.FindWithTag ("GameMusic");
        volumeControl.value = GetCurrentVolume ();
    }

    void Update ()
    {
        // The stored value is read rather than the live QualitySettings, and values other than 0,
        // 1 or 2 leave the icon colours unchanged.
        if ( GetQuality () == 0 ) {
            iconLow.color = selectedColor;
            iconMedium.color = unselectedColor;
            iconHigh.color = unselectedColor;
        } else if ( GetQuality () == 1 ) {
            iconLow.color = unselectedColor;
            iconMedium.color = selectedColor;
            iconHigh.color = unselectedColor;
        } else if ( GetQuality () == 2 ) {
            iconLow.color = unselectedColor;
            iconMedium.color = unselectedColor;
            iconHigh.color = selectedColor;
        }
    }

    #region quality settings

    public void SetQuality ( int quality )
    {
        PlayerPrefs.SetInt ( "Graphics Quality", quality );
        QualitySettings.SetQualityLevel ( quality );
    }

    public int GetQuality ()
    {
        return PlayerPrefs.GetInt ( "Graphics Quality" );
    }

    #endregion

    #region volume settings
    public void SetVolume ()
    {
        PlayerPrefs.SetFloat ( "Music Volume", volumeControl.value );
        GameMusic.GetComponent<AudioSource>().volume = volumeControl.value;
    }

    public static float GetCurrentVolume ()
    {
        // This returns 0 if the volume was never set, which is why SetDefaultVolume seeds 1.0
        // once.
        return PlayerPrefs.GetFloat ( "Music Volume" );
    }

    #endregion

    public static void SetDefaultVolume ()
    {
        if ( PlayerPrefs.GetString ( "Init Music" ) != "True" ) {
            PlayerPrefs.SetFloat ( "Music Volume", 1.0f );
            PlayerPrefs.SetString ( "Init Music", "True" );
        }
    }

	public static void SetDefaultGraphicsQuality () 
    {
		if ( PlayerPrefs.GetString ( "Init Graphics" ) != "True" )
        {
			PlayerPrefs.SetInt ( "Graphics Quality", 2 );
			QualitySettings.SetQualityLevel ( 2 );
			PlayerPrefs.SetString ( "Init Graphics", "True" );
		}
    }

	public static void SetGraphicsQuality ()
    {
        // The stored level is reapplied, and an unset key gives level 0.
        QualitySettings.SetQualityLevel (PlayerPrefs.GetInt ( "Graphics Quality" ));
    }
}

/*
 * Shows which character is selected and lets UI buttons change it, persisting the choice through
 * DataManager and then recolouring buttons and toggling avatars to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelection : MonoBehaviour {

    public string characterName;
    public Text selectedCharacterStatusTest;

    public GameObject[] characterAvatars;
    public Image[] characterButtons;
    public Color32 disabledColor;

    void Start ()
    {
        RefreshCharacterSelection ();
    }

    void Update ()
    {
        selectedCharacterStatusTest.text = DataManager.GetCharacter();
    }

    bool IsInitialized ()
    {
        // Only the exact stored string "True" counts as initialised, so a missing key returns
        // false.
        if ( PlayerPrefs.GetString (DataManager.GetCharacter() + "Init") != "True" ) {
            return false;
        }
        return true;
    }

    #region selection methods

    public void SetCharacter (string characterName)
    {
        this.characterName = characterName;
        DataManager.SetCharacter ( characterName );
        RefreshCharacterSelection ();
    }

    public void RefreshCharacterSelection ()
    {
        foreach ( Image button in characterButtons ) {
            // Buttons are matched by the naming convention "Button-" plus the character name, and
            // every other button is dimmed.
            if ( button.name != ("Button-" + DataManager.GetCharacter() )) {
                button.color = disabledColor;
            } else {
                button.color = Color.white;
            }
        }

        foreach ( GameObject character in characterAvatars ) {
            // Only an avatar named exactly like the character is shown, and if none matches, all
            // are hidden.
            if ( character.name != DataManager.GetCharacter() ) {
                character.SetActive ( false );
            }
            else {
                character.SetActive ( true );
            }
        }
    }
    #endregion

}

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds references to the character HUD texts and bars; it contains no logic of its own.
/// </summary>
public class UICharacterHub : MonoBehaviour {

    public string characterFormName;

    public Text NAME_Text;

    public Image HP_ProgressBar;
    public Text HP_Text;

    public Image EN_ProgressBar;
    public Text EN_Text;

    public Text PLV_Text;

    public Image EXP_ProgressBar;
    public Text EXP_Text;

    public Text LEVEL_Text;
    public Text PP_Text;
    public Text HIGHSCORE_Text;
}

/*
 * The mode selection screen instantiates the current saga's UI prefab from Resources, shows the
 * high score, and refreshes the saga name every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIModeSelection : MonoBehaviour {

    public Text textHighscore;
    public Text textSagaName;

    private void Start()
    {
        InitSagaChallengeList();
        textHighscore.text = "" + DataManager.ParseLongInteger(DataManager.GetHighscore());
        DataManager.DeactivateRewardsLogic();
    }

    private void Update()
    {
        textSagaName.text = "" + GetSagaName(DataManager.GetSaga());
    }

    private void InitSagaChallengeList()
    {
        Instantiate(Resources.Load("UI/" + DataManager.GetSaga()));
    }

    /// <summary>
    /// Returns the part after the last '-': "A-B-C" gives "C", and a name with no '-' comes back
    /// whole.
    /// </summary>
    public static string GetSagaName(string tName)
    {
        char splitChar = '-';
        string[] splitName = tName.Split(splitChar);
        tName = splitName[splitName.Length - 1];
        return tName;
    }
}

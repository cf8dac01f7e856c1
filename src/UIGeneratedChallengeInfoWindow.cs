/*
 * Sets up the info window for a generated challenge. Start hides all three buttons and then shows
 * exactly one, based first on energy and then, if a key is required, on the keys collected for
 * keyID. TriggerGeneratedChallenge spends energy and a key, switches to battle music, picks a
 * random stage and loads the current challenge scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIGeneratedChallengeInfoWindow : MonoBehaviour {

    public ChallengeGeneratorSelectChallange parent;

    public bool requiresKey;
    public string keyID;

    public GameObject buttonStart;
    public GameObject buttonGetMoreEnergy;
    public GameObject buttonNoKey;

    public Text statusDifficulty;
    public Text statusCollectedKeys;
    public Text statusReward;

    private void Start()
    {
        buttonStart.SetActive(false);
        buttonGetMoreEnergy.SetActive(false);
        buttonNoKey.SetActive(false);

        // Energy is checked first, so with zero energy only the get-more-energy button shows,
        // whatever the key state.
        if (DataManager.GetGameEnergy() <= 0)
        {
            buttonGetMoreEnergy.SetActive(true);
        } else
        {
            if (requiresKey == true)
            {
                // With fewer than one key the no-key button shows, and the hint names the parent
                // challenge's keyID as the place to collect keys.
                if (DataManager.GetGeneratedChallengeKeys(keyID) < 1)
                {
                    if (parent != null)
                    {
                        statusCollectedKeys.text = "Collect keys in " + parent.keyID + " challenge!";
                    }
                    else
                    {
                        Debug.LogError("Set parent generated challenge!");
                    }
                    buttonNoKey.SetActive(true);
                }
                else
                {
                    statusCollectedKeys.text = "" + DataManager.GetGeneratedChallengeKeys(keyID) + "/" + DataManager.collectedKeysCap;
                    buttonStart.SetActive(true);
                }
            } else
            {
                statusCollectedKeys.text = "No key required!";
                buttonStart.SetActive(true);
            }
        }
    }

    public void TriggerGeneratedChallenge()
    {
        DataManager.ConsumeGameEnergy();
        if (requiresKey == true)
        {
            DataManager.RemoveGeneratedChallengeKeys(keyID);
        }
        GameObject music = GameObject.FindWithTag("GameMusic");
        GameMusicController musicController = music.GetComponent<GameMusicController>();
        musicController.PlayBattleMusic();
        // The scene is read from DataManager only after the random stage is picked, so this order
        // decides which scene loads.
        ChallengeGenerator.SelectRandomStage();
        SceneManager.LoadScene(DataManager.GetCurrentChallengeScene());
    }

    public void TriggerHide()
    {
        GetComponent<Animator>().SetBool("Close", true);
    }

    public void HidePanel()
    {
        Destroy(gameObject);
    }
}

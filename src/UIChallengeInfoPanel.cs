/*
 * Shows a challenge's details and picks between a start button and a get-more-energy button by
 * comparing a stored cost with the player's game energy. AddChallenge and SetCost are meant to be
 * called right after the panel is instantiated, because Start reads cost only once, on the next
 * frame. StartChallenge repeats the energy check, spends energy, switches to battle music and
 * loads the challenge's scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIChallengeInfoPanel : MonoBehaviour {

    private Challenge challenge;
    private int cost;

    public Text status_location;
    public Text status_waves;
    public Text status_reward;

    public GameObject buttonStart;
    public GameObject buttonGetMoreEnergy;

    private void Start()
    {
        // A cost equal to the current energy still counts as affordable, so a cost of 3 with 3
        // energy shows the start button.
        if (cost <= DataManager.GetGameEnergy())
        {
            buttonStart.SetActive(true);
            buttonGetMoreEnergy.SetActive(false);
        } else
        {
            buttonStart.SetActive(false);
            buttonGetMoreEnergy.SetActive(true);
        }
    }

    public void TriggerHide()
    {
        GetComponent<Animator>().SetBool("Close", true);
    }

    public void HidePanel()
    {
        Destroy(gameObject);
    }

    public void StartChallenge()
    {
        if (cost <= DataManager.GetGameEnergy())
        {
            DataManager.ConsumeGameEnergy();
            GameObject music = GameObject.FindWithTag("GameMusic");
            GameMusicController musicController = music.GetComponent<GameMusicController>();
            musicController.PlayBattleMusic();
            DataManager.SetCurrentChallengeScene(challenge.sceneName);
            SceneManager.LoadScene(DataManager.GetCurrentChallengeScene());
        }
    }

    public void AddChallenge(Challenge challenge)
    {
        this.challenge = challenge;
    }

    public void SetCost(int value)
    {
        this.cost = value;
    }
}

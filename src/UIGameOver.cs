/*
 * Runs the end-of-match overlay. OnEnable hides the retry panel and both result texts.
 * OnTriggerGameOver shows success or failure and either offers a retry or starts a timed fade-out.
 * The fade-out animation's event then returns to mode selection with menu music.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class UIGameOver : MonoBehaviour {

    private Animator anim;

    /// <summary>
    /// Seconds to wait after the fade-out is triggered; it counts down in Update and is not reset.
    /// </summary>
    public float endTimer = 1f;

    public GameObject panelRetry;
    public GameObject textSuccess;
    public GameObject textFail;

    private bool fadeOutTrigger = false;
    private AdsController adsController;

    private void OnEnable()
    {
        anim = GetComponent<Animator>();
        if (adsController == null)
        {
            adsController = GameObject.FindWithTag("AdsController").GetComponent<AdsController>();
        }
        panelRetry.SetActive(false);
        textSuccess.SetActive(false);
        textFail.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        if (fadeOutTrigger)
        {
            endTimer -= Time.deltaTime;
            if (endTimer <= 0)
            {
                anim.SetBool("fadeOut", true);
            }
        }
	}

    public void OnTriggerGameOver(bool isGeneratedLevel, bool success)
    {
        if (success == true)
        {
            textSuccess.SetActive(true);
            fadeOutTrigger = true;
        } else
        {
            textFail.SetActive(true);
            // A retry is offered only on a failed, non-generated level while energy is above zero;
            // a failed generated level with 5 energy fades out instead.
            if (DataManager.GetGameEnergy() > 0)
            {
                if (isGeneratedLevel == false)
                {
                    panelRetry.SetActive(true);
                }
                else
                {
                    fadeOutTrigger = true;
                }
            }
            else
            {
                fadeOutTrigger = true;
            }
        }
    }

    public void TriggerFadeOut()
    {
        anim.SetBool("fadeOut", true);
    }

    /// <summary>
    /// Called by the fade-out animation when it ends.
    /// </summary>
    public void BackToMenuAnimationEvent()
    {
        UIController uIController = new UIController();
        uIController.PlayMenuMusic();
        uIController.LoadLevel("ModeSelection");
    }
}

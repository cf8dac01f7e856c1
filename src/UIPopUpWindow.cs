/*
 * Pop-up window that fills a title and a list of unlock conditions in Start. Each enabled
 * condition, level, challenge or boss drop, adds one line, and later lines get an "or" line before
 * them. Custom content lines come last. ShowHint instantiates a window and sets its title and
 * content before Start builds the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUpWindow : MonoBehaviour {

    public string title;
    public Text textTitle;
    public string[] content;
    public Text textContent;

    public bool requiredLevelToUnlock = false;
    public int requiredLevel = 0;

    public bool completeChallengeToUnlock;
    public string requiredChallenge;

    public bool isBossDrop = false;
    public string bossName;

    private void Start()
    {
        if (textTitle != null)
        {
            textTitle.text = title;
        }

        if (textContent != null)
        {
            textContent.text = string.Empty;

            if (requiredLevelToUnlock == true)
            {
                textContent.text += "- Reach level: " + requiredLevel + "\n";
            }
            if (completeChallengeToUnlock == true)
            {
                if (requiredLevelToUnlock == true)
                {
                    // An "or" line goes before each condition that follows an earlier one: level
                    // 10 plus a boss drop gives "- Reach level: 10", "  or", then the drop line.
                    textContent.text += "  or" + "\n";
                }
                textContent.text += "- Complete challenge " + requiredChallenge + " to unlock " + "\n";
            }
            if (isBossDrop == true)
            {
                if (completeChallengeToUnlock == true || requiredLevelToUnlock == true)
                {
                    textContent.text += "  or" + "\n";
                }
                // The boss drop line names requiredChallenge as the challenge, the same field used
                // by the challenge condition.
                textContent.text += "- Dropped by " + bossName + " in challenge " + requiredChallenge + "\n";
            }

            // Custom lines always show, after an "or" when another condition is set.
            if (content.Length > 0)
            {
                if (requiredLevelToUnlock == true || completeChallengeToUnlock == true || isBossDrop == true)
                {
                    textContent.text += "  or" + "\n";
                }
                foreach (string line in content)
                {
                    textContent.text += line + "\n";
                }
            }
        }
    }

    public void CloseWindow()
    {
        GetComponent<Animator>().SetBool("Close", true);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The fields are set right after Instantiate and before Start runs on the next frame, so the
    /// new title and content show.
    /// </summary>
    public static void ShowHint(GameObject window, string title, string[] content)
    {
        GameObject windowHint = Instantiate(window);
        windowHint.GetComponent<UIPopUpWindow>().title = title;
        windowHint.GetComponent<UIPopUpWindow>().content = content;
    }
}

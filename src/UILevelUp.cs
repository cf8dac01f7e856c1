/*
 * Level-up pop-up: it starts its LevelUp animation in Start, shows the text given to SetLevelText,
 * and destroys itself when DestroyLevelUpPopUp is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelUp : MonoBehaviour {

    public Text textLevel;

    private void Start()
    {
        GetComponent<Animator>().SetBool("LevelUp", true);
        
    }

    public void SetLevelText(string text)
    {
        textLevel.text = text;
    }

    public void DestroyLevelUpPopUp()
    {
        Destroy(gameObject);
    }
}

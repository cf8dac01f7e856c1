/*
 * Drives one saga tile in a chain. Every frame the tile is unlocked if its parent tile is
 * completed, and it is completed if overall challenge progress is past its threshold. A tile
 * without a parent counts as unlocked. Selecting an unlocked tile stores the saga name and loads
 * the mode selection scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SagaSelection : MonoBehaviour {

    public GameObject parent;

    [Space(15)]

    public int requiredChallengeToComplete;

    [Space(15)]
    public string sagaNameLine1;
    public string sagaNameLine2;
    public Text textSagaName;

    // we will pass 3 different sprites for icons, easy access here for the scripts
    public Sprite[] icons;
    [Space(5)]
    public Image image;
    public Image icon;
    [Space(15)]
    public Color32 colorIsLocked;
    public Color32 colorIsUnlocked;
    public Color32 colorIsCompleted;

    public bool isUnlocked;
    public bool isCompleted;

    void Update ()
    {
        if ( parent != null ) {
            isUnlocked = parent.GetComponent <SagaSelection>().isCompleted;

            if ( isUnlocked ) {

                // Completion needs progress strictly above the threshold: with a threshold of 10,
                // progress 10 stays incomplete and 11 completes.
                if ( DataManager.GetChallengeProgress () <= requiredChallengeToComplete ) {
                    isCompleted = false;
                    icon.sprite = icons[1];
                    icon.color = colorIsUnlocked;
                } else {
                    isCompleted = true;
                    icon.sprite = icons[2];
                    icon.color = colorIsCompleted;
                }

                image.color = Color.white;
                textSagaName.text = sagaNameLine1 + "\n" + sagaNameLine2;
            } else {
                isCompleted = false;
                icon.sprite = icons[0];
                icon.color = colorIsLocked;
                image.color = Color.black;
                textSagaName.text = "Locked";
            }
        }
        else {
            // first saga is always unlocked
            isUnlocked = true;
            // The root tile's image colour and name text keep whatever the scene set.
            if ( DataManager.GetChallengeProgress () <= requiredChallengeToComplete ) {
                isCompleted = false;
                icon.sprite = icons[1];
                icon.color = colorIsUnlocked;
            } else {
                isCompleted = true;
                icon.sprite = icons[2];
                icon.color = colorIsCompleted;
            }
        }
    }

    public void SelectSaga ( GameObject sagaPrefab )
    {
        if ( isUnlocked ) {
        // The saga is stored under the clicked prefab's name, not under this tile's name.
        DataManager.SetSaga ( sagaPrefab.name );

            UIController uiController = new UIController ();
            uiController.LoadLevel("ModeSelection");

            Debug.Log ( string.Empty + sagaPrefab.name );
        }
    }
}

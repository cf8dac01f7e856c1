/*
 * Shows the next-saga button only while the assigned last challenge is completed, checked every
 * frame, and stores a saga under its UI object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextSagaSelect : MonoBehaviour {

    public ChallengeSelect lastChallenge;
    public GameObject buttonNextSaga;

	void Update ()
    {
        if ( lastChallenge.isCompleted ) {
            buttonNextSaga.SetActive ( true );
        } else {
            buttonNextSaga.SetActive ( false );
        }
	}

    // saga switching behavior
    public void SetSaga ( GameObject sagaUI ) {
        DataManager.SetSaga ( sagaUI.name );
    }
}

/*
 * Spawns short-lived text popups from prefabs loaded out of Resources, either in world space at a
 * hit or pickup position or as screen-centred banners. Each static trigger instantiates a prefab
 * and fills its label. The world-space and centre-screen triggers schedule destruction after a
 * fixed delay, while the level-up, next-wave and bonus banners hand their text to a UILevelUp
 * component and are not destroyed here. While alive, every BattleText instance turns to match the
 * main camera's facing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleText : MonoBehaviour {

	#region fields

	public Text popUp;

	#endregion

	#region logic

    /// <summary>
    /// Copying the camera's forward direction keeps the label parallel to the view plane, so it
    /// stays readable from any angle; Camera.main must exist or this throws every frame.
    /// </summary>
    void Update () {
        transform.rotation = Quaternion.LookRotation ( Camera.main.transform.forward );
    }

    // float text is spawned in a random position close to the damage received position
    public static void TriggerFloatText ( string text ,  Vector3 position )
	{
		GameObject UI_FloatText      = Instantiate (Resources.Load("UI/UI-FloatText")) as GameObject;
        // The label sits half a unit along negative world Z from the given position.
        UI_FloatText.transform.position  = position - Vector3.forward/2;

        // The prefab must carry a BattleText whose popUp is assigned, or this dereferences null.
        UI_FloatText.GetComponent <BattleText>().popUp.text = text;
        Destroy(UI_FloatText, 0.75f);
	}

    // text is displayed at the center of the screen
    public static void TriggerScreenText ( string text, int textSize )
    {
        GameObject UI_ScreenText                               = Instantiate (Resources.Load("UI/UI-StageStatus")) as GameObject;

        UI_ScreenText.GetComponent <BattleText>().popUp.text   = text;
        // This caps the best-fit font size, so a larger value lets the banner text grow bigger.
        UI_ScreenText.GetComponent <BattleText>().popUp.resizeTextMaxSize = textSize;
        Destroy(UI_ScreenText, 1.2f);
    }

    // Damage is done by the player or the enemies
    // the text will dynamically change animation if it's a critical hit
    public static void TriggerDamageText ( string text , Vector3 position, bool isCrit )
    {
        GameObject UI_FloatText      = Instantiate (Resources.Load("UI/UI-FloatText")) as GameObject;
        UI_FloatText.transform.position  = position - Vector3.forward/2;
        UI_FloatText.GetComponent <BattleText>().popUp.text = text;

        // The prefab needs an Animator with a "Crit" bool, and non-critical hits keep the default
        // animation.
        if ( isCrit ){
			UI_FloatText.GetComponent <Animator>().SetBool("Crit", true);
        }

        Destroy(UI_FloatText, 0.75f);
    }

    public static void TriggerExpText ( string text, Vector3 position )
    {
		GameObject UI_FloatText      = Instantiate (Resources.Load("UI/UI-FloatText")) as GameObject;
        UI_FloatText.transform.position  = position - Vector3.forward/2;

        UI_FloatText.GetComponent <BattleText>().popUp.text = text;

		UI_FloatText.GetComponent <Animator>().SetBool("Exp", true);

        Destroy(UI_FloatText, 1.0f);
    }

    public static void TriggerLevelUpScreenText ( string _text )
    {
        GameObject UI_ScreenText                         = Instantiate (Resources.Load("UI/UI-LevelUpPopUp")) as GameObject;
        // Unlike the timed popups, nothing here destroys the instance.
        UI_ScreenText.GetComponent<UILevelUp>().SetLevelText ( _text );
    }

	public static void TriggerNextWaveScreenText ( string _text )
	{
		GameObject UI_ScreenText                         = Instantiate (Resources.Load("UI/UI-NextWavePopUp")) as GameObject;
		UI_ScreenText.GetComponent<UILevelUp>().SetLevelText ( _text );
	}

	public static void TriggerBonusPopUp ( string _text )
	{
		GameObject bonusPopup							 = Instantiate (Resources.Load("UI/UI-BonusPopUp")) as GameObject;
		bonusPopup.GetComponent<UILevelUp>().SetLevelText ( _text );
	}
	#endregion
}

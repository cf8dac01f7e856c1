/*
 * Sizes the joystick and action button panels from a saved scale. The first run stores a scale of
 * 1, and later runs read the stored value. On the settings screen the slider edits the scale and
 * the panels resize every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerControllsScaler : MonoBehaviour {

    public bool isSettingOnly;
    public GameObject joystickPanel;
    public GameObject actionButtonsPanel;
    private Vector2 joystickPanelStartScale;
    private Vector2 actionButtonsPanelStartScale;
    public Slider scaleSlider;

    public float size = 1f; 

    private void Awake()
    {
        // The flag string marks that a scale has already been stored, so the default of 1 is
        // written only once.
        if (PlayerPrefs.GetString("Init Controls Scale") != "True")
        {
            size = 1f;
            PlayerPrefs.SetFloat("Controls Scale", size);
            PlayerPrefs.SetString("Init Controls Scale", "True");
        } else
        {
            size = PlayerPrefs.GetFloat("Controls Scale");
        }

        if (isSettingOnly == true)
        {
            scaleSlider.value = size;
        }

        // Base sizes are multiplied by the scale: 1.5 gives 135 by 135 and 150 by 150.
        joystickPanelStartScale = new Vector2(90, 90);
        actionButtonsPanelStartScale = new Vector2(100, 100);


        joystickPanel.GetComponent<RectTransform>().sizeDelta = joystickPanelStartScale * size;
        actionButtonsPanel.GetComponent<RectTransform>().sizeDelta = actionButtonsPanelStartScale * size;
    }

    private void Update()
    {
        // Only the settings instance follows slider changes live; other instances keep the size
        // set in Awake.
        if (isSettingOnly == true)
        {
            joystickPanel.GetComponent<RectTransform>().sizeDelta = joystickPanelStartScale * size;
            actionButtonsPanel.GetComponent<RectTransform>().sizeDelta = actionButtonsPanelStartScale * size;
        }
    }

    public void SetControlsScale()
    {
        size = scaleSlider.value;
        PlayerPrefs.SetFloat("Controls Scale", size);
    }
}

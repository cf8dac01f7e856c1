/*
 * Holds the colours, ability icons and button images for the in-match action buttons, with one
 * helper that sets a button image's colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerControls : MonoBehaviour {

    public Color defaultColor;
    public Color alternateColor;

    public Sprite blockIcon;
    public Sprite teleportIcon;
    public Image teleportCooldownIcon;
    public Sprite comboAttackIcon;
    public Sprite rushAttackIcon;
    public Image rushCooldownIcon;
    public Sprite smallBlastIcon;
    public Sprite bigBlastIcon;
    public Sprite powerUpIcon;
    public Sprite powerDashIcon;
    public Sprite lockedAbilityIcon;

    public Image buttonBlock;
    public Image buttonAttack;
    public Image buttonBlast;
    public Image buttonEnergy;

    public Image iconBlock;
    public Image iconAttack;
    public Image iconBlast;
    public Image iconEnergy;

    /// <summary>
    /// Sets the image's colour directly; it does not use a Button ColorBlock.
    /// </summary>
    public void UpdateButtonNormalColor(Image button, Color color)
    {
        button.color = color;
    }


}

/*
 * Shows grenadGui in the attached UI Text, rewriting it only when the value changes and showMags
 * is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadText : MonoBehaviour
{
    [HideInInspector]
    public int grenadGui;

    [Tooltip("Color of GUIText.")]
    public Color textColor;

    [HideInInspector]
    public Text uiTextComponent;

    [HideInInspector]
    public bool showMags = true;

    private int oldAmmo = -512;

    void OnEnable()
    {
        uiTextComponent = GetComponent<Text>();
        // Set only on enable, so later textColor edits show after re-enabling.
        uiTextComponent.color = textColor;

        // Makes the next Update rewrite the text unless grenadGui equals -512.
        oldAmmo = -512;
    }

    void Update()
    {
        if (grenadGui != oldAmmo)
        {
            if (showMags)
            {
                uiTextComponent.text = grenadGui.ToString();

                // Recorded only once written, so a change while hidden shows when showMags is on again.
                oldAmmo = grenadGui;
            }
        }
    }
}

/*
 * Restyles a label to one of two preset looks from the UIToggle on the same object: select values
 * when it is on, normal values otherwise. Nothing here listens to the toggle, so SetToggleLabel
 * must be called after it changes.
 */
using UnityEngine;

public class UIToggleLabel : MonoBehaviour {
    private UIToggle Toggle;

    public UILabel targetLabel;

    /// <summary>
    /// Gate only font size and position; color and effect settings are always applied.
    /// </summary>
    public bool ChangeFontSize;
    public bool ChangeFontPosition;

    public int normalFontSize;

    public Vector3 normalPosition;

    public Color normalTextColor;

    public UILabel.Effect normalEffectStyle;

    public Color normalEffectColor;

    public Vector2 normalEffectDistance;

    public int selectFontSize;

    public Vector3 selectPosition;

    public Color selectTextColor;

    public UILabel.Effect selectEffectStyle;

    public Color selectEffectColor;

    public Vector2 selectEffectDistance;
    // Use this for initialization
    void Awake()
    {
        Toggle = GetComponent<UIToggle>();
    }

    /// <summary>
    /// Does nothing when this object has no UIToggle, since Awake leaves Toggle null.
    /// </summary>
    public void SetToggleLabel()
    {
        if (Toggle != null)
        {
            if (Toggle.value == true)
            {
                SetLabel(targetLabel, selectFontSize, selectPosition, selectTextColor, selectEffectStyle, selectEffectColor, selectEffectDistance);
            }
            else
            {
                SetLabel(targetLabel, normalFontSize, normalPosition, normalTextColor, normalEffectStyle, normalEffectColor, normalEffectDistance);
            }
        }
    }

    /// <summary>
    /// A null label is skipped without error.
    /// </summary>
    private void SetLabel(UILabel label, int fontSize,Vector3 position,Color textColor, UILabel.Effect effectStyle, Color effectColor, Vector2 effectDistance)
    {
        if (label != null)
        {
            if (ChangeFontSize)
            {
                label.fontSize = fontSize;
            }
            if (ChangeFontPosition)
            {
                label.transform.localPosition = position;
            }
            label.textColor = textColor;
            label.effectColor = effectColor;
            label.effectDistance = effectDistance;
            label.effectStyle = effectStyle;
        }
    }
}

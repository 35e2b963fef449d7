// Stand-in for NGUI's widgets: a sized widget, a label's style, and a progress bar that sizes its fill.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>Size in pixels of the UI root's space.</summary>
    public int width = 100, height = 100;
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    public int fontSize = 16;
    public Color textColor = Color.white;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = new Vector2(1f, 1f);
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The fill, sized as a part of the background's width.</summary>
    public UIWidget foregroundWidget, backgroundWidget;
    /// <summary>The filled part, 0 to 1.</summary>
    public float value = 1f;

    public void ForceUpdate()
    {
        if (foregroundWidget != null && backgroundWidget != null)
            foregroundWidget.width = (int)(Mathf.Clamp(value, 0f, 1f) * backgroundWidget.width + 0.5f);
    }
}

// Stand-in for NGUI's clipping panel and scroll view: the panel's clip area and offset, and a scroll view that moves them.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Raised each time clipOffset changes.</summary>
    public OnClippingMoved onClipMove;
    /// <summary>Size of the clipped area; zero means no clipping, the whole screen.</summary>
    public Vector2 clipSize;
    /// <summary>Width of the faded edge on each side of the clipped area.</summary>
    public Vector2 clipSoftness;
    [SerializeField] Vector2 mClipOffset;

    /// <summary>Centre of the clipped area, relative to the panel's position.</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    public Vector2 GetViewSize()
    {
        return clipSize != Vector2.zero ? clipSize : new Vector2(Screen.width, Screen.height);
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    public UIProgressBar horizontalScrollBar, verticalScrollBar;
    /// <summary>Movement per second left from a drag; it decays each frame.</summary>
    public Vector3 currentMomentum;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public void stopScroll()
    {
        currentMomentum = Vector3.zero;
    }

    /// <summary>Moves the content: the panel one way, its clip area back the other, so the view stays put.</summary>
    void MoveRelative(Vector3 d)
    {
        UIPanel p = panel;
        p.transform.localPosition = p.transform.localPosition + d;
        Vector2 o = p.clipOffset;
        p.clipOffset = new Vector2(o.x - d.x, o.y - d.y);
    }

    void Update()
    {
        if (currentMomentum == Vector3.zero) return;
        MoveRelative(currentMomentum * Time.deltaTime);
        currentMomentum = currentMomentum * 0.9f;
        if (currentMomentum.magnitude < 1f) currentMomentum = Vector3.zero;
    }
}

// Stand-in for NGUI's UIPanel (a group of widgets with its own alpha) and UIRoot (the top
// of the UI, whose activeHeight is the virtual screen height the UI is laid out in).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector2 clipOffset;
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize }

    public Scaling scalingStyle = Scaling.FixedSize;
    /// <summary>The height in UI units when the size is fixed.</summary>
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>The UI's height in its own units: manualHeight when fixed, else the screen's height kept within min and max.</summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
            return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
        }
    }
}

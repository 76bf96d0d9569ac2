// Stand-in for NGUI's UIRect and UIWidget: the base of every drawn element. Nothing is drawn; the
// widget keeps its state (color, alpha, size) for the game and the host to read.
using UnityEngine;

/// <summary>Something with an alpha: a widget or a panel (what TweenAlpha drives).</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MarkAsChanged() { }
}

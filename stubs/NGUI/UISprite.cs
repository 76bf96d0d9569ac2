// Stand-in for NGUI's UISprite: a sprite named from an atlas (the name is kept;
// nothing is drawn) with its type and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] Type mType = Type.Simple;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    /// <summary>How much of a filled sprite shows, 0 to 1.</summary>
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public Type type { get { return mType; } set { mType = value; } }
}

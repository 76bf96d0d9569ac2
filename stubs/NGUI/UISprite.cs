// Stand-in for NGUI's UISprite: a sprite named from an atlas (the name is kept;
// nothing is drawn) with its fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    /// <summary>How much of a filled sprite shows, 0 to 1.</summary>
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

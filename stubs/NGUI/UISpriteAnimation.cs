// Stand-in for NGUI's UISpriteAnimation: steps the UISprite on its object through a list of sprite
// names at mFPS frames per second (unscaled time). There is no atlas here, so the names are given in
// spriteNames (the host fills it); with none, only the playing state is kept.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] int mFPS = 30;
    [SerializeField] bool mLoop = true;
    /// <summary>The frames, in order (NGUI reads the atlas's names that start with a prefix).</summary>
    public List<string> spriteNames = new List<string>();

    float mDelta;
    int mIndex;
    bool mActive = true;

    void Start() { Show(); }

    void Update()
    {
        if (!mActive || spriteNames.Count < 2 || mFPS <= 0) return;
        mDelta += Time.unscaledDeltaTime;
        float rate = 1f / mFPS;
        while (mDelta >= rate && mActive)
        {
            mDelta -= rate;
            if (mIndex + 1 >= spriteNames.Count)
            {
                if (mLoop) mIndex = 0;
                else { mActive = false; break; }
            }
            else mIndex++;
        }
        Show();
    }

    void Show()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && mIndex < spriteNames.Count) sprite.spriteName = spriteNames[mIndex];
    }

    /// <summary>Back to the first frame, playing.</summary>
    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        Show();
    }
}

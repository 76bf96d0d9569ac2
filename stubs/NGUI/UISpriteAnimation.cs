// Stand-in for NGUI's UISpriteAnimation: steps the UISprite on its object through a list of sprite
// names at framesPerSecond (unscaled time). There is no atlas here, so the names are given in
// spriteNames (the host fills it); with none, only the playing state is kept.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] int mFPS = 30;
    [SerializeField] string mPrefix = "";
    [SerializeField] bool mLoop = true;
    /// <summary>The frames, in order (NGUI reads the atlas's names that start with namePrefix).</summary>
    public List<string> spriteNames = new List<string>();

    float mDelta;
    int mIndex;
    bool mActive = true;

    public int frames { get { return spriteNames.Count; } }
    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { mPrefix = value; } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }
    /// <summary>The frame shown, 0 based.</summary>
    public int frameIndex { get { return mIndex; } }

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

    public void Play() { mActive = true; }
    public void Pause() { mActive = false; }

    /// <summary>Back to the first frame, playing.</summary>
    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        Show();
    }
}

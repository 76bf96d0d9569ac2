// Stand-in for NGUI's UILabel: keeps its text, color and font size; the processed text is the
// text without NGUI's markup ([rrggbb], [-], [b] and the like), which is what the host shows.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] bool mEncoding = true;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    /// <summary>Whether NGUI's markup in the text is read as markup.</summary>
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

    static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?url(?:=[^\]]*)?|c|/c)\]");

    /// <summary>The text as printed: markup taken out when encoding is on.</summary>
    public string processedText { get { return mEncoding ? Markup.Replace(mText, "") : mText; } }

    /// <summary>A rough printed size: half the font size per character, one font size per line.</summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = processedText.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
        }
    }

    public override void MakePixelPerfect()
    {
        Vector2 s = printedSize;
        mWidth = Mathf.CeilToInt(s.x);
        mHeight = Mathf.CeilToInt(s.y);
    }
}

// Stand-in for NGUI (outside code): NGUITools, NGUIText and RealTime. NGUIText measures text as a fixed-width
// font would print it: a character fontSize x 0.5 wide, a line fontSize high.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first T on go or on one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIText
{
    public static int fontSize = 16;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;

    static float CharWidth { get { return fontSize * 0.5f; } }

    /// <summary>The longest line's width and the lines' total height.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        return new Vector2(longest * CharWidth, lines.Length * fontSize);
    }

    /// <summary>Breaks text into lines that fit rectWidth; returns false (with the lines that fit) when the
    /// lines don't fit rectHeight.</summary>
    public static bool WrapText(string text, out string finalText, bool keepCharCount)
    {
        finalText = "";
        if (string.IsNullOrEmpty(text)) return true;
        int perLine = Mathf.Max(1, Mathf.FloorToInt(rectWidth / CharWidth));
        int maxLines = Mathf.Max(1, rectHeight / Mathf.Max(1, fontSize));
        var lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            int start = 0;
            do
            {
                int n = Mathf.Min(perLine, paragraph.Length - start);
                lines.Add(paragraph.Substring(start, n));
                start += n;
            }
            while (start < paragraph.Length);
        }
        bool fits = lines.Count <= maxLines;
        var sb = new StringBuilder();
        for (int i = 0; i < lines.Count && i < maxLines; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(lines[i]);
        }
        finalText = sb.ToString();
        return fits;
    }
}

/// <summary>Time that the game's time scale does not slow: the engine's real time since start and unscaled frame delta.</summary>
public static class RealTime
{
    public static float time { get { return Time.realtimeSinceStartup; } }

    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/*
 * Converts between System.Drawing colors and HTML hex strings. FromHtml accepts "#RRGGBB" or the
 * short "#RGB" and builds an opaque color. Null, empty, unprefixed or wrongly sized input, or
 * non-hex digits, give Color.Empty. ToHtml writes "#RRGGBB" and drops alpha.
 */
using System;
using System.Drawing;

namespace IxriNo.Core.Storing.Controller;

public static class ColorTranslator
{
    public static Color FromHtml(string htmlColor)
    {
        var color = Color.Empty;

        if (htmlColor == null || htmlColor.Length == 0)
        {
            return color;
        }

        if (htmlColor[0] == '#') // format is #RRGGBB
        {
            if (htmlColor.Length == 7 || htmlColor.Length == 4)
            {
                try
                {
                    // The short form doubles each digit, so "#1A3" reads as 11, AA and 33, which
                    // gives (17, 170, 51).
                    color = htmlColor.Length == 7 ? Color.FromArgb(Convert.ToInt32(htmlColor.Substring(1, 2), 16), Convert.ToInt32(htmlColor.Substring(3, 2), 16), Convert.ToInt32(htmlColor.Substring(5, 2), 16)) :
                        Color.FromArgb(Convert.ToInt32(char.ToString(htmlColor[1]) + char.ToString(htmlColor[1]), 16), Convert.ToInt32(char.ToString(htmlColor[2]) + char.ToString(htmlColor[2]), 16), Convert.ToInt32(char.ToString(htmlColor[3]) + char.ToString(htmlColor[3]), 16));
                }
                catch (FormatException)
                {
                    return Color.Empty;
                }
            }
        }
        return color;
    }

    public static string ToHtml(Color c)
    {
        // Color.Empty maps to an empty string, so it survives a round trip through FromHtml.
        return c.IsEmpty ? string.Empty : "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
    }
}

// Stand-in for the host game's co-op part (JollyCoop): the co-op players' names and options, its log and its colour helper.
using System;
using RWCustom;
using UnityEngine;

namespace JollyCoop
{
    public static class JollyEnums
    {
        public static class Name
        {
            public static readonly SlugcatStats.Name JollyPlayer2 = new SlugcatStats.Name("JollyPlayer2");
            public static readonly SlugcatStats.Name JollyPlayer3 = new SlugcatStats.Name("JollyPlayer3");
            public static readonly SlugcatStats.Name JollyPlayer4 = new SlugcatStats.Name("JollyPlayer4");
        }
    }

    public class JollyPlayerOptions
    {
        public SlugcatStats.Name playerClass;
    }

    public static class JollyCustom
    {
        public static void Log(string logText, bool throwException)
        {
            Console.WriteLine(logText);
        }

        // The colour of opposite hue, with the same saturation and lightness.
        public static Color GenerateComplementaryColor(Color color)
        {
            float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            float l = (max + min) / 2f;
            float d = max - min;
            if (d == 0f)
            {
                return color;
            }
            float s = l > 0.5f ? d / (2f - max - min) : d / (max + min);
            float h = max == color.r ? (color.g - color.b) / d + (color.g < color.b ? 6f : 0f) : (max == color.g ? (color.b - color.r) / d + 2f : (color.r - color.g) / d + 4f);
            return Custom.HSL2RGB((h / 6f + 0.5f) % 1f, s, l);
        }
    }
}

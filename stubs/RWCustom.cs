// Stand-in for the host game's helper class (RWCustom.Custom): the game's settings holder and the math and colour
// helpers the plug-in calls. Angles are in degrees, clockwise from straight up.
using System;
using UnityEngine;

namespace RWCustom
{
    public static class Custom
    {
        public static RainWorld rainWorld;

        public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;

        public static Vector2 DegToVec(float degrees) => new Vector2(Mathf.Sin(degrees * (float)Math.PI / 180f), Mathf.Cos(degrees * (float)Math.PI / 180f));

        public static float VecToDeg(Vector2 v) => (float)(Math.Atan2(v.x, v.y) * 180.0 / Math.PI);

        public static float AimFromOneVectorToAnother(Vector2 from, Vector2 to) => VecToDeg(to - from);

        public static Vector2 PerpendicularVector(Vector2 v)
        {
            v = v.normalized;
            return new Vector2(-v.y, v.x);
        }

        public static Vector2 PerpendicularVector(Vector2 from, Vector2 to) => PerpendicularVector(to - from);

        public static Vector2 RotateAroundOrigo(Vector2 v, float degrees)
        {
            float sin = Mathf.Sin(degrees * (float)Math.PI / 180f);
            float cos = Mathf.Cos(degrees * (float)Math.PI / 180f);
            return new Vector2(v.x * cos + v.y * sin, v.y * cos - v.x * sin);
        }

        public static Vector2 rotateVectorDeg(Vector2 v, float degrees) => RotateAroundOrigo(v, degrees);

        // Signed distance of a point from the line through a and b.
        public static float DistanceToLine(Vector2 point, Vector2 a, Vector2 b)
        {
            Vector2 line = b - a;
            return (line.x * (point.y - a.y) - line.y * (point.x - a.x)) / line.magnitude;
        }

        public static float LerpMap(float value, float fromA, float fromB, float toA, float toB) => Mathf.Lerp(toA, toB, Mathf.InverseLerp(fromA, fromB, value));

        public static int IntClamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);

        public static Color HSL2RGB(float h, float s, float l)
        {
            if (s == 0f)
            {
                return new Color(l, l, l);
            }
            float q = l < 0.5f ? l * (1f + s) : l + s - l * s;
            float p = 2f * l - q;
            return new Color(HueToChannel(p, q, h + 1f / 3f), HueToChannel(p, q, h), HueToChannel(p, q, h - 1f / 3f));
        }

        private static float HueToChannel(float p, float q, float t)
        {
            t -= Mathf.FloorToInt(t);
            if (t < 1f / 6f)
            {
                return p + (q - p) * 6f * t;
            }
            if (t < 0.5f)
            {
                return q;
            }
            if (t < 2f / 3f)
            {
                return p + (q - p) * (2f / 3f - t) * 6f;
            }
            return p;
        }

        public static string colorToHex(Color color) => Channel(color.r) + Channel(color.g) + Channel(color.b);

        private static string Channel(float value) => Mathf.RoundToInt(Mathf.Clamp(value, 0f, 1f) * 255f).ToString("X2");

        public static Color hexToColor(string hex)
        {
            hex = hex.TrimStart('#');
            return new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, Convert.ToInt32(hex.Substring(4, 2), 16) / 255f);
        }
    }
}

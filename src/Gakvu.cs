using System.Collections.Generic;
using BepInEx;
using JollyCoop;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using static ArenaSetup;
using static MoreSlugcats.MoreSlugcatsEnums;
using static Options;
using static PlayerGraphics;
using static SlugcatStats;

namespace Gakvu
{
    [BepInPlugin("NORVIDOR.Gakvu", "Gakvu", "1.0")]
    public class Gakvu : BaseUnityPlugin
    {
        private static bool initiated;

        private static Dictionary<Spear, Color> arenaSpearColors;

        public void Awake()
        {
            On.RainWorld.OnModsInit += Init;
        }

        private static void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig.Invoke(self);
            if (!initiated)
            {
                initiated = true;
                OnEnable();
                Futile.atlasManager.LoadAtlas("atlases/GakvuFace");
                Futile.atlasManager.LoadAtlas("atlases/GakvuFaceDetail");
                Futile.atlasManager.LoadAtlas("atlases/GakvuHead");
                Futile.atlasManager.LoadAtlas("atlases/GakvuHeadAccent");
                Futile.atlasManager.LoadAtlas("atlases/GakvuTail");
            }
        }

        private static Color ShortCutColor(On.Player.orig_ShortCutColor orig, Player self)
        {
            if (ModManager.MSC && self.SlugCatClass == SlugcatStatsName.Slugpup)
            {
                return orig.Invoke(self);
            }
            if (self.room != null && self.room.game.IsArenaSession && !self.room.game.setupValues.arenaDefaultColors && !(ModManager.MSC && self.room.game.GetArenaGameSession.GameTypeSetup.gameType == MoreSlugcatsEnums.GameTypeID.Challenge))
            {
                float num = 0.5f;
                num += (int)self.playerState.slugcatCharacter * 0.25f;
                if (num >= 1f)
                {
                    num -= 1f;
                }
                return Custom.HSL2RGB(num, 0.97f, 0.72f);
            }
            if (ModManager.CoopAvailable && self.graphicsModule != null && (self.graphicsModule as PlayerGraphics).useJollyColor)
            {
                return PlayerGraphics.JollyColor(self.playerState.playerNumber, 1);
            }
            if (PlayerGraphics.CustomColorsEnabled())
            {
                return PlayerGraphics.CustomColorSafety(1);
            }
            return new Color(113 / 255f, 251 / 255f, 253 / 255f);
        }

        private static void InitGraphics(On.Player.orig_InitiateGraphicsModule orig, Player self)
        {
            if (!ModManager.MSC || self.SlugCatClass != SlugcatStatsName.Slugpup)
            {
                if (self.graphicsModule == null)
                {
                    self.graphicsModule = new GakvuGraphics(self);
                }
            }
            else
            {
                orig.Invoke(self);
            }
        }

        private static void SpearDrawSprites(On.Spear.orig_DrawSprites orig, Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            if (self.IsNeedle)
            {
                if (self.blink > 0 && Random.value < 0.5f)
                {
                    sLeaser.sprites[0].color = self.blinkColor;
                }
                float value = self.spearmasterNeedle_fadecounter / (float)self.spearmasterNeedle_fadecounter_max;
                if (self.spearmasterNeedle_hasConnection)
                {
                    value = 1f;
                }
                if (value < 0.01f)
                {
                    value = 0.01f;
                }
                if (self.grabbedBy.Count > 0 && self.grabbedBy[0] != null && self.grabbedBy[0].grabber != null && self.grabbedBy[0].grabber is Player && (self.grabbedBy[0].grabber as Player).graphicsModule is GakvuGraphics)
                {
                    if (self.room != null && self.room.game.IsArenaSession && arenaSpearColors != null && !arenaSpearColors.ContainsKey(self))
                    {
                        arenaSpearColors.Add(self, (self.grabbedBy[0].grabber as Player).ShortCutColor());
                    }
                    if (ModManager.CoopAvailable)
                    {
                        self.jollyCustomColor = (self.grabbedBy[0].grabber as Player).ShortCutColor();
                    }
                }
                if (arenaSpearColors != null && arenaSpearColors.ContainsKey(self))
                {
                    sLeaser.sprites[0].color = Color.Lerp(arenaSpearColors[self], self.color, 1f - value);
                }
                else if (ModManager.CoopAvailable && self.jollyCustomColor.HasValue)
                {
                    sLeaser.sprites[0].color = Color.Lerp(self.jollyCustomColor.Value, self.color, 1f - value);
                }
                else if (PlayerGraphics.CustomColorsEnabled())
                {
                    sLeaser.sprites[0].color = Color.Lerp(PlayerGraphics.CustomColorSafety(1), self.color, 1f - value);
                }
                else
                {
                    sLeaser.sprites[0].color = Color.Lerp(new Color(113 / 255f, 251 / 255f, 253 / 255f), self.color, 1f - value);
                }
                sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName("BioSpear" + (self.spearmasterNeedleType % 3 + 1));
            }
        }

        private static void SpearUmbilicalDrawSprites(On.Spear.Umbilical.orig_DrawSprites orig, Spear.Umbilical self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            if (self.spider.graphicsModule is GakvuGraphics)
            {
                Vector2 vector;
                if (self.LifeOfSegment(0) > 0f && self.spider != null)
                {
                    vector = Vector2.Lerp((self.spider.graphicsModule as GakvuGraphics).tail[0].lastPos, (self.spider.graphicsModule as GakvuGraphics).tail[0].pos, timeStacker);
                }
                else
                {
                    vector = Vector2.Lerp(self.points[0, 1], self.points[0, 0], timeStacker);
                }
                float num = 0f;
                float num2 = 1f;
                for (int i = 0; i < self.points.GetLength(0); i++)
                {
                    float num3 = Mathf.InverseLerp(0f, self.points.GetLength(0) - 1, i);
                    float num4 = self.LifeOfSegment(i);
                    if (i < self.points.GetLength(0) - 1)
                    {
                        num4 = Mathf.Min(num4, self.LifeOfSegment(i + 1));
                    }
                    float num5 = 0.5f * Mathf.InverseLerp(0f, 0.3f, num4);
                    Vector2 vector2 = Vector2.Lerp(self.points[i, 1], self.points[i, 0], timeStacker);
                    if (i == 0 && self.LifeOfSegment(0) > 0f)
                    {
                        vector2 = vector;
                    }
                    else if (i == self.points.GetLength(0) - 1 && self.LifeOfSegment(i) > 0f)
                    {
                        Vector2 vector4 = self.maggot.rotation;
                        vector4.Scale(new Vector2(25f, 25f));
                        vector2 = Vector2.Lerp(self.maggot.bodyChunks[0].lastPos - vector4, self.maggot.bodyChunks[0].pos - vector4, timeStacker);
                    }
                    Vector2 vector3 = Custom.PerpendicularVector(vector2, vector);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4, (vector + vector2) / 2f - vector3 * (num5 + num) * 0.5f - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 1, (vector + vector2) / 2f + vector3 * (num5 + num) * 0.5f - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 2, vector2 - vector3 * num5 - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 3, vector2 + vector3 * num5 - camPos);
                    Color color = Color.Lerp(self.fogColor, Color.Lerp((self.spider.graphicsModule as GakvuGraphics).eyeColor, Color.Lerp((self.spider.graphicsModule as GakvuGraphics).eyeColor, new Color(1f, 1f, 1f), rCam.room.WaterShinyness(vector2, timeStacker)), 0.1f + 0.9f * Mathf.Pow(num3, 0.25f + num4)), Mathf.Min(num4, num2));
                    for (int j = 0; j < 4; j++)
                    {
                        (sLeaser.sprites[0] as TriangleMesh).verticeColors[i * 4 + j] = color;
                    }
                    vector = vector2;
                    num = num5;
                    num2 = num4;
                }
            }
        }

        public static List<string> ColoredBodyPartList(On.PlayerGraphics.orig_ColoredBodyPartList orig, SlugcatStats.Name slugcatID)
        {
            List<string> list = new List<string>();
            list.Add("Body");
            list.Add("Highlights");
            return list;
        }

        public static List<string> DefaultBodyPartColorHex(On.PlayerGraphics.orig_DefaultBodyPartColorHex orig, SlugcatStats.Name slugcatID)
        {
            List<string> list = new List<string>();
            list.Add(Custom.colorToHex(new Color(0.01f, 0.01f, 0f)));
            list.Add(Custom.colorToHex(new Color(113 / 255f, 251 / 255f, 253 / 255f)));
            return list;
        }

        public static void ArenaSessionCtor(On.ArenaGameSession.orig_ctor orig, ArenaGameSession self, RainWorldGame game)
        {
            orig.Invoke(self, game);
            arenaSpearColors = new Dictionary<Spear, Color>();
        }

        public static void PopulateJollyColorArray(On.PlayerGraphics.orig_PopulateJollyColorArray orig, SlugcatStats.Name reference)
        {
            orig.Invoke(reference);
            if (Custom.rainWorld.options.jollyColorMode == JollyColorMode.AUTO)
            {
                for (int i = 0; i < jollyColors.Length; i++)
                {
                    jollyColors[i] = new Color?[3];
                    JollyCustom.Log("Gakvu mod needs to override auto color for player " + i, false);
                    if (i == 0)
                    {
                        List<string> list = PlayerGraphics.DefaultBodyPartColorHex(reference);
                        jollyColors[0][0] = Color.white;
                        jollyColors[0][1] = Color.black;
                        jollyColors[0][2] = Color.green;
                        if (list.Count >= 1)
                        {
                            jollyColors[0][0] = new Color?(Custom.hexToColor(list[0]));
                        }
                        if (list.Count >= 2)
                        {
                            jollyColors[0][1] = new Color?(Custom.hexToColor(list[1]));
                        }
                        if (list.Count >= 3)
                        {
                            jollyColors[0][2] = new Color?(Custom.hexToColor(list[2]));
                        }
                    }
                    else
                    {
                        Color color = JollyCustom.GenerateComplementaryColor(PlayerGraphics.JollyColor(i - 1, 1));
                        jollyColors[i][0] = new Color(0.01f, 0.01f, 0.01f);
                        jollyColors[i][1] = color;
                        jollyColors[i][2] = color;
                        JollyCustom.Log("Gakvu mod overriding auto color for player " + i, false);
                    }
                }
            }
        }

        public static Color SlugcatColor(On.PlayerGraphics.orig_SlugcatColor orig, SlugcatStats.Name i)
        {
            if (ModManager.CoopAvailable)
            {
                int num = 0;
                if (i == JollyEnums.Name.JollyPlayer2)
                {
                    num = 1;
                }
                if (i == JollyEnums.Name.JollyPlayer3)
                {
                    num = 2;
                }
                if (i == JollyEnums.Name.JollyPlayer4)
                {
                    num = 3;
                }
                if (Custom.rainWorld.options.jollyColorMode == JollyColorMode.AUTO || Custom.rainWorld.options.jollyColorMode == JollyColorMode.CUSTOM)
                {
                    return PlayerGraphics.JollyColor(num, 1);
                }
                i = (Custom.rainWorld.options.jollyPlayerOptionsArray[num].playerClass ?? i);
            }
            if (PlayerGraphics.CustomColorsEnabled())
            {
                return PlayerGraphics.CustomColorSafety(1);
            }
            return new Color(113 / 255f, 251 / 255f, 253 / 255f);
        }

        private static void OnEnable()
        {
            On.Player.ShortCutColor += ShortCutColor;
            On.Player.InitiateGraphicsModule += InitGraphics;
            On.Spear.DrawSprites += SpearDrawSprites;
            On.Spear.Umbilical.DrawSprites += SpearUmbilicalDrawSprites;
            On.PlayerGraphics.ColoredBodyPartList += ColoredBodyPartList;
            On.PlayerGraphics.DefaultBodyPartColorHex += DefaultBodyPartColorHex;
            On.ArenaGameSession.ctor += ArenaSessionCtor;
            On.PlayerGraphics.SlugcatColor += SlugcatColor;
            if (ModManager.JollyCoop)
            {
                On.PlayerGraphics.PopulateJollyColorArray += PopulateJollyColorArray;
            }
        }
    }
}

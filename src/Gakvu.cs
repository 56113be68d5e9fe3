/*
 * Hooks a set of game methods so that players other than More Slugcats slugpups get a
 * GakvuGraphics module and a shared color scheme. Awake only subscribes Init to mod
 * initialization; Init runs the original first, then on its first call alone wires the remaining
 * hooks through OnEnable and loads the face, head and tail atlases. The shortcut, slugcat, default
 * body part and jolly auto color hooks share one fallback RGB value. The spear and umbilical draw
 * hooks recolor needles and their tether from the holding player, and arena sessions cache each
 * needle's color in a static dictionary.
 */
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
        /// <summary>
        /// Set on the first OnModsInit call so that later calls neither add the hooks a second time
        /// nor reload the atlases.
        /// </summary>
        private static bool initiated;

        /// <summary>
        /// Stays null until the first ArenaGameSession is constructed; each new arena session
        /// replaces it with an empty dictionary.
        /// </summary>
        private static Dictionary<Spear, Color> arenaSpearColors;

        public void Awake()
        {
            On.RainWorld.OnModsInit += Init;
        }

        private static void Init(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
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

        /// <summary>
        /// Slugpups keep the game's color. Otherwise the first match wins: the arena hue by
        /// character, then the jolly color, then the custom color, then the fallback.
        /// </summary>
        private static Color ShortCutColor(On.Player.orig_ShortCutColor orig, Player self)
        {
            if (ModManager.MSC && self.SlugCatClass == SlugcatStatsName.Slugpup)
            {
                return orig(self);
            }
            // This applies only in arena, when default colors are turned off and the game type is
            // not the More Slugcats challenge mode.
            if (self.room != null && self.room.game.IsArenaSession && !self.room.game.setupValues.arenaDefaultColors && !(ModManager.MSC && self.room.game.GetArenaGameSession.GameTypeSetup.gameType == MoreSlugcatsEnums.GameTypeID.Challenge))
            {
                float hue = 0.5f;
                // The hue steps a quarter turn per character index and wraps into the 0 to 1
                // range. For example, index 0 gives 0.5, index 1 gives 0.75, index 2 gives 1.0,
                // which wraps to 0, and index 3 gives 0.25.
                hue += (int)self.playerState.slugcatCharacter * 0.25f;
                if (hue >= 1f)
                {
                    hue -= 1f;
                }
                return Custom.HSL2RGB(hue, 0.97f, 0.72f);
            }
            if (ModManager.CoopAvailable && self.graphicsModule != null && (self.graphicsModule as PlayerGraphics).useJollyColor)
            {
                // Index 1 is the same body part index that the custom color and slugcat color
                // hooks read.
                return PlayerGraphics.JollyColor(self.playerState.playerNumber, 1);
            }
            if (PlayerGraphics.CustomColorsEnabled())
            {
                return PlayerGraphics.CustomColorSafety(1);
            }
            return new Color(113 / 255f, 251 / 255f, 253 / 255f);
        }

        /// <summary>
        /// The original is skipped for non-slugpups, so the game never builds its own module for
        /// them, and a module that already exists is kept.
        /// </summary>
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
                orig(self);
            }
        }

        private static void SpearDrawSprites(On.Spear.orig_DrawSprites orig, Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig(self, sLeaser, rCam, timeStacker, camPos);
            // Only needles are recolored; any other spear is left exactly as the original drew it.
            if (self.IsNeedle)
            {
                if (self.blink > 0 && Random.value < 0.5f)
                {
                    sLeaser.sprites[0].color = self.blinkColor;
                }
                // This is the needle's fade fraction, for example 30 of 60 gives 0.5. A live
                // connection forces it to 1, and the floor of 0.01 keeps at least one percent of
                // the player tint, because each Lerp below weights self.color by 1 - value.
                float value = self.spearmasterNeedle_fadecounter / (float)self.spearmasterNeedle_fadecounter_max;
                if (self.spearmasterNeedle_hasConnection)
                {
                    value = 1f;
                }
                if (value < 0.01f)
                {
                    value = 0.01f;
                }
                // This block runs only while the first grabber is a player with GakvuGraphics.
                if (self.grabbedBy.Count > 0 && self.grabbedBy[0] != null && self.grabbedBy[0].grabber != null && self.grabbedBy[0].grabber is Player && (self.grabbedBy[0].grabber as Player).graphicsModule is GakvuGraphics)
                {
                    // In arena, the color of the first such holder is recorded once and kept after
                    // the needle is dropped.
                    if (self.room != null && self.room.game.IsArenaSession && arenaSpearColors != null && !arenaSpearColors.ContainsKey(self))
                    {
                        arenaSpearColors.Add(self, (self.grabbedBy[0].grabber as Player).ShortCutColor());
                    }
                    if (ModManager.CoopAvailable)
                    {
                        // In co-op, the color is overwritten every frame it is held, so it follows
                        // the current holder.
                        self.jollyCustomColor = (self.grabbedBy[0].grabber as Player).ShortCutColor();
                    }
                }
                // The tint source is chosen in priority order: the arena cache, then the jolly
                // color, then the custom color, then the fallback.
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
                // The needle type is mapped onto elements 1 to 3. For example, type 4 gives 4 % 3
                // + 1 = 2, so the element is "BioSpear2".
                sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName("BioSpear" + (self.spearmasterNeedleType % 3 + 1));
            }
        }

        /// <summary>
        /// After the original draws the tether, the whole mesh is rebuilt for a Gakvu owner, both
        /// its vertex positions and its colors.
        /// </summary>
        private static void SpearUmbilicalDrawSprites(On.Spear.Umbilical.orig_DrawSprites orig, Spear.Umbilical self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig(self, sLeaser, rCam, timeStacker, camPos);
            if (self.spider.graphicsModule is GakvuGraphics)
            {
                Vector2 lastPoint;
                // While the first segment is alive, the tether starts at the owner's first tail
                // point, interpolated for this frame.
                if (self.LifeOfSegment(0) > 0f && self.spider != null)
                {
                    lastPoint = Vector2.Lerp((self.spider.graphicsModule as GakvuGraphics).tail[0].lastPos, (self.spider.graphicsModule as GakvuGraphics).tail[0].pos, timeStacker);
                }
                else
                {
                    lastPoint = Vector2.Lerp(self.points[0, 1], self.points[0, 0], timeStacker);
                }
                float lastRad = 0f;
                float lastLife = 1f;
                for (int i = 0; i < self.points.GetLength(0); i++)
                {
                    // This is the position along the tether from 0 to 1. For example, with 5
                    // points, index 2 gives 0.5.
                    float fraction = Mathf.InverseLerp(0f, self.points.GetLength(0) - 1, i);
                    float life = self.LifeOfSegment(i);
                    if (i < self.points.GetLength(0) - 1)
                    {
                        // A segment is only as alive as the weaker of its two ends.
                        life = Mathf.Min(life, self.LifeOfSegment(i + 1));
                    }
                    // The half-width grows from 0 to 0.5 as life goes from 0 to 0.3. For example,
                    // a life of 0.15 gives 0.25.
                    float rad = 0.5f * Mathf.InverseLerp(0f, 0.3f, life);
                    Vector2 point = Vector2.Lerp(self.points[i, 1], self.points[i, 0], timeStacker);
                    if (i == 0 && self.LifeOfSegment(0) > 0f)
                    {
                        point = lastPoint;
                    }
                    else if (i == self.points.GetLength(0) - 1 && self.LifeOfSegment(i) > 0f)
                    {
                        // The live end is pulled back 25 units along the needle's rotation, so it
                        // attaches behind the needle's first body chunk.
                        Vector2 needleOffset = self.maggot.rotation;
                        needleOffset.Scale(new Vector2(25f, 25f));
                        point = Vector2.Lerp(self.maggot.bodyChunks[0].lastPos - needleOffset, self.maggot.bodyChunks[0].pos - needleOffset, timeStacker);
                    }
                    // Each point owns the four vertices i*4 to i*4+3. Two sit at the midpoint with
                    // the previous point and use the averaged radius, and two sit at the point
                    // itself, so the quads join smoothly.
                    Vector2 perp = Custom.PerpendicularVector(point, lastPoint);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4, (lastPoint + point) / 2f - perp * (rad + lastRad) * 0.5f - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 1, (lastPoint + point) / 2f + perp * (rad + lastRad) * 0.5f - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 2, point - perp * rad - camPos);
                    (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 3, point + perp * rad - camPos);
                    // Eye color is pushed toward white by water shininess. That shine weight rises
                    // along the tether from 0.1 at the start to 1 at the end. The result then
                    // fades into the fog color as the lower of this life and the last life drops.
                    Color color = Color.Lerp(self.fogColor, Color.Lerp((self.spider.graphicsModule as GakvuGraphics).eyeColor, Color.Lerp((self.spider.graphicsModule as GakvuGraphics).eyeColor, new Color(1f, 1f, 1f), rCam.room.WaterShinyness(point, timeStacker)), 0.1f + 0.9f * Mathf.Pow(fraction, 0.25f + life)), Mathf.Min(life, lastLife));
                    for (int j = 0; j < 4; j++)
                    {
                        (sLeaser.sprites[0] as TriangleMesh).verticeColors[i * 4 + j] = color;
                    }
                    // These values carry the current segment forward, so the next quad starts
                    // where this one ends.
                    lastPoint = point;
                    lastRad = rad;
                    lastLife = life;
                }
            }
        }

        /// <summary>
        /// The original is not called, so every slugcat offers exactly these two customizable
        /// parts, in this order.
        /// </summary>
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
            // The order matches ColoredBodyPartList: Body is near-black, and Highlights uses the
            // fallback color that the other hooks use.
            list.Add(Custom.colorToHex(new Color(0.01f, 0.01f, 0f)));
            list.Add(Custom.colorToHex(new Color(113 / 255f, 251 / 255f, 253 / 255f)));
            return list;
        }

        public static void ArenaSessionCtor(On.ArenaGameSession.orig_ctor orig, ArenaGameSession self, RainWorldGame game)
        {
            orig(self, game);
            arenaSpearColors = new Dictionary<Spear, Color>();
        }

        /// <summary>
        /// Only the AUTO mode is replaced; the other modes keep whatever the original filled in.
        /// </summary>
        public static void PopulateJollyColorArray(On.PlayerGraphics.orig_PopulateJollyColorArray orig, SlugcatStats.Name reference)
        {
            orig(reference);
            if (Custom.rainWorld.options.jollyColorMode == JollyColorMode.AUTO)
            {
                for (int i = 0; i < jollyColors.Length; i++)
                {
                    jollyColors[i] = new Color?[3];
                    JollyCustom.Log("Gakvu mod needs to override auto color for player " + i, false);
                    if (i == 0)
                    {
                        // Player 0 takes the default part colors. Because this mod's hook returns
                        // two entries, slot 2 keeps the green placeholder.
                        List<string> list = PlayerGraphics.DefaultBodyPartColorHex(reference);
                        jollyColors[0][0] = Color.white;
                        jollyColors[0][1] = Color.black;
                        jollyColors[0][2] = Color.green;
                        if (list.Count >= 1)
                        {
                            jollyColors[0][0] = Custom.hexToColor(list[0]);
                        }
                        if (list.Count >= 2)
                        {
                            jollyColors[0][1] = Custom.hexToColor(list[1]);
                        }
                        if (list.Count >= 3)
                        {
                            jollyColors[0][2] = Custom.hexToColor(list[2]);
                        }
                    }
                    else
                    {
                        // Each later player gets the complement of the color that JollyColor
                        // returns for the previous player, and that player's entry was set on the
                        // loop's previous pass.
                        Color color = JollyCustom.GenerateComplementaryColor(PlayerGraphics.JollyColor(i - 1, 1));
                        jollyColors[i][0] = new Color(0.01f, 0.01f, 0.01f);
                        jollyColors[i][1] = color;
                        jollyColors[i][2] = color;
                        JollyCustom.Log("Gakvu mod overriding auto color for player " + i, false);
                    }
                }
            }
        }

        public static Color SlugcatColor(On.PlayerGraphics.orig_SlugcatColor orig, SlugcatStats.Name slugcatID)
        {
            if (ModManager.CoopAvailable)
            {
                // Jolly player names map to indices 1 to 3, and any other name is treated as
                // player 0.
                int playerNumber = 0;
                if (slugcatID == JollyEnums.Name.JollyPlayer2)
                {
                    playerNumber = 1;
                }
                if (slugcatID == JollyEnums.Name.JollyPlayer3)
                {
                    playerNumber = 2;
                }
                if (slugcatID == JollyEnums.Name.JollyPlayer4)
                {
                    playerNumber = 3;
                }
                // In AUTO and CUSTOM jolly modes, the jolly color wins over the custom and
                // fallback colors below.
                if (Custom.rainWorld.options.jollyColorMode == JollyColorMode.AUTO || Custom.rainWorld.options.jollyColorMode == JollyColorMode.CUSTOM)
                {
                    return PlayerGraphics.JollyColor(playerNumber, 1);
                }
                slugcatID = (Custom.rainWorld.options.jollyPlayerOptionsArray[playerNumber].playerClass ?? slugcatID);
            }
            if (PlayerGraphics.CustomColorsEnabled())
            {
                return PlayerGraphics.CustomColorSafety(1);
            }
            return new Color(113 / 255f, 251 / 255f, 253 / 255f);
        }

        /// <summary>
        /// This runs once, from Init. The jolly color hook is added only if JollyCoop is active at
        /// that moment.
        /// </summary>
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

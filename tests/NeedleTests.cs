/*
 * Checks how needles held by the mod's slugcat are coloured and how the cord from a needle to its
 * holder is drawn. Needles and cords are built in the test room by two helpers, and each test then
 * sets options, session and camera state before one or more frames. The expected sprite colours,
 * element names and mesh vertices are then compared with values worked out from that setup.
 */
using System.Linq;
using MoreSlugcats;
using UnityEngine;
using Xunit;

namespace Gakvu.Tests
{
    public class NeedleTests : HostTest
    {
        private static readonly Color SpearColor = new Color(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// Builds a needle with a fixed grey colour. The grasp makes the holder the player whose
        /// colour the tests expect on the needle.
        /// </summary>
        private Spear AddNeedle(Player holder)
        {
            var needle = new Spear(room.world)
            {
                IsNeedle = true,
                spearmasterNeedleType = 4,
                spearmasterNeedle_hasConnection = true,
                spearmasterNeedle_fadecounter_max = 100,
                color = SpearColor
            };
            needle.grabbedBy.Add(new Creature.Grasp(holder, needle));
            room.AddObject(needle);
            return needle;
        }

        [Fact]
        public void InAnArenaANeedleKeepsItsFirstGakvuOwnersColourUntilANewSession()
        {
            // The first holder's colour stays on the needle after the grasp moves to the second
            // player. It changes only once a fresh arena session is assigned.
            ModManager.MSC = true;
            game.session = new ArenaGameSession(game);
            Player first = AddPlayer(SlugcatStats.Name.White, 0);
            Player second = AddPlayer(SlugcatStats.Name.Yellow, 1);
            Spear needle = AddNeedle(first);
            Frame();
            FSprite sprite = Sprites(needle)[0];
            // With needle type 4 the sprite element is expected to be swapped to this one.
            Assert.Equal("BioSpear2", sprite.element.name);
            AssertColor(first.ShortCutColor(), sprite.color);

            needle.grabbedBy[0] = new Creature.Grasp(second, needle);
            Frame();
            AssertColor(first.ShortCutColor(), sprite.color);

            game.session = new ArenaGameSession(game);
            Frame();
            AssertColor(second.ShortCutColor(), sprite.color);
        }

        [Theory]
        [InlineData("co-op")]
        [InlineData("custom")]
        [InlineData("cyan")]
        [InlineData("fading")]
        [InlineData("held by a slugpup")]
        public void NeedleColourOutOfAnArena(string setting)
        {
            ModManager.MSC = true;
            // Each setting switches on one source for the expected colour. Co-op picks the second
            // jolly colour, custom picks the second custom colour, and every other setting, a
            // slugpup holder included, expects Cyan.
            ModManager.CoopAvailable = setting == "co-op";
            rainWorld.options.jollyColorMode = Options.JollyColorMode.AUTO;
            PlayerGraphics.jollyColors = new[] { new Color?[] { null, new Color(0.9f, 0.2f, 0.4f), null } };
            rainWorld.options.customColors = setting == "custom" ? new[] { Color.black, new Color(0.1f, 0.8f, 0.3f) } : null;
            Player holder = AddPlayer(setting == "held by a slugpup" ? MoreSlugcatsEnums.SlugcatStatsName.Slugpup : SlugcatStats.Name.White);
            Spear needle = AddNeedle(holder);
            // Only the fading case drops the connection. With fade counter 25 of a maximum of 100,
            // the expected colour lies three quarters of the way from the owner colour toward the
            // spear colour.
            needle.spearmasterNeedle_hasConnection = setting != "fading";
            needle.spearmasterNeedle_fadecounter = 25;
            Frame();
            Color owner = setting == "co-op" ? new Color(0.9f, 0.2f, 0.4f) : (setting == "custom" ? new Color(0.1f, 0.8f, 0.3f) : Cyan);
            AssertColor(Color.Lerp(owner, SpearColor, setting == "fading" ? 0.75f : 0f), Sprites(needle)[0].color);
        }

        [Fact]
        public void SpearThatIsNoNeedleKeepsItsOwnLook()
        {
            Spear spear = AddNeedle(AddPlayer(SlugcatStats.Name.White));
            // Clearing IsNeedle should leave the default element and the assigned colour
            // untouched.
            spear.IsNeedle = false;
            Frame();
            Assert.Equal("Futile_White", Sprites(spear)[0].element.name);
            Assert.Equal(SpearColor, Sprites(spear)[0].color);
        }

        /// <summary>
        /// Each life value becomes one segment. Both entries of point i are placed at x = 200 +
        /// 10i, y = 150, so four values give points from 200 to 230.
        /// </summary>
        private Spear.Umbilical AddCord(Player spider, params float[] life)
        {
            var cord = new Spear.Umbilical(AddNeedle(spider), spider, life.Length);
            life.CopyTo(cord.segmentLife, 0);
            for (int i = 0; i < life.Length; i++)
            {
                cord.points[i, 0] = cord.points[i, 1] = new Vector2(200f + 10f * i, 150f);
            }
            // pos and lastPos differ by 20 on x, so the drawn cord end depends on the draw
            // interpolation factor.
            cord.maggot.bodyChunks[0].pos = new Vector2(300f, 160f);
            cord.maggot.bodyChunks[0].lastPos = new Vector2(280f, 160f);
            room.AddObject(cord);
            return cord;
        }

        [Fact]
        public void CordStartsAtTheTailsBaseInTheEyeColour()
        {
            ModManager.MSC = true;
            camera.pos = new Vector2(10f, 20f);
            camera.currentPalette.fogColor = new Color(0.3f, 0.3f, 0.3f);
            Player spider = AddPlayer(SlugcatStats.Name.White);
            Spear.Umbilical cord = AddCord(spider, 1f, 1f, 1f, 1f);
            Frame();
            var mesh = (TriangleMesh)Sprites(cord)[0];
            var graphics = (GakvuGraphics)spider.graphicsModule;
            // The first four vertices sit on the first tail segment, offset by the camera, and
            // take the eye colour.
            Assert.All(mesh.vertices.Take(4), v => Assert.Equal(graphics.tail[0].pos - camera.pos, v));
            Assert.All(mesh.verticeColors.Take(4), c => AssertColor(graphics.eyeColor, c));
            // Vertices 14 and 15 are expected to straddle the cord's far end. After Frame the
            // midpoint follows the current body position, 300, and sits 25 below its y of 160.
            Assert.Equal(new Vector2(300f, 135f) - camera.pos, (mesh.vertices[14] + mesh.vertices[15]) / 2f);
            camera.DrawUpdate(0.5f);
            // At factor 0.5 the end lies halfway between lastPos 280 and pos 300, which gives 290.
            Assert.Equal(new Vector2(290f, 135f) - camera.pos, (mesh.vertices[14] + mesh.vertices[15]) / 2f);
        }

        [Theory]
        [InlineData("cut at the tail")]
        [InlineData("faded in the middle")]
        [InlineData("shiny water")]
        [InlineData("slugpup's cord")]
        public void CordByItsSegmentsLife(string state)
        {
            ModManager.MSC = true;
            camera.currentPalette.fogColor = new Color(0.3f, 0.3f, 0.3f);
            room.waterShinyness = state == "shiny water" ? 1f : 0f;
            Player spider = AddPlayer(state == "slugpup's cord" ? MoreSlugcatsEnums.SlugcatStatsName.Slugpup : SlugcatStats.Name.White);
            Spear.Umbilical cord = AddCord(spider, state == "cut at the tail" ? 0f : 1f, 1f, state == "faded in the middle" ? 0f : 1f, 1f);
            Frame();
            var mesh = (TriangleMesh)Sprites(cord)[0];
            if (state == "slugpup's cord")
            {
                // A slugpup's cord is expected to collapse every vertex to the origin.
                Assert.All(mesh.vertices, v => Assert.Equal(new Vector2(0f, 0f), v));
            }
            else if (state == "cut at the tail")
            {
                // With the first segment's life at zero, the cord starts at the first point
                // instead of the tail base.
                Assert.Equal(new Vector2(200f, 150f), mesh.vertices[0]);
            }
            else if (state == "faded in the middle")
            {
                // The dead third segment is expected to take the fog colour set above.
                AssertColor(new Color(0.3f, 0.3f, 0.3f), mesh.verticeColors[4]);
                AssertColor(new Color(0.3f, 0.3f, 0.3f), mesh.verticeColors[12]);
            }
            else
            {
                Color eye = ((GakvuGraphics)spider.graphicsModule).eyeColor;
                // The shine factor is 0.1 + 0.9 × (1/3)^1.25 ≈ 0.1 + 0.9 × 0.253 ≈ 0.328 toward
                // white.
                AssertColor(Color.Lerp(eye, Color.white, 0.1f + 0.9f * Mathf.Pow(1f / 3f, 1.25f)), mesh.verticeColors[4]);
            }
        }
    }
}

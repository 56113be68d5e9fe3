/*
 * Checks how GakvuGraphics draws a player: which element each part shows for a pose or state,
 * which camera container each sprite sits in, the extra sprites of the expansion's characters,
 * when a slugpup keeps the host's graphics, and the colours taken from the palette. Each test adds
 * players, often setting their fields in AddPlayer's setUp, runs a frame, then reads the player's
 * sprite array by the indices listed on the class.
 */
using System.Linq;
using MoreSlugcats;
using UnityEngine;
using Xunit;

namespace Gakvu.Tests
{
    // Sprite indices of a GakvuGraphics: tail 0, arms 1 and 3, hands 2 and 4, body 5, hips 6, legs 7, head 8, head
    // accent 9, face 10, face detail 11; with MSC the gown 12 and (the Saint) tongue 13, burst 14, crosshair 15, god
    // pips, tentacles, aura; then the two mark sprites and the tail speckles (with MSC the last one is the spear).
    public class LookTests : HostTest
    {
        /// <summary>
        /// Names come back in the order the indices are given, which is why the expected arrays
        /// list face, detail, head, accent, legs.
        /// </summary>
        private static string[] Elements(FSprite[] sprites, params int[] indices) => indices.Select(i => sprites[i].element.name).ToArray();

        [Fact]
        public void PlayerIsDrawnAsGakvuInEachPose()
        {
            Player player = AddPlayer(SlugcatStats.Name.White, 0, p =>
            {
                p.bodyMode = Player.BodyModeIndex.Stand;
                p.animationFrame = 3;
            });
            Frame();
            // The array is fetched once and read again after the second frame, so the test needs
            // the same sprites to be updated in place rather than replaced.
            FSprite[] sprites = Sprites(player.graphicsModule);
            Assert.Equal(new[] { "GakvuFaceA0", "GakvuFaceDetailA0", "GakvuHead0", "GakvuHeadAccent0", "LegsA3" }, Elements(sprites, 10, 11, 8, 9, 7));
            // Without the expansion, 12 and 13 are the two mark sprites and 14 is the first tail
            // speckle, so the speckles sit in Midground with the body while the hands and marks go
            // to Foreground.
            Assert.All(new[] { 0, 5, 6, 7, 8, 9, 10, 11, 14 }, i => Assert.Same(camera.ReturnFContainer("Midground"), sprites[i].container));
            Assert.All(new[] { 2, 4, 12, 13 }, i => Assert.Same(camera.ReturnFContainer("Foreground"), sprites[i].container));

            player.bodyChunks[0].pos = new Vector2(117f, 100f);
            player.bodyMode = Player.BodyModeIndex.Crawl;
            player.animationFrame = 4;
            Frame();
            Assert.Equal(new[] { "GakvuFaceA4", "GakvuFaceDetailA4", "GakvuHead7", "GakvuHeadAccent7", "LegsACrawling2" }, Elements(sprites, 10, 11, 8, 9, 7));
        }

        [Fact]
        public void EachVariantDraws()
        {
            ModManager.MSC = true;
            // Three expansion characters share one room and one frame; the Saint's tongue, kill
            // factor, tentacles and darkening are set so that its optional sprites show.
            Player saint = AddPlayer(MoreSlugcatsEnums.SlugcatStatsName.Saint, 0, p =>
            {
                p.tongue.Free = true;
                p.killFac = 0.5f;
            });
            (saint.graphicsModule as PlayerGraphics).tentaclesVisible = 2;
            (saint.graphicsModule as PlayerGraphics).darkenFactor = 0.5f;
            Player spearmaster = AddPlayer(MoreSlugcatsEnums.SlugcatStatsName.Spear, 1);
            (spearmaster.graphicsModule as PlayerGraphics).tailSpecks.spearProg = 0.5f;
            Player artificer = AddPlayer(MoreSlugcatsEnums.SlugcatStatsName.Artificer, 2, p => p.dissolved = 0.25f);
            Frame();

            FSprite[] sprites = Sprites(saint.graphicsModule);
            // For the Saint: gown 12 in Items, tongue 13 and burst 14 visible, crosshair 15,
            // twelve god pips 16 to 27 in HUD2, eight tentacle sprites 28 to 35 of which the first
            // four show at tentaclesVisible 2, and the aura 36 in Bloom.
            Assert.Same(camera.ReturnFContainer("Items"), sprites[12].container);
            Assert.True(sprites[13].isVisible);
            Assert.True(sprites[14].isVisible);
            Assert.Equal("guardEye", sprites[15].element.name);
            Assert.Equal(Enumerable.Repeat("WormEye", 12), Elements(sprites, Enumerable.Range(16, 12).ToArray()));
            Assert.Same(camera.ReturnFContainer("HUD2"), sprites[16].container);
            Assert.Equal(new[] { true, true, true, true, false, false, false, false }, Enumerable.Range(28, 8).Select(i => sprites[i].isVisible));
            Assert.Same(camera.ReturnFContainer("Bloom"), sprites[36].container);
            Assert.True(sprites[36].isVisible);

            sprites = Sprites(spearmaster.graphicsModule);
            // The spear is the last sprite; at spearProg 0.5 the test expects a scaleY of exactly
            // -0.25, compared with no tolerance.
            FSprite spear = sprites.Last();
            Assert.StartsWith("BioSpear", spear.element.name);
            Assert.Equal(-0.25f, spear.scaleY);
            Assert.Equal("GakvuFaceB0", sprites[10].element.name);

            sprites = Sprites(artificer.graphicsModule);
            // With dissolved at 0.25, the body sprite is expected to use the Hologram shader at
            // alpha 0.75.
            Assert.Equal("Hologram", sprites[5].shader.name);
            Assert.Equal(0.75f, sprites[5].alpha);

            // Debug mode is switched on only after the other players exist; a player added after
            // that draws its first two sprites as pixels, with sprite 1 at chunk 1's height.
            game.DEBUGMODE = true;
            Player debugged = AddPlayer(SlugcatStats.Name.White, 3);
            Frame();
            sprites = Sprites(debugged.graphicsModule);
            Assert.Equal(new[] { "pixel", "pixel" }, Elements(sprites, 0, 1));
            Assert.Equal(debugged.bodyChunks[1].pos.y, sprites[1].y);
        }
    
        /// <summary>
        /// Each row sets one state and expects a face and head; stun wins over zero gravity, and
        /// blink, stun and death leave the head at 0, while tilt, walking and sleep turn it.
        /// </summary>
        [Theory]
        [InlineData("blink", "GakvuFaceB0", "GakvuHead0")]
        [InlineData("tilted", "GakvuFaceA2", "GakvuHead4")]
        [InlineData("walking", "GakvuFaceA4", "GakvuHead6")]
        [InlineData("stunned", "GakvuFaceStunned", "GakvuHead0")]
        [InlineData("dead", "GakvuFaceDead", "GakvuHead0")]
        [InlineData("asleep", "GakvuFaceA1", "GakvuHead4")]
        [InlineData("zero gravity", "GakvuFaceA0", "GakvuHead0")]
        [InlineData("zero gravity, stunned", "GakvuFaceStunned", "GakvuHead0")]
        public void FaceAndHeadFollowTheState(string state, string face, string head)
        {
            Player player = AddPlayer(SlugcatStats.Name.White, 0, p =>
            {
                p.bodyMode = Player.BodyModeIndex.Stand;
                p.input[0].x = state == "walking" ? 1 : 0;
                p.stun = state.EndsWith("stunned") ? 10 : 0;
                p.dead = state == "dead";
                p.sleepCurlUp = state == "asleep" ? 1f : 0f;
                p.bodyChunks[0].pos = state == "tilted" ? new Vector2(112f, 112f) : p.bodyChunks[0].pos;
            });
            (player.graphicsModule as PlayerGraphics).blink = state == "blink" ? 1 : 0;
            room.gravity = state.StartsWith("zero gravity") ? 0f : 1f;
            Frame();
            FSprite[] sprites = Sprites(player.graphicsModule);
            // The detail and accent names are derived with Replace, so every face, including
            // Stunned and Dead, needs a matching FaceDetail element and every head a matching
            // HeadAccent.
            Assert.Equal(new[] { face, face.Replace("Face", "FaceDetail"), head, head.Replace("Head", "HeadAccent") }, Elements(sprites, 10, 11, 8, 9));
        }

        /// <summary>
        /// Rows trace body mode, animation and frame to a legs element and to the hand on sprite 2:
        /// hanging from a beam swaps the hand to OnTopOfTerrainHand2, and deep swimming hides the
        /// legs, whose element is then expected to stay LegsAAir0.
        /// </summary>
        [Theory]
        [InlineData(Player.BodyModeIndex.Stand, Player.AnimationIndex.None, 5, "LegsA5", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.Crawl, Player.AnimationIndex.None, 5, "LegsACrawling2", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.CorridorClimb, Player.AnimationIndex.None, 9, "LegsAClimbing3", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.ClimbingOnBeam, Player.AnimationIndex.StandOnBeam, 8, "LegsAOnPole0", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.ClimbingOnBeam, Player.AnimationIndex.BeamTip, 0, "LegsAPole", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.ClimbingOnBeam, Player.AnimationIndex.ClimbOnBeam, 0, "LegsAVerticalPole", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.ClimbingOnBeam, Player.AnimationIndex.HangFromBeam, 0, "LegsAAir0", "OnTopOfTerrainHand2")]
        [InlineData(Player.BodyModeIndex.WallClimb, Player.AnimationIndex.None, 0, "LegsAWall", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.Default, Player.AnimationIndex.LedgeGrab, 0, "LegsAWall", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.Swimming, Player.AnimationIndex.DeepSwim, 0, null, "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.ZeroG, Player.AnimationIndex.ZeroGPoleGrab, 0, "LegsAAir0", "OnTopOfTerrainHand")]
        [InlineData(Player.BodyModeIndex.Default, Player.AnimationIndex.None, 0, "LegsAAir0", "OnTopOfTerrainHand")]
        public void LegsAndHandsFollowBodyModeAndAnimation(Player.BodyModeIndex bodyMode, Player.AnimationIndex animation, int frame, string legs, string hand)
        {
            Player player = AddPlayer(SlugcatStats.Name.White, 0, p =>
            {
                p.bodyMode = bodyMode;
                p.animation = animation;
                p.animationFrame = frame;
            });
            // Only the graphics update runs, not room.Update; every hand is then marked as snapped
            // before drawing, so the draw sees all hands with that flag set.
            player.graphicsModule.Update();
            foreach (SlugcatHand h in (player.graphicsModule as PlayerGraphics).hands)
            {
                h.reachedSnapPosition = true;
            }
            camera.DrawUpdate(1f);
            FSprite[] sprites = Sprites(player.graphicsModule);
            Assert.Equal(legs != null, sprites[7].isVisible);
            Assert.Equal(legs ?? "LegsAAir0", sprites[7].element.name);
            Assert.Equal(hand, sprites[2].element.name);
        }

        /// <summary>
        /// Assert.IsType needs the exact type, so with the expansion on, the slugpup's module must
        /// be the host's PlayerGraphics itself and not a subclass; with it off, it must be the
        /// plug-in's GakvuGraphics.
        /// </summary>
        [Theory]
        [InlineData(true, typeof(PlayerGraphics))]
        [InlineData(false, typeof(GakvuGraphics))]
        public void SlugpupKeepsTheHostsGraphicsWithTheExpansion(bool msc, System.Type graphics)
        {
            ModManager.MSC = msc;
            Assert.IsType(graphics, AddPlayer(MoreSlugcatsEnums.SlugcatStatsName.Slugpup).graphicsModule);
        }

        [Theory]
        [InlineData("plain")]
        [InlineData("malnourished")]
        [InlineData("cold")]
        [InlineData("frozen")]
        public void PaletteGivesBodyAndEyeColours(string state)
        {
            ModManager.MSC = true;
            camera.currentPalette.fogColor = new Color(0.2f, 0.4f, 0.6f);
            Player player = AddPlayer(SlugcatStats.Name.White, 0, p =>
            {
                p.Malnourished = state == "malnourished";
                p.abstractCreature.Hypothermia = state == "cold" ? 0.5f : (state == "frozen" ? 1.5f : 0f);
            });
            Frame();
            // Traced: the malnourished body is 0.01 + (0.5 − 0.01) × 0.4 = 0.206 per channel; the
            // cold eye's red is 0.443 + (0.697 − 0.443) × 0.92 ≈ 0.676, where 0.697 lies halfway
            // from Cyan's 0.443 to 0.95.
            var body = new Color(0.01f, 0.01f, 0.01f);
            Color eye = Cyan;
            if (state == "malnourished")
            {
                body = Color.Lerp(body, Color.gray, 0.4f);
                eye = Color.Lerp(eye, new Color(0.6f, 0.7f, 0.8f), 0.2f);
            }
            else if (state != "plain")
            {
                eye = Color.Lerp(eye, state == "cold" ? Color.Lerp(Cyan, new Color(0.95f, 0.95f, 1f), 0.5f) : new Color(0.604f, 0.604f, 0.604f), 0.92f);
            }
            FSprite[] sprites = Sprites(player.graphicsModule);
            // Body colour goes on the tail, arm, body, head and face detail; eye colour goes on
            // the head accent, the face, and sprites 13 and 14.
            Assert.All(new[] { 0, 1, 5, 8, 11 }, i => AssertColor(body, sprites[i].color));
            Assert.All(new[] { 9, 10, 13, 14 }, i => AssertColor(eye, sprites[i].color));
        }

        [Fact]
        public void SaintShowsItsPartsByItsState()
        {
            ModManager.MSC = true;
            Player saint = AddPlayer(MoreSlugcatsEnums.SlugcatStatsName.Saint, 0, p =>
            {
                p.godTimer = 30f;
                p.maxGodTime = 120f;
            });
            Frame();
            FSprite[] sprites = Sprites(saint.graphicsModule);
            // Without the setup that EachVariantDraws gives, the tongue, burst and aura stay
            // hidden; godTimer 30 of 120 is expected to leave pips 16 to 18 at full scale and 19
            // at zero.
            Assert.False(sprites[13].isVisible);
            Assert.False(sprites[14].isVisible);
            Assert.False(sprites[36].isVisible);
            Assert.Equal(new[] { 1f, 1f, 1f, 0f }, new[] { 16, 17, 18, 19 }.Select(i => sprites[i].scale));

            saint.monkAscension = true;
            Frame();
            // After monkAscension the crosshair and face must equal eyeColor exactly, and mark
            // sprites 37 and 38 are fully transparent; the as-cast needs the module to be a
            // GakvuGraphics.
            Color eye = (saint.graphicsModule as GakvuGraphics).eyeColor;
            Assert.Equal(eye, sprites[15].color);
            Assert.Equal(eye, sprites[10].color);
            Assert.Equal(new[] { 0f, 0f }, new[] { sprites[37].alpha, sprites[38].alpha });
        }
    }
}

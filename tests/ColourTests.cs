/*
 * Checks the colours a player gets under each setting: its shortcut colour, the slugcat colour in
 * menus, the co-op palette built when a game starts, and the body and eye sprite colours. Each
 * test sets the static flags and options that the HostTest constructor has just reset, then
 * compares the host's answer either within AssertColor's tolerance or exactly with Assert.Equal.
 */
using System.Linq;
using JollyCoop;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using Xunit;

namespace Gakvu.Tests
{
    public class ColourTests : HostTest
    {
        /// <summary>
        /// Custom colours are stored body first, highlights second; the shortcut and menu colours
        /// use the second, the body sprite the first.
        /// </summary>
        private static readonly Color Body = new Color(0.2f, 0.1f, 0.3f);
        private static readonly Color Highlights = new Color(0.9f, 0.3f, 0.1f);

        // A co-op palette as the host keeps it: player n's highlights (0.1 n, 0.5, 0.5).
        private static void SetJollyColors() =>
            PlayerGraphics.jollyColors = Enumerable.Range(0, 4).Select(n => new Color?[] { new Color(0f, 0f, 0.1f * n), new Color(0.1f * n, 0.5f, 0.5f), null }).ToArray();

        [Fact]
        public void PlayerColourIsCyanAndInAnArenaTheCharactersHue()
        {
            // The same player gives Cyan, then hue 0.75 once an arena session is set, so the
            // colour follows the session at call time.
            Player player = AddPlayer(SlugcatStats.Name.Yellow);
            AssertColor(Cyan, player.ShortCutColor());
            game.session = new ArenaGameSession(game);
            AssertColor(Custom.HSL2RGB(0.75f, 0.97f, 0.72f), player.ShortCutColor());
        }

        [Theory]
        [InlineData("arena, red")]
        [InlineData("arena, default colours")]
        [InlineData("arena, challenge")]
        [InlineData("co-op")]
        [InlineData("custom")]
        [InlineData("slugpup")]
        public void PlayerColourByItsRules(string setting)
        {
            ModManager.MSC = true;
            // Player number 2 picks palette row 2, hence (0.2, 0.5, 0.5) for co-op; every case
            // writes the palette in AUTO mode, so CoopAvailable alone decides whether it applies.
            Player player = AddPlayer(setting == "slugpup" ? MoreSlugcatsEnums.SlugcatStatsName.Slugpup : SlugcatStats.Name.Red, 2);
            if (setting.StartsWith("arena"))
            {
                game.session = new ArenaGameSession(game);
                game.setupValues.arenaDefaultColors = setting.EndsWith("default colours");
                game.GetArenaGameSession.GameTypeSetup.gameType = setting.EndsWith("challenge") ? MoreSlugcatsEnums.GameTypeID.Challenge : ArenaSetup.GameTypeID.Competitive;
            }
            ModManager.CoopAvailable = setting == "co-op";
            rainWorld.options.jollyColorMode = Options.JollyColorMode.AUTO;
            SetJollyColors();
            rainWorld.options.customColors = setting == "custom" ? new[] { Body, Highlights } : null;
            // Arena with default colours and arena challenge fall back to Cyan, custom colours
            // beat the Red character's own, and a slugpup gets white.
            Color expected = setting == "arena, red" ? Custom.HSL2RGB(0f, 0.97f, 0.72f)
                : setting == "co-op" ? new Color(0.2f, 0.5f, 0.5f)
                : setting == "custom" ? Highlights
                : setting == "slugpup" ? Color.white
                : Cyan;
            AssertColor(expected, player.ShortCutColor());
        }

        [Fact]
        public void CustomColourMenuHasBodyAndHighlights()
        {
            Assert.Equal(new[] { "Body", "Highlights" }, PlayerGraphics.ColoredBodyPartList(SlugcatStats.Name.White));
            // 71FBFD is Cyan's 113, 251, 253 in hex; 030300 is the body (3, 3, 0) that palette row
            // 0 starts with.
            Assert.Equal(new[] { "030300", "71FBFD" }, PlayerGraphics.DefaultBodyPartColorHex(SlugcatStats.Name.White));
        }

        [Theory]
        [InlineData(true, Options.JollyColorMode.AUTO, 3, false, 2)]
        [InlineData(true, Options.JollyColorMode.CUSTOM, 2, false, 1)]
        [InlineData(true, Options.JollyColorMode.AUTO, 1, false, 0)]
        [InlineData(true, Options.JollyColorMode.DEFAULT, 2, true, -1)]
        [InlineData(false, Options.JollyColorMode.AUTO, 2, false, -2)]
        public void SlugcatColourForMenus(bool coop, Options.JollyColorMode mode, int coopPlayer, bool custom, int jollyPlayer)
        {
            ModManager.CoopAvailable = coop;
            rainWorld.options.jollyColorMode = mode;
            SetJollyColors();
            rainWorld.options.customColors = custom ? new[] { Body, Highlights } : null;
            SlugcatStats.Name[] names = { SlugcatStats.Name.White, JollyEnums.Name.JollyPlayer2, JollyEnums.Name.JollyPlayer3, JollyEnums.Name.JollyPlayer4 };
            // Traced: AUTO with player 3 reads names[2] and palette row 2, giving (0.2, 0.5, 0.5);
            // CUSTOM mode also uses the palette; DEFAULT with custom colours gives Highlights;
            // co-op off gives Cyan.
            Color expected = jollyPlayer >= 0 ? new Color(0.1f * jollyPlayer, 0.5f, 0.5f) : (jollyPlayer == -1 ? Highlights : Cyan);
            AssertColor(expected, PlayerGraphics.SlugcatColor(names[coopPlayer - 1]));
        }

        [Fact]
        public void CoopAutoPaletteGivesEachNextPlayerTheComplementOfThePrevious()
        {
            ModManager.CoopAvailable = true;
            rainWorld.options.jollyColorMode = Options.JollyColorMode.AUTO;
            new RainWorldGame(rainWorld);
            Color?[][] colors = PlayerGraphics.jollyColors;
            // Assert.Equal compares the Color fields exactly, so row 0 must be bit for bit the
            // default body, Cyan and green.
            Assert.Equal(new Color?[] { new Color(3 / 255f, 3 / 255f, 0f), new Color(113 / 255f, 251 / 255f, 253 / 255f), Color.green }, colors[0]);
            for (int i = 1; i < colors.Length; i++)
            {
                Color complement = JollyCustom.GenerateComplementaryColor(colors[i - 1][1].Value);
                Assert.Equal(new Color?[] { new Color(0.01f, 0.01f, 0.01f), complement, complement }, colors[i]);
            }
            // Without this, a complement that returned its input would let every row repeat Cyan
            // and still pass the loop.
            Assert.NotEqual(colors[0][1], colors[1][1]);
        }

        [Fact]
        public void CoopPaletteOutsideAutoStaysTheHosts()
        {
            ModManager.CoopAvailable = true;
            rainWorld.options.jollyColorMode = Options.JollyColorMode.CUSTOM;
            SetJollyColors();
            // Rows are copied one by one; copying only the outer array would share the inner
            // arrays and miss changes written into them.
            Color?[][] before = PlayerGraphics.jollyColors.Select(c => c.ToArray()).ToArray();
            new RainWorldGame(rainWorld);
            Assert.Equal(before, PlayerGraphics.jollyColors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GakvuTakesCoopThenCustomColoursForBodyAndEyes(bool custom)
        {
            ModManager.CoopAvailable = true;
            rainWorld.options.jollyColorMode = Options.JollyColorMode.CUSTOM;
            SetJollyColors();
            rainWorld.options.customColors = custom ? new[] { Body, Highlights } : null;
            // Player 3 takes palette row 3, body (0, 0, 0.3) and highlight (0.3, 0.5, 0.5), unless
            // custom colours are set, which win even in co-op CUSTOM mode.
            Player player = AddPlayer(SlugcatStats.Name.White, 3);
            Frame();
            FSprite[] sprites = Sprites(player.graphicsModule);
            AssertColor(custom ? Body : new Color(0f, 0f, 0.3f), sprites[5].color);
            AssertColor(custom ? Highlights : new Color(0.3f, 0.5f, 0.5f), sprites[10].color);
        }
    }
}

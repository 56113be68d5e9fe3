/*
 * Checks mod start-up. The five atlases are loaded once and stay loaded once after a second
 * OnModsInit, player graphics become GakvuGraphics, and filling the jolly colour array logs
 * exactly one override for player 1.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Gakvu.Tests
{
    public class StartTests : HostTest
    {
        [Fact]
        public void ModStartLoadsTheAtlasesOnceAndHooksThePlayersGraphics()
        {
            string[] atlases = { "atlases/GakvuFace", "atlases/GakvuFaceDetail", "atlases/GakvuHead", "atlases/GakvuHeadAccent", "atlases/GakvuTail" };
            Assert.Equal(atlases, Futile.atlasManager.loadedAtlases);
            Assert.IsType<GakvuGraphics>(AddPlayer(SlugcatStats.Name.White).graphicsModule);
            rainWorld.OnModsInit();
            Assert.Equal(atlases, Futile.atlasManager.loadedAtlases);

            rainWorld.options.jollyColorMode = Options.JollyColorMode.AUTO;
            TextWriter console = Console.Out;
            var log = new StringWriter();
            // Console output is captured to count the log line, then restored before asserting, so
            // a failed assertion doesn't leave the console redirected.
            Console.SetOut(log);
            PlayerGraphics.PopulateJollyColorArray(SlugcatStats.Name.White);
            Console.SetOut(console);
            Assert.Single(Regex.Matches(log.ToString(), "overriding auto color for player 1"));
        }
    }
}

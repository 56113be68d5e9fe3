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
        }
    }
}

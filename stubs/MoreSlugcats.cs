// Stand-in for the host game's expansion (MoreSlugcats): the characters and the arena game type it adds.
namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static readonly SlugcatStats.Name Slugpup = new SlugcatStats.Name("Slugpup");
            public static readonly SlugcatStats.Name Saint = new SlugcatStats.Name("Saint");
            public static readonly SlugcatStats.Name Spear = new SlugcatStats.Name("Spear");
            public static readonly SlugcatStats.Name Artificer = new SlugcatStats.Name("Artificer");
        }

        public static class GameTypeID
        {
            public static readonly ArenaSetup.GameTypeID Challenge = new ArenaSetup.GameTypeID("Challenge");
        }
    }
}

// The start: does the host's part on the stand-in of the host (stubs/). The loader creates the plug-in and calls
// Awake(), the game starts its mods, a room gets a Gakvu player and a slugpup, and its camera draws a few frames.
using System;
using System.Linq;
using MoreSlugcats;

var rainWorld = new RainWorld();
ModManager.MSC = true;
new Gakvu.Gakvu().Awake();
rainWorld.OnModsInit();

var game = new RainWorldGame(rainWorld);
var room = new Room(game);
var camera = new RoomCamera(game, room);
Player[] players = { new Player(room.world, SlugcatStats.Name.White, 0), new Player(room.world, MoreSlugcatsEnums.SlugcatStatsName.Slugpup, 1) };
players[0].bodyMode = Player.BodyModeIndex.Stand;
foreach (Player player in players)
{
    room.AddObject(player);
}
for (int frame = 0; frame < 3; frame++)
{
    room.Update();
    camera.DrawUpdate(0.5f);
}

string[] layers = { "Midground", "Items", "Foreground", "HUD2", "Bloom" };
foreach (Player player in players)
{
    Console.WriteLine($"{player.SlugCatClass}: {player.graphicsModule.GetType().Name}, ShortCutColor {player.ShortCutColor()}");
    var sLeaser = camera.spriteLeasers.First(s => s.drawableObject == player.graphicsModule);
    for (int i = 0; i < sLeaser.sprites.Length; i++)
    {
        FSprite sprite = sLeaser.sprites[i];
        string layer = layers.FirstOrDefault(name => camera.ReturnFContainer(name) == sprite.container) ?? "none";
        Console.WriteLine($"  sprite {i,2}: {sprite.element.name,-22} {layer,-10} {sprite.color}");
    }
}

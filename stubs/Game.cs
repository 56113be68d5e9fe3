// Stand-in for the host game: its mod start, game, sessions, settings, rooms and room camera. No game logic: it holds
// the values the example or a test sets, runs the hooks, and keeps what the camera's sprite leasers draw.
using System.Collections.Generic;
using JollyCoop;
using RWCustom;
using UnityEngine;

public class RainWorld
{
    public static Color GoldRGB = new Color(1f, 0.84f, 0f);

    public Options options = new Options();

    public Dictionary<string, FShader> Shaders = new Dictionary<string, FShader>();

    public RainWorld()
    {
        Custom.rainWorld = this;
        // Only these three shaders exist in this stub, so reading any other name from Shaders
        // throws KeyNotFoundException; the game loads its whole shader set.
        foreach (string name in new[] { "FlatLight", "GhostDistortion", "Hologram" })
        {
            Shaders[name] = new FShader(name);
        }
    }

    public void OnModsInit() => On.RainWorld.RunOnModsInit(this, self => { });
}

public static class ModManager
{
    public static bool MSC;
    public static bool JollyCoop;
    public static bool CoopAvailable;
}

public class Options
{
    public enum JollyColorMode
    {
        DEFAULT,
        AUTO,
        CUSTOM
    }

    public JollyColorMode jollyColorMode;

    public JollyPlayerOptions[] jollyPlayerOptionsArray = { new JollyPlayerOptions(), new JollyPlayerOptions(), new JollyPlayerOptions(), new JollyPlayerOptions() };

    // The player's custom colours (body, highlights); null while custom colours are off.
    public Color[] customColors;
}

// The game's extensible enums: each value has the index of its registration.
public class ExtEnum<T> where T : ExtEnum<T>
{
    private static int count;

    public readonly string value;

    public readonly int index;

    /// <summary>
    /// Each construction takes the next index, counted separately for each T, so two objects made
    /// with the same value get different indices; the game's ExtEnum gives an index only to values
    /// it registers.
    /// </summary>
    public ExtEnum(string value)
    {
        this.value = value;
        index = count++;
    }

    public static explicit operator int(ExtEnum<T> extEnum) => extEnum.index;

    public override string ToString() => value;
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public Name(string value) : base(value)
        {
        }

        public static readonly Name White = new Name("White");
        public static readonly Name Yellow = new Name("Yellow");
        public static readonly Name Red = new Name("Red");
    }

    public SlugcatStats(Name name)
    {
        this.name = name;
    }

    public Name name;
}

public class ArenaSetup
{
    public class GameTypeID : ExtEnum<GameTypeID>
    {
        public GameTypeID(string value) : base(value)
        {
        }

        public static readonly GameTypeID Competitive = new GameTypeID("Competitive");
    }

    public class GameTypeSetup
    {
        public GameTypeID gameType = GameTypeID.Competitive;
    }
}

public class RainWorldGame
{
    public class SetupValues
    {
        public bool arenaDefaultColors;
    }

    public RainWorld rainWorld;
    public GameSession session;
    public SetupValues setupValues = new SetupValues();
    public bool DEBUGMODE;
    public List<RoomCamera> cameras = new List<RoomCamera>();

    // A story game; with co-op on, the game's start fills the co-op palette.
    public RainWorldGame(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
        session = new StoryGameSession { game = this };
        if (ModManager.CoopAvailable)
        {
            PlayerGraphics.PopulateJollyColorArray(SlugcatStats.Name.White);
        }
    }

    public bool IsArenaSession => session is ArenaGameSession;

    public bool IsStorySession => session is StoryGameSession;

    public ArenaGameSession GetArenaGameSession => session as ArenaGameSession;

    public StoryGameSession GetStorySession => session as StoryGameSession;
}

public class GameSession
{
    public RainWorldGame game;
}

public class StoryGameSession : GameSession
{
    public class SaveState
    {
        public int cycleNumber;
    }

    public SaveState saveState = new SaveState();
}

public class ArenaGameSession : GameSession
{
    public ArenaSetup.GameTypeSetup GameTypeSetup = new ArenaSetup.GameTypeSetup();

    public ArenaGameSession(RainWorldGame game)
    {
        On.ArenaGameSession.Runctor(this, game, (self, g) => self.game = g);
    }
}

public class World
{
    public RainWorldGame game;
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);

    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);

    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);

    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public float gravity = 1f;
    public float waterShinyness;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();

    public Room(RainWorldGame game)
    {
        this.game = game;
        world = new World { game = game };
    }

    // An object put in the room makes its graphics, and each camera of the room makes its sprites.
    public void AddObject(UpdatableAndDeletable obj)
    {
        updateList.Add(obj);
        obj.room = this;
        (obj as PhysicalObject)?.InitiateGraphicsModule();
        IDrawable drawable = (obj as PhysicalObject)?.graphicsModule as IDrawable ?? obj as IDrawable;
        foreach (RoomCamera camera in game.cameras)
        {
            if (drawable != null && camera.room == this)
            {
                camera.NewObjectInRoom(drawable);
            }
        }
    }

    // One frame of the room: each object's graphics updates.
    public void Update()
    {
        foreach (UpdatableAndDeletable obj in updateList.ToArray())
        {
            (obj as PhysicalObject)?.graphicsModule?.Update();
        }
    }

    // An empty room: nothing stands between two points.
    public bool VisualContact(Vector2 a, Vector2 b) => true;

    public float WaterShinyness(Vector2 pos, float timeStacker) => waterShinyness;
}

public struct RoomPalette
{
    public Color fogColor;
}

public class RoomCamera
{
    public RainWorldGame game;
    public Room room;
    public Vector2 pos;
    public RoomPalette currentPalette;
    public List<SpriteLeaser> spriteLeasers = new List<SpriteLeaser>();
    private readonly Dictionary<string, FContainer> containers = new Dictionary<string, FContainer>();

    public RoomCamera(RainWorldGame game, Room room)
    {
        this.game = game;
        this.room = room;
        game.cameras.Add(this);
        foreach (string name in new[] { "Midground", "Items", "Foreground", "HUD2", "Bloom" })
        {
            containers[name] = new FContainer();
        }
    }

    /// <summary>
    /// Only the five layers made in the constructor exist here, so any other layer the game has,
    /// such as Background or Shortcuts, throws KeyNotFoundException in this stub.
    /// </summary>
    public FContainer ReturnFContainer(string layerName) => containers[layerName];

    public void NewObjectInRoom(IDrawable obj) => spriteLeasers.Add(new SpriteLeaser(obj, this));

    // One drawn frame: each sprite leaser's object draws its sprites.
    public void DrawUpdate(float timeStacker)
    {
        foreach (SpriteLeaser sLeaser in spriteLeasers.ToArray())
        {
            sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, pos);
        }
    }

    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;
        private readonly RoomCamera rCam;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            this.rCam = rCam;
            obj.InitiateSprites(this, rCam);
            obj.ApplyPalette(this, rCam, rCam.currentPalette);
        }

        public void CleanSpritesAndRemove()
        {
            foreach (FSprite sprite in sprites)
            {
                sprite.RemoveFromContainer();
            }
            rCam.spriteLeasers.Remove(this);
        }
    }
}

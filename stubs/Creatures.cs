// Stand-in for the host game's objects and creatures: the player, the spear (the Spearmaster's needle) and its cord.
// Their fields are plain values that the example or a test sets; no physics or AI runs. The hooked methods run their hooks.
using System.Collections.Generic;
using MoreSlugcats;
using UnityEngine;

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
}

public class BodyChunk
{
    public BodyChunk(Vector2 pos, float rad)
    {
        this.pos = pos;
        lastPos = pos;
        this.rad = rad;
    }

    public Vector2 pos;
    public Vector2 lastPos;
    public float rad;
}

public class AbstractPhysicalObject
{
    public World world;
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate = new CreatureTemplate();
    public AbstractCreatureAI abstractAI;
    public float Hypothermia;
}

public class AbstractCreatureAI
{
    public ArtificialIntelligence RealAI;
}

public class ArtificialIntelligence
{
    public virtual float CurrentPlayerAggression(AbstractCreature player) => 1f;
}

public class CreatureTemplate
{
    public struct Relationship
    {
        public enum Type
        {
            Ignores,
            Afraid
        }

        public Type type;
        public float intensity;
    }

    // No AI: creatures ignore each other.
    public Relationship CreatureRelationship(CreatureTemplate crit) => new Relationship();
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public GraphicsModule graphicsModule;
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();

    public virtual void InitiateGraphicsModule()
    {
    }
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public Grasp(Creature grabber, PhysicalObject grabbed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
        }

        public Creature grabber;
        public PhysicalObject grabbed;
    }

    public bool dead;
    public int stun;

    public AbstractCreature abstractCreature => abstractPhysicalObject as AbstractCreature;

    public bool Consious => !dead && stun == 0;

    public float Hypothermia => abstractCreature.Hypothermia;
}

public class PlayerState
{
    public int playerNumber;
    public SlugcatStats.Name slugcatCharacter;
}

public class RedsIllness
{
}

public class Player : Creature
{
    public enum BodyModeIndex
    {
        Default,
        Crawl,
        Stand,
        CorridorClimb,
        WallClimb,
        ClimbingOnBeam,
        Swimming,
        ZeroG
    }

    public enum AnimationIndex
    {
        None,
        StandOnBeam,
        BeamTip,
        ClimbOnBeam,
        HangFromBeam,
        GetUpOnBeam,
        HangUnderVerticalBeam,
        LedgeGrab,
        DeepSwim,
        ZeroGPoleGrab
    }

    public struct InputPackage
    {
        public int x;
    }

    // The Saint's tongue.
    public class Tongue
    {
        public bool Free;
        public bool Attached;
    }

    // A player standing upright: the head chunk above the hips chunk.
    public Player(World world, SlugcatStats.Name slugcatClass, int playerNumber)
    {
        // The game's Player is handed its AbstractCreature and World by its caller; this stub
        // makes the abstract creature itself, with only its world set, so that creature's
        // template, AI and hypothermia keep their default values.
        abstractPhysicalObject = new AbstractCreature { world = world };
        SlugCatClass = slugcatClass;
        slugcatStats = new SlugcatStats(slugcatClass);
        playerState = new PlayerState { playerNumber = playerNumber, slugcatCharacter = slugcatClass };
        bodyChunks = new[] { new BodyChunk(new Vector2(100f, 117f), 9f), new BodyChunk(new Vector2(100f, 100f), 8f) };
        if (slugcatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
        {
            tongue = new Tongue();
        }
    }

    public SlugcatStats.Name SlugCatClass;
    public SlugcatStats slugcatStats;
    public PlayerState playerState;
    public RedsIllness redsIllness;
    public Tongue tongue;
    public InputPackage[] input = new InputPackage[10];
    public BodyModeIndex bodyMode;
    public AnimationIndex animation;
    public int animationFrame;
    public int flipDirection = 1;
    public int superLaunchJump;
    public bool Malnourished;
    public float aerobicLevel;
    public float sleepCurlUp;
    public float dissolved;
    public bool monkAscension;
    public float killFac;
    public float lastKillFac;
    public bool forceBurst;
    public float burstX;
    public float burstY;
    public float killWait;
    public float lastKillWait;
    public float godTimer;
    public float maxGodTime;
    public bool hideGodPips;
    public int karmaCharging;

    public BodyChunk mainBodyChunk => bodyChunks[0];

    // The host's own colour table is not rebuilt: its own colour for a player is white.
    public Color ShortCutColor() => On.Player.RunShortCutColor(this, self => Color.white);

    public override void InitiateGraphicsModule() => On.Player.RunInitiateGraphicsModule(this, self => self.graphicsModule ??= new PlayerGraphics(self));
}

public class Spear : PhysicalObject, IDrawable
{
    public Spear(World world)
    {
        abstractPhysicalObject = new AbstractPhysicalObject { world = world };
        bodyChunks = new[] { new BodyChunk(new Vector2(0f, 0f), 5f) };
    }

    public bool IsNeedle;
    public int spearmasterNeedleType;
    public bool spearmasterNeedle_hasConnection;
    public int spearmasterNeedle_fadecounter;
    public int spearmasterNeedle_fadecounter_max;
    public Color color = Color.white;
    public Color? jollyCustomColor;
    public int blink;
    public Color blinkColor = Color.white;
    public Vector2 rotation = new Vector2(0f, 1f);

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new[] { new FSprite("Futile_White", true) };
        AddToContainer(sLeaser, rCam, null);
    }

    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.Spear.RunDrawSprites(this, sLeaser, rCam, timeStacker, camPos, (self, s, c, t, p) =>
        {
            Vector2 pos = Vector2.Lerp(self.bodyChunks[0].lastPos, self.bodyChunks[0].pos, t) - p;
            s.sprites[0].x = pos.x;
            s.sprites[0].y = pos.y;
            s.sprites[0].color = self.color;
        });

    /// <summary>
    /// Does nothing in this stub, so color stays white; the game's spear takes its colour from the
    /// room palette it is given here.
    /// </summary>
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        (newContatiner ?? rCam.ReturnFContainer("Items")).AddChild(sLeaser.sprites[0]);
    }

    // The cord from a needle (maggot) to its Spearmaster (spider): its points and each segment's life are set by the game.
    public class Umbilical : UpdatableAndDeletable, IDrawable
    {
        public Umbilical(Spear maggot, Player spider, int segments)
        {
            this.maggot = maggot;
            this.spider = spider;
            points = new Vector2[segments, 2];
            segmentLife = new float[segments];
        }

        public Spear maggot;
        public Player spider;
        public Vector2[,] points;
        public float[] segmentLife;
        public Color fogColor;

        public float LifeOfSegment(int segment) => segmentLife[segment];

        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites = new FSprite[] { TriangleMesh.MakeLongMesh(points.GetLength(0), false, true) };
            AddToContainer(sLeaser, rCam, null);
        }

        /// <summary>
        /// The plain body passed here draws nothing, so the cord's mesh keeps the vertices it was
        /// made with unless a hook places them; the game's cord lays its mesh along its points.
        /// </summary>
        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
            On.Spear.Umbilical.RunDrawSprites(this, sLeaser, rCam, timeStacker, camPos, (self, s, c, t, p) => { });

        public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            fogColor = palette.fogColor;
        }

        public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            (newContatiner ?? rCam.ReturnFContainer("Midground")).AddChild(sLeaser.sprites[0]);
        }
    }
}

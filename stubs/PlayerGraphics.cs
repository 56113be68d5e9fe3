// Stand-in for the host game's graphics modules and body parts: the base PlayerGraphics sets what a subclass reads,
// draws a plain slugcat of its own, and holds the co-op and custom colour settings. No physics: each frame the body
// parts follow the body chunks they hang on.
using System.Collections.Generic;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

public class GraphicsModule
{
    public PhysicalObject owner;
    public BodyPart[] bodyParts = new BodyPart[0];
    public bool culled;

    public GraphicsModule(PhysicalObject owner, bool internalContainers)
    {
        this.owner = owner;
    }

    public virtual void Update()
    {
        foreach (BodyPart part in bodyParts)
        {
            part.lastPos = part.pos;
            part.pos = part.connection?.pos ?? part.pos;
        }
    }
}

public class BodyPart
{
    public BodyPart(GraphicsModule owner, BodyChunk connection, Vector2 pos)
    {
        this.owner = owner;
        this.connection = connection;
        this.pos = pos;
        lastPos = pos;
    }

    public GraphicsModule owner;
    public BodyChunk connection;
    public Vector2 pos;
    public Vector2 lastPos;
    public Vector2 vel;
}

public class GenericBodyPart : BodyPart
{
    /// <summary>
    /// rad, surfaceFric and airFriction are ignored in this stub; the game's body part keeps them
    /// for its physics.
    /// </summary>
    public GenericBodyPart(GraphicsModule owner, float rad, float surfaceFric, float airFriction, BodyChunk connection) : base(owner, connection, connection.pos)
    {
    }
}

public class Limb : BodyPart
{
    public enum Mode
    {
        HuntRelativePosition,
        HuntAbsolutePosition,
        Retracted,
        Dangle
    }

    public Limb(GraphicsModule owner, BodyChunk connection) : base(owner, connection, connection.pos)
    {
    }

    public Mode mode;
    public bool reachedSnapPosition;
}

public class SlugcatHand : Limb
{
    /// <summary>
    /// num, rad, surfaceFric and airFriction are ignored in this stub, unlike the game's hand,
    /// which keeps them for its physics.
    /// </summary>
    public SlugcatHand(GraphicsModule owner, BodyChunk connection, int num, float rad, float surfaceFric, float airFriction) : base(owner, connection)
    {
    }

    public int retractCounter;
}

// A tail segment hangs below the one before it (the first below the hips) and stays where it is put.
public class TailSegment : BodyPart
{
    public TailSegment(GraphicsModule ow, float rad, float connectionRad, TailSegment connectedSegment, float surfaceFric, float airFriction, float affectPrevious, bool pullInPreviousPosition)
        : base(ow, null, (connectedSegment?.pos ?? ow.owner.bodyChunks[1].pos) - new Vector2(0f, connectionRad))
    {
        this.rad = rad;
    }

    public float rad;

    /// <summary>
    /// Gives rad unchanged in this stub; the game's tail segment narrows as it stretches away from
    /// the segment before it.
    /// </summary>
    public float StretchedRad => rad;
}

public class PlayerGraphics : GraphicsModule, IDrawable
{
    public static Color?[][] jollyColors;

    public Player player;
    public TailSegment[] tail;
    public SlugcatHand[] hands;
    public GenericBodyPart head;
    public GenericBodyPart legs;
    public Vector2 legsDirection;
    public Vector2[,] drawPositions;
    public Vector2 lookDirection;
    public Vector2 lastLookDir;
    public PlayerObjectLooker objectLooker;
    public Gown gown;
    public Tentacle[] tentacles;
    public RopeSegment[] ropeSegments;
    public TailSpeckles tailSpecks;
    public int numGodPips;
    public int tentaclesVisible;
    public int blink;
    public float malnourished;
    public float disbalanceAmount;
    public float balanceCounter;
    public float airborneCounter;
    public float markBaseAlpha;
    public float markAlpha;
    public float lastMarkAlpha;
    public float darkenFactor;
    public float breath;
    public float lastBreath;
    public float stretch;
    public float lastStretch;
    public float rubberMouseX;
    public float rubberMouseY;
    public float rubberMarkX;
    public float rubberMarkY;
    public float rubberRadius;
    public float rubberAlphaEmblem;
    public float rubberAlphaPips;

    // Plain defaults for the Saint's tongue and god pips.
    public PlayerGraphics(PhysicalObject ow) : base(ow, false)
    {
        // Only the Saint's rope, tentacles and god pips and the Spearmaster's speckles are built
        // in this stub; tail, hands, head, legs and objectLooker stay null, whereas the game's
        // constructor builds all of them, so code that reads them must set them first.
        player = ow as Player;
        drawPositions = new Vector2[ow.bodyChunks.Length, 2];
        if (ModManager.MSC && player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
        {
            numGodPips = 12;
            ropeSegments = new RopeSegment[20];
            for (int i = 0; i < ropeSegments.Length; i++)
            {
                ropeSegments[i] = new RopeSegment { pos = player.mainBodyChunk.pos, lastPos = player.mainBodyChunk.pos };
            }
            tentacles = new Tentacle[4];
            for (int i = 0; i < tentacles.Length; i++)
            {
                tentacles[i] = new Tentacle(this, 0, 100f, player.mainBodyChunk.pos);
            }
        }
        if (ModManager.MSC && player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Spear)
        {
            tailSpecks = new TailSpeckles();
        }
    }

    public bool useJollyColor => Custom.rainWorld.options.jollyColorMode != Options.JollyColorMode.DEFAULT;

    public static Color JollyColor(int playerNumber, int bodyPartIndex) => jollyColors[playerNumber][bodyPartIndex] ?? Color.white;

    public static bool CustomColorsEnabled() => Custom.rainWorld.options.customColors != null;

    public static Color CustomColorSafety(int staticColorIndex) => Custom.rainWorld.options.customColors[staticColorIndex];

    // The host's own lists and colours are not rebuilt: plain answers stand for them.
    public static List<string> ColoredBodyPartList(SlugcatStats.Name slugcatID) => On.PlayerGraphics.RunColoredBodyPartList(slugcatID, id => new List<string>());

    public static List<string> DefaultBodyPartColorHex(SlugcatStats.Name slugcatID) => On.PlayerGraphics.RunDefaultBodyPartColorHex(slugcatID, id => new List<string>());

    public static Color SlugcatColor(SlugcatStats.Name i) => On.PlayerGraphics.RunSlugcatColor(i, id => Color.white);

    // The host's own palette is the one already set, else an empty one for each co-op player.
    public static void PopulateJollyColorArray(SlugcatStats.Name reference) => On.PlayerGraphics.RunPopulateJollyColorArray(reference, r =>
    {
        if (jollyColors == null)
        {
            jollyColors = new Color?[Custom.rainWorld.options.jollyPlayerOptionsArray.Length][];
            for (int i = 0; i < jollyColors.Length; i++)
            {
                jollyColors[i] = new Color?[3];
            }
        }
    });

    public override void Update()
    {
        for (int i = 0; i < owner.bodyChunks.Length; i++)
        {
            drawPositions[i, 1] = drawPositions[i, 0];
            drawPositions[i, 0] = owner.bodyChunks[i].pos;
        }
        base.Update();
        lastLookDir = lookDirection;
        lastBreath = breath;
        lastMarkAlpha = markAlpha;
        lastStretch = stretch;
    }

    // The host's own slugcat, plainly: a body and hips sprite on the two body chunks.
    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new[] { new FSprite("BodyA", true), new FSprite("HipsA", true) };
        AddToContainer(sLeaser, rCam, null);
    }

    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        for (int i = 0; i < 2; i++)
        {
            Vector2 pos = Vector2.Lerp(owner.bodyChunks[i].lastPos, owner.bodyChunks[i].pos, timeStacker) - camPos;
            sLeaser.sprites[i].x = pos.x;
            sLeaser.sprites[i].y = pos.y;
        }
    }

    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        // Every sprite gets the player's ShortCutColor, with its hooks run, whereas the game's
        // palette step works out body and eye colours for each sprite.
        foreach (FSprite sprite in sLeaser.sprites)
        {
            sprite.color = player.ShortCutColor();
        }
    }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        foreach (FSprite sprite in sLeaser.sprites)
        {
            (newContatiner ?? rCam.ReturnFContainer("Midground")).AddChild(sprite);
        }
    }

    public class PlayerObjectLooker
    {
        public PlayerObjectLooker(PlayerGraphics owner)
        {
        }

        public PhysicalObject currentMostInteresting;
        public Vector2 mostInterestingLookPoint;
    }

    public struct PlayerSpineData
    {
        /// <summary>
        /// f, outerPos and depthRotation are dropped in this stub, while the game's spine data
        /// keeps them.
        /// </summary>
        public PlayerSpineData(float f, Vector2 pos, Vector2 outerPos, Vector2 dir, Vector2 perp, float depthRotation, float rad)
        {
            this.pos = pos;
            this.dir = dir;
            this.perp = perp;
            this.rad = rad;
        }

        public Vector2 pos;
        public Vector2 dir;
        public Vector2 perp;
        public float rad;
    }

    public class RopeSegment
    {
        public Vector2 pos;
        public Vector2 lastPos;
    }

    // The Spearmaster's tail speckles: how far the next needle has grown, and its kind.
    public class TailSpeckles
    {
        public float spearProg;
        public int spearType;
    }

    // A gown worn over the body: one sprite on the body.
    public class Gown
    {
        public Gown(PlayerGraphics owner)
        {
            this.owner = owner;
        }

        public PlayerGraphics owner;

        public void InitiateSprite(int sprite, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites[sprite] = new FSprite("Futile_White", true);
        }

        public void DrawSprite(int sprite, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            Vector2 pos = Vector2.Lerp(owner.player.mainBodyChunk.lastPos, owner.player.mainBodyChunk.pos, timeStacker) - camPos;
            sLeaser.sprites[sprite].x = pos.x;
            sLeaser.sprites[sprite].y = pos.y;
        }

        public void ApplyPalette(int sprite, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            sLeaser.sprites[sprite].color = Color.white;
        }
    }

    // One of the Saint's tentacles: two sprites from its start sprite, shown while it is active.
    public class Tentacle
    {
        public Tentacle(PlayerGraphics owner, int startSprite, float length, Vector2? startPos)
        {
            this.owner = owner;
            this.startSprite = startSprite;
        }

        public PlayerGraphics owner;
        public int startSprite;

        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites[startSprite] = TriangleMesh.MakeLongMesh(4, true, true);
            sLeaser.sprites[startSprite + 1] = new FSprite("Futile_White", true);
        }

        public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            newContatiner.AddChild(sLeaser.sprites[startSprite]);
            newContatiner.AddChild(sLeaser.sprites[startSprite + 1]);
        }

        /// <summary>
        /// Only shows the two sprites in this stub; the game's tentacle also lays its mesh along
        /// its segments as it draws.
        /// </summary>
        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => Show(sLeaser, true);

        public void InactiveDrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => Show(sLeaser, false);

        private void Show(RoomCamera.SpriteLeaser sLeaser, bool visible)
        {
            sLeaser.sprites[startSprite].isVisible = visible;
            sLeaser.sprites[startSprite + 1].isVisible = visible;
        }
    }
}

/*
 * Draws a custom slugcat by subclassing the game's player graphics. The constructor rebuilds the
 * physical body parts (a four-segment tail, two hands, head and legs) and assigns each drawn piece
 * a start index in one shared sprite array. InitiateSprites fills that array at those indices and
 * then calls AddToContainer, which sorts the sprites into camera layers. ApplyPalette colours
 * them, and DrawSprites places, rotates and picks animation frames for them every frame. The
 * nested TailSpeckles class owns a grid of extra sprites appended after the class's own, and
 * positions them by sampling the tail through SpinePosition and DepthRotation. The index fields
 * set in the constructor must match the array size chosen in InitiateSprites, so the constructor
 * has to run before any sprite call.
 */
using MoreSlugcats;
using RWCustom;
using UnityEngine;
 
namespace Gakvu
{
    /// <summary>
    /// Inherits from PlayerGraphics. The base constructor runs first; this constructor then writes
    /// its own tail, hands, head, legs and bodyParts over the inherited fields.
    /// </summary>
    class GakvuGraphics : PlayerGraphics
    {
        //var data
        float earAngle;
        float earLength;
        float earWidth;

        /// <summary>
        /// Distance added to the head along the hip-to-torso axis on every Update. DrawSprites also
        /// uses it to lower the shoulder anchor by the factor (1 - height/3), so 0 leaves the
        /// standard look.
        /// </summary>
        public float height;
        /// <summary>
        /// Width multiplier for the body, hips, head and legs sprites and for the spread between
        /// the shoulders; 1 keeps the base widths.
        /// </summary>
        public float bodyThickness;

        /// <summary>
        /// Multiplied together with bodyThickness for the body and hips widths and the shoulder
        /// spread, so the two factors compound (1.2 × 1.5 gives 1.8).
        /// </summary>
        float fatness;

        /// <summary>
        /// Base element names looked up by position. DrawSprites and InitiateSprites read index 1
        /// for the face, 2 for the arm, 3 for the body, 4 for the hips and 5 for the legs, and
        /// append frame or state suffixes to them.
        /// </summary>
        string[] sprites;

        /// <summary>
        /// Starts near-black and may be replaced by co-op or custom colours. TailSpeckles uses it
        /// as the darker end of its speckle gradient.
        /// </summary>
        Color bodyColor;
        /// <summary>
        /// Public so that TailSpeckles can read it. ApplyPalette and the Saint branch of
        /// DrawSprites overwrite it while the game runs, so the value chosen in the constructor
        /// does not last.
        /// </summary>
        public Color eyeColor;
 
        /// <summary>
        /// The class's own speckle grid, separate from the inherited tailSpecks. Its sprites sit
        /// directly after totalSprites in the shared array.
        /// </summary>
        TailSpeckles gTailSpecks;

        float layBack;

        /// <summary>
        /// Start indices into sLeaser.sprites, assigned by the constructor in this order: tail (1),
        /// arms (4), body/hips/legs (3), head (2), face (2), then under MSC the gown (1) and for
        /// Saint the tongue and extras, and finally the marks (2). Without MSC this gives tail 0,
        /// arms 1–4, body 5–7, head 8–9, face 10–11, marks 12–13, and totalSprites 14.
        /// </summary>
        int firstTailSprite;
        int firstBodySprite;
        int totalSprites;
        int firstFaceSprite;
        int firstHeadSprite;
        int firstGownSprite;
        int firstTongueSprite;
        int firstSaintExtraSprite;
        int firstArmSprite;
        int firstMarkSprite;

        /// <summary>
        /// The owner must be a Player. The as-cast yields null for anything else, and the
        /// ShortCutColor call that follows would then throw.
        /// </summary>
        public GakvuGraphics(PhysicalObject ow) : base(ow)
        {
            // Only entries 1 to 5 are read by name elsewhere in this class. Frame suffixes such as
            // "A0" or "Crawling2" are appended to them at draw time.
            this.sprites = new string[]
            {
                "CUSTOM",
                "GakvuFace",
                "PlayerArm",
                "BodyA", //3
                "HipsA", //4
                "LegsA", //5
                "Circle20"
            };

            this.earLength = 1.6f;
            this.earWidth = 1f;
            this.earAngle = 15f;
            // Zero height adds nothing to the head in Update, and zero bodyThickness would
            // collapse every width, so the defaults of 0 and 1 keep the base shape.
            this.height = 0f;
            this.bodyThickness = 1f;

            this.fatness = 1f;

            this.bodyColor = new Color(0.01f, 0.01f, 0.01f);

            // Set to full strength here. It is lowered only for Red in a story session, further
            // down.
            this.markBaseAlpha = 1f;

            this.player = (ow as Player);
            this.eyeColor = this.player.ShortCutColor();
            // Either 0 or 1 at creation: 1 when the player is malnourished or has redsIllness.
            // ApplyPalette and DrawSprites treat any value above 0 as a tint to fade out.
            this.malnourished = ((!this.player.Malnourished && this.player.redsIllness == null) ? 0f : 1f);
            // Collects every body part in the order it is built. The list becomes bodyParts once
            // all of them exist.
            var list = new System.Collections.Generic.List<BodyPart>();

            this.airborneCounter = 0f;

            // Custom colours are checked after co-op colours. When both apply, the custom colours
            // win.
            if (ModManager.CoopAvailable && this.useJollyColor)
            {
                this.bodyColor = PlayerGraphics.JollyColor(this.player.playerState.playerNumber, 0);
                this.eyeColor = PlayerGraphics.JollyColor(this.player.playerState.playerNumber, 1);
            }
            if (PlayerGraphics.CustomColorsEnabled())
            {
                this.bodyColor = PlayerGraphics.CustomColorSafety(0);
                this.eyeColor = PlayerGraphics.CustomColorSafety(1);
            }
            // Four segments, each chained to the one before it; the first has no predecessor. The
            // tail's length sets the triangle count in InitiateSprites and the vertex loop in
            // DrawSprites, so changing the count changes both.
            this.tail = new TailSegment[4];
            this.tail[0] = new TailSegment(this, 6f, 4f, null, 0.85f, 1f, 1f, true);
            this.tail[1] = new TailSegment(this, 5f, 7f, this.tail[0], 0.85f, 1f, 0.5f, true);
            this.tail[2] = new TailSegment(this, 3.5f, 7f, this.tail[1], 0.85f, 1f, 0.5f, true);
            this.tail[3] = new TailSegment(this, 1f, 7f, this.tail[2], 0.85f, 1f, 0.5f, true);
            for (int i = 0; i < this.tail.Length; i++)
            {
                list.Add(this.tail[i]);
            }

            // Both hands hang from body chunk 0, the torso. Side 0 and side 1 map to ArmSprite(0,
            // x) and ArmSprite(1, x).
            this.hands = new SlugcatHand[2];
            for (int i = 0; i < 2; i++)
            {
                this.hands[i] = new SlugcatHand(this, base.owner.bodyChunks[0], i, 3f, 0.8f, 1f);
                list.Add(this.hands[i]);
            }

            // The head follows chunk 0 and the legs follow chunk 1. DrawSprites uses the same
            // split, reading the torso as drawPositions[0] and the hips as drawPositions[1].
            this.head = new GenericBodyPart(this, 4f, 0.8f, 0.99f, base.owner.bodyChunks[0]);
            list.Add(this.head);

            this.legs = new GenericBodyPart(this, 1f, 0.8f, 0.99f, base.owner.bodyChunks[1]);
            list.Add(this.legs);

            // Points straight down. DrawSprites rotates the legs sprite by the angle from this
            // vector to the origin.
            this.legsDirection = new Vector2(0f, -1f);

            // Indexed by [chunk, 0 = current, 1 = previous]. Both slots are seeded from the chunk
            // positions so that the first interpolated frame does not jump from the origin.
            this.drawPositions = new Vector2[base.owner.bodyChunks.Length, 2];
            this.disbalanceAmount = 0f;
            this.balanceCounter = 0f;
            for (int i = 0; i < base.owner.bodyChunks.Length; i++)
            {
                this.drawPositions[i, 0] = base.owner.bodyChunks[i].pos;
                this.drawPositions[i, 1] = base.owner.bodyChunks[i].lastPos;
            }
            this.lookDirection = new Vector2(0f, 0f);
            // Supplies currentMostInteresting and mostInterestingLookPoint, which Update reads to
            // decide how scared the character is.
            this.objectLooker = new PlayerGraphics.PlayerObjectLooker(this);

            // For Red in a story session, the mark fades in with the cycle count as InverseLerp(4,
            // 14, cycle) raised to the power 3.5. Cycles up to 4 give 0, cycles from 14 on give 1,
            // and cycle 9 gives 0.5^3.5 ≈ 0.088.
            if (this.player.slugcatStats.name == SlugcatStats.Name.Red && this.player.abstractCreature.world.game.IsStorySession)
            {
                this.markBaseAlpha = Mathf.Pow(Mathf.InverseLerp(4f, 14f, (float)this.player.abstractCreature.world.game.GetStorySession.saveState.cycleNumber), 3.5f);
            }

            // Eight parts: four tail segments, two hands, the head and the legs.
            this.bodyParts = list.ToArray();
            // Built for every character, but only MSC reserves a sprite slot for it and draws it.
            this.gown = new PlayerGraphics.Gown(this);
            // Each block's start index is the running total before it is added to. Reordering
            // these lines moves sprites between layers, because AddToContainer compares indices
            // against these fields.
            this.firstTailSprite = this.totalSprites;
            this.totalSprites++;
            this.firstArmSprite = this.totalSprites;
            this.totalSprites += 4;
            this.firstBodySprite = this.totalSprites;
            this.totalSprites += 3;
            this.firstHeadSprite = this.totalSprites;
            this.totalSprites += 2;
            this.firstFaceSprite = this.totalSprites;
            this.totalSprites += 2;
            // Under MSC one gown slot follows the face. For Saint, the tongue slot and a block of
            // extras follow the gown.
            if (ModManager.MSC)
            {
                this.firstGownSprite = this.totalSprites;
                this.totalSprites++;
                if (this.player.slugcatStats.name == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                {
                    this.firstTongueSprite = this.totalSprites;
                    this.totalSprites++;
                    this.firstSaintExtraSprite = this.totalSprites;
                    // The Saint block holds the burst, the crosshair, numGodPips pips, two sprites
                    // per tentacle and finally the aura. The 3 counts the burst, the crosshair and
                    // the aura.
                    this.totalSprites += 3 + this.numGodPips + this.tentacles.Length * 2;

                    // Each tentacle's sprites start after the burst, crosshair and pips, two per
                    // tentacle: tentacle j begins at firstSaintExtraSprite + 2 + numGodPips + 2j.
                    this.tentacles = new PlayerGraphics.Tentacle[4];
                    for (int j = 0; j < this.tentacles.Length; j++)
                    {
                        this.tentacles[j] = new PlayerGraphics.Tentacle(this, this.firstSaintExtraSprite + 2 + this.numGodPips + j * 2, 100f, new Vector2?(base.owner.bodyChunks[0].pos));
                    }
                }
            }
            // The marks come last among the class's own sprites, so the test i >= firstMarkSprite
            // in AddToContainer catches both of them.
            this.firstMarkSprite = this.totalSprites;
            this.totalSprites += 2;
            // The speckles start at totalSprites, which is why InitiateSprites sizes the array as
            // totalSprites plus the speckle count.
            this.gTailSpecks = new TailSpeckles(this, this.totalSprites);
        }

        /// <summary>
        /// Adds two things to the base update: a smoothed lay-back value and the head offset by
        /// height. It also forces a blink for Spearmaster while a spear grows.
        /// </summary>
        public override void Update()
        {
            base.Update();
            // Becomes 1 once superLaunchJump reaches 19, that is, once a charged jump is ready.
            float num = ((this.player.superLaunchJump >= 19) ? 1f : 0f);
            float num2 = 0f;
            // Fear only counts when the most interesting object is a creature that is alive and
            // that the player's template is Afraid of.
            if (this.objectLooker.currentMostInteresting != null && this.objectLooker.currentMostInteresting is Creature)
            {
                CreatureTemplate.Relationship relationship = this.player.abstractCreature.creatureTemplate.CreatureRelationship((this.objectLooker.currentMostInteresting as Creature).abstractCreature.creatureTemplate);
                if (relationship.type == CreatureTemplate.Relationship.Type.Afraid && !(this.objectLooker.currentMostInteresting as Creature).dead)
                {
                    // Fear rises from 0 at a far range to 1 at 10 px. The far range goes from 40
                    // px (intensity 0) to 250 px (intensity 1). Without line of sight the distance
                    // is multiplied by 1.5, so the threat reads as farther away. Example:
                    // intensity 0 at 25 px gives (25 - 40) / (10 - 40) = 0.5.
                    num2 = Mathf.InverseLerp(Mathf.Lerp(40f, 250f, relationship.intensity), 10f, Vector2.Distance(this.player.mainBodyChunk.pos, this.objectLooker.mostInterestingLookPoint) * (this.player.room.VisualContact(this.player.mainBodyChunk.pos, this.objectLooker.mostInterestingLookPoint) ? 1f : 1.5f));
                    if ((this.objectLooker.currentMostInteresting as Creature).abstractCreature.abstractAI != null && (this.objectLooker.currentMostInteresting as Creature).abstractCreature.abstractAI.RealAI != null)
                    {
                        // When the creature has a real AI, fear is scaled by how aggressive that
                        // AI currently is toward this player.
                        num2 *= (this.objectLooker.currentMostInteresting as Creature).abstractCreature.abstractAI.RealAI.CurrentPlayerAggression(this.player.abstractCreature);
                    }
                }
            }
            num = Mathf.Lerp(num, 1f, num2);
            // Moves 20% of the remaining gap toward the target on each update, so a sudden threat
            // eases the value in over a few ticks.
            this.layBack = Mathf.Lerp(this.layBack, num, 0.2f);



            // Pushes the torso draw position, the head's velocity and the head's position along
            // the hip-to-torso direction by height. At height 0 all three lines add nothing.
            this.drawPositions[0, 0] += Custom.DirVec(this.drawPositions[1, 0], this.drawPositions[0, 0]) * this.height;
            this.head.vel += Custom.DirVec(this.drawPositions[1, 0], this.drawPositions[0, 0]) * this.height;
            this.head.pos += Custom.DirVec(this.drawPositions[1, 0], this.drawPositions[0, 0]) * this.height;


            // Reads the inherited tailSpecks, not gTailSpecks, which copies its spear values from
            // it in DrawSprites. Holding blink at 5 keeps the eyes shut while spearProg is above
            // 0.1.
            if (this.player.room != null && this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Spear)
            {
                if (this.tailSpecks.spearProg > 0.1f)
                {
                    this.blink = 5;
                }
            }

        }

        /// <summary>
        /// Places each sprite in a camera layer. The gown goes to Items; the Saint burst, crosshair
        /// and pips go to HUD2 and the aura to Bloom; both hand overlays and both marks go to
        /// Foreground; the rest go to the given container, which defaults to Midground.
        /// </summary>
        public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            if (newContatiner == null)
                newContatiner = rCam.ReturnFContainer("Midground");

            if (ModManager.MSC && this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
            {
                for (int i = 0; i < this.tentacles.Length; i++)
                {
                    this.tentacles[i].AddToContainer(sLeaser, rCam, newContatiner);
                }
            }
            for (int i = 0; i < this.totalSprites; i++)
            {
                if (ModManager.MSC)
                {
                    // This reassigns the local container, so every later sprite that reaches the
                    // default add also goes into Items. With the Saint layout that covers the
                    // tongue and tentacle slots; for other characters only the marks follow, and
                    // they are routed to Foreground first.
                    if (i == this.firstGownSprite)
                    {
                        newContatiner = rCam.ReturnFContainer("Items");
                        newContatiner.AddChild(sLeaser.sprites[i]);
                        continue;
                    }
                    if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                    {
                        // This range covers the burst, the crosshair and every pip. The tentacle
                        // pairs that follow are not in it.
                        if (i >= this.firstSaintExtraSprite && i < this.firstSaintExtraSprite + 2 + this.numGodPips)
                        {
                            rCam.ReturnFContainer("HUD2").AddChild(sLeaser.sprites[i]);
                            continue;
                        }
                        else if (i == this.SaintAuraSprite)
                        {
                            rCam.ReturnFContainer("Bloom").AddChild(sLeaser.sprites[this.SaintAuraSprite]);
                            continue;
                        }
                    }
                }
                // ArmSprite(side, 1) is the hand overlay shown while gripping a pole. Keeping it
                // and the marks in Foreground draws them above the terrain.
                if (i == this.ArmSprite(0, 1) || i == this.ArmSprite(1, 1) || i >= this.firstMarkSprite)
                {
                    rCam.ReturnFContainer("Foreground").AddChild(sLeaser.sprites[i]);
                    continue;
                }
                newContatiner.AddChild(sLeaser.sprites[i]);
                // The speckles are added right after the tail mesh, so they draw on top of the
                // tail but below the body sprites added later.
                if (i == this.firstTailSprite)
                {
                    this.gTailSpecks.AddToContainer(sLeaser, rCam, newContatiner);
                }
            }
        }
        //Technical

        private int SaintBurstSprite { get { return this.firstSaintExtraSprite; } }

        /// <summary>
        /// The Saint extras run in this order: burst, crosshair, pips, tentacle pairs, aura. Each
        /// accessor adds the size of the earlier parts to firstSaintExtraSprite.
        /// </summary>
        private int SaintCrosshairSprite { get { return this.firstSaintExtraSprite + 1; } }

        /// <summary>
        /// pip counts from 0 up to numGodPips - 1. Each pip sits after the burst and the crosshair.
        /// </summary>
        private int GodPipSprite(int pip) { return this.firstSaintExtraSprite + 2 + pip; }

        /// <summary>
        /// The last Saint extra, after all tentacle pairs. It matches the final 1 of the 3 +
        /// numGodPips + 2·tentacles reserved in the constructor.
        /// </summary>
        private int SaintAuraSprite { get { return this.firstSaintExtraSprite + 2 + this.numGodPips + this.tentacles.Length * 2; } }

        /// <summary>
        /// The body block is body, hips, legs, at offsets 0, 1 and 2.
        /// </summary>
        private int HipsSprite { get { return this.firstBodySprite + 1; } }

        /// <summary>
        /// Part 0 is the base head and part 1 is the accent layer. They are drawn with identical
        /// transforms and coloured differently.
        /// </summary>
        private int HeadSprite(int part) { return this.firstHeadSprite + part; }


        private int LegsSprite { get { return this.firstBodySprite + 2; } }

        /// <summary>
        /// Tints a colour by the owner's hypothermia. Below 1 it moves toward pale blue by that
        /// amount. From 1 up it moves from white toward a mix that is 80% body colour, and
        /// Color.Lerp clamps the factor at 2. The result keeps 8% of the input. Example:
        /// hypothermia 0.5 gives 0.54 × input + 0.46 × pale blue. If the owner is not a Creature,
        /// the blend target is transparent black, so 8% of the input is returned.
        /// </summary>
        private Color CustomHypothermiaBlend(Color oldCol)
        {
            Color col = new Color(0f, 0f, 0f, 0f);
            if (base.owner is Creature)
            {
                float hypothermia = (base.owner.abstractPhysicalObject as AbstractCreature).Hypothermia;
                if (hypothermia < 1f)
                {
                    col = Color.Lerp(oldCol, new Color(0.95f, 0.95f, 1f), hypothermia);
                }
                else
                {
                    col = Color.Lerp(new Color(1f, 1f, 1f), Color.Lerp(new Color(1f, 1f, 1f), bodyColor, 0.8f), hypothermia - 1f);
                }
            }
            return Color.Lerp(oldCol, col, 0.92f);
        }

        /// <summary>
        /// Sets every sprite's colour from bodyColor and eyeColor, with malnourishment and MSC
        /// hypothermia or darkening blended in. DrawSprites calls it again on frames where those
        /// effects are changing.
        /// </summary>
        public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            // Debug mode draws only two pixel sprites, which keep their own colour.
            if (rCam.room.game.DEBUGMODE)
                return;
            // bodyColor is captured before the darkening block may overwrite the field. A darkened
            // body colour therefore shows from the next call on, not this one.
            Color col = this.bodyColor;
            if (ModManager.MSC)
            {
                // For any non-negative hypothermia without monk ascension, eyeColor is rebuilt
                // from ShortCutColor on every call, so earlier tints do not build up.
                if (this.player.Hypothermia >= 0f && !this.player.monkAscension)
                {
                    this.eyeColor = this.CustomHypothermiaBlend(this.player.ShortCutColor());
                    if (this.darkenFactor > 0f)
                    {
                        // darkenFactor pulls the eyes toward gold and the body toward near-black.
                        // It starts from the custom or co-op colour each time instead of from the
                        // current field, so repeated calls do not keep darkening.
                        this.eyeColor = Color.Lerp(this.eyeColor, RainWorld.GoldRGB, this.darkenFactor);

                        if (PlayerGraphics.CustomColorsEnabled())
                        {
                            this.bodyColor = Color.Lerp(PlayerGraphics.CustomColorSafety(0), new Color(0.01f, 0.01f, 0.01f), this.darkenFactor);
                        }
                        if (ModManager.CoopAvailable && this.useJollyColor)
                        {
                            this.bodyColor = Color.Lerp(PlayerGraphics.JollyColor(this.player.playerState.playerNumber, 0), new Color(0.01f, 0.01f, 0.01f), this.darkenFactor);
                        }
                    }
                }

            }

            Color col2 = this.eyeColor;
            if (this.malnourished > 0f)
            {
                // Once the player is no longer malnourished, a value 0.005 lower is used, floored
                // at 0. Example: num 1 greys the body 40% and moves the eyes 20% toward a white
                // and fog mix; num 0.5 gives 20% and 5%.
                float num = ((!this.player.Malnourished) ? Mathf.Max(0f, this.malnourished - 0.005f) : this.malnourished);
                col = Color.Lerp(col, Color.gray, 0.4f * num);
                col2 = Color.Lerp(col2, Color.Lerp(Color.white, palette.fogColor, 0.5f), 0.2f * num * num);
            }


            // Every sprite, the speckles included, gets the body colour first; the lines below
            // then recolour specific slots. TailSpeckles sets its own colours again when it draws.
            for (int i = 0; i < sLeaser.sprites.Length; i++)
            {
                sLeaser.sprites[i].color = col;

            }
            for (int j = 0; j < 2; j++)
            {
                sLeaser.sprites[this.ArmSprite(j, 0)].color = col;
                sLeaser.sprites[this.ArmSprite(j, 1)].color = col;

            }

            // The marks, the face and the head accent use the eye colour. The face-detail layer
            // and the base head use the body colour.
            sLeaser.sprites[this.MarkSprite(0)].color = col2;
            sLeaser.sprites[this.MarkSprite(1)].color = col2;

            sLeaser.sprites[this.firstFaceSprite].color = col2;
            sLeaser.sprites[this.firstFaceSprite + 1].color = col;


            sLeaser.sprites[this.HeadSprite(0)].color = col;
            sLeaser.sprites[this.HeadSprite(1)].color = col2;

            if (ModManager.MSC)
            {
                if (this.gown != null)
                {
                    this.gown.ApplyPalette(this.firstGownSprite, sLeaser, rCam, palette);
                }
                // For Saint, the tongue takes the eye colour and the burst takes the raw
                // ShortCutColor, untouched by malnourishment.
                if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                {
                    sLeaser.sprites[this.firstTongueSprite].color = col2;
                    sLeaser.sprites[this.SaintBurstSprite].color = this.player.ShortCutColor();

                }
            }
        }

        /// <summary>
        /// Part 0 is the soft FlatLight glow and part 1 is the pixel dot. Both are placed at the
        /// same point above the head.
        /// </summary>
        private int MarkSprite(int part) { return this.firstMarkSprite + part; }

        /// <summary>
        /// Two sprites per side: part 0 is the arm and part 1 is the pole-grip hand overlay. With
        /// firstArmSprite 1, ArmSprite(0,0)=1, (0,1)=2, (1,0)=3 and (1,1)=4.
        /// </summary>
        private int ArmSprite(int side, int part) { return this.firstArmSprite + side * 2 + part; }

        /// <summary>
        /// Positions every sprite each frame from positions interpolated between the last and
        /// current physics step by timeStacker. It picks head, face, leg and arm frames from the
        /// body mode and animation, then runs the Saint-only effects. The face-detail layer copies
        /// the face sprite's transform at the very end.
        /// </summary>
        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            if (!rCam.room.game.DEBUGMODE)
            {
                if (ModManager.MSC)
                {
                    if (this.gown != null)
                    {
                        this.gown.DrawSprite(this.firstGownSprite, sLeaser, rCam, timeStacker, camPos);
                    }
                    // Only sprites that are already visible through alpha get 1 - dissolved.
                    // Sprites kept at alpha 0 stay hidden instead of reappearing.
                    if (this.player.dissolved > 0f)
                    {
                        for (int j = 0; j < sLeaser.sprites.Length; j++)
                        {
                            if (sLeaser.sprites[j].alpha > 0f)
                            {
                                sLeaser.sprites[j].alpha = 1f - this.player.dissolved;
                            }
                        }
                    }
                    if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                    {
                        // During monk ascension the eye colour gets a new random hue on every
                        // frame, with full saturation and lightness 0.72, which makes it flicker.
                        if (this.player.monkAscension)
                        {
                            this.eyeColor = Custom.HSL2RGB(UnityEngine.Random.value, 1f, 0.72f);
                            sLeaser.sprites[this.firstFaceSprite + 1].color = this.eyeColor;
                        }
                        else
                        {
                            this.eyeColor = this.player.ShortCutColor();
                            sLeaser.sprites[this.firstFaceSprite + 1].color = this.bodyColor;
                        }

                        // While darkening, the palette is reapplied each frame so the darkened
                        // body colour follows darkenFactor. The face fades from the shortcut
                        // colour toward the body colour.
                        if (this.darkenFactor > 0f)
                        {
                            this.ApplyPalette(sLeaser, rCam, rCam.currentPalette);
                            sLeaser.sprites[this.firstFaceSprite].color = Color.Lerp(this.player.ShortCutColor(), this.bodyColor, this.darkenFactor);
                        }
                        else
                        {
                            sLeaser.sprites[this.firstFaceSprite].color = this.eyeColor;
                        }
                        sLeaser.sprites[this.MarkSprite(0)].color = this.eyeColor;
                        sLeaser.sprites[this.MarkSprite(1)].color = this.eyeColor;
                        sLeaser.sprites[this.HeadSprite(1)].color = this.eyeColor;
                        sLeaser.sprites[this.firstTongueSprite].color = this.eyeColor;
                    }
                }
                // Breathing phase between 0 and 1 taken from a sine of the interpolated breath
                // value. Example: breath 0.25 gives sin(π/2) = 1, so num = 1.
                float num = 0.5f + 0.5f * Mathf.Sin(Mathf.Lerp(this.lastBreath, this.breath, timeStacker) * Mathf.PI * 2f);
                // The palette is reapplied on every frame while the malnourished tint is fading or
                // hypothermia is present, so these slow colour changes show.
                if ((this.malnourished > 0f && !this.player.Malnourished) || (this.owner as Player).abstractCreature.Hypothermia > 0f)
                {
                    this.ApplyPalette(sLeaser, rCam, rCam.currentPalette);
                }
                // a is the torso chunk, vector is the hip chunk and a2 is the head part, each
                // interpolated to the render moment.
                Vector2 a = Vector2.Lerp(this.drawPositions[0, 1], this.drawPositions[0, 0], timeStacker);
                Vector2 vector = Vector2.Lerp(this.drawPositions[1, 1], this.drawPositions[1, 0], timeStacker);
                Vector2 a2 = Vector2.Lerp(this.head.lastPos, this.head.pos, timeStacker);
                // Above aerobic level 0.5, the torso bobs up to ±0.5 px along the body axis with
                // the breath, and the head moves the other way by up to 0.75 px. Example: aerobic
                // 1 and num 1 give +0.5 and -0.75.
                if (player.aerobicLevel > 0.5f)
                {
                    a += Custom.DirVec(vector, a) * Mathf.Lerp(-1f, 1f, num) * Mathf.InverseLerp(0.5f, 1f, player.aerobicLevel) * 0.5f;
                    a2 -= Custom.DirVec(vector, a) * Mathf.Lerp(-1f, 1f, num) * Mathf.Pow(Mathf.InverseLerp(0.5f, 1f, player.aerobicLevel), 1.5f) * 0.75f;
                }
                // Runs from 0 to 1 as the body turns vertical, with |dir.y| from 0.3 to 0.5. The
                // breathing bob and the width pulse apply only while the body is fairly upright.
                float num3 = Mathf.InverseLerp(0.3f, 0.5f, Mathf.Abs(Custom.DirVec(vector, a).y));
                sLeaser.sprites[this.firstBodySprite].x = a.x - camPos.x;
                sLeaser.sprites[this.firstBodySprite].y = a.y - camPos.y - player.sleepCurlUp * 4f + Mathf.Lerp(0.5f, 1f, player.aerobicLevel) * num * (1f - num3);
                sLeaser.sprites[this.firstBodySprite].rotation = Custom.AimFromOneVectorToAnother(vector, a);
                // Body width. Upright, well fed and not curled, it goes from 0.95 at num 0 to 1.05
                // at num 1; malnourishment lowers the bottom to 0.85; a full curl forces 1.15. It
                // is then multiplied by fatness × bodyThickness.
                sLeaser.sprites[this.firstBodySprite].scaleX = 1f + Mathf.Lerp(Mathf.Lerp(Mathf.Lerp(-0.05f, -0.15f, this.malnourished), 0.05f, num) * num3, 0.15f, this.player.sleepCurlUp);
                // The hips sit two-thirds of the way from the torso toward the hip chunk and point
                // toward the tail's first segment.
                sLeaser.sprites[this.HipsSprite].x = (vector.x * 2f + a.x) / 3f - camPos.x;
                sLeaser.sprites[this.HipsSprite].y = (vector.y * 2f + a.y) / 3f - camPos.y - this.player.sleepCurlUp * 3f;
                sLeaser.sprites[this.HipsSprite].rotation = Custom.AimFromOneVectorToAnother(a, Vector2.Lerp(this.tail[0].lastPos, this.tail[0].pos, timeStacker));
                sLeaser.sprites[this.HipsSprite].scaleY = 1f + this.player.sleepCurlUp * 0.2f;
                // Hips width is 1 + 0.2·curl + 0.05·breath - 0.05·malnourished, then multiplied by
                // fatness × bodyThickness and by 0.9. With the defaults and num 0 it is 0.9.
                sLeaser.sprites[this.HipsSprite].scaleX = 1f + this.player.sleepCurlUp * 0.2f + 0.05f * num - 0.05f * this.malnourished;
                sLeaser.sprites[this.HipsSprite].scaleX *= (fatness*bodyThickness);
                sLeaser.sprites[this.HipsSprite].scaleX *= 0.9f;
                sLeaser.sprites[this.firstBodySprite].scaleX *= (fatness * bodyThickness);
                // Head widths are reset to bodyThickness every frame. They are multiplied by the
                // facing sign further down, and without this reset the sign would pile up over
                // frames.
                sLeaser.sprites[this.HeadSprite(0)].scaleX = (bodyThickness);
                sLeaser.sprites[this.HeadSprite(1)].scaleX = (bodyThickness);


                this.gTailSpecks.DrawSprites(sLeaser, rCam, timeStacker, camPos);

                // The tail mesh starts three-quarters of the way toward the hips. A malnourished
                // tail is drawn up to 20% thinner.
                Vector2 vector4 = (vector * 3f + a) / 4f;
                float num4 = 1f - 0.2f * this.malnourished;
                float num6 = this.tail[0].rad;
                // Each segment writes four vertices from index k·4: two at the previous point,
                // using the previous radius, and two at this segment, using its stretched radius.
                // The last segment writes a single tip vertex. Four segments give 15 vertices,
                // matching the 13 triangles built in InitiateSprites.
                for (int k = 0; k < this.tail.Length; k++)
                {
                    Vector2 vector6 = Vector2.Lerp(this.tail[k].lastPos, this.tail[k].pos, timeStacker);
                    Vector2 normalized = (vector6 - vector4).normalized;
                    Vector2 vector7 = Custom.PerpendicularVector(normalized);
                    // One-fifth of the segment length, added at the start pair and taken off at
                    // the end pair, so neighbouring quads overlap. A 10 px segment shifts each end
                    // by 2 px. The first segment gets no shift.
                    float num5 = Vector2.Distance(vector6, vector4) / 5f;
                    if (k == 0)
                    {
                        num5 = 0f;
                    }
                    (sLeaser.sprites[this.firstTailSprite] as TriangleMesh).MoveVertice(k * 4, vector4 - vector7 * num6 * num4 + normalized * num5 - camPos);
                    (sLeaser.sprites[this.firstTailSprite] as TriangleMesh).MoveVertice(k * 4 + 1, vector4 + vector7 * num6 * num4 + normalized * num5 - camPos);
                    if (k < this.tail.Length - 1)
                    {
                        (sLeaser.sprites[this.firstTailSprite] as TriangleMesh).MoveVertice(k * 4 + 2, vector6 - vector7 * this.tail[k].StretchedRad * num4 - normalized * num5 - camPos);
                        (sLeaser.sprites[this.firstTailSprite] as TriangleMesh).MoveVertice(k * 4 + 3, vector6 + vector7 * this.tail[k].StretchedRad * num4 - normalized * num5 - camPos);
                    }
                    else
                    {
                        (sLeaser.sprites[this.firstTailSprite] as TriangleMesh).MoveVertice(k * 4 + 2, vector6 - camPos);
                    }
                    num6 = this.tail[k].StretchedRad;
                    vector4 = vector6;
                }
                // Head sprite frame from the body-to-head angle: round(|angle| / 360 × 34). An
                // angle of 90° gives 8.5, which RoundToInt rounds to the even 8; 180° gives 17.
                float headRotation = Custom.AimFromOneVectorToAnother(Vector2.Lerp(vector, a, 0.5f), a2);
                int headFrame = Mathf.RoundToInt(Mathf.Abs(headRotation / 360f * 34f));
                bool flag = this.player.bodyMode == Player.BodyModeIndex.Swimming && this.player.input[0].x != 0;
                // Curling blends the frame from 7 toward 4 and clamps it to 0–8. A curl of 0.5
                // gives 5.5, which truncates to 5.
                if (this.player.sleepCurlUp > 0f)
                {
                    headFrame = 7;
                    headFrame = Custom.IntClamp((int)Mathf.Lerp(headFrame, 4f, this.player.sleepCurlUp), 0, 8);
                }
                // Look offset of up to 3 px times the look direction, shrinking to nothing as the
                // character curls up. The face sprite is moved by it further down.
                Vector2 vector8 = Vector2.Lerp(this.lastLookDir, this.lookDirection, timeStacker) * 3f * (1f - this.player.sleepCurlUp);
                float b = Mathf.InverseLerp(18f, 0f, Mathf.Abs(vector8.x));
                bool flag2 = false;
                // Face handling has four cases, tried in order: curled up, zero gravity,
                // conscious, and stunned or dead. Each case sets the face and face-detail elements
                // as a pair.
                if (this.player.sleepCurlUp > 0f)
                {
                    flag = true;
                    sLeaser.sprites[this.firstFaceSprite].scaleX = Mathf.Sign(a.x - vector.x);
                    // The element name is the face base, "A" for open eyes or "B" while blinking,
                    // and a frame clamped to 0–8. A full curl blends the frame down to 1.
                    sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + ((this.blink > 0) ? "B" : "A") + Custom.IntClamp((int)Mathf.Lerp(headFrame, 1f, this.player.sleepCurlUp), 0, 8));
                    sLeaser.sprites[this.firstFaceSprite].rotation = headRotation * (1f - this.player.sleepCurlUp);
                    sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + ((this.blink > 0) ? "B" : "A") + Custom.IntClamp((int)Mathf.Lerp(headFrame, 1f, this.player.sleepCurlUp), 0, 8));
                    // As the curl grows, the head leans toward 45° on the facing side and shifts 1
                    // px up and 2 px sideways, while the look offset moves down and back.
                    headRotation = Mathf.Lerp(headRotation, 45f * Mathf.Sign(a.x - vector.x), this.player.sleepCurlUp);
                    a2.y += 1f * this.player.sleepCurlUp;
                    a2.x += Mathf.Sign(a.x - vector.x) * 2f * this.player.sleepCurlUp;
                    vector8.y -= 2f * this.player.sleepCurlUp;
                    vector8.x -= 4f * Mathf.Sign(a.x - vector.x) * this.player.sleepCurlUp;
                }
                else if (this.owner.room != null && this.owner.room.gravity == 0f)
                {
                    flag2 = true;
                    headFrame = 0;
                    sLeaser.sprites[this.firstFaceSprite].rotation = headRotation;
                    if (this.player.Consious)
                    {
                        sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + ((this.blink > 0) ? "B" : "A") + "0");
                        sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + ((this.blink > 0) ? "B" : "A") + "0");
                    }

                    else
                    {
                        sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + (!this.player.dead ? "Stunned" : "Dead"));
                        sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + (!this.player.dead ? "Stunned" : "Dead"));
                    }
                }
                else if (this.player.Consious)
                {
                    // While walking with horizontal input, or while crawling, the face uses the
                    // side-view frame "4". The head frame is 7 when crawling and 6 when walking,
                    // and the horizontal look offset is dropped.
                    if ((this.player.bodyMode == Player.BodyModeIndex.Stand && this.player.input[0].x != 0) || this.player.bodyMode == Player.BodyModeIndex.Crawl)
                    {

                        if (this.player.bodyMode == Player.BodyModeIndex.Crawl)
                        {
                            b = 0.7f;
                            headFrame = 7;
                            sLeaser.sprites[this.firstFaceSprite].scaleX = Mathf.Sign(a.x - vector.x);
                        }
                        else
                        {
                            b = 0.7f;
                            headFrame = 6;
                            sLeaser.sprites[this.firstFaceSprite].scaleX = ((headRotation >= 0f) ? 1f : -1f);
                        }
                        flag = true;
                        vector8.x = 0f;
                        sLeaser.sprites[this.firstFaceSprite].y += 1f;
                        sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + ((this.blink > 0) ? "B" : "A") + "4");
                        sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + ((this.blink > 0) ? "B" : "A") + "4");
                    }
                    else
                    {
                        // The face frame comes from the angle of the hip-to-head vector divided by
                        // 22.5°. The vector's horizontal part is flattened as the look offset
                        // grows. Straight up gives 0, horizontal gives 4 and straight down gives
                        // 8.
                        Vector2 normalized2 = a2 - vector;
                        normalized2.x *= 1f - vector8.magnitude / 3f;
                        normalized2 = normalized2.normalized;
                        // With almost no horizontal look, the face is mirrored by the head's lean;
                        // otherwise it is mirrored by the look direction.
                        if (Mathf.Abs(vector8.x) < 0.1f)
                            sLeaser.sprites[this.firstFaceSprite].scaleX = ((headRotation >= 0f) ? 1f : -1f);
                        else
                        {
                            sLeaser.sprites[this.firstFaceSprite].scaleX = Mathf.Sign(vector8.x);
                        }
                        sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + ((this.blink > 0) ? "B" : "A") + Mathf.RoundToInt(Mathf.Abs(Custom.AimFromOneVectorToAnother(new Vector2(0f, 0f), normalized2) / 22.5f)));
                        sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + ((this.blink > 0) ? "B" : "A") + Mathf.RoundToInt(Mathf.Abs(Custom.AimFromOneVectorToAnother(new Vector2(0f, 0f), normalized2) / 22.5f)));
                    }
                    // In these conscious states the frame already shows the angle, so the sprite
                    // itself is not rotated.
                    sLeaser.sprites[this.firstFaceSprite].rotation = 0f;

                }
                else
                {
                    // Stunned or dead: the look offset is cleared, head frame 0 is used, and the
                    // face turns with the head.
                    flag2 = true;
                    vector8 *= 0f;
                    headFrame = 0;
                    sLeaser.sprites[this.firstFaceSprite].element = Futile.atlasManager.GetElementWithName(this.sprites[1] + ((!this.player.dead) ? "Stunned" : "Dead"));
                    sLeaser.sprites[this.firstFaceSprite + 1].element = Futile.atlasManager.GetElementWithName("GakvuFaceDetail" + ((!this.player.dead) ? "Stunned" : "Dead"));
                    sLeaser.sprites[this.firstFaceSprite].rotation = headRotation;
                }
                // The head and its accent share position, rotation and frame. Each scaleX takes
                // the bodyThickness set earlier and is flipped when the rotation is negative.
                sLeaser.sprites[this.HeadSprite(0)].x = a2.x - camPos.x;
                sLeaser.sprites[this.HeadSprite(0)].y = a2.y - camPos.y;
                sLeaser.sprites[this.HeadSprite(0)].rotation = headRotation;
                sLeaser.sprites[this.HeadSprite(0)].element = Futile.atlasManager.GetElementWithName("GakvuHead" + headFrame);
                sLeaser.sprites[this.HeadSprite(0)].rotation = headRotation;
                sLeaser.sprites[this.HeadSprite(0)].scaleX *= ((headRotation >= 0f) ? 1f : -1f);
                sLeaser.sprites[this.HeadSprite(1)].x = a2.x - camPos.x;
                sLeaser.sprites[this.HeadSprite(1)].y = a2.y - camPos.y;
                sLeaser.sprites[this.HeadSprite(1)].rotation = headRotation;
                sLeaser.sprites[this.HeadSprite(1)].element = Futile.atlasManager.GetElementWithName("GakvuHeadAccent" + headFrame);
                sLeaser.sprites[this.HeadSprite(1)].rotation = headRotation;
                sLeaser.sprites[this.HeadSprite(1)].scaleX *= ((headRotation >= 0f) ? 1f : -1f);
                // The face sits at the head plus the look offset, 2 px lower.
                sLeaser.sprites[this.firstFaceSprite].x = a2.x + vector8.x - camPos.x;
                sLeaser.sprites[this.firstFaceSprite].y = a2.y + vector8.y - 2f - camPos.y;
                // The legs follow the legs part. Visibility and scaleX are reset before the mode
                // branches, because those branches only sometimes change them.
                Vector2 vector9 = Vector2.Lerp(this.legs.lastPos, this.legs.pos, timeStacker);
                sLeaser.sprites[this.LegsSprite].x = vector9.x - camPos.x;
                sLeaser.sprites[this.LegsSprite].y = vector9.y - camPos.y;
                sLeaser.sprites[this.LegsSprite].rotation = Custom.AimFromOneVectorToAnother(this.legsDirection, new Vector2(0f, 0f));
                sLeaser.sprites[this.LegsSprite].isVisible = true;
                sLeaser.sprites[this.LegsSprite].scaleX = 1f;
                // Airborne frame, used by any body mode or animation that the branches below do
                // not replace.
                string elementName = this.sprites[5] + "Air0";
                if (this.player.bodyMode == Player.BodyModeIndex.Stand)
                {
                    // Standing uses the animation frame directly. A flipDirection of 0 or below
                    // mirrors the legs.
                    elementName = this.sprites[5] + this.player.animationFrame.ToString();
                    sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.Crawl)
                {
                    // Crawl frames are halved, so animation frame 5 shows "Crawling2".
                    elementName = this.sprites[5] + "Crawling" + (this.player.animationFrame / 2);
                    sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.CorridorClimb)
                {
                    // Corridor frames above 6 wrap modulo 6 and mirror the legs: frame 8 shows 2
                    // mirrored and frame 12 shows 0 mirrored, while 6 stays 6 unmirrored.
                    int num13 = this.player.animationFrame;
                    if (num13 > 6)
                    {
                        num13 %= 6;
                        sLeaser.sprites[this.LegsSprite].scaleX = -1f;
                    }
                    else
                    {
                        sLeaser.sprites[this.LegsSprite].scaleX = 1f;
                    }
                    elementName = this.sprites[5] + "Climbing" + num13;
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.ClimbingOnBeam)
                {
                    if (this.player.animation == Player.AnimationIndex.StandOnBeam)
                    {
                        // Standing on a beam uses frames 0 to 6 and falls back to 0 beyond that.
                        elementName = this.sprites[5] + "OnPole" + ((this.player.animationFrame < 7) ? this.player.animationFrame : 0);
                        sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                    }
                    else if (this.player.animation == Player.AnimationIndex.BeamTip)
                    {
                        elementName = this.sprites[5] + "Pole";
                    }
                    else if (this.player.animation == Player.AnimationIndex.ClimbOnBeam)
                    {
                        elementName = this.sprites[5] + "VerticalPole";
                        sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                        // On a vertical pole the legs are kept between 6 px below and 4 px above
                        // the hip chunk, and both hand overlays switch to the gripping element.
                        sLeaser.sprites[this.LegsSprite].y = Mathf.Clamp(sLeaser.sprites[this.LegsSprite].y, vector.y - 6f - camPos.y, vector.y + 4f - camPos.y);
                        sLeaser.sprites[this.ArmSprite(0, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand");
                        sLeaser.sprites[this.ArmSprite(1, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand");

                    }
                    else if (this.player.animation == Player.AnimationIndex.HangFromBeam)
                    {
                        sLeaser.sprites[this.ArmSprite(0, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand2");
                        sLeaser.sprites[this.ArmSprite(1, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand2");

                    }
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.WallClimb)
                {
                    elementName = this.sprites[5] + "Wall";
                    sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.Default)
                {
                    if (this.player.animation == Player.AnimationIndex.LedgeGrab)
                    {
                        elementName = this.sprites[5] + "Wall";
                        sLeaser.sprites[this.LegsSprite].scaleX = (float)((this.player.flipDirection <= 0) ? -1 : 1);
                    }
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.Swimming)
                {
                    if (this.player.animation == Player.AnimationIndex.DeepSwim)
                    {
                        // Deep swimming hides the legs completely; they become visible again on
                        // the next frame through the reset above.
                        sLeaser.sprites[this.LegsSprite].isVisible = false;
                    }
                }
                else if (this.player.bodyMode == Player.BodyModeIndex.ZeroG && this.player.animation == Player.AnimationIndex.ZeroGPoleGrab)
                {
                    sLeaser.sprites[this.ArmSprite(0, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand");
                    sLeaser.sprites[this.ArmSprite(1, 1)].element = Futile.atlasManager.GetElementWithName("OnTopOfTerrainHand");
                }
                sLeaser.sprites[this.LegsSprite].element = Futile.atlasManager.GetElementWithName(elementName);
                // Applied after the branches, so a mirrored leg sprite keeps its sign and is also
                // scaled by bodyThickness.
                sLeaser.sprites[LegsSprite].scaleX *= bodyThickness;

                // For each hand that is not retracted, the arm sprite is drawn at the hand and
                // stretched toward a shoulder point. The arm frame is the hand-to-shoulder
                // distance halved and clamped to 0–12, so 9 px gives 4.5, which rounds to 4.
                for (int l = 0; l < 2; l++)
                {
                    Vector2 vector11 = Vector2.Lerp(this.hands[l].lastPos, this.hands[l].pos, timeStacker);
                    if (this.hands[l].mode != Limb.Mode.Retracted)
                    {
                        sLeaser.sprites[this.ArmSprite(l, 0)].x = vector11.x - camPos.x;
                        sLeaser.sprites[this.ArmSprite(l, 0)].y = vector11.y - camPos.y;
                        // Shoulder spread, 4.5 px divided by (retractCounter + 1). On a beam with
                        // little disbalance it is scaled by disbalance/40, it is halved while
                        // hanging, and it is multiplied by |cos| of the body angle, so it is full
                        // when upright and 0 when horizontal.
                        float num14 = 4.5f / (this.hands[l].retractCounter + 1f);
                        if ((this.player.animation == Player.AnimationIndex.StandOnBeam || this.player.animation == Player.AnimationIndex.BeamTip) && this.disbalanceAmount <= 40f && this.hands[l].mode == Limb.Mode.HuntRelativePosition)
                        {
                            num14 *= this.disbalanceAmount / 40f;
                        }
                        if (this.player.animation == Player.AnimationIndex.HangFromBeam)
                        {
                            num14 *= 0.5f;
                        }
                        num14 *= Mathf.Abs(Mathf.Cos(Custom.AimFromOneVectorToAnother(vector, a) / 360f * Mathf.PI * 2f));

                        // The shoulder is offset sideways by the spread, negative for side 0,
                        // widened by bodyThickness × fatness, and placed 3.5 px × (1 - height/3)
                        // below the torso, all rotated to the body angle.
                        Vector2 pos = a + Custom.RotateAroundOrigo(new Vector2((-1f + 2f * (float)l) * num14 * bodyThickness * fatness, -3.5f * (1f + height / -3f)), Custom.AimFromOneVectorToAnother(vector, a));
                        sLeaser.sprites[this.ArmSprite(l, 0)].element = Futile.atlasManager.GetElementWithName(this.sprites[2] + Mathf.RoundToInt(Mathf.Clamp((Vector2.Distance(vector11, pos) / 2f), 0f, 12f)));
                        sLeaser.sprites[this.ArmSprite(l, 0)].rotation = Custom.AimFromOneVectorToAnother(vector11, pos) + 90f;
                        // The arm is mirrored vertically by which side the torso is on when
                        // crawling, by facing when on a wall, and otherwise by which side of the
                        // body line the hand is on. Hanging under a vertical beam forces one sign
                        // per side.
                        if (this.player.bodyMode == Player.BodyModeIndex.Crawl)
                        {
                            sLeaser.sprites[this.ArmSprite(l, 0)].scaleY = ((a.x < vector.x) ? -1f : 1f);
                        }
                        else if (this.player.bodyMode == Player.BodyModeIndex.WallClimb)
                        {
                            sLeaser.sprites[this.ArmSprite(l, 0)].scaleY = ((this.player.flipDirection != -1) ? 1f : -1f);
                        }
                        else
                        {
                            sLeaser.sprites[this.ArmSprite(l, 0)].scaleY = Mathf.Sign(Custom.DistanceToLine(vector11, a, vector));
                        }
                        if (this.player.animation == Player.AnimationIndex.HangUnderVerticalBeam)
                        {
                            sLeaser.sprites[this.ArmSprite(l, 0)].scaleY = ((l != 0) ? -1f : 1f);
                        }
                    }
                    

                    // The arm is hidden when retracted. On a pole, or when grabbing a pole in zero
                    // gravity, it is also hidden once the hand has snapped in, so that only the
                    // grip overlay shows.
                    sLeaser.sprites[this.ArmSprite(l, 0)].isVisible = this.hands[l].mode != Limb.Mode.Retracted && ((this.player.animation != Player.AnimationIndex.ClimbOnBeam && this.player.animation != Player.AnimationIndex.ZeroGPoleGrab) || !this.hands[l].reachedSnapPosition);
                    // The grip overlay shows only when the hand has snapped to a pole in these
                    // animations. It is lifted 3 px for hanging and getting up.
                    if ((this.player.animation == Player.AnimationIndex.ClimbOnBeam || this.player.animation == Player.AnimationIndex.HangFromBeam || this.player.animation == Player.AnimationIndex.GetUpOnBeam || this.player.animation == Player.AnimationIndex.ZeroGPoleGrab) && this.hands[l].reachedSnapPosition)
                    {
                        sLeaser.sprites[this.ArmSprite(l, 1)].x = vector11.x - camPos.x;
                        sLeaser.sprites[this.ArmSprite(l, 1)].y = vector11.y - camPos.y + ((this.player.animation == Player.AnimationIndex.ClimbOnBeam || this.player.animation == Player.AnimationIndex.ZeroGPoleGrab) ? 0f : 3f);
                        sLeaser.sprites[this.ArmSprite(l, 1)].isVisible = true;
                    }
                    else
                    {
                        sLeaser.sprites[this.ArmSprite(l, 1)].isVisible = false;
                    }
                }
                // Both marks sit 30 px beyond the head along the hip-to-head line, plus 30 px up.
                // The glow uses 20% of the mark alpha and scale 1 + alpha, so at alpha 1 it is
                // twice its base size at 0.2 alpha.
                Vector2 vector13 = a2 + Custom.DirVec(vector, a2) * 30f + new Vector2(0f, 30f);
                sLeaser.sprites[this.MarkSprite(1)].x = vector13.x - camPos.x;
                sLeaser.sprites[this.MarkSprite(1)].y = vector13.y - camPos.y;
                sLeaser.sprites[this.MarkSprite(1)].alpha = Mathf.Lerp(this.lastMarkAlpha, this.markAlpha, timeStacker);
                sLeaser.sprites[this.MarkSprite(0)].x = vector13.x - camPos.x;
                sLeaser.sprites[this.MarkSprite(0)].y = vector13.y - camPos.y;
                sLeaser.sprites[this.MarkSprite(0)].alpha = 0.2f * Mathf.Lerp(this.lastMarkAlpha, this.markAlpha, timeStacker);
                sLeaser.sprites[this.MarkSprite(0)].scale = 1f + Mathf.Lerp(this.lastMarkAlpha, this.markAlpha, timeStacker);
                // From here on the code is MSC Saint only: tongue mesh, aura, tentacles, burst,
                // crosshair and god pips.
                if (ModManager.MSC && player.room != null)
                {
                    if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                    {
                        float num17 = Mathf.Lerp(this.lastStretch, this.stretch, timeStacker);
                        // The tongue runs along ropeSegments. The last two segments snap to the
                        // face sprite, converted back to world space by adding camPos, so the
                        // tongue always ends at the mouth.
                        a = Vector2.Lerp(this.ropeSegments[0].lastPos, this.ropeSegments[0].pos, timeStacker);
                        a += Custom.DirVec(Vector2.Lerp(this.ropeSegments[1].lastPos, this.ropeSegments[1].pos, timeStacker), a) * 1f;
                        float num18 = 0f;
                        for (int segs = 1; segs < this.ropeSegments.Length; segs++)
                        {
                            float num19 = (float)segs / (float)(this.ropeSegments.Length - 1);
                            if (segs >= this.ropeSegments.Length - 2)
                            {
                                vector = new Vector2(sLeaser.sprites[this.firstFaceSprite].x + camPos.x, sLeaser.sprites[this.firstFaceSprite].y + camPos.y);
                            }
                            else
                            {
                                vector = Vector2.Lerp(this.ropeSegments[segs].lastPos, this.ropeSegments[segs].pos, timeStacker);
                            }
                            Vector2 a3 = Custom.PerpendicularVector((a - vector).normalized);
                            // Half-width is 0.2 + 1.6 × Lerp(1, stretch, sin(t·π)^0.7). At the
                            // ends that is 1.8; in the middle it is set by stretch, so stretch 0.5
                            // gives 1.0.
                            float num20 = 0.2f + 1.6f * Mathf.Lerp(1f, num17, Mathf.Pow(Mathf.Sin(num19 * Mathf.PI), 0.7f));
                            Vector2 b18 = a - a3 * num20;
                            Vector2 b19 = vector + a3 * num20;
                            float num21 = Mathf.Sqrt(Mathf.Pow(b18.x - b19.x, 2f) + Mathf.Pow(b18.y - b19.y, 2f));
                            if (!float.IsNaN(num21))
                            {
                                num18 += num21;
                            }
                            (sLeaser.sprites[this.firstTongueSprite] as TriangleMesh).MoveVertice((segs - 1) * 4, b18 - camPos);
                            (sLeaser.sprites[this.firstTongueSprite] as TriangleMesh).MoveVertice((segs - 1) * 4 + 1, a + a3 * num20 - camPos);
                            (sLeaser.sprites[this.firstTongueSprite] as TriangleMesh).MoveVertice((segs - 1) * 4 + 2, vector - a3 * num20 - camPos);
                            (sLeaser.sprites[this.firstTongueSprite] as TriangleMesh).MoveVertice((segs - 1) * 4 + 3, b19 - camPos);
                            a = vector;
                        }
                        // The tongue is hidden whenever it is neither free nor attached.
                        if (!this.player.tongue.Free && !this.player.tongue.Attached)
                        {
                            sLeaser.sprites[this.firstTongueSprite].isVisible = false;
                        }
                        else
                        {
                            sLeaser.sprites[this.firstTongueSprite].isVisible = true;
                        }
                        // The aura shows only while darkenFactor is positive. It is centred on the
                        // hips at 15 × darkenFactor, so a factor of 0.4 gives scale 6.
                        if (this.darkenFactor <= 0f)
                        {
                            sLeaser.sprites[this.SaintAuraSprite].isVisible = false;
                        }
                        else
                        {
                            sLeaser.sprites[this.SaintAuraSprite].isVisible = true;
                            sLeaser.sprites[this.SaintAuraSprite].x = sLeaser.sprites[this.HipsSprite].x;
                            sLeaser.sprites[this.SaintAuraSprite].y = sLeaser.sprites[this.HipsSprite].y;
                            sLeaser.sprites[this.SaintAuraSprite].scale = 15f * this.darkenFactor;
                        }
                        // The first tentaclesVisible tentacles draw as active and the rest use
                        // their inactive drawing.
                        for (int tents = 0; tents < this.tentacles.Length; tents++)
                        {
                            if (tents < this.tentaclesVisible)
                            {
                                this.tentacles[tents].DrawSprites(sLeaser, rCam, timeStacker, camPos);
                            }
                            else
                            {
                                this.tentacles[tents].InactiveDrawSprites(sLeaser, rCam, timeStacker, camPos);
                            }
                        }
                        // The burst sits above the head by the burst offset plus 60 px. It shrinks
                        // from 50 to 2 with the square root of killFac and fades in as killFac³.
                        // Example: killFac 0.25 gives scale 26 and alpha about 0.016.
                        if (this.player.killFac > 0f || this.player.forceBurst)
                        {
                            sLeaser.sprites[this.SaintBurstSprite].isVisible = true;
                            sLeaser.sprites[this.SaintBurstSprite].x = sLeaser.sprites[this.HeadSprite(0)].x + this.player.burstX;
                            sLeaser.sprites[this.SaintBurstSprite].y = sLeaser.sprites[this.HeadSprite(0)].y + this.player.burstY + 60f;
                            float num22 = Mathf.Lerp(this.player.lastKillFac, this.player.killFac, timeStacker);
                            sLeaser.sprites[this.SaintBurstSprite].scale = Mathf.Lerp(50f, 2f, Mathf.Pow(num22, 0.5f));
                            sLeaser.sprites[this.SaintBurstSprite].alpha = Mathf.Pow(num22, 3f);
                        }
                        else
                        {
                            sLeaser.sprites[this.SaintBurstSprite].isVisible = false;
                        }
                        // While killWait is rising or at 1, or while a burst is forced, the
                        // crosshair's mouse offset closes 30% of the gap to the burst offset on
                        // each frame. Otherwise it shrinks by ×0.15 in x and ×0.25 in y.
                        if ((this.player.killWait > this.player.lastKillWait || (double)this.player.killWait == 1.0) || this.player.forceBurst)
                        {
                            this.rubberMouseX += (this.player.burstX - this.rubberMouseX) * 0.3f;
                            this.rubberMouseY += (this.player.burstY - this.rubberMouseY) * 0.3f;
                        }
                        else
                        {
                            this.rubberMouseX *= 0.15f;
                            this.rubberMouseY *= 0.25f;
                        }
                        // The crosshair anchor follows the head sprite in screen space, easing 15%
                        // per frame in x and 25% in y. If it falls more than 100 px behind, as
                        // after a camera cut, it snaps to the head.
                        if (Mathf.Sqrt(Mathf.Pow(sLeaser.sprites[this.HeadSprite(0)].x - this.rubberMarkX, 2f) + Mathf.Pow(sLeaser.sprites[this.HeadSprite(0)].y - this.rubberMarkY, 2f)) > 100f)
                        {
                            this.rubberMarkX = sLeaser.sprites[this.HeadSprite(0)].x;
                            this.rubberMarkY = sLeaser.sprites[this.HeadSprite(0)].y;
                        }
                        else
                        {
                            this.rubberMarkX += (sLeaser.sprites[this.HeadSprite(0)].x - this.rubberMarkX) * 0.15f;
                            this.rubberMarkY += (sLeaser.sprites[this.HeadSprite(0)].y - this.rubberMarkY) * 0.25f;
                        }
                        sLeaser.sprites[this.SaintCrosshairSprite].x = this.rubberMarkX;
                        sLeaser.sprites[this.SaintCrosshairSprite].y = this.rubberMarkY + 60f;
                        float num23;
                        // During monk ascension the marks are hidden, the crosshair takes the eye
                        // colour, and the crosshair's fade target is 1.
                        if (this.player.monkAscension)
                        {
                            sLeaser.sprites[this.firstMarkSprite].alpha = 0f;
                            sLeaser.sprites[this.firstMarkSprite + 1].alpha = 0f;
                            sLeaser.sprites[this.SaintCrosshairSprite].color = this.eyeColor;
                            num23 = 1f;
                        }
                        else
                        {
                            num23 = 0f;
                        }
                        float num24;
                        // The pips show while the god timer is not full or while ascending, unless
                        // hideGodPips is set. Their ring radius eases 4.5% per frame toward 15
                        // when ascending and 6 otherwise. Any radius below 5, including the
                        // starting 0, snaps straight to the target.
                        if ((this.player.godTimer < (float)this.player.maxGodTime || this.player.monkAscension) && !this.player.hideGodPips)
                        {
                            num24 = 1f;
                            float target = 15f;
                            if (!this.player.monkAscension)
                            {
                                target = 6f;
                            }
                            this.rubberRadius += (target - this.rubberRadius) * 0.045f;
                            if (this.rubberRadius < 5f)
                            {
                                this.rubberRadius = target;
                            }
                            // Each pip covers an equal share of maxGodTime: empty below its share,
                            // full above, partly filled within. Example: with 400 and 8 pips each
                            // pip covers 50, so a godTimer of 120 fills pips 0 and 1 and gives pip
                            // 2 scale 0.4.
                            float num25 = (float)this.player.maxGodTime / (float)this.numGodPips;
                            for (int pips = 0; pips < this.numGodPips; pips++)
                            {
                                float num26 = num25 * (float)pips;
                                float num27 = num25 * (float)(pips + 1);
                                if (this.player.godTimer <= num26)
                                {
                                    sLeaser.sprites[this.GodPipSprite(pips)].scale = 0f;
                                }
                                else if (this.player.godTimer >= num27)
                                {
                                    sLeaser.sprites[this.GodPipSprite(pips)].scale = 1f;
                                }
                                else
                                {
                                    sLeaser.sprites[this.GodPipSprite(pips)].scale = (this.player.godTimer - num26) / num25;
                                }
                                if (this.player.karmaCharging > 0 && this.player.monkAscension)
                                {
                                    sLeaser.sprites[this.GodPipSprite(pips)].color = this.eyeColor;
                                }
                                else
                                {
                                    sLeaser.sprites[this.GodPipSprite(pips)].color = this.player.ShortCutColor();
                                }
                            }
                        }
                        else
                        {
                            num24 = 0f;
                        }
                        sLeaser.sprites[this.SaintCrosshairSprite].x = this.rubberMarkX + this.rubberMouseX;
                        sLeaser.sprites[this.SaintCrosshairSprite].y = this.rubberMarkY + 60f + this.rubberMouseY;
                        // The crosshair and pip alphas ease 5% per frame toward their targets. The
                        // marks are multiplied by 1 - pip alpha, so they fade out as the pips
                        // appear.
                        this.rubberAlphaEmblem += (num23 - this.rubberAlphaEmblem) * 0.05f;
                        this.rubberAlphaPips += (num24 - this.rubberAlphaPips) * 0.05f;
                        sLeaser.sprites[this.SaintCrosshairSprite].alpha = this.rubberAlphaEmblem;
                        sLeaser.sprites[this.firstMarkSprite].alpha *= 1f - this.rubberAlphaPips;
                        sLeaser.sprites[this.firstMarkSprite + 1].alpha *= 1f - this.rubberAlphaPips;
                        for (int pip = 0; pip < this.numGodPips; pip++)
                        {
                            sLeaser.sprites[this.GodPipSprite(pip)].alpha = this.rubberAlphaPips;
                            Vector2 b20 = new Vector2(sLeaser.sprites[this.SaintCrosshairSprite].x, sLeaser.sprites[this.SaintCrosshairSprite].y);
                            // Rotating Vector2.one × radius puts pip 0 at 45°. Its distance from
                            // the centre is radius × √2, so a radius of 6 lays the ring about 8.5
                            // px out.
                            b20 += RWCustom.Custom.rotateVectorDeg(Vector2.one * this.rubberRadius, (float)pip * (360f / (float)this.numGodPips));
                            sLeaser.sprites[this.GodPipSprite(pip)].x = b20.x;
                            sLeaser.sprites[this.GodPipSprite(pip)].y = b20.y;
                        }
                    }
                }
                // The face-detail layer takes the face's final transform, whichever face case ran,
                // so the two layers always line up.
                sLeaser.sprites[this.firstFaceSprite + 1].x = sLeaser.sprites[this.firstFaceSprite].x;
                sLeaser.sprites[this.firstFaceSprite + 1].y = sLeaser.sprites[this.firstFaceSprite].y;
                sLeaser.sprites[this.firstFaceSprite + 1].rotation = sLeaser.sprites[this.firstFaceSprite].rotation;
                sLeaser.sprites[this.firstFaceSprite + 1].scaleX = sLeaser.sprites[this.firstFaceSprite].scaleX;
                sLeaser.sprites[this.firstFaceSprite + 1].scaleY = sLeaser.sprites[this.firstFaceSprite].scaleY;
            }
            else
            {
                // Debug mode: the two pixel sprites simply follow chunks 0 and 1.
                for (int l = 0; l < 2; l++)
                {
                    Vector2 vector4 = Vector2.Lerp(this.owner.bodyChunks[l].lastPos, this.owner.bodyChunks[l].pos, timeStacker);
                    sLeaser.sprites[l].x = vector4.x - camPos.x;
                    sLeaser.sprites[l].y = vector4.y - camPos.y;
                }
            }
            // Sprites are removed once the owner is deleted or leaves the camera's room.
            if (this.owner.slatedForDeletetion || this.owner.room != rCam.room)
            {
                sLeaser.CleanSpritesAndRemove();
            }
            // Visibility is rewritten only when sprite 0's visibility no longer matches the culled
            // flag, so the loop over all sprites runs only when the culled state changes.
            if (sLeaser.sprites[0].isVisible == this.culled)
            {
                for (int jj = 0; jj < sLeaser.sprites.Length; jj++)
                {
                    sLeaser.sprites[jj].isVisible = !this.culled;
                }
            }
        }
        /// <summary>
        /// Creates every sprite at the index the constructor reserved, then places them with
        /// AddToContainer. Debug mode instead creates two pixel sprites sized to the body chunks.
        /// </summary>
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            if (!this.owner.room.game.DEBUGMODE)
            {
                // The array holds the class's own sprites followed by the speckle block. A smaller
                // size would break the index fields and TailSpeckles.startSprite.
                sLeaser.sprites = new FSprite[this.totalSprites + this.gTailSpecks.numberOfSprites];
                // A strip of four triangles per gap between segments, each joining three
                // consecutive vertices, plus one tip triangle. Four segments give 13 triangles
                // over vertices 0–14, the same ones DrawSprites moves.
                var array = new TriangleMesh.Triangle[(this.tail.Length - 1) * 4 + 1];
                for (int j = 0; j < this.tail.Length - 1; j++)
                {
                    int num = j * 4;
                    for (int k = 0; k < 4; k++)
                    {
                        array[num + k] = new TriangleMesh.Triangle(num + k, num + k + 1, num + k + 2);
                    }
                }

                array[(this.tail.Length - 1) * 4] = new TriangleMesh.Triangle((this.tail.Length - 1) * 4, (this.tail.Length - 1) * 4 + 1, (this.tail.Length - 1) * 4 + 2);
                var triangleMesh = new TriangleMesh("Futile_White", array, true, false);
                sLeaser.sprites[this.firstTailSprite] = triangleMesh;
                sLeaser.sprites[this.firstBodySprite] = new FSprite(this.sprites[3], true);
                sLeaser.sprites[this.firstBodySprite].anchorY = 0.7894737f;
                sLeaser.sprites[this.HipsSprite] = new FSprite(this.sprites[4], true);
                sLeaser.sprites[this.HeadSprite(0)] = new FSprite("GakvuHead" + 0.ToString(), true);
                sLeaser.sprites[this.HeadSprite(1)] = new FSprite("GakvuHeadAccent" + 0.ToString(), true);
                sLeaser.sprites[this.LegsSprite] = new FSprite(this.sprites[5] + "0", true);
                sLeaser.sprites[this.LegsSprite].anchorY = 0.25f;
                // Both arms pivot near one end through anchorX 0.9. The left arm starts mirrored
                // vertically, and the right grip overlay starts mirrored horizontally.
                sLeaser.sprites[this.ArmSprite(0, 0)] = new FSprite(this.sprites[2] + "0", true);
                sLeaser.sprites[this.ArmSprite(0, 0)].anchorX = 0.9f;
                sLeaser.sprites[this.ArmSprite(0, 0)].scaleY = -1f;
                sLeaser.sprites[this.ArmSprite(1, 0)] = new FSprite(this.sprites[2] + "0", true);
                sLeaser.sprites[this.ArmSprite(1, 0)].anchorX = 0.9f;
                sLeaser.sprites[this.ArmSprite(0, 1)] = new FSprite("OnTopOfTerrainHand", true);
                sLeaser.sprites[this.ArmSprite(1, 1)] = new FSprite("OnTopOfTerrainHand", true);
                sLeaser.sprites[this.ArmSprite(1, 1)].scaleX = -1f;
                sLeaser.sprites[this.firstFaceSprite] = new FSprite(this.sprites[1] + "A0", true);
                sLeaser.sprites[this.firstFaceSprite + 1] = new FSprite("GakvuFaceDetailA0", true);
                // Mark 0 is a white disc drawn with the FlatLight shader as a glow. Mark 1 is a
                // pixel scaled to 5 as the solid dot.
                sLeaser.sprites[this.MarkSprite(0)] = new FSprite("Futile_White", true);
                sLeaser.sprites[this.MarkSprite(0)].shader = rCam.game.rainWorld.Shaders["FlatLight"];
                sLeaser.sprites[this.MarkSprite(1)] = new FSprite("pixel", true);
                sLeaser.sprites[this.MarkSprite(1)].scale = 5f;
                if (ModManager.MSC)
                {
                    if (this.gown != null)
                    {
                        this.gown.InitiateSprite(this.firstGownSprite, sLeaser, rCam);
                    }
                    if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint)
                    {
                        // One mesh segment per gap between rope segments, matching the tongue loop
                        // in DrawSprites, which writes four vertices for each segment after the
                        // first.
                        sLeaser.sprites[this.firstTongueSprite] = TriangleMesh.MakeLongMesh(this.ropeSegments.Length - 1, false, true);
                        sLeaser.sprites[this.SaintBurstSprite] = new FSprite("Futile_White", true);
                        sLeaser.sprites[this.SaintBurstSprite].shader = rCam.game.rainWorld.Shaders["FlatLight"];
                        sLeaser.sprites[this.SaintCrosshairSprite] = new FSprite("guardEye", true);
                        // One WormEye sprite per pip, each in the slot given by GodPipSprite.
                        for (int a = 0; a < this.numGodPips; a++)
                        {
                            sLeaser.sprites[this.GodPipSprite(a)] = new FSprite("WormEye", true);
                        }
                        sLeaser.sprites[this.SaintAuraSprite] = new FSprite("Futile_White", true);
                        sLeaser.sprites[this.SaintAuraSprite].shader = rCam.game.rainWorld.Shaders["GhostDistortion"];
                        for (int tents = 0; tents < this.tentacles.Length; tents++)
                        {
                            this.tentacles[tents].InitiateSprites(sLeaser, rCam);
                        }
                    }
                    // A dissolving Artificer has its default-shader sprites switched to Hologram.
                    // The speckle sprites are created after this check, so they are still null
                    // here and keep their own shader.
                    if (this.player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Artificer && this.player.dissolved > 0f)
                    {
                        for (int i = 0; i < sLeaser.sprites.Length; i++)
                        {
                            if (sLeaser.sprites[i] != null && sLeaser.sprites[i].shader == FShader.defaultShader)
                            {
                                sLeaser.sprites[i].shader = rCam.game.rainWorld.Shaders["Hologram"];
                            }
                        }
                    }
                }
                this.gTailSpecks.InitiateSprites(sLeaser, rCam);
                // Passing null makes AddToContainer use the Midground container.
                this.AddToContainer(sLeaser, rCam, null);
            }
            else
            {
                sLeaser.sprites = new FSprite[2];
                for (int l = 0; l < 2; l++)
                {
                    var fsprite = new FSprite("pixel", true);
                    sLeaser.sprites[l] = fsprite;
                    rCam.ReturnFContainer("Midground").AddChild(fsprite);
                    fsprite.x = -10000f;
                    fsprite.color = new Color(1f, 0.7f, 1f);
                    fsprite.scale = this.owner.bodyChunks[l].rad * 2f;
                    fsprite.shader = FShader.Basic;
                }
            }
        }
        /// <summary>
        /// Returns the tail's angle at a point along it, divided by 180 and doubled. The point s is
        /// scaled by the segment count: s 0.4 on four segments gives callTail 0 and tailSegment 1,
        /// while s below 0.25 gives callTail -1, so the hip chunk is used as the start. At s 1 the
        /// end index is clamped to the last segment.
        /// </summary>
        public float DepthRotation(float spinePosition, float timeStacker)
        {
            int callTail = Mathf.FloorToInt(spinePosition * this.tail.Length - 1f);
            int tailSegment = Mathf.FloorToInt(spinePosition * this.tail.Length);
            if (tailSegment > this.tail.Length - 1)
            {
                tailSegment = this.tail.Length - 1;
            }
            if (callTail < 0)
            {
                return Custom.AimFromOneVectorToAnother(Vector3.Lerp(this.drawPositions[1, 1], this.drawPositions[1, 0], timeStacker), Vector3.Lerp(this.tail[tailSegment].lastPos, this.tail[tailSegment].pos, timeStacker)) / 180f * 2f;
            }
            return Custom.AimFromOneVectorToAnother(Vector3.Lerp(this.tail[callTail].lastPos, this.tail[callTail].pos, timeStacker), Vector3.Lerp(this.tail[tailSegment].lastPos, this.tail[tailSegment].pos, timeStacker)) / 180f * 2f;
        }
        /// <summary>
        /// Samples the tail at s from 0 to 1 and returns the centre point, direction, perpendicular
        /// and radius there. Example: s 0.4 on four segments gives callTail 0, tailSegment 1 and
        /// num = InverseLerp(1, 2, 1.6) = 0.6, so the point lies 60% of the way from segment 0 to
        /// segment 1.
        /// </summary>
        public PlayerGraphics.PlayerSpineData SpinePosition(float s, float timeStacker)
        {
            float value = Mathf.InverseLerp(0f, 1f, s);
            int callTail = Mathf.FloorToInt(value * this.tail.Length - 1f);
            int tailSegment = Mathf.FloorToInt(value * this.tail.Length);
            if (tailSegment > this.tail.Length - 1)
            {
                tailSegment = this.tail.Length - 1;
            }
            Vector2 b;
            float b2;
            // Before the first segment, the start point is the hip chunk and the start radius is
            // the first segment's stretched radius.
            if (callTail < 0)
            {
                b = Vector2.Lerp(this.drawPositions[1, 1], this.drawPositions[1, 0], timeStacker);
                b2 = this.tail[0].StretchedRad;
            }
            else
            {
                b = Vector2.Lerp(this.tail[callTail].lastPos, this.tail[callTail].pos, timeStacker);
                b2 = this.tail[callTail].StretchedRad;
            }
            Vector2 b3 = Vector2.Lerp(this.tail[System.Math.Min(tailSegment + 1, this.tail.Length - 1)].lastPos, this.tail[System.Math.Min(tailSegment + 1, this.tail.Length - 1)].pos, timeStacker);
            Vector2 a = Vector2.Lerp(this.tail[tailSegment].lastPos, this.tail[tailSegment].pos, timeStacker);
            float b4 = this.tail[tailSegment].StretchedRad;
            float num = Mathf.InverseLerp((float)(callTail + 1), (float)(tailSegment + 1), value * this.tail.Length);
            // The direction blends the incoming and outgoing segment directions by num, so it
            // turns smoothly across a joint.
            Vector2 a2 = Vector2.Lerp(a - b, b3 - a, num).normalized;
            // A zero direction, as when points coincide, falls back to the direction of the last
            // two segments, so the perpendicular stays defined.
            if (a2.x == 0f && a2.y == 0f)
            {
                a2 = (this.tail[this.tail.Length - 1].pos - this.tail[this.tail.Length - 2].pos).normalized;
            }
            Vector2 vector = Custom.PerpendicularVector(a2);
            // The radius is blended between the two segments' stretched radii by the same fraction
            // used for the position.
            float num2 = Mathf.Lerp(b2, b4, num);
            float num3 = 0f;
            num3 = Mathf.Pow(Mathf.Abs(num3), Mathf.Lerp(1.2f, 0.3f, Mathf.Pow(s, 0.5f))) * Mathf.Sign(num3);
            Vector2 pos = Vector2.Lerp(b, a, num) + vector * num3 * num2;
            return new PlayerGraphics.PlayerSpineData(s, Vector2.Lerp(b, a, num), pos, a2, vector, num3, num2);
        }
        /// <summary>
        /// A grid of rows × lines speckle sprites laid along the tail, plus under MSC one spear
        /// sprite after the grid. Every position comes from the owner's SpinePosition and
        /// DepthRotation, so the grid follows the tail.
        /// </summary>
        public class TailSpeckles
        {
            public TailSpeckles(GakvuGraphics pGraphics, int startSprite)
            {
                this.pGraphics = pGraphics;
                this.startSprite = startSprite;
                this.rows = 6;
                this.lines = 3;
                // Eighteen grid sprites, or nineteen under MSC because of the extra spear sprite.
                this.numberOfSprites = this.rows * this.lines + (ModManager.MSC ? 1 : 0);
                if (ModManager.MSC)
                {
                    // Under MSC a random cell is picked at construction for the spear to grow
                    // from.
                    this.newSpearSlot();
                }
            }
            /// <summary>
            /// Adds the whole contiguous block from startSprite, including the spear sprite when
            /// there is one.
            /// </summary>
            public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
            {
                for (int i = this.startSprite; i < this.startSprite + this.numberOfSprites; i++)
                {
                    newContatiner.AddChild(sLeaser.sprites[i]);
                }
            }

            /// <summary>
            /// Draws each row as a band between two spine samples. Each speckle is placed at its
            /// lateral position, sized by the tail radius and coloured between body, eye and white
            /// according to how it faces.
            /// </summary>
            public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
            {
                // Under MSC the spear progress and type are copied from the inherited tailSpecks
                // every frame. Values given to setSpearProgress on this object are therefore
                // overwritten whenever that object exists.
                if (ModManager.MSC && this.pGraphics.tailSpecks != null)
                {
                    this.spearProg = this.pGraphics.tailSpecks.spearProg;
                    this.spearType = this.pGraphics.tailSpecks.spearType;
                }

                // The first band starts at spine position 0.4. After each row the previous sample
                // moves to the current one, so row 0 spans from 0.4 back to 0.
                PlayerGraphics.PlayerSpineData playerSpineData = this.pGraphics.SpinePosition(0.4f, timeStacker);
                for (int i = 0; i < this.rows; i++)
                {
                    var p = Mathf.InverseLerp(0f, (float)(this.rows - 1), (float)i);
                    // Rows are spread by p^0.8 up to 0.99. Example: with six rows, row 3 has p 0.6
                    // and s ≈ 0.658.
                    float s = Mathf.Lerp(0f, 0.99f, Mathf.Pow(p, 0.8f));
                    PlayerGraphics.PlayerSpineData playerSpineData2 = this.pGraphics.SpinePosition(s, timeStacker);
                    Color color = this.pGraphics.bodyColor;

                    for (int j = 0; j < this.lines; j++)
                    {
                        // Lateral position from -1 to 1 across the tail. Even rows are shifted
                        // half a step, so with three lines they sit at -0.5, 0.5 and 1.5, and odd
                        // rows at -1, 0 and 1. Adding the depth rotation and wrapping once by ±2
                        // turns 1.5 into -0.5.
                        float num = (float)j + ((i % 2 == 0) ? 0.5f : 0f);
                        num /= (float)(this.lines - 1);
                        num = -1f + 2f * num;
                        num += pGraphics.DepthRotation(s, timeStacker);
                        if (num < -1f)
                        {
                            num += 2f;
                        }
                        else if (num > 1f)
                        {
                            num -= 2f;
                        }
                        // Both ends are taken at the same lateral fraction on the previous and
                        // current samples. The speckle is centred between them, points from one to
                        // the other, and its length is 1.1 × their distance / 20.
                        Vector2 a = playerSpineData.pos + playerSpineData.perp * playerSpineData.rad * num;
                        Vector2 a2 = playerSpineData2.pos + playerSpineData2.perp * playerSpineData2.rad * num;
                        sLeaser.sprites[this.startSprite + i * this.lines + j].x = (a.x + a2.x) * 0.5f - camPos.x;
                        sLeaser.sprites[this.startSprite + i * this.lines + j].y = (a.y + a2.y) * 0.5f - camPos.y;
                        sLeaser.sprites[this.startSprite + i * this.lines + j].rotation = Custom.AimFromOneVectorToAnother(a, a2);
                        // Width shrinks from rad × 3.5 / rows × 0.75 at |num| 0.4 to 0.25 at the
                        // edge, then is divided by 10. A radius of 4 with six rows gives 1.75, so
                        // about 0.175 near the centre.
                        sLeaser.sprites[this.startSprite + i * this.lines + j].scaleX = Custom.LerpMap(Mathf.Abs(num), 0.4f, 1f, playerSpineData2.rad * 3.5f / this.rows * 0.75f, 0.25f) / 10f;
                        sLeaser.sprites[this.startSprite + i * this.lines + j].scaleY = Vector2.Distance(a, a2) * 1.1f / 20f;
                        // Brightness depends on how closely the speckle lines up with a direction
                        // set by its lateral position. Speckles near the edges and in the front
                        // half of the rows are dimmed.
                        float f = Mathf.InverseLerp(0.5f, 1f, Mathf.Abs(Vector2.Dot(Custom.DirVec(a2, a), Custom.DegToVec(-45f + 120f * num))));
                        f = Custom.LerpMap(Mathf.Abs(num), 0.5f, 1f, 0.3f, 0f) + 0.7f * Mathf.Pow(f * Mathf.Pow(0.5f, 0.3f), Mathf.Lerp(2f, 0.5f, p));
                        if (p < 0.5f)
                        {
                            f *= Custom.LerpMap(p, 0f, 0.5f, 0.2f, 1f);
                        }
                        f = Mathf.Pow(f, Mathf.Lerp(2f, 0.5f, p));
                        // Below 0.5 the colour blends from body toward eye colour, always at least
                        // 25% eye. From 0.5 up it blends from eye colour toward white, at most 75%
                        // white. So f 0 gives 25% eye and f 1 gives 75% white.
                        if (f < 0.5f)
                        {
                            sLeaser.sprites[this.startSprite + i * this.lines + j].color = Color.Lerp(color, this.pGraphics.eyeColor, Mathf.Lerp(Mathf.InverseLerp(0f, 0.5f, f), 1f, 0.25f));
                        }
                        else
                        {
                            sLeaser.sprites[this.startSprite + i * this.lines + j].color = Color.Lerp(this.pGraphics.eyeColor, Color.white, Mathf.Lerp(Mathf.InverseLerp(0.5f, 1f, f), 0f, 0.25f));
                        }
                        // A growing spear scales its own cell by 1 + 2·prog and the four cells
                        // beside it by 1 + prog. At prog 0.5 that is 2× and 1.5×. Neighbours
                        // outside the grid simply match no cell.
                        if (spearProg > 0f)
                        {
                            if (i == this.spearRow && j == spearLine)
                            {
                                sLeaser.sprites[this.startSprite + i * this.lines + j].scaleX *= (1f + this.spearProg * 2f);
                                sLeaser.sprites[this.startSprite + i * this.lines + j].scaleY *= (1f + this.spearProg * 2f);
                            }
                            else if (i == this.spearRow + 1 && j == spearLine || i == this.spearRow - 1 && j == spearLine || i == this.spearRow && j == spearLine + 1 || i == this.spearRow && j == spearLine - 1)
                            {
                                sLeaser.sprites[this.startSprite + i * this.lines + j].scaleX *= (1f + this.spearProg);
                                sLeaser.sprites[this.startSprite + i * this.lines + j].scaleY *= (1f + this.spearProg);
                            }
                        }

                        // The spear sprite sits at the chosen cell's start point in the eye colour
                        // and points across the spine. The perpendicular is flipped if it points
                        // upward past y 0.35. A negative scaleY of -0.5·prog flips the sprite, and
                        // the element is one of three chosen by spearType % 3 + 1.
                        if (i == this.spearRow && j == this.spearLine && ModManager.MSC)
                        {
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].x = a.x - camPos.x;
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].y = a.y - camPos.y;
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].color = pGraphics.eyeColor;
                            Vector2 perp = Custom.PerpendicularVector(playerSpineData.dir);
                            if (perp.normalized.y > 0.35f)
                            {
                                perp.y *= -1f;
                                perp.x *= -1f;
                            }
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].rotation = Custom.VecToDeg(perp);
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].scaleY = -this.spearProg * 0.5f;
                            sLeaser.sprites[this.startSprite + this.lines * this.rows].element = Futile.atlasManager.GetElementWithName("BioSpear" + (this.spearType % 3 + 1));
                        }
                    }
                    playerSpineData = playerSpineData2;
                }
            }

            /// <summary>
            /// The grid sprites share one element and start with scaleY 0.3. DrawSprites replaces
            /// the scale every frame.
            /// </summary>
            public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
            {
                for (int i = 0; i < this.rows; i++)
                {
                    for (int j = 0; j < this.lines; j++)
                    {
                        sLeaser.sprites[this.startSprite + i * this.lines + j] = new FSprite("GakvuTail", true);
                        sLeaser.sprites[this.startSprite + i * this.lines + j].scaleY = 0.3f;
                    }
                }
                if (ModManager.MSC)
                {
                    sLeaser.sprites[this.startSprite + this.rows * this.lines] = new FSprite("BioSpear" + (this.spearType % 3 + 1).ToString(), true);
                    sLeaser.sprites[this.startSprite + this.rows * this.lines].anchorY = 0f;
                }
            }

            /// <summary>
            /// Random.Range with int arguments excludes the upper bound. With three lines and six
            /// rows, spearLine is 0 or 1 and spearRow is 0 to 4.
            /// </summary>
            public void newSpearSlot()
            {
                this.spearLine = UnityEngine.Random.Range(0, this.lines - 1);
                this.spearRow = UnityEngine.Random.Range(0, this.rows - 1);
            }

            /// <summary>
            /// The progress is clamped to 0–1. Reaching exactly 0 rolls a new spearType from 0 to
            /// 2, so each new spear can look different.
            /// </summary>
            public void setSpearProgress(float p)
            {
                this.spearProg = Mathf.Clamp(p, 0f, 1f);
                if (this.spearProg == 0f)
                {
                    this.spearType = UnityEngine.Random.Range(0, 3);
                }
            }

            /// <summary>
            /// The owning graphics. Being nested, this class can read that class's private
            /// bodyColor, eyeColor and spine methods.
            /// </summary>
            public GakvuGraphics pGraphics;


            /// <summary>
            /// Size of the sprite block starting at startSprite. InitiateSprites of the owner adds
            /// it to totalSprites when sizing the array.
            /// </summary>
            public int numberOfSprites;


            /// <summary>
            /// First index of this block in the owner's sprite array. It equals the owner's
            /// totalSprites at construction.
            /// </summary>
            public int startSprite;


            public int rows;

            public int lines;


            /// <summary>
            /// Spear growth from 0 to 1. Any value above 0 enlarges the chosen cell and its
            /// neighbours.
            /// </summary>
            public float spearProg;


            /// <summary>
            /// Column of the cell the spear grows from. It is matched against the grid loop's j.
            /// </summary>
            public int spearLine;

            /// <summary>
            /// Row of the cell the spear grows from. It is matched against the grid loop's i.
            /// </summary>
            public int spearRow;

            /// <summary>
            /// Selects the spear element through spearType % 3 + 1.
            /// </summary>
            public int spearType;
        }
    }
}

/*
 * A mini-boss built as a stack of 32-pixel segments. It rises out of the ground, follows the
 * player sideways and drops lightning, then climbs toward the ceiling to fire spark lines and
 * spinning bolts, sinks back and reshuffles its segment order. Update runs a state machine over
 * State, with timeStep used as the timer by most states and reset at each transition. A separate
 * SolidMovingPlatform is registered in the constructor and moved in step with the column, and
 * DeflectCheck uses it to bounce player bullets that miss the face segment. Once GetDestroyed is
 * called, a chain of small explosions ends in BigExplode, which spawns falling DestroyedPart
 * debris; SpinBolt is the spiralling projectile.
 */
using QuariNia;
using QuariNia.GameObjects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.MiniBosses
{
    /// <summary>
    /// The column is drawn from position downward: a top segment, three swappable slots at offsets
    /// 32, 64 and 96, then an empty segment at 128.
    /// </summary>
    public class Elecolumn : EnemyBase
    {
        #region attributes

        /// <summary>
        /// Segment kinds. TopPart stays on top and is never shuffled; the other three fill the
        /// slots in some order.
        /// </summary>
        public enum Part
        {
            TopPart,
            FacePart,
            ShockersPart,
            PlugPart
        }

        /// <summary>
        /// Update moves through these roughly in declared order and loops from LowerToGround back
        /// to Wait. GetDestroyed can be entered from any phase.
        /// </summary>
        public enum State
        {
            Wait,
            Appear,
            InGroundMoving,
            DrawInLightning,
            PrepareGroundSparks,
            GroundSparkWait,
            RaiseUp,
            RaisedWait,
            RaisedAttacks,
            LowerToGround,
            GetDestroyed
        }

        private Sprite sprTopPart;
        private Sprite sprFacePart;
        private Sprite sprShockersPart;
        private Sprite sprPlugPart;
        private Sprite sprEmptyPart;

        private Sprite sprLightning;
        private Sprite sprElectroBall;

        /// <summary>
        /// Each partN must stay paired with the matching partNSprite. Draw uses the sprites, while
        /// FireSpinSparks, EnableSparkLines and BigExplode use the enum values.
        /// </summary>
        private Elecolumn.Part part1;
        private Elecolumn.Part part2;
        private Elecolumn.Part part3;

        private Sprite part1Sprite;
        private Sprite part2Sprite;
        private Sprite part3Sprite;

        /// <summary>
        /// timeStep is reused by Wait, DrawInLightning, the spark and raised phases and dying, so
        /// every transition sets it to the value the next phase expects.
        /// </summary>
        private Elecolumn.State state;
        private float timeStep;

        /// <summary>
        /// baseYPos is the resting height on the ground. ceilingY is where the lightning column
        /// starts, and the raised phase stops 16 pixels below it.
        /// </summary>
        private float baseYPos;
        private float ceilingY;

        /// <summary>
        /// The chase clamps the column to 56 pixels either side of the spawn X.
        /// </summary>
        private float minX;
        private float maxX;

        /// <summary>
        /// chaseStep times one chase. chased counts chase-and-lightning rounds, and ground sparks
        /// follow the second round.
        /// </summary>
        private float chaseStep;
        private int chased;

        /// <summary>
        /// Number of 16-pixel lightning segments drawn and tested from ceilingY downward, from 0 to
        /// 10.
        /// </summary>
        private int lightningCount;

        private ElectricSparkLine sparkLineLeft;
        private ElectricSparkLine sparkLineRight;

        private bool sparkLinesOn;

        /// <summary>
        /// Spin volleys fired in the current raised phase. Each one raises the bolts' spiral growth
        /// speed.
        /// </summary>
        private int sparkLineCount;
        private float sparkLineTimeStep;

        /// <summary>
        /// A separate collidable object registered with the manager. It is moved and deleted
        /// explicitly, not through this enemy.
        /// </summary>
        private SolidMovingPlatform solidBody;

        private int explodesCount;

        #endregion attributes

        #region constructors

        /// <summary>
        /// Health depends on difficulty. The platform, chase range and heights are all derived from
        /// the spawn position parameter before the field is lowered.
        /// </summary>
        public Elecolumn(Vector2 position)
            : base(position)
        {
            // Value kept for any difficulty other than Normal, Hard or GodBot.
            this.health = 26;

            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                this.health = 30;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                this.health = 35;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                this.health = 45;
            }

            this.iFramesNumber = 2;

            // Must run before InitParts, which copies these sprite references into the part slots.
            // Otherwise Draw would use null sprites.
            CreateSprites();

            InitParts();

            // Hidden until the Wait phase timer reaches 2 seconds.
            invisible = true;

            // These read the constructor parameter, which shadows the field, so they use the spawn
            // point. Example: spawn Y 200 gives ceilingY 56 and baseYPos 204.
            minX = position.X - 56f;
            maxX = position.X + 56f;
            ceilingY = position.Y - 144f;
            baseYPos = position.Y + 4f;

            // Starts 40 below spawn, which is 36 below baseYPos. Appear then lifts it at 60 px/s,
            // taking about 0.6 seconds.
            this.position.Y += 40f;

            // Built from the unlowered spawn position. Its 48x128 box covers the top segment and
            // the three slots but not the empty segment.
            solidBody = new SolidMovingPlatform(position);
            solidBody.IsSolid = true;
            solidBody.HitBox = new Rectangle(0, 0, 48, 128);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(solidBody);
        }
        #endregion constructors

        #region methods

        /// <summary>
        /// Starting order is face, shockers, plug. The hit box sits in the first slot, where the
        /// face is.
        /// </summary>
        private void InitParts()
        {
            this.hitBox = new Rectangle(-1, 34, 50, 28);

            this.part1 = Elecolumn.Part.FacePart;
            this.part1Sprite = sprFacePart;
            this.part2 = Elecolumn.Part.ShockersPart;
            this.part2Sprite = sprShockersPart;
            this.part3 = Elecolumn.Part.PlugPart;
            this.part3Sprite = sprPlugPart;
        }

        /// <summary>
        /// All parts come from one sheet. 48x32 segment frames are stacked in the column at X 0
        /// with Y 0, 32, 64, 96 and 128, and 16x16 effect frames sit in the column at X 48.
        /// </summary>
        private void CreateSprites()
        {
            this.sprTopPart = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);
            this.sprTopPart.AddFrame(new Point(0, 0), 0.1f);

            this.sprFacePart = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);
            this.sprFacePart.AddFrame(new Point(0, 32), 0.1f);

            this.sprShockersPart = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);
            this.sprShockersPart.AddFrame(new Point(0, 64), 0.1f);

            this.sprPlugPart = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);
            this.sprPlugPart.AddFrame(new Point(0, 96), 0.1f);

            this.sprEmptyPart = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);
            this.sprEmptyPart.AddFrame(new Point(0, 128), 0.1f);

            //well, the lightning spritesheet has 16x16 frames
            this.sprLightning = new Sprite("Sprites\\mini_boss_elecolumn", 16, 16);
            this.sprLightning.AddFrame(new Point(48, 0), 0.1f);
            this.sprLightning.AddFrame(new Point(48, 16), 0.1f);
            this.sprLightning.AddFrame(new Point(48, 32), 0.1f);
            this.sprLightning.AddFrame(new Point(48, 48), 0.1f);
            this.sprLightning.AddFrame(new Point(48, 64), 0.1f);

            // Used as a template. Each projectile gets its own Copy so their animations run
            // independently.
            this.sprElectroBall = new Sprite("Sprites\\mini_boss_elecolumn", 16, 16);
            this.sprElectroBall.AddFrame(new Point(48, 80), 0.1f);
            this.sprElectroBall.AddFrame(new Point(48, 96), 0.1f);
            this.sprElectroBall.AddFrame(new Point(48, 112), 0.1f);
        }        

        protected override void GetDestroyed()
        {
            //as enemy base takes care of deletion, we change behaviour
            invulnerable = true;

            // Removes the spark lines so they are neither drawn nor updated while dying.
            DisableSparkLines();

            // Starting at 0.1 against the 0.12 threshold in UpdateDestroying makes the first
            // explosion come about 0.02 seconds later.
            this.timeStep = 0.1f;
            this.state = Elecolumn.State.GetDestroyed;
        }

        /// <summary>
        /// Picks one of four slot orders. In each one the hit box follows the face segment: slot
        /// offset 32, 64 or 96. Every order contains a plug and a shockers segment, which
        /// FireSpinSparks and EnableSparkLines rely on.
        /// </summary>
        private void RandomizeParts()
        {
            // Next(4) returns 0 to 3, so every branch below is reachable.
            int rndPart = RandomUtils.RNG.Next(4);

            if (rndPart == 0) //FPS
            {
                this.hitBox = new Rectangle(-1, 32, 50, 32);

                this.part1 = Elecolumn.Part.FacePart;
                this.part1Sprite = sprFacePart;
                this.part2 = Elecolumn.Part.ShockersPart;
                this.part2Sprite = sprShockersPart;
                this.part3 = Elecolumn.Part.PlugPart;
                this.part3Sprite = sprPlugPart;
            }
            else if (rndPart == 1) //SFP
            {
                this.hitBox = new Rectangle(-1, 64, 50, 32);

                this.part1 = Elecolumn.Part.ShockersPart;
                this.part1Sprite = sprShockersPart;
                this.part2 = Elecolumn.Part.FacePart;
                this.part2Sprite = sprFacePart;
                this.part3 = Elecolumn.Part.PlugPart;
                this.part3Sprite = sprPlugPart;
            }
            else if (rndPart == 2) //PFS
            {
                this.hitBox = new Rectangle(-1, 64, 50, 32);

                this.part1 = Elecolumn.Part.PlugPart;
                this.part1Sprite = sprPlugPart;
                this.part2 = Elecolumn.Part.FacePart;
                this.part2Sprite = sprFacePart;
                this.part3 = Elecolumn.Part.ShockersPart;
                this.part3Sprite = sprShockersPart;
            }
            else if(rndPart == 3) //PSF
            {
                this.hitBox = new Rectangle(-1, 96, 50, 32);

                this.part1 = Elecolumn.Part.PlugPart;
                this.part1Sprite = sprPlugPart;
                this.part2 = Elecolumn.Part.ShockersPart;
                this.part2Sprite = sprShockersPart;
                this.part3 = Elecolumn.Part.FacePart;
                this.part3Sprite = sprFacePart;
            }
        }

        /// <summary>
        /// Spark lines are drawn first so the column covers their ends. Lightning is drawn last and
        /// regardless of invisible.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (this.sparkLinesOn)
            {
                if (this.sparkLineRight != null)
                {
                    this.sparkLineRight.Draw(spriteBatch);
                }

                if (this.sparkLineLeft != null)
                {
                    this.sparkLineLeft.Draw(spriteBatch);
                }
            }

            if (!invisible)
            {
                this.sprTopPart.Draw(spriteBatch, this.position, this.flipMode);
                this.part1Sprite.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + 32), this.flipMode);
                this.part2Sprite.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + 64), this.flipMode);
                this.part3Sprite.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + 96), this.flipMode);
                this.sprEmptyPart.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + 128), this.flipMode);
            }

            for (int i = 0; i < lightningCount; i++)
            {
                // Lightning is drawn centred on the 48-wide column. Ten segments reach ceilingY +
                // 160, which is 12 pixels into the top segment once the column rests at baseYPos.
                this.sprLightning.Draw(spriteBatch, new Vector2(this.position.X + 16, this.ceilingY + i * 16), this.flipMode);
            }
        }

        /// <summary>
        /// The base update runs first, then the bullet deflection check in every state, then
        /// exactly one state branch.
        /// </summary>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            this.DeflectCheck();

            if (this.state == State.Wait)
            {
                // The first Wait starts from 0 and lasts 2 seconds. After lowering, timeStep is
                // set to 1, so later Waits last 1 second.
                timeStep += deltaTime;
                if (timeStep >= 2f)
                {
                    this.invisible = false;

                    this.state = Elecolumn.State.Appear;
                }
            }
            else if (this.state == Elecolumn.State.Appear)
            {
                // Rises at 60 px/s and snaps to baseYPos. After a later Wait it is already there,
                // so it snaps on the first frame and moves straight on to the chase.
                this.position.Y -= deltaTime * 60f;
                if (this.position.Y <= this.baseYPos)
                {
                    this.position.Y = this.baseYPos;
                    this.chaseStep = 0f;

                    this.state = Elecolumn.State.InGroundMoving;
                }
            }
            else if (this.state == Elecolumn.State.InGroundMoving)
            {
                Player target = GameManager.Instance.CurrentMapScreen.GetPlayer();

                // Subtracting 24, half the column width, centres the column under the player. Only
                // X changes, because Y is copied from the column.
                Vector2 targetPosition = new Vector2(target.Position.X - 24f, this.position.Y);
                targetPosition.X = MathHelper.Clamp(targetPosition.X, minX, maxX);

                // With amount 0.14 the smoothstep weight is 3t² − 2t³ ≈ 0.053, so each frame
                // covers about 5% of the remaining distance. The speed therefore depends on frame
                // rate.
                this.position = Vector2.SmoothStep(this.position, targetPosition, 0.14f);

                chaseStep += deltaTime;
                if (chaseStep >= 2f)
                {
                    this.chaseStep = 0f;
                    this.chased++;
                    this.timeStep = 0f;

                    this.state = Elecolumn.State.DrawInLightning;
                }
            }
            else if (this.state == Elecolumn.State.DrawInLightning)
            {
                // After a 0.5 second wind-up, the lightning grows by one segment per frame, not
                // per unit of time, reaching 10 segments within 10 frames.
                timeStep += deltaTime;
                if (timeStep >= 0.5f)
                {
                    this.sprLightning.Update(deltaTime, animationSpeed);

                    if (this.lightningCount < 10)
                    {
                        // The sound plays only when the first segment appears.
                        if (this.lightningCount == 0)
                        {
                            AudioPlayer.PlaySound("lightning");
                        }

                        this.lightningCount++;
                    }
                    else
                    {
                        // The full bolt is held until the shared timer reaches 1 second. The first
                        // round returns to chasing; the second (chased 2) goes on to ground
                        // sparks.
                        if (timeStep >= 1f)
                        {
                            this.lightningCount = 0;
                            this.timeStep = 0f;

                            if (this.chased > 1)
                            {
                                this.state = Elecolumn.State.PrepareGroundSparks;
                            }
                            else
                            {
                                this.chaseStep = 0f;
                                this.state = Elecolumn.State.InGroundMoving;
                            }
                        }
                    }

                    // Runs every frame after the wind-up, including while the bolt is still
                    // growing, with a box sized to the current segment count.
                    this.LightningHitCheck();
                }
            }
            else if (this.state == Elecolumn.State.PrepareGroundSparks)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.5f)
                {
                    this.timeStep = 0f;
                    this.FireGroundSparks();
                    this.state = Elecolumn.State.GroundSparkWait;
                }
            }
            else if (this.state == Elecolumn.State.GroundSparkWait)
            {
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.5f)
                {
                    this.timeStep = 0f;

                    // The platform is moved to the column's current X here, then rises at the same
                    // 60 px/s as the column so the two stay aligned.
                    this.solidBody.X = this.position.X;
                    this.solidBody.MovementY = -60f;

                    this.state = Elecolumn.State.RaiseUp;
                }
            }
            else if (this.state == Elecolumn.State.RaiseUp)
            {
                // Stops 16 pixels below ceilingY and snaps the platform's Y to match, which
                // removes any drift from per-frame movement.
                if (this.position.Y > this.ceilingY + 16f)
                {
                    this.position.Y -= (60f * deltaTime);
                }
                else
                {
                    this.position.Y = this.ceilingY + 16f;
                    this.solidBody.MovementY = 0f;
                    this.solidBody.Y = this.position.Y;

                    this.state = State.RaisedWait;
                }
            }
            else if (this.state == State.RaisedWait)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.6f)
                {
                    this.timeStep = 0f;

                    this.state = Elecolumn.State.RaisedAttacks;

                    // Both counters start fresh for each raised phase, before the spark lines are
                    // created at the raised height.
                    this.sparkLineCount = 0;
                    this.sparkLineTimeStep = 0f;

                    this.EnableSparkLines();
                }
            }
            else if (this.state == Elecolumn.State.RaisedAttacks)
            {
                // Spark lines are updated only in this phase. Draw still renders them whenever
                // they are on.
                if (sparkLinesOn)
                {
                    if (this.sparkLineRight != null)
                    {
                        this.sparkLineRight.Update(deltaTime);
                    }

                    if (this.sparkLineLeft != null)
                    {
                        this.sparkLineLeft.Update(deltaTime);
                    }
                }

                this.sparkLineTimeStep += deltaTime;
                if (sparkLineTimeStep >= 1f)
                {
                    this.sparkLineTimeStep = 0f;

                    // Incremented before firing, so the three volleys grow at 60, 80 and 100 px/s.
                    // The third (count 3) ends the phase, leaving the spark lines on for about 3
                    // seconds.
                    this.sparkLineCount++;

                    this.FireSpinSparks();

                    if (this.sparkLineCount > 2)
                    {
                        this.DisableSparkLines();

                        this.sparkLineCount = 0;

                        // The platform descends at the same 60 px/s as the column below.
                        this.solidBody.MovementY = 60f;

                        this.state = Elecolumn.State.LowerToGround;
                    }
                }
            }
            else if (this.state == Elecolumn.State.LowerToGround)
            {
                if (this.position.Y < this.baseYPos)
                {
                    this.position.Y += (60f * deltaTime);
                }
                else
                {
                    // The segments are reshuffled while the column is on the ground, so the new
                    // face hit box applies from the next cycle.
                    this.RandomizeParts();

                    this.position.Y = this.baseYPos;
                    this.solidBody.MovementY = 0f;
                    this.solidBody.Y = this.position.Y;

                    // Reset so the next cycle again chases twice before the ground sparks.
                    this.chased = 0;

                    this.timeStep = 1f;

                    this.state = Elecolumn.State.Wait;
                }
            }
            else if (this.state == Elecolumn.State.GetDestroyed)
            {
                this.UpdateDestroying(deltaTime);
            }
        }

        /// <summary>
        /// Every 0.12 seconds it places a small explosion at a random point over the column. After
        /// 20 explosions, about 2.4 seconds, it breaks apart.
        /// </summary>
        private void UpdateDestroying(float deltaTime)
        {
            this.timeStep += deltaTime;

            if (this.timeStep >= 0.12f)
            {
                this.timeStep = 0f;

                Vector2 explodePosition = RandomUtils.GetVector2(this.position.X - 4, this.position.X + 38,
                    this.position.Y - 4, this.position.Y + 114);

                this.StandardExplode(explodePosition, false);

                this.explodesCount++;

                if (this.explodesCount >= 20)
                {
                    this.BigExplode();
                }
            }
        }

        /// <summary>
        /// Debris is spawned at the slots using the current order, so the pieces match what was
        /// drawn. No debris is spawned for the empty segment.
        /// </summary>
        private void BigExplode()
        {
            DestroyedPart tpPart = new DestroyedPart(new Vector2(this.position.X, this.position.Y), Part.TopPart);
            DestroyedPart p1Part = new DestroyedPart(new Vector2(this.position.X, this.position.Y + 32), this.part1);
            DestroyedPart p2Part = new DestroyedPart(new Vector2(this.position.X, this.position.Y + 64), this.part2);
            DestroyedPart p3Part = new DestroyedPart(new Vector2(this.position.X, this.position.Y + 96), this.part3);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(tpPart);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(p1Part);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(p2Part);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(p3Part);

            // The platform is a separate manager object, so it has to be flagged for deletion here
            // as well.
            this.solidBody.Delete = true;
            this.delete = true;
        }

        private void LightningHitCheck()
        {
            // A 12-pixel-wide strip inside the 16-pixel sprite, starting at ceilingY and 16 pixels
            // tall per drawn segment.
            Rectangle lightningHitbox = new Rectangle((int)this.position.X + 18, (int)this.ceilingY, 12,
                this.lightningCount * 16);

            if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Intersects(lightningHitbox))
            {
                // Damage is applied on every frame the player overlaps the strip.
                GameManager.Instance.CurrentMapScreen.GetPlayer().GetHitByEnemy(4);
            }
        }

        /// <summary>
        /// The query returns a single result, so at most one player bullet is handled per frame. A
        /// bullet inside the face hit box is ignored here and is left to the normal enemy hit
        /// handling.
        /// </summary>
        private void DeflectCheck()
        {
            CollisionResult res;
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(this.solidBody.MovedHitBox,
                typeof(PlayerBullet), out res))
            {
                if (!res.HitGameObject.MovedHitBox.Intersects(this.MovedHitBox))
                {
                    // The bullet's centre picks the side it is pushed out to, so it leaves the
                    // 48-pixel column on the side it came from before being reflected.
                    if (res.HitGameObject.MovedHitBox.Center.X < this.MovedHitBox.Center.X)
                    {
                        res.HitGameObject.X = this.position.X - res.HitGameObject.HitBox.Width + res.HitGameObject.HitBox.X;
                    }
                    else
                    {
                        res.HitGameObject.X = this.position.X + 48 - res.HitGameObject.HitBox.X;
                    }

                    res.HitGameObject.GetReflected();
                }
            }
        }

        private void FireSpinSparks()
        {
            AudioPlayer.PlaySound("spark");

            // Every slot order has a plug, so one branch always replaces this zero vector. Offsets
            // 38, 70 and 102 are 6 pixels into the plug's slot.
            Vector2 shooterPos = new Vector2();
            if (this.part1 == Elecolumn.Part.PlugPart)
            {
                shooterPos = new Vector2(this.position.X + 16, this.position.Y + 38);
            }
            else if (this.part2 == Elecolumn.Part.PlugPart)
            {
                shooterPos = new Vector2(this.position.X + 16, this.position.Y + 70);
            }
            else if (this.part3 == Elecolumn.Part.PlugPart)
            {
                shooterPos = new Vector2(this.position.X + 16, this.position.Y + 102);
            }

            // Two bolts start at angles 0 and 180 degrees, so they spiral out as a mirrored pair.
            Elecolumn.SpinBolt b1 = new Elecolumn.SpinBolt(shooterPos, this.sprElectroBall.Copy,
                0f, 40f + 20f * sparkLineCount);

            Elecolumn.SpinBolt b2 = new Elecolumn.SpinBolt(shooterPos, this.sprElectroBall.Copy,
                MathHelper.ToRadians(180f), 40f + 20f * sparkLineCount);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b2);
        }

        private void EnableSparkLines()
        {
            // The lines are placed at the shockers slot height. The left one starts 128 pixels
            // left of the column and the right one at its right edge.
            if (this.part1 == Elecolumn.Part.ShockersPart)
            {
                this.sparkLineLeft = new ElectricSparkLine(new Vector2(this.position.X - 128, this.position.Y + 38), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
                this.sparkLineRight = new ElectricSparkLine(new Vector2(this.position.X + 48, this.position.Y + 38), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
            }
            else if (this.part2 == Elecolumn.Part.ShockersPart)
            {
                this.sparkLineLeft = new ElectricSparkLine(new Vector2(this.position.X - 128, this.position.Y + 70), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
                this.sparkLineRight = new ElectricSparkLine(new Vector2(this.position.X + 48, this.position.Y + 70), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
            }
            else if (this.part3 == Elecolumn.Part.ShockersPart)
            {
                this.sparkLineLeft = new ElectricSparkLine(new Vector2(this.position.X - 128, this.position.Y + 102), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
                this.sparkLineRight = new ElectricSparkLine(new Vector2(this.position.X + 48, this.position.Y + 102), 8,
                    "1,1,2,1", ElectricSparkLine.Orientation.Horizontal);
            }

            // Safe to call without a null check because every slot order contains a shockers
            // segment, so one branch above always runs.
            this.sparkLineLeft.Initialize();
            this.sparkLineRight.Initialize();

            this.sparkLinesOn = true;
        }

        /// <summary>
        /// Dropping the references is enough, because Draw and Update null-check both lines.
        /// </summary>
        private void DisableSparkLines()
        {
            this.sparkLinesOn = false;

            this.sparkLineRight = null;
            this.sparkLineLeft = null;
        }


        private void FireGroundSparks()
        {
            // Fired from the column's left and right halves, moving diagonally up and out at 100
            // px/s on each axis.
            EnemyBullet b = new EnemyBullet(new Vector2(this.position.X,
                this.position.Y), sprElectroBall.Copy, 3);
            b.Invulnerable = true;
            b.CurrentMovement = new Vector2(-100f, -100f);
            b.DeleteWhenOutsideView = true;

            EnemyBullet b2 = new EnemyBullet(new Vector2(this.position.X + 32,
                this.position.Y), sprElectroBall.Copy, 3);
            b2.Invulnerable = true;
            b2.CurrentMovement = new Vector2(100f, -100f);
            b2.DeleteWhenOutsideView = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b2);

            AudioPlayer.PlaySound("spark");
        }

        #endregion methods

        #region subclasses

        /// <summary>
        /// A projectile that spirals out from a fixed origin. Its position is recomputed from angle
        /// and radius each frame rather than from a velocity.
        /// </summary>
        public class SpinBolt : EnemyBase
        {
            private Vector2 origin;

            private float radius = 0f;
            private float angle = 0f;
            private float increaseRadiusSpeed;

            public SpinBolt(Vector2 position, Sprite spr, float startAngle,
                float increaseRadiusSpeed) : base(position)
            {
                this.origin = position;
                this.damage = 3;
                this.invulnerable = true;
                this.angle = startAngle;
                this.increaseRadiusSpeed = increaseRadiusSpeed;
                this.deleteWhenOutsideView = true;

                this.sprite = spr;

                this.hitBox = new Rectangle(1, 1, 14, 14);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // The position is set before angle and radius advance, so the bolt starts exactly
                // at the origin.
                this.position = new Vector2(this.origin.X + (float)Math.Cos(this.angle) * this.radius,
                    this.origin.Y + (float)Math.Sin(angle) * this.radius);

                // At 2 radians per second, one turn takes about 3.1 seconds. With growth 60, the
                // radius is 60 after 1 second.
                this.angle += deltaTime * 2;
                this.radius += deltaTime * increaseRadiusSpeed;
            }
            
        }

        /// <summary>
        /// Debris for one segment. It is thrown upward, bounces once and keeps emitting small
        /// explosions until it leaves view.
        /// </summary>
        public class DestroyedPart : GameObjectBase
        {
            private float timeStep;

            public DestroyedPart(Vector2 position, Part part)
                : base(position)
            {
                this.sprite = new Sprite("Sprites\\mini_boss_elecolumn", 48, 32);

                // Uses the same sheet rows as CreateSprites, so each piece looks like the segment
                // it replaces.
                if (part == Elecolumn.Part.FacePart)
                {
                    this.sprite.AddFrame(new Point(0, 32), 0.1f);
                }
                else if (part == Elecolumn.Part.PlugPart)
                {
                    this.sprite.AddFrame(new Point(0, 96), 0.1f);
                }
                else if (part == Elecolumn.Part.ShockersPart)
                {
                    this.sprite.AddFrame(new Point(0, 64), 0.1f);
                }
                else if (part == Elecolumn.Part.TopPart)
                {
                    this.sprite.AddFrame(new Point(0, 0), 0.1f);
                }

                this.affectedByGravity = true;
                // Random sideways speed between -80 and 80, with an upward speed drawn from the
                // -60 to -120 range.
                this.currentMovement = RandomUtils.GetVector2(-80f, 80f, -60f, -120f);
                this.applySolidCollision = true;

                this.hitBox = new Rectangle(0, 0, 48, 32);

                this.deleteWhenOutsideView = true;
            }

            /// <summary>
            /// On the first landing, solid collision is turned off and a small -40 hop is applied
            /// with sideways speed cut to 40%. The piece then falls through the floor and out of
            /// view.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                this.applySolidCollision = false;

                this.currentMovement.X *= 0.4f;

                this.currentMovement.Y = -40f;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Emits a small explosion every 0.15 seconds over the piece for as long as it
                // exists.
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.15f)
                {
                    this.timeStep = 0f;

                    this.StandardExplode(RandomUtils.GetVector2(this.position.X, this.position.X + 32,
                        this.position.Y, this.position.Y + 16), false);
                }
            }
        }

        #endregion subclasses
    }
}

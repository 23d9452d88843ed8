/*
 * Runs a mini boss that hides a face and a spinning gear behind a column of four solid 32-pixel
 * blocks, and shows it by sliding blocks out along fixed routes. BrickWall's Update drives a
 * repeating cycle: after a one-second wait, one random block is routed out and back; after a
 * 0.6-second pause, two blocks are. While blocks travel, the face is visible and loses its
 * invulnerability, blinks, and fires up to two aimed shots. Each BrickRoute steers one SubBlock
 * from point to point and puts it back in its slot. CreateBlocks must run before the first attack,
 * and defeat turns the blocks and the face into explosions before removal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariNia.GameObjects.MiniBosses
{
    public class BrickWall : EnemyBase
    {
        /// <summary>
        /// The cycle goes FullyCovered, OneBrickAttack, ShortWait, TwoBrickAttack and back to
        /// FullyCovered. GetDefeated is entered only from DoDamage, and nothing here leaves it.
        /// </summary>
        public enum State
        {
            FullyCovered = 0,
            OneBrickAttack = 1,
            ShortWait = 2,
            TwoBrickAttack = 3,
            GetDefeated = 4
        }

        /// <summary>
        /// One solid block of the wall. BrickRoute and DoDamage change its movement from outside,
        /// while the block runs its own defeat explosions.
        /// </summary>
        public class SubBlock : SolidMovingPlatform
        {
            /// <summary>
            /// The slot in the column this block returns to when a route finishes, and the spot
            /// SetGearToBlockPosition moves the face to.
            /// </summary>
            public Vector2 StartPosition { get; private set; }
            public bool Defeat { get; set; }

            private float timeStep;
            private int defeatExplodes;
            /// <summary>
            /// Static, so every SubBlock shares one accumulator. Each defeated block adds its frame
            /// time, and the first block to reach an explosion with 0.15 s or more collected plays
            /// the sound and resets it. Blocks exploding in the same frame therefore usually give
            /// one sound rather than four.
            /// </summary>
            private static float soundStep;


            public SubBlock(Vector2 position, bool variant = false) : base(position)
            {
                isSolid = true;
                this.StartPosition = position;

                sprite = new Sprite("Sprites\\mini_boss_brick_wall", 32, 32);
                // The variant flag picks the block frame at x 160 instead of x 0.
                if (!variant) sprite.AddFrame(new Point(0, 0), 0.1f);
                else sprite.AddFrame(new Point(160, 0), 0.1f);

                hitBox = new Rectangle(0, 0, 32, 32);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Once Defeat is set, an explosion spawns every 0.2 s. After the eighth one, at
                // 1.6 s, the block marks itself for deletion.
                if (Defeat)
                {
                    timeStep += deltaTime;
                    soundStep += deltaTime;
                    if (timeStep >= 0.2f)
                    {
                        defeatExplodes++;
                        timeStep = 0;

                        if (soundStep >= 0.15f)
                        {
                            soundStep = 0;
                            AudioPlayer.PlaySound("enemy_die");
                        }

                        // Six 24-pixel frames lasting 0.55 s in total.
                        var explosion = new Sprite("Sprites\\explode1", 24, 24);
                        explosion.AddFrame(new Point(0, 0), 0.1f);
                        explosion.AddFrame(new Point(24, 0), 0.05f);
                        explosion.AddFrame(new Point(48, 0), 0.1f);
                        explosion.AddFrame(new Point(72, 0), 0.1f);
                        explosion.AddFrame(new Point(96, 0), 0.1f);
                        explosion.AddFrame(new Point(120, 0), 0.1f);
                        // Passes the ranges X−2 to X+12 and Y−2 to Y+12 around the block's corner
                        // as the effect's position.
                        var effect = new EffectObject(RandomUtils.GetVector2(this.position.X - 2, this.position.X + 12, this.position.Y - 2, this.position.Y + 12), explosion, false);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);

                        if (defeatExplodes >= 8) this.delete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Moves one SubBlock through a list of points by setting its CurrentMovement and checking
        /// each frame whether the current target is reached. The owner builds it, calls Start once,
        /// then calls Update every frame until IsFinished.
        /// </summary>
        public class BrickRoute
        {
            public bool IsFinished { get; set; }

            private SubBlock block;
            private List<Vector2> routePoints;
            private int currentPointIndex;
            private Vector2 targetPointPosition;
            /// <summary>
            /// The length given to CurrentMovement on every leg. If that movement is applied per
            /// second, a 32-pixel leg takes 0.4 s.
            /// </summary>
            private float speed = 80;

            public BrickRoute(SubBlock block, List<Vector2> routePoints)
            {
                this.block = block;
                this.routePoints = routePoints;
            }

            public void Start()
            {
                // MoveTowardsNextPoint increments the index before reading it, so the first target
                // is routePoints[1]. Element 0, the block's own spot, is never steered to.
                this.MoveTowardsNextPoint();
            }

            public void Update(float deltaTime)
            {
                if (!this.IsFinished)
                {
                    // Arrival counts as being within one pixel. The block is snapped exactly onto
                    // the point and the snap offset is passed to JumpPosition. The next leg then
                    // starts in the same frame.
                    if (Vector2.Distance(this.block.Position, targetPointPosition) <= 1)
                    {
                        var lastPosition = this.targetPointPosition - this.block.Position;
                        this.block.Position = this.targetPointPosition;
                        this.block.JumpPosition(lastPosition);
                        this.MoveTowardsNextPoint();
                    }
                }
            }

            protected void MoveTowardsNextPoint()
            {
                GetNextPointIndex();

                if (!this.IsFinished)
                {
                    this.targetPointPosition = this.routePoints[this.currentPointIndex];

                    Vector2 movement = this.targetPointPosition - this.block.Position;
                    // Normalizing and then scaling gives the same speed on every leg whatever its
                    // length. Consecutive points in every route here share an X or a Y, so legs
                    // are purely horizontal or vertical.
                    movement.Normalize();
                    movement = movement * this.speed;
                    this.block.CurrentMovement = movement;
                }
            }

            private void GetNextPointIndex()
            {
                this.currentPointIndex++;

                // Past the last point, the block is put on StartPosition and stopped. Every route
                // built here ends on the block's starting position, so this snap only clears any
                // leftover offset.
                if (this.currentPointIndex >= this.routePoints.Count)
                {
                    // IS FINISHED
                    this.block.Position = this.block.StartPosition;
                    this.block.CurrentMovement = Vector2.Zero;
                    this.IsFinished = true;
                }
            }
        }

        /// <summary>
        /// The centre of the 32×32 gear sprite. It is used both as the draw offset and as the
        /// rotation origin, so the gear spins in place.
        /// </summary>
        private Vector2 gearOrigin = new Vector2(16, 16);

        private SubBlock block1;
        private SubBlock block2;
        private SubBlock block3;
        private SubBlock block4;
        /// <summary>
        /// Routes of the current attack phase. A fresh list is made at the start of each phase, and
        /// the phase ends once all of its routes report IsFinished.
        /// </summary>
        private List<BrickRoute> blockRoutes;

        /// <summary>
        /// Defaults to FullyCovered, the value 0, so a new wall begins by waiting.
        /// </summary>
        private State state;
        /// <summary>
        /// Shared timer for the two wait states and the defeat explosions. It is zeroed before each
        /// attack starts and is not advanced during attack phases.
        /// </summary>
        private float timeStep;
        private Sprite sprNormalFace;
        private Sprite sprEyesClosedFace;
        private Sprite sprGear;
        private Sprite sprShot;
        private float gearRotation;
        private float shootStep;
        /// <summary>
        /// Reset at the start of each attack phase; UpdateShooting stops firing once it reaches 2.
        /// </summary>
        private int shotsFired;
        private float eyeStep;
        private int explodes;

        public BrickWall(Vector2 position) : base(position)
        {
            this.blockRoutes = new List<BrickRoute>();

            // Health is 20 unless the difficulty is Normal (25), Hard (35) or GodBot (45).
            this.health = 20;
            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal) this.health = 25;
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard) this.health = 35;
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot) this.health = 45;
            this.damage = 5;
            this.iFramesNumber = 2;
            // Starts hidden and unhittable behind the blocks. The attack starters clear both
            // flags, and the end of each attack phase sets them again.
            this.invulnerable = true;
            this.invisible = true;

            // The hit box sits one pixel inside the 32-pixel sprite on every side.
            this.hitBox = new Rectangle(1, 1, 30, 30);

            this.sprNormalFace = new Sprite("Sprites\\mini_boss_brick_wall", 32, 32);
            this.sprNormalFace.AddFrame(new Point(32, 0), 0.1f);
            this.sprEyesClosedFace = new Sprite("Sprites\\mini_boss_brick_wall", 32, 32);
            this.sprEyesClosedFace.AddFrame(new Point(64, 0), 0.2f);
            this.sprGear = new Sprite("Sprites\\mini_boss_brick_wall", 32, 32);
            this.sprGear.AddFrame(new Point(96, 0), 0.1f);
            this.sprShot = new Sprite("Sprites\\mini_boss_brick_wall", 16, 16);
            this.sprShot.AddFrame(new Point(128, 0), 0.1f);
            this.sprShot.AddFrame(new Point(144, 0), 0.1f);
            this.sprShot.AddFrame(new Point(128, 16), 0.1f);
            this.sprShot.AddFrame(new Point(144, 16), 0.1f);

            this.sprite = this.sprNormalFace;
        }

        /// <summary>
        /// Stacks the four blocks downward from the enemy's position in 32-pixel steps, with block1
        /// on top. Until this runs the block fields are null, yet the attack starters and DoDamage
        /// read them. It must therefore be called before the first attack, which Update starts just
        /// over one second in.
        /// </summary>
        public void CreateBlocks(bool variant)
        {
            this.block1 = new SubBlock(this.position, variant);
            this.block2 = new SubBlock(new Vector2(this.position.X, this.position.Y + 32), variant);
            this.block3 = new SubBlock(new Vector2(this.position.X, this.position.Y + 64), variant);
            this.block4 = new SubBlock(new Vector2(this.position.X, this.position.Y + 96), variant);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(this.block1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(this.block2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(this.block3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(this.block4);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!this.invisible)
            {
                // The gear is drawn first so the face lands on top. It is drawn at position plus
                // gearOrigin with gearOrigin as its origin, so it turns about its own centre.
                if (this.sprGear != null) this.sprGear.Draw(spriteBatch, this.position + this.gearOrigin, this.flipMode, 1, this.gearRotation, this.gearOrigin);
                if (this.sprite != null) this.sprite.Draw(spriteBatch, this.position, this.flipMode);
            }
        }

        /// <summary>
        /// Moves the whole enemy, hit box and shot origin included, to the given block's slot,
        /// which is the hole that block leaves as it slides out. Numbers below 1 fall to block1 and
        /// numbers above 4 to block4.
        /// </summary>
        private void SetGearToBlockPosition(int blockNr)
        {
            if (blockNr <= 1) this.position = this.block1.StartPosition;
            else if (blockNr == 2) this.position = this.block2.StartPosition;
            else if (blockNr == 3) this.position = this.block3.StartPosition;
            else if (blockNr >= 4) this.position = this.block4.StartPosition;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Grows by one per second of game time without limit and only feeds the gear's draw
            // rotation.
            gearRotation += deltaTime;

            if (state == State.FullyCovered)
            {
                timeStep += deltaTime;
                // Since FullyCovered is the default state, the first one-brick attack begins once
                // more than 1 s has passed.
                if (timeStep > 1.0f)
                {
                    timeStep = 0;
                    StartOneBrickAttack();
                }
            }
            else if (state ==  State.ShortWait)
            {
                timeStep += deltaTime;
                if (timeStep > 0.6f)
                {
                    timeStep = 0;
                    StartTwoBrickAttack();
                }
            }
            else if (state == State.OneBrickAttack || state == State.TwoBrickAttack)
            {
                this.UpdateShooting(deltaTime);
                this.UpdateEyes(deltaTime);

                int finishedRoutes = 0;

                // Finished routes are still updated, which does nothing for them. The phase ends
                // when the finished count reaches the list size.
                foreach (var route in this.blockRoutes)
                {
                    route.Update(deltaTime);

                    if (route.IsFinished) finishedRoutes++;
                }

                if (finishedRoutes >= this.blockRoutes.Count)
                {
                    this.invisible = true;
                    this.invulnerable = true;
                    this.timeStep = 0;

                    // A one-block phase leads to the short wait before the two-block phase, and a
                    // two-block phase leads back to the full cover wait.
                    if (state == State.OneBrickAttack) state = State.ShortWait;
                    else if (state == State.TwoBrickAttack) state = State.FullyCovered;
                } 
            }
            else if (state == State.GetDefeated)
            {
                // The first explosion comes when timeStep reaches 4 s. Resetting it to 3.82 spaces
                // the later ones 0.18 s apart, so the eighth, which destroys the enemy, falls at 4
                // + 7 × 0.18 = 5.26 s. The count starts from timeStep's value at defeat, which is
                // 0 when the kill lands during an attack phase.
                timeStep += deltaTime;
                if (timeStep >= 4.0f)
                {
                    timeStep = 3.82f;
                    explodes++;
                    AudioPlayer.PlaySound("enemy_die");

                    var explosion = new Sprite("Sprites\\explode1", 24, 24);
                    explosion.AddFrame(new Point(0, 0), 0.1f);
                    explosion.AddFrame(new Point(24, 0), 0.05f);
                    explosion.AddFrame(new Point(48, 0), 0.1f);
                    explosion.AddFrame(new Point(72, 0), 0.1f);
                    explosion.AddFrame(new Point(96, 0), 0.1f);
                    explosion.AddFrame(new Point(120, 0), 0.1f);
                    var effect = new EffectObject(RandomUtils.GetVector2(this.position.X - 2, this.position.X + 12, this.position.Y - 2, this.position.Y + 12), explosion, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);

                    if (this.explodes >= 8)
                    {
                        this.GetDestroyed();
                    }
                }
            }
        }

        /// <summary>
        /// Reaching 1.0 closes the eyes and sets the timer to 0.88, keeping them closed for 0.12 s.
        /// Reopening sets it to −1 plus RandomUtils.GetFloat(1.2f), so the eyes then stay open for
        /// 2 minus that value before the next blink. The timer carries over between phases.
        /// </summary>
        private void UpdateEyes(float deltaTime)
        {
            eyeStep += deltaTime;

            if (eyeStep >= 1.0f)
            {
                if (this.sprite == this.sprNormalFace)
                {
                    eyeStep = 0.88f;
                    this.sprite = this.sprEyesClosedFace;
                }
                else
                {
                    eyeStep = -1 + RandomUtils.GetFloat(1.2f);
                    this.sprite = this.sprNormalFace;
                }
            }
        }

        /// <summary>
        /// Fires at most two shots per phase, each after 1.5 s of attack time has been collected.
        /// The attack starters reset shotsFired but not shootStep, so time left from a phase that
        /// ended before its second shot counts toward the next phase's first shot.
        /// </summary>
        private void UpdateShooting(float deltaTime)
        {
            if (shotsFired < 2)
            {
                this.shootStep += deltaTime;
                if (this.shootStep >= 1.5f)
                {
                    this.shootStep = 0;
                    this.Shoot();
                }
            }
        }

        private void Shoot()
        {
            this.shotsFired++;

            // The bullet starts 8 pixels right of and 2 pixels below the enemy's top-left corner.
            var shot = new Enemies.EnemyBullet(new Vector2(this.position.X + 8, this.position.Y + 2), this.sprShot.Copy, 3);
            shot.DeleteWhenOutsideView = true;
            shot.Invulnerable = true;

            // The aim is taken once, at the moment of firing, from this enemy's hit-box centre to
            // the player's, and then scaled to length 100.
            Vector2 movement = GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.ToVector2() - this.MovedHitBox.Center.ToVector2();
            movement.Normalize();
            movement = movement * 100;
            shot.CurrentMovement = movement;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
            AudioPlayer.PlaySound("enemy_bullet");
        }

        /// <summary>
        /// Picks one of four single-block patterns with equal chance, puts the face in that block's
        /// slot, and sends the block out to the left and back. Routes are built from each block's
        /// current Position, which equals its slot because the previous route ended by snapping it
        /// to StartPosition.
        /// </summary>
        private void StartOneBrickAttack()
        {
            this.shotsFired = 0;
            this.invisible = false;
            this.invulnerable = false;
            this.blockRoutes = new List<BrickRoute>();

            int random = RandomUtils.RNG.Next(4);

            if (random == 0)
            {
                this.SetGearToBlockPosition(1);
                var blockPoints = new List<Vector2>();
                // Pattern 0 traced: left 32, down 64, left 96, down 32, right 96, up 96 and right
                // 32, a total of 448 pixels. At speed 80 that takes about 5.6 s, long enough for
                // both shots.
                blockPoints.Add(block1.Position);
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y));
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y + 64));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y + 64));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y + 96));
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y + 96));
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y));
                blockPoints.Add(block1.Position);
                var blockRoute = new BrickRoute(block1, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);
            }
            else if (random == 1)
            {
                this.SetGearToBlockPosition(2);
                var blockPoints = new List<Vector2>();
                blockPoints.Add(block2.Position);
                blockPoints.Add(new Vector2(block2.Position.X - 64, block2.Position.Y));
                blockPoints.Add(new Vector2(block2.Position.X - 64, block2.Position.Y + 64));
                blockPoints.Add(new Vector2(block2.Position.X - 128, block2.Position.Y + 64));
                blockPoints.Add(new Vector2(block2.Position.X - 128, block2.Position.Y));
                blockPoints.Add(block2.Position);
                var blockRoute = new BrickRoute(block2, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);
            }
            else if (random == 2)
            {
                this.SetGearToBlockPosition(3);
                var blockPoints = new List<Vector2>();
                blockPoints.Add(block3.Position);
                blockPoints.Add(new Vector2(block3.Position.X - 32, block3.Position.Y));
                blockPoints.Add(new Vector2(block3.Position.X - 32, block3.Position.Y + 32));
                blockPoints.Add(new Vector2(block3.Position.X - 64, block3.Position.Y + 32));
                blockPoints.Add(new Vector2(block3.Position.X - 64, block3.Position.Y - 64));
                blockPoints.Add(new Vector2(block3.Position.X - 128, block3.Position.Y - 64));
                blockPoints.Add(new Vector2(block3.Position.X - 128, block3.Position.Y));
                blockPoints.Add(block3.Position);
                var blockRoute = new BrickRoute(block3, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);
            }
            else if (random == 3)
            {
                this.SetGearToBlockPosition(4);
                var blockPoints = new List<Vector2>();
                blockPoints.Add(block4.Position);
                blockPoints.Add(new Vector2(block4.Position.X - 128, block4.Position.Y));
                blockPoints.Add(new Vector2(block4.Position.X - 128, block4.Position.Y - 32));
                blockPoints.Add(new Vector2(block4.Position.X - 96, block4.Position.Y - 32));
                blockPoints.Add(new Vector2(block4.Position.X - 96, block4.Position.Y));
                blockPoints.Add(new Vector2(block4.Position.X - 64, block4.Position.Y));
                blockPoints.Add(block4.Position);
                var blockRoute = new BrickRoute(block4, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);
            }

            this.state = State.OneBrickAttack;
        }

        /// <summary>
        /// Chooses between two pairs, block1 with block3 or block1 with block4, and puts the face
        /// in the slot of one block of the pair at random. Both routes start in the same frame, and
        /// the phase ends only when the longer one returns.
        /// </summary>
        private void StartTwoBrickAttack()
        {
            this.shotsFired = 0;
            this.invisible = false;
            this.invulnerable = false;
            this.blockRoutes = new List<BrickRoute>();

            int random = RandomUtils.RNG.Next(2);

            if (random == 0)
            {
                if (RandomUtils.RNG.Next(2) == 0) this.SetGearToBlockPosition(1);
                else this.SetGearToBlockPosition(3);

                var blockPoints = new List<Vector2>();
                blockPoints.Add(block1.Position);
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y));
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y + 96));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y + 96));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y));
                blockPoints.Add(block1.Position);
                var blockRoute = new BrickRoute(block1, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);

                var blockPoints2 = new List<Vector2>();
                blockPoints2.Add(block3.Position);
                blockPoints2.Add(new Vector2(block3.Position.X - 64, block3.Position.Y));
                blockPoints2.Add(new Vector2(block3.Position.X - 64, block3.Position.Y - 64));
                blockPoints2.Add(new Vector2(block3.Position.X - 32, block3.Position.Y - 64));
                blockPoints2.Add(new Vector2(block3.Position.X - 32, block3.Position.Y));
                blockPoints2.Add(block3.Position);
                var blockRoute2 = new BrickRoute(block3, blockPoints2);
                blockRoute2.Start();
                this.blockRoutes.Add(blockRoute2);
            }
            else
            {
                if (RandomUtils.RNG.Next(2) == 0) this.SetGearToBlockPosition(1);
                else this.SetGearToBlockPosition(4);

                var blockPoints = new List<Vector2>();
                blockPoints.Add(block1.Position);
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y));
                blockPoints.Add(new Vector2(block1.Position.X - 32, block1.Position.Y + 32));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y + 32));
                blockPoints.Add(new Vector2(block1.Position.X - 128, block1.Position.Y));
                blockPoints.Add(block1.Position);
                var blockRoute = new BrickRoute(block1, blockPoints);
                blockRoute.Start();
                this.blockRoutes.Add(blockRoute);

                var blockPoints2 = new List<Vector2>();
                blockPoints2.Add(block4.Position);
                blockPoints2.Add(new Vector2(block4.Position.X - 32, block4.Position.Y));
                blockPoints2.Add(new Vector2(block4.Position.X - 32, block4.Position.Y - 32));
                blockPoints2.Add(new Vector2(block4.Position.X - 128, block4.Position.Y - 32));
                blockPoints2.Add(new Vector2(block4.Position.X - 128, block4.Position.Y));
                blockPoints2.Add(block4.Position);
                var blockRoute2 = new BrickRoute(block4, blockPoints2);
                blockRoute2.Start();
                this.blockRoutes.Add(blockRoute2);
            }

            this.state = State.TwoBrickAttack;
        }

        /// <summary>
        /// After the base handling, health at or below zero switches the state to GetDefeated.
        /// Update no longer runs the routes in that state, so each block is stopped where it is by
        /// zeroing CurrentMovement and is set to explode. The closed-eye face stays because
        /// UpdateEyes no longer runs.
        /// </summary>
        protected override void DoDamage(int damage, int weaponID)
        {   
            base.DoDamage(damage, weaponID);

            if (this.health <= 0)
            {
                this.state = State.GetDefeated;

                this.block1.CurrentMovement = Vector2.Zero;
                this.block1.Defeat = true;
                this.block2.CurrentMovement = Vector2.Zero;
                this.block2.Defeat = true;
                this.block3.CurrentMovement = Vector2.Zero;
                this.block3.Defeat = true;
                this.block4.CurrentMovement = Vector2.Zero;
                this.block4.Defeat = true;
                this.sprite = this.sprEyesClosedFace;
            }
        }
    }
}

/*
 * Runs a boss that loops through a fixed chain of attack patterns: a directed jump, a standing
 * garbage volley, another jump and volley, a third jump, a bouncing spin, a high jump that drops
 * two blocks, and a pause. Each pattern is a nested Pattern subclass that the base class drives
 * through Initialize, Update, OnLanding, OnHitWall and Finished, and NextPattern picks the
 * successor by the finished pattern's ID. Patterns change the animation through the SpriteIndex
 * overload of SetSprite, which can attach a callback that runs when the animation ends; the volley
 * and the spin-up advance that way. The spin pattern sets a shared reflect flag that
 * GetHitByPlayer checks before any damage rule. Every damage taken is copied into the map screen's
 * boss health value.
 */
using QuariNia;
using QuariNia.GameObjects.Enemies;
using QuariNia.GameObjects.Items;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using System;

namespace QuariNia.GameObjects.Bosses
{
    public class GarbageHeadroid : BossBase
    {
        /// <summary>
        /// Built in CreateSprites together with the inherited stand, fall, intro and die sprites;
        /// all cut from one sprite sheet.
        /// </summary>
        private Sprite sprJumpUp;

        private Sprite sprSpin1;
        private Sprite sprSpin2;
        private Sprite sprShoot;

        /// <summary>
        /// True from the end of the spin-up animation until the spin pattern finishes; while true,
        /// every hit is reflected whatever the weapon.
        /// </summary>
        private bool spinReflectShots;

        protected override Point GetBarSheetPosition()
        {
            return new Point(8, 28);
        }

        /// <summary>
        /// Maps the enum to a sprite field and passes true to the base overload. The callback goes
        /// onto the `sprite` field only after the switch, so it belongs to whatever sprite is
        /// current once the case has run. An enum value with no case keeps the current sprite,
        /// which still gets the callback.
        /// </summary>
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            switch (spr)
            {
                case SpriteIndex.Stand:
                    SetSprite(sprStand, true);
                    break;
                case SpriteIndex.JumpUp:
                    SetSprite(sprJumpUp, true);
                    break;
                case SpriteIndex.Fall:
                    SetSprite(sprFalling, true);
                    break;
                case SpriteIndex.Shoot:
                    SetSprite(sprShoot, true);
                    break;
                case SpriteIndex.Spin1:
                    SetSprite(sprSpin1, true);
                    break;
                case SpriteIndex.Spin2:
                    SetSprite(sprSpin2, true);
                    break;
                case SpriteIndex.Die:
                    SetSprite(sprDie, true);
                    break;
            }

            sprite.SetActionOnFinished(actionOnFinished);
        }

        /// <summary>
        /// Sprites must exist before anything selects them, so they are built first. Contact damage
        /// grows with difficulty: if Difficulty casts to 1, damage is 5.
        /// </summary>
        public GarbageHeadroid(Vector2 position, bool bossIntroScreen) : base(position, bossIntroScreen)
        {
            CreateSprites();
            this.damage = 4 + (int)GameManager.Instance.Gamedata.Difficulty;
            this.health = 20;
            this.iFramesNumber = 8;

            this.affectedByGravity = true;
            this.bossDefeatIndex = 0;

            // An 18x22 box inset by (1,2) inside the 20x24 frame.
            hitBox = new Rectangle(1, 2, 18, 22);
        }

        protected override void DefeatedInRefight()
        {
            MapScreen.RefightDone_Garbage = true;
        }

        /// <summary>
        /// The reflect check comes before the weapon table, so during the spin even weapon 9 is
        /// reflected rather than ignored. Otherwise the damage passed on is fixed by weapon ID: 1,
        /// 4, 6, 7 and 8 deal 1, 3 deals 2, and 5 and 10 deal 4. Weapon 2 is reflected and weapon 9
        /// is ignored; both return false without reaching the base. Any other ID keeps the incoming
        /// damage.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (spinReflectShots)
            {
                hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 1)
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 3)
                return base.GetHitByPlayer(2, weaponID, hittingObject);

            if (weaponID == 5)
                return base.GetHitByPlayer(4, weaponID, hittingObject);


            if (weaponID == 2)
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 9)
                return false;

            if (weaponID == 8)
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 4)
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 7)
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 6)
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 10)
                return base.GetHitByPlayer(4, weaponID, hittingObject);


            return base.GetHitByPlayer(damage, weaponID, hittingObject);           
        }

        /// <summary>
        /// The health copied out is the value after base.DoDamage has run, so the displayed bar
        /// matches the hit just taken.
        /// </summary>
        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        /// <summary>
        /// Zeroing contact damage and setting invulnerable keeps the defeated boss from hurting the
        /// player or taking further hits while the defeat state plays.
        /// </summary>
        protected override void GetDestroyed()
        {
            damage = 0;
            invulnerable = true;

            AudioPlayer.PlaySound("enemy_hit");
            EnterGetDefeatedState();
        }

        /// <summary>
        /// Every frame is 20x24 on one sheet; the first row holds stand, jump, fall, shoot and die
        /// poses, and the row at y=24 holds the spin frames and the second die frame.
        /// </summary>
        private void CreateSprites()
        {
            sprStand = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprStand.AddFrame(new Point(0, 0), 0.1f);

            sprJumpUp = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprJumpUp.AddFrame(new Point(20, 0), 0.1f);

            sprFalling = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprFalling.AddFrame(new Point(40, 0), 0.1f);

            // Plays 60, 80, 100, 80, 60 with the middle frame held twice as long, 0.6 s in total.
            // Its end is what finishes Pattern_GarbageShotStand.
            sprShoot = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprShoot.AddFrame(new Point(60, 0), 0.1f);
            sprShoot.AddFrame(new Point(80, 0), 0.1f);
            sprShoot.AddFrame(new Point(100, 0), 0.2f);
            sprShoot.AddFrame(new Point(80, 0), 0.1f);
            sprShoot.AddFrame(new Point(60, 0), 0.1f);


            // Six frames at 0.1 s make a 0.6 s spin-up; its end triggers the fast spin in the
            // tornado pattern.
            sprSpin1 = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprSpin1.AddFrame(new Point(0, 24), 0.1f);
            sprSpin1.AddFrame(new Point(20, 24), 0.1f);
            sprSpin1.AddFrame(new Point(40, 24), 0.1f);
            sprSpin1.AddFrame(new Point(60, 24), 0.1f);
            sprSpin1.AddFrame(new Point(80, 24), 0.1f);
            sprSpin1.AddFrame(new Point(100, 24), 0.1f);


            sprSpin2 = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprSpin2.AddFrame(new Point(120, 24), 0.1f);
            sprSpin2.AddFrame(new Point(140, 24), 0.1f);

            // The intro chains a 0.6 s pose, the spin-up, fifteen quick spin frames at 0.05 s, the
            // shoot motion and a final stand frame, about 2.65 s in all.
            sprIntro = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprIntro.AddFrame(new Point(0, 0), 0.6f);
            sprIntro.AddFrame(new Point(0, 24), 0.1f);
            sprIntro.AddFrame(new Point(20, 24), 0.1f);
            sprIntro.AddFrame(new Point(40, 24), 0.1f);
            sprIntro.AddFrame(new Point(60, 24), 0.1f);
            sprIntro.AddFrame(new Point(80, 24), 0.1f);
            sprIntro.AddFrame(new Point(100, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);

            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);
            sprIntro.AddFrame(new Point(120, 24), 0.05f);
            sprIntro.AddFrame(new Point(140, 24), 0.05f);

            sprIntro.AddFrame(new Point(60, 0), 0.1f);
            sprIntro.AddFrame(new Point(80, 0), 0.1f);
            sprIntro.AddFrame(new Point(100, 0), 0.2f);
            sprIntro.AddFrame(new Point(80, 0), 0.1f);
            sprIntro.AddFrame(new Point(60, 0), 0.1f);

            sprIntro.AddFrame(new Point(0, 0), 0.2f);


            // Alternates two poses five times at 0.3 s per pair, 1.5 s in total.
            sprDie = new Sprite("Sprites\\garbage_headroid", 20, 24);
            sprDie.AddFrame(new Point(160, 0), 0.2f);
            sprDie.AddFrame(new Point(160, 24), 0.1f);
            sprDie.AddFrame(new Point(160, 0), 0.2f);
            sprDie.AddFrame(new Point(160, 24), 0.1f);
            sprDie.AddFrame(new Point(160, 0), 0.2f);
            sprDie.AddFrame(new Point(160, 24), 0.1f);
            sprDie.AddFrame(new Point(160, 0), 0.2f);
            sprDie.AddFrame(new Point(160, 24), 0.1f);
            sprDie.AddFrame(new Point(160, 0), 0.2f);
            sprDie.AddFrame(new Point(160, 24), 0.1f);
        }

        protected override Pattern FirstPattern()
        {
            return new Pattern_Jump(this, 0);
        }

        /// <summary>
        /// IDs run 0 through 7 in order. ID 7 and any unknown ID fall through to a new jump with ID
        /// 0, which restarts the loop. Every step creates a new pattern object, so timers and
        /// counters start fresh.
        /// </summary>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            if (finishedPattern.PatternID == 0)
                return new Pattern_GarbageShotStand(this, 1);
            if (finishedPattern.PatternID == 1)
                return new Pattern_Jump(this, 2);
            if (finishedPattern.PatternID == 2)
                return new Pattern_GarbageShotStand(this, 3);
            if (finishedPattern.PatternID == 3)
                return new Pattern_Jump(this, 4);
            if (finishedPattern.PatternID == 4)
                return new Patter_TrashTornado(this, 5);
            if (finishedPattern.PatternID == 5)
                return new Pattern_JumpTrashBlocks(this, 6);
            if (finishedPattern.PatternID == 6)
                return new Pattern_Wait(this, 7);
            return new Pattern_Jump(this, 0);
        }

        public void SetSpinReflectShots(bool b)
        {
            spinReflectShots = b;
        }
    

        /// <summary>
        /// A jump aimed at the player's side, ending on landing.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            public Pattern_Jump(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();

                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.JumpUp);
                bossObject.MovementY = -340;
                // Compares left edges of the hit boxes; when they are equal the boss jumps right.
                // Next(2) yields 0 or 1, so the horizontal speed is 50 or 100.
                if (p.MovedHitBox.X < bossObject.MovedHitBox.X)
                {
                    bossObject.MovementX = -50 - 50 * RandomUtils.RNG.Next(2);
                }
                else
                {
                    bossObject.MovementX = 50 + 50 * RandomUtils.RNG.Next(2);
                }
            }

            public override void Update(float deltaTime)
            {
                // Negative MovementY is upward (the jump starts at -340), so a positive value
                // means the boss has passed the apex and is falling.
                if (bossObject.MovementY > 0)
                {
                    ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                }
            }

            /// <summary>
            /// Horizontal speed is cleared so the boss does not slide after landing, and the
            /// pattern ends here rather than on a timer.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        /// <summary>
        /// A volley that lasts exactly as long as the shoot animation.
        /// </summary>
        public class Pattern_GarbageShotStand : Pattern
        {
            /// <summary>
            /// Starting at -0.1 delays the first shot to 0.2 s; later shots come every 0.1 s, so
            /// the 0.6 s animation yields about four.
            /// </summary>
            float timeStep = -0.1f;

            int garbageShootCount = 0;

            public Pattern_GarbageShotStand(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Shoot, AnimFinished);

            }

            /// <summary>
            /// Passed as the shoot animation's callback, so the pattern ends when the animation
            /// does.
            /// </summary>
            private void AnimFinished()
            {
                this.IsFinished = true;
            }

            public override void Update(float deltaTime)
            {
                timeStep += deltaTime;

                if (timeStep >= 0.1f)
                {
                    timeStep = 0;
                    ShootGarbage();
                    garbageShootCount++;
                }
            }

            /// <summary>
            /// Picks one of eight 10x12 debris cells: four columns from x=120 and two rows, at y=0
            /// and y=12.
            /// </summary>
            private void ShootGarbage()
            {
                Sprite sprBullet = new Sprite("Sprites\\garbage_headroid", 10, 12);
                int r = RandomUtils.RNG.Next(4);
                int r2 = RandomUtils.RNG.Next(2);
                sprBullet.AddFrame(new Point(120 + r * 10, r2 * 12), 0.1f);

                AudioPlayer.PlaySound("throwSmall");

                // The 5 px shift is half the bullet's width, so the bullet starts horizontally
                // centred on the boss and 10 px above its centre.
                EnemyBullet b = new EnemyBullet(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5,10), sprBullet, 2 + (int)GameManager.Instance.Gamedata.Difficulty);
                b.AffectedByGravity = true;
                b.ApplySolidCollision = true;
                b.DestroyOnSolidCollision = true;
                // The spread grows with each shot. The first shot uses count 0, giving MovementX 0
                // and MovementY between -130 and -160; the third, with count 2, ranges over ±60
                // horizontally and -210 to -300 vertically.
                b.MovementX = RandomUtils.GetFloat(-30 * garbageShootCount, 30 * garbageShootCount);
                b.MovementY = RandomUtils.GetFloat(-130 - 40 * garbageShootCount, -160-70 * garbageShootCount);

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b);
            }

        }

        /// <summary>
        /// A state machine: a short wait, the spin-up animation, a fast spin that bounces between
        /// walls while throwing debris and smashing blocks, then a one-second glide to the screen
        /// centre.
        /// </summary>
        public class Patter_TrashTornado : Pattern
        {
            public enum State
            {
                Waiting,
                StartSpin,
                SpinningFast,
                EndSpin,
                Done
            }

            State state = State.Waiting;
            float waitStep;
            int bouncedAgainstWall = 0;

            Vector2 endSpinStart;
            Vector2 endSpinTarget;
            float endSpinStep;

            float garbageThrowStep;

            public Patter_TrashTornado(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                waitStep = 0;
                state = State.Waiting;
                bossObject.LookAtPlayer();
            }

            /// <summary>
            /// StartSpin has no branch here; the state is left only through the spin-up animation's
            /// callback.
            /// </summary>
            public override void Update(float deltaTime)
            {
                if (state == State.Waiting)
                {
                    waitStep += deltaTime;
                    if (waitStep >= 0.2f)
                    {
                        state = State.StartSpin;
                        ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Spin1, StartSpinFinished);
                    }
                }
                if (state == State.EndSpin)
                {
                    endSpinStep += deltaTime;
                    // Finishing also turns the reflect flag off, so the boss can be damaged again
                    // once the glide is done.
                    if (endSpinStep >= 1)
                    {
                        ((GarbageHeadroid)bossObject).SetSpinReflectShots(false);
                        this.IsFinished = true;
                    }
                    // Step 0 is the position where the third bounce happened and step 1 is the
                    // target; at 0.5 s the boss is halfway.
                    Vector2 targetPos = Vector2.Lerp(endSpinStart, endSpinTarget, endSpinStep);
                    bossObject.Position = targetPos;
                }

                if (state == State.SpinningFast)
                {
                    // Debris is thrown every 0.2 s with a fixed spread, unlike the widening spread
                    // of the standing volley.
                    garbageThrowStep += deltaTime;
                    if (garbageThrowStep >= 0.2f)
                    {
                        garbageThrowStep = 0;
                        Sprite sprBullet = new Sprite("Sprites\\garbage_headroid", 10, 12);
                        int r = RandomUtils.RNG.Next(4);
                        int r2 = RandomUtils.RNG.Next(2);
                        sprBullet.AddFrame(new Point(120 + r * 10, r2 * 12), 0.1f);

                        AudioPlayer.PlaySound("throwSmall");

                        EnemyBullet b = new EnemyBullet(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 10), sprBullet, 2 + (int)GameManager.Instance.Gamedata.Difficulty);
                        b.AffectedByGravity = true;
                        b.ApplySolidCollision = true;
                        b.DestroyOnSolidCollision = true;
                        b.MovementX = RandomUtils.GetFloat(-40, 40);
                        b.MovementY = RandomUtils.GetFloat(-130, -200);

                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b);
                    }

                    // Probes 8 px ahead in the direction of travel; a MovementX of zero probes to
                    // the left.
                    Rectangle checkRec = bossObject.MovedHitBox;
                    if (bossObject.MovementX > 0)
                        checkRec.X += 8;
                    else
                        checkRec.X -= 8;

                    CollisionResult col = new CollisionResult();
                    if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(checkRec, typeof(GarbageBlock), out col))
                    {
                        if (col.HitGameObject != null)
                            ((GarbageBlock)col.HitGameObject).DestroyBlock();
                            
                    }

                }
            }

            /// <summary>
            /// Clears the ±200 spin speed so the next pattern starts from rest.
            /// </summary>
            public override void Finished()
            {
                bossObject.MovementX = 0;
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
            }

            /// <summary>
            /// Runs when the spin-up animation ends: switches to the fast loop, starts reflecting
            /// shots and sends the boss at 200 toward the player's side. If GetPlayer returns null,
            /// MovementX is left unchanged.
            /// </summary>
            private void StartSpinFinished()
            {
                state = State.SpinningFast;
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Spin2);
                ((GarbageHeadroid)bossObject).SetSpinReflectShots(true);
                if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
                    if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X < bossObject.MovedHitBox.Center.X)
                        bossObject.MovementX = -200;
                    else
                        bossObject.MovementX = 200;
            }

            /// <summary>
            /// The wall's side is found by comparing rectangle centres. A wall on the left pushes
            /// the boss 2 px right and sets MovementX to 200; the nudge separates it from the wall
            /// before reversing.
            /// </summary>
            public override void OnHitWall(Rectangle hitRectangle)
            {
                if (hitRectangle.Center.X < bossObject.MovedHitBox.Center.X)
                {
                    bossObject.X += 2;
                    bossObject.MovementX = 200;
                }
                else
                {
                    bossObject.X -= 2;
                    bossObject.MovementX = -200;
                }
                bouncedAgainstWall++;
                // The first and second hits only bounce; the third moves to EndSpin.
                if (bouncedAgainstWall > 2)
                {
                    endSpinStart = bossObject.Position;
                    // Only the X moves toward the screen-area centre; Y stays where it is. The 10
                    // px subtracted is half the 20-pixel frame width.
                    endSpinTarget = GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Center.ToVector2();
                    endSpinTarget.Y = bossObject.Y;
                    endSpinTarget.X -= 10;
                    state = State.EndSpin;
                }
            }
        }

        /// <summary>
        /// A tall vertical jump; at the apex two blocks appear at the top edge of the screen area.
        /// </summary>
        public class Pattern_JumpTrashBlocks : Pattern
        {
            public Pattern_JumpTrashBlocks(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.JumpUp);
                bossObject.MovementY = -400;
            }

            bool blocks = false;
            public override void Update(float deltaTime)
            {

                // The flag limits the block drop to the first frame of the descent; later frames
                // neither respawn blocks nor reset the sprite.
                if (bossObject.MovementY > 0 && blocks == false)
                {
                    blocks = true;
                    ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Fall);

                    // Blocks sit 48 px left and 16 px right of the boss's centre, so their origins
                    // are 64 px apart.
                    GarbageBlock block = new GarbageBlock(new Vector2(bossObject.MovedHitBox.Center.X - 48, GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Y));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(block);

                    GarbageBlock block2 = new GarbageBlock(new Vector2(bossObject.MovedHitBox.Center.X + 16, GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Y));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(block2);
                }

            }

            public override void OnLanding(Rectangle hitRectangle)
            {
                
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                ((GarbageHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        /// <summary>
        /// A 0.8 s pause that keeps whatever sprite the previous pattern left; it has no Initialize
        /// of its own.
        /// </summary>
        public class Pattern_Wait : Pattern
        {
            float timeStep = 0;

            public Pattern_Wait(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Update(float deltaTime)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.8f)
                {
                    IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Selects sprites in SetSprite; the intro sprite has no entry here.
        /// </summary>
        public enum SpriteIndex
        {
            Stand,
            JumpUp,
            Fall,
            Shoot,
            Spin1,
            Spin2,
            Die
        }
    }
}

/*
 * Runs a boss fight as a looping state machine: dash left, dash right while dropping homing balls,
 * jump left, jump and dash right while dropping falling bullets, laugh, hide, then fly back and
 * forth dropping homing balls before falling back into the first pause. Update advances the timed
 * states each frame, while OnLanding and the sprite finish callbacks (LaughDone, HideDone, FlyEnd)
 * drive the transitions that wait for a landing or an animation. The shared timeStep field times
 * every pause and must be reset before each timed state starts. When health runs out, GetDestroyed
 * starts a defeat cutscene: land, show a textbox, leap off to the right, then hand control back
 * and enable the next boss screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GameObjects.Enemies;
using QuariNia.GuiObjects;

namespace QuariNia.GameObjects.Bosses
{
    public class LeakBotForm : EnemyBase
    {
        /// <summary>
        /// Starts at Pause1 because that member is 0, the default for an unassigned enum field, so
        /// the fight opens with a 0.4 second pause.
        /// </summary>
        private State state;
        private Sprite sprStand;
        private Sprite sprJump;
        private Sprite sprDash;
        private Sprite sprLaugh;
        private Sprite sprHide;
        private Sprite sprFlyAround;
        private Sprite sprFlyEnd;
        /// <summary>
        /// One seconds accumulator shared by Pause1 through Pause6 and JumpUpDashRight1; each state
        /// that times with it relies on the previous transition having set it back to zero.
        /// </summary>
        private float timeStep;
        /// <summary>
        /// minX and maxX bound the horizontal arena: maxX is the spawn X and minX lies 124 units to
        /// its left, and dashes, jumps and flying are clamped or turned around at these edges.
        /// </summary>
        private float minX;
        private float maxX;
        /// <summary>
        /// Ceiling of the Flying state, 96 units above the spawn Y; the boss rises until it reaches
        /// this height.
        /// </summary>
        private float minY;
        /// <summary>
        /// Counts homing balls dropped during the current DashRight1, capped at 3; dashBallStep is
        /// its timer and is reused as the bullet timer in JumpUpDashRight2.
        /// </summary>
        private int dashBalls;
        private float dashBallStep;
        /// <summary>
        /// false while flying left, true while flying right.
        /// </summary>
        private bool flyDirection;
        private int flyBalls;
        /// <summary>
        /// The initial values here are always replaced in the constructor, which picks the count
        /// and spawn interval by difficulty.
        /// </summary>
        private int maxFlyBalls = 3;
        private float flyBallStep;
        private float maxFlyBallStep = 0.15f;
        /// <summary>
        /// Set by OnLanding after the defeat jump, so the textbox waits until the boss itself has
        /// landed.
        /// </summary>
        private bool defeatedOnGround;

        /// <summary>
        /// Phases in fight order; the pause states are timed in Update, while JumpToLeft, Fall1,
        /// Fall2, Laughing, Hiding and FlyEnd end only through OnLanding or a sprite finish
        /// callback.
        /// </summary>
        public enum State
        {
            Pause1 = 0,
            DashLeft1,
            Pause2,
            DashRight1,
            Pause3,
            JumpToLeft,
            Pause4,
            JumpUpDashRight1,
            JumpUpDashRight2,
            Fall1,
            Pause5,
            Laughing,
            Pause6,
            Hiding,
            Flying,
            FlyEnd,
            Fall2,
            DefeatedGetToGround,
            Textbox,
            Escape,
            Done
        }

        /// <summary>
        /// Projectile that hovers in place for one second, then launches once toward the player's
        /// hitbox centre at 200 units per second. It can't be damaged and is removed once it leaves
        /// the view.
        /// </summary>
        public class LeakDashBall : EnemyBase
        {
            /// <summary>
            /// Countdown in seconds before launch; after it passes zero, the aiming branch in
            /// Update never runs again.
            /// </summary>
            private float startMoveStep = 1.0f;

            public LeakDashBall(Vector2 position)
                : base(position)
            {
                this.invulnerable = true;
                this.hitBox = new Rectangle(1, 1, 14, 14);
                // Damage grows with difficulty through the enum's integer value.
                this.damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
                this.deleteWhenOutsideView = true;

                this.sprite = new Sprite("Sprites\\leak_bot_form", 16, 16);
                this.sprite.AddFrame(new Point(0, 160), 0.1f);
                this.sprite.AddFrame(new Point(16, 160), 0.1f);
                this.sprite.AddFrame(new Point(32, 160), 0.1f);
                // After the three intro frames finish, the ball switches to a second four-frame
                // animation that returns to its middle frame at the end.
                this.sprite.SetActionOnFinished(Sprite2);
            }

            private void Sprite2()
            {
                this.sprite = new Sprite("Sprites\\leak_bot_form", 16, 16);
                this.sprite.AddFrame(new Point(48, 160), 0.1f);
                this.sprite.AddFrame(new Point(64, 160), 0.1f);
                this.sprite.AddFrame(new Point(80, 160), 0.1f);
                this.sprite.AddFrame(new Point(64, 160), 0.1f);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // The player is looked up only at the moment of launch, so the ball aims where the
                // player is then and keeps that heading afterwards; with no player it is given no
                // direction.
                if (this.startMoveStep > 0.0f)
                {
                    this.startMoveStep -= deltaTime;
                    if (this.startMoveStep <= 0.0f)
                    {
                        Player player = Utils.GetPlayer();
                        if (player != null)
                        {
                            // Normalising and scaling by 200 gives a fixed speed whatever the
                            // distance, e.g. an offset of (30, 40) becomes (120, 160).
                            Vector2 dir = player.MovedHitBox.Center.ToVector2() - this.MovedHitBox.Center.ToVector2();
                            dir.Normalize();
                            dir *= 200.0f;
                            this.currentMovement = dir;
                            AudioPlayer.PlaySound("leak_ball1");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 20 health and a reach of 124 units left of the spawn point; the arena limits come from
        /// the spawn position, so the boss must be placed at the right edge of its area.
        /// </summary>
        public LeakBotForm(Vector2 position) : base(position)
        {
            this.health = 20;
            this.damage = 4 + (int)GameManager.Instance.Gamedata.Difficulty;
            this.iFramesNumber = 8;

            this.CreateSprites();
            this.hitBox = new Rectangle(8, 11, 24, 29);
            this.applySolidCollision = true;

            this.maxX = this.X;
            this.minX = this.X - 124.0f;
            this.minY = this.Y - 96.0f;

            // Default for any difficulty not matched below: 4 fly balls one second apart. Harder
            // modes add more balls at shorter intervals, up to 7 balls 0.8 seconds apart on
            // GodBot.
            this.maxFlyBalls = 4;
            this.maxFlyBallStep = 1.0f;

            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                this.maxFlyBalls = 5;
                this.maxFlyBallStep = 0.94f;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                this.maxFlyBalls = 6;
                this.maxFlyBallStep = 0.89f;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                this.maxFlyBalls = 7;
                this.maxFlyBallStep = 0.8f;
            }
        }

        /// <summary>
        /// All body frames are 40x40 cells of one sheet. Each sprite is built once and kept,
        /// because GetHitByPlayer and the callbacks rely on comparing and reusing these same
        /// instances.
        /// </summary>
        private void CreateSprites()
        {
            this.sprStand = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprStand.AddFrame(new Point(0, 0), 0.1f);

            this.sprJump = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprJump.AddFrame(new Point(40, 0), 0.1f);

            this.sprLaugh = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprLaugh.AddFrame(new Point(80, 0), 0.1f);
            this.sprLaugh.AddFrame(new Point(120, 0), 0.1f);
            this.sprLaugh.AddFrame(new Point(0, 0), 0.1f);
            // The laugh plays once and its end moves the fight on, so Laughing has no timer of its
            // own.
            this.sprLaugh.SetActionOnFinished(this.LaughDone);

            this.sprDash = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprDash.AddFrame(new Point(0, 40), 0.1f);
            this.sprDash.AddFrame(new Point(40, 40), 0.1f);
            this.sprDash.AddFrame(new Point(80, 40), 0.1f);
            this.sprDash.AddFrame(new Point(120, 40), 0.1f);

            this.sprHide = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprHide.AddFrame(new Point(0, 80), 0.1f);
            this.sprHide.AddFrame(new Point(40, 80), 0.1f);
            this.sprHide.AddFrame(new Point(80, 80), 0.1f);
            this.sprHide.AddFrame(new Point(120, 80), 0.1f);
            this.sprHide.SetActionOnFinished(this.HideDone);

            this.sprFlyAround = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprFlyAround.AddFrame(new Point(0, 120), 0.1f);
            this.sprFlyAround.AddFrame(new Point(40, 120), 0.1f);
            this.sprFlyAround.AddFrame(new Point(80, 120), 0.1f);
            this.sprFlyAround.AddFrame(new Point(120, 120), 0.1f);

            // Plays the hide frames in reverse, starting from the first fly frame, to show the
            // boss reappearing before it falls.
            this.sprFlyEnd = new Sprite("Sprites\\leak_bot_form", 40, 40);
            this.sprFlyEnd.AddFrame(new Point(0, 120), 0.1f);
            this.sprFlyEnd.AddFrame(new Point(120, 80), 0.1f);
            this.sprFlyEnd.AddFrame(new Point(80, 80), 0.1f);
            this.sprFlyEnd.AddFrame(new Point(40, 80), 0.1f);
            this.sprFlyEnd.AddFrame(new Point(0, 80), 0.1f);
            this.sprFlyEnd.SetActionOnFinished(this.FlyEnd);

            this.sprite = this.sprStand;
        }

        /// <summary>
        /// While hiding or flying, the boss takes no damage and reflects whatever hit it. In every
        /// other pose it is vulnerable, including the laugh and the fly-end animation.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (this.sprite == this.sprHide || this.sprite == this.sprFlyAround)
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }
            else
            {
                // Weapon 1 always deals 10 damage here, whatever the passed value, so two such
                // hits empty the 20 health.
                if (weaponID == 1)
                    return base.GetHitByPlayer(10, weaponID, hittingObject);
                else
                    return base.GetHitByPlayer(damage, weaponID, hittingObject);
            }
        }

        /// <summary>
        /// Copies the remaining health to the map screen after each hit so the boss bar follows it.
        /// </summary>
        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            GameManager.Instance.CurrentMapScreen.BossHealth = this.health;
        }

        /// <summary>
        /// Replaces the usual destruction with a cutscene: the player is frozen and the boss is
        /// kept alive and launched up and to the right at (300, -300) under gravity.
        /// </summary>
        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");

            Player player = Utils.GetPlayer();
            if (player != null)
            {
                player.SetState(Player.State.Cutscene);
                player.CurrentMovement = Vector2.Zero;
            }

            this.state = State.DefeatedGetToGround;
            AudioPlayer.StopMusic();
            this.sprite = this.sprJump;
            this.affectedByGravity = true;
            this.currentMovement = new Vector2(300.0f, -300.0f);
        }

        /// <summary>
        /// Only one state's block runs per frame, except that Pause2 is tested with a separate if.
        /// It can therefore start counting in the same frame that DashLeft1 finishes.
        /// </summary>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (this.state == State.Pause1)
            {
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.4f)
                {
                    this.timeStep = 0.0f;
                    this.state = State.DashLeft1;
                    this.flipMode = SpriteEffects.None;
                    this.sprite = this.sprDash;
                    AudioPlayer.PlaySound("leak_dash");
                }
            }
            else if (this.state == State.DashLeft1)
            {
                // Speeds up by 10 units per frame until capped at 300 units per second; the gain
                // depends on frame rate, not deltaTime.
                if (this.MovementX > -300.0f)
                    this.MovementX -= 10.0f;
                else
                    this.MovementX = -300.0f;

                // The dash ends by snapping to minX, so overshooting in one frame never leaves the
                // boss outside the arena.
                if (this.X <= this.minX)
                {
                    this.MovementX = 0.0f;
                    this.X = this.minX;
                    this.sprite = this.sprStand;
                    this.state = State.Pause2;
                }
            }
            if (this.state == State.Pause2)
            {
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.2f)
                {
                    this.timeStep = 0.0f;
                    this.dashBalls = 0;
                    // Starting the ball timer at 0.08 makes the first ball drop after 0.12
                    // seconds, and the next two follow every 0.2 seconds.
                    this.dashBallStep = 0.08f;
                    this.state = State.DashRight1;
                    this.flipMode = SpriteEffects.FlipHorizontally;
                    this.sprite = this.sprDash;
                    AudioPlayer.PlaySound("leak_dash");
                }
            }
            else if (this.state == State.DashRight1)
            {
                if (this.MovementX < 300.0f)
                    this.MovementX += 10.0f;
                else
                    this.MovementX = 300.0f;

                if (this.dashBalls < 3)
                {
                    this.dashBallStep += deltaTime;
                    if (this.dashBallStep >= 0.2f)
                    {
                        this.dashBallStep = 0.0f;
                        this.dashBalls += 1;
                        LeakDashBall dashBall = new LeakDashBall(new Vector2(this.MovedHitBox.Center.X - 8.0f, Y + 26.0f));
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(dashBall);
                    }
                }

                // Reaching maxX ends the dash even if fewer than 3 balls have dropped.
                if (this.X >= this.maxX)
                {
                    this.MovementX = 0.0f;
                    this.X = this.maxX;
                    this.sprite = this.sprStand;
                    this.timeStep = 0.0f;
                    this.state = State.Pause3;
                }
            }
            else if (this.state == State.Pause3)
            {
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.8f)
                {
                    this.timeStep = 0.0f;
                    this.flipMode = SpriteEffects.None;
                    this.sprite = this.sprJump;
                    // The jump covers 0.8 seconds of flight...: gravity pulls it back down while
                    // it moves left at 174 units per second, and OnLanding moves it to Pause4.
                    this.affectedByGravity = true;
                    this.MovementY = -400.0f;
                    this.MovementX = -174.0f;
                    this.state = State.JumpToLeft;
                }
            }
            else if (this.state == State.JumpToLeft)
            {
                // Pins the boss at the left edge if the jump carries it past minX before landing.
                if (this.X < this.minX)
                {
                    this.X = this.minX;
                    this.MovementX = 0.0f;
                }
            }
            else if (this.state == State.Pause4)
            {
                this.timeStep += deltaTime;
                if (this.timeStep >= 0.4f)
                {
                    this.timeStep = 0.0f;
                    this.state = State.JumpUpDashRight1;
                    this.flipMode = SpriteEffects.FlipHorizontally;
                    this.sprite = this.sprJump;
                    this.MovementY = -300.0f;
                }
            }
            else if (this.state == State.JumpUpDashRight1)
            {
                // Waits until the jump has peaked and the boss has been falling for 0.1 seconds,
                // then turns gravity off so the dash stays at that height.
                if (this.MovementY > 0.0f)
                {
                    this.timeStep += deltaTime;
                    if (this.timeStep >= 0.1f)
                    {
                        this.affectedByGravity = false;
                        this.MovementY = 0.0f;
                        this.sprite = this.sprDash;
                        this.dashBallStep = 0.0f;
                        this.state = State.JumpUpDashRight2;
                        AudioPlayer.PlaySound("leak_dash");
                    }
                }
            }
            else if (this.state == State.JumpUpDashRight2)
            {
                if (this.MovementX < 300.0f)
                    this.MovementX += 10.0f;
                else
                    this.MovementX = 300.0f;

                // When the dash reaches maxX, gravity comes back and Fall1 waits for OnLanding.
                // The bullet code below still runs in this same frame.
                if (this.X >= this.maxX)
                {
                    this.MovementX = 0.0f;
                    this.X = this.maxX;
                    this.sprite = this.sprJump;
                    this.affectedByGravity = true;
                    this.timeStep = 0.0f;
                    this.state = State.Fall1;
                }

                // release ground balls
                this.dashBallStep += deltaTime;
                // Each 0.15 seconds of the air dash drops an 8x8 bullet from the boss centre; it
                // gets a small upward kick of 100 and then falls under gravity.
                if (this.dashBallStep >= 0.15f)
                {
                    this.dashBallStep = 0.0f;
                    Sprite sprite = new Sprite("Sprites\\leak_bot_form", 8, 8);
                    sprite.AddFrame(new Point(100, 164), 0.1f);
                    EnemyBullet bullet = new EnemyBullet(new Vector2(this.MovedHitBox.Center.X - 4, this.MovedHitBox.Center.Y - 4), sprite, 3 + (int)GameManager.Instance.Gamedata.Difficulty);
                    bullet.DeleteWhenOutsideView = true;
                    bullet.AffectedByGravity = true;
                    bullet.MovementY = -100.0f;
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                    AudioPlayer.PlaySound("enemy_bullet");
                }
            }
            else if (this.state == State.Pause5)
            {
                this.timeStep += deltaTime;
                // timeStep is not reset on leaving Pause5; LaughDone does that before Pause6
                // starts counting.
                if (this.timeStep >= 0.2f)
                {
                    this.flipMode = SpriteEffects.None;
                    this.sprite = this.sprLaugh;
                    AudioPlayer.PlaySound("leak_laugh");
                    this.state = State.Laughing;
                }
            }
            else if (this.state == State.Pause6)
            {
                this.timeStep += deltaTime;
                // The hide animation's finish calls HideDone, which starts Flying.
                if (this.timeStep >= 0.2f)
                {
                    this.sprite = this.sprHide;
                    this.state = State.Hiding;
                }
            }
            else if (this.state == State.Flying)
            {
                // Climbs at 20 units per second to minY. The flight ends only once the boss is at
                // that height and also at or past maxX.
                if (this.Y > this.minY)
                {
                    this.Y -= 20.0f * deltaTime;
                }
                else
                {
                    this.Y = this.minY;
                    if (this.X >= this.maxX)
                    {
                        this.MovementX = 0.0f;
                        this.sprite = this.sprFlyEnd;
                        this.state = State.FlyEnd;
                    }
                }
                if (this.flyDirection == false)
                {
                    // Turns around 16 units short of minX, speeding up by 4 units per frame to at
                    // most 240 units per second in each direction.
                    if (this.X > (this.minX + 16.0f))
                    {
                        if (this.MovementX > -240.0f)
                            this.MovementX -= 4.0f;
                    }
                    else
                    {
                        this.flyDirection = true;
                    }
                }
                else
                {
                    if (this.X < this.maxX)
                    {
                        if (this.MovementX < 240.0f)
                            this.MovementX += 4.0f;
                    }
                    else
                    {
                        // Cutting the speed to a third at the right edge makes the turn back to
                        // the left quicker.
                        this.MovementX /= 3.0f;
                        this.flyDirection = false;
                    }
                }

                // release dash balls
                if (this.flyBalls < this.maxFlyBalls)
                {
                    // Homing balls drop every maxFlyBallStep seconds until maxFlyBalls have
                    // dropped; both come from the difficulty chosen in the constructor.
                    this.flyBallStep += deltaTime;
                    if (this.flyBallStep >= this.maxFlyBallStep)
                    {
                        this.flyBallStep = 0.0f;
                        this.flyBalls += 1;
                        LeakDashBall dashBall = new LeakDashBall(new Vector2(this.MovedHitBox.Center.X - 8.0f, Y + 22.0f));
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(dashBall);
                    }
                }
            }
            else if (this.state == State.DefeatedGetToGround)
            {
                // During the cutscene the player still moves under physics but takes no input, so
                // a player in mid-air can finish falling.
                Player player = Utils.GetPlayer();
                if (player != null)
                    player.UpdateOnlyMovement(deltaTime);

                if (this.X > this.maxX)
                {
                    this.X = this.maxX;
                    this.MovementX = 0.0f;
                }

                // The textbox appears only when both the boss has landed and the player is on the
                // ground; with no player, only the boss landing is needed.
                if (player == null || player.IsOnGround)
                {
                    if (this.defeatedOnGround)
                    {
                        Textbox box = new Textbox("It's not over\nyet, you little\npiece of crap!\nTry to beat me\nnow! Gwahaha!", Textbox.Face.LEAK, Color.Violet, Textbox.BoxPosition.Upper, this.TextboxFinished);
                        GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(box);
                        this.state = State.Textbox;
                    }
                }
            }
            else if (this.state == State.Escape)
            {
                // X is no longer clamped here, so the escape leap carries the boss past maxX.
                // Going 32 units beyond it returns control to the player, opens the next boss
                // screen and removes this object.
                if (this.X > this.maxX + 32.0f)
                {
                    Player player = Utils.GetPlayer();
                    if (player != null)
                        player.SetState(Player.State.Controllable);

                    GameManager.Instance.CurrentMapScreen.EnableLastBossScreen();
                    this.state = State.Done;
                    this.delete = true;
                }
            }
        }

        /// <summary>
        /// Called by the textbox when it closes: starts the escape leap to the upper right.
        /// </summary>
        private void TextboxFinished()
        {
            this.currentMovement = new Vector2(300.0f, -200.0f);
            this.sprite = this.sprJump;
            this.state = State.Escape;
        }

        /// <summary>
        /// Runs when the reappear animation ends; the boss drops under gravity, and landing from
        /// Fall2 restarts the cycle at Pause1.
        /// </summary>
        private void FlyEnd()
        {
            this.sprite = this.sprJump;
            this.state = State.Fall2;
            this.affectedByGravity = true;
        }

        private void LaughDone()
        {
            this.sprite = this.sprStand;
            this.timeStep = 0.0f;
            this.state = State.Pause6;
        }

        /// <summary>
        /// Resets the direction and ball counters so every flying phase starts leftward with a full
        /// set of balls.
        /// </summary>
        private void HideDone()
        {
            this.sprite = this.sprFlyAround;
            this.flyDirection = false;
            this.affectedByGravity = false;
            this.flyBalls = 0;
            this.flyBallStep = 0.0f;
            this.state = State.Flying;
        }

        /// <summary>
        /// Every landing stands the boss up and stops horizontal motion; the current state then
        /// decides where the fight goes next.
        /// </summary>
        protected override void OnLanding(Rectangle hitSolid)
        {
            // The hitbox starts 11 units down and is 29 tall, so its bottom is 40 units below Y;
            // subtracting 40 puts it exactly on the surface.
            base.Y = hitSolid.Y - 40;
            AudioPlayer.PlaySound("landing");

            this.sprite = this.sprStand;
            this.MovementX = 0.0f;

            if (this.state == State.JumpToLeft)
                this.state = State.Pause4;
            else if (this.state == State.Fall1)
            {
                this.timeStep = 0.0f;
                this.state = State.Pause5;
            }
            else if (this.state == State.Fall2)
            {
                this.timeStep = 0.0f;
                this.state = State.Pause1;
            }
            else if (this.state == State.DefeatedGetToGround)
            {
                // Only marks the landing here; the textbox itself is created in Update once the
                // player has also landed.
                this.flipMode = SpriteEffects.None;
                this.defeatedOnGround = true;
                GameManager.Instance.CurrentMapScreen.HideBossBar();
            }
        }
    }
}

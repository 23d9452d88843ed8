/*
 * A boss encounter: an intro cutscene, a loop of four attacks in a fixed arena, and a timed
 * explosion sequence before the boss hands off to a fly-away object and deletes itself. Update
 * dispatches on State. The Appeared state hands off to UpdateAppearedMoves, which picks the attack
 * by moveIndex, and each attack ends by advancing moveIndex and returning to Disappear, where
 * GetPositionForAppear places the boss for the next one. The big-ball and bolt attacks are
 * advanced by sprite finish callbacks rather than by Update. The nested BigBall and FourWayBolt
 * are the projectiles those attacks add to the map's GameObjectManager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GuiObjects;
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;

namespace QuariNia.GameObjects.Bosses
{
    public class LeakMachine : EnemyBase
    {
        /// <summary>
        /// Intro states run once in order; Disappear, Disappeared, Appear and Appeared form the
        /// attack loop; SpawnBigBall and FourWayBolt have no Update branch and only hold the boss
        /// still while an animation plays to its finish callback; GettingDefeated is set by
        /// GetDestroyed.
        /// </summary>
        public enum State
        {
            IntroStart, IntroGetDark, IntroWait1, IntroAppear, IntroFillEnergy,
            Disappear, Disappeared, Appear, Appeared,
            SpawnBigBall, FourWayBolt, GettingDefeated
        }

        /// <summary>
        /// Heavy lobbed projectile, marked invulnerable, that falls under gravity, collides with
        /// solids and bursts into five small bullets where it lands.
        /// </summary>
        public class BigBall : EnemyBase
        {
            public BigBall(Vector2 position, Sprite spr)
                : base(position)
            {
                AudioPlayer.PlaySound("throw");
                invulnerable = true;
                sprite = spr;
                hitBox = new Rectangle(0, 0, 15, 15);
                applySolidCollision = true;
                affectedByGravity = true;
                // Damage grows with the difficulty enum's integer value, e.g. a value of 1 gives
                // 3.
                damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
            }

            /// <summary>
            /// Landing removes the ball and fans five bullets over the upper half: two horizontal
            /// at 250, one straight up at 250 (negative Y is up), and two diagonals at 200 per
            /// axis, all carrying the ball's damage and removed once outside the view.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("pop");

                delete = true;
                
                Sprite spr = new Sprite("Sprites\\leak_machine", 8, 8);
                spr.AddFrame(new Point(196, 4), 0.1f);

                // The +4 offset puts the 8x8 bullet near the middle of the 15x15 ball (15/2 - 8/2
                // = 3.5).
                EnemyBullet right = new EnemyBullet(new Vector2(position.X + 4, position.Y + 4), spr.Copy, damage);
                right.Invulnerable = true;
                right.DeleteWhenOutsideView = true;
                right.CurrentMovement = new Vector2(-250, 0);
                EnemyBullet upRight = new EnemyBullet(new Vector2(position.X + 4, position.Y + 4), spr.Copy, damage);
                upRight.Invulnerable = true;
                upRight.DeleteWhenOutsideView = true;
                upRight.CurrentMovement = new Vector2(-200, -200);
                EnemyBullet up = new EnemyBullet(new Vector2(position.X + 4, position.Y + 4), spr.Copy, damage);
                up.Invulnerable = true;
                up.DeleteWhenOutsideView = true;
                up.CurrentMovement = new Vector2(0, -250);
                EnemyBullet upLeft = new EnemyBullet(new Vector2(position.X + 4, position.Y + 4), spr.Copy, damage);
                upLeft.Invulnerable = true;
                upLeft.DeleteWhenOutsideView = true;
                upLeft.CurrentMovement = new Vector2(200, -200);
                EnemyBullet left = new EnemyBullet(new Vector2(position.X + 4, position.Y + 4), spr.Copy, damage);
                left.Invulnerable = true;
                left.DeleteWhenOutsideView = true;
                left.CurrentMovement = new Vector2(250, 0);

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(right);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(upRight);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(up);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(upLeft);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(left);
            }
        }

        /// <summary>
        /// Lightning bolt on a scripted path: it slides 48 pixels out from the boss, dashes toward
        /// a fixed middle point, then toward the player, then through the middle again and off
        /// screen, pausing between dashes. moveStep serves both as the slide's interpolation factor
        /// and as the timer for each later state.
        /// </summary>
        public class FourWayBolt : EnemyBase
        {
            public enum State { MoveToStartPos, Wait1, MoveThroughMiddle, Wait2, MoveToPlayer, Wait3, FinalMoveThroughMiddle }

            private Vector2 realStartPos;
            private Vector2 moveTo;
            private Vector2 middlePos;
            private float moveStep;

            /// <summary>
            /// Starts at MoveToStartPos, the enum's default value.
            /// </summary>
            private State state;

            public FourWayBolt(Vector2 position, Vector2 moveTo, Vector2 middlePos, Sprite spr)
                : base(position)
            {
                // Kept apart from position because position is overwritten every frame during the
                // slide.
                realStartPos = position;
                this.moveTo = moveTo;
                this.middlePos = middlePos;
                sprite = spr;
                damage = 4 + (int)GameManager.Instance.Gamedata.Difficulty;
                hitBox = new Rectangle(0, 0, 16, 16);
                invulnerable = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.MoveToStartPos)
                {
                    // The doubled rate makes the slide take 0.5 seconds; clamping moveStep to 1
                    // lands the bolt exactly on moveTo.
                    moveStep += deltaTime * 2;
                    if (moveStep >= 1)
                    {
                        state = State.Wait1;
                        moveStep = 1;
                    }
                    position = Vector2.Lerp(realStartPos, moveTo, moveStep);
                }
                else if (state == State.Wait1)
                {
                    // moveStep is not reset on entering Wait1, so counting from 1 to 1.3 makes
                    // this a 0.3 second pause.
                    moveStep += deltaTime;
                    if (moveStep >= 1.3f)
                    {
                        state = State.MoveThroughMiddle;
                        AudioPlayer.PlaySoundWhenNotPlaying("hit_lightning");
                        // The direction is fixed when the dash starts; at 200 per second for 0.8
                        // seconds the bolt covers about 160 pixels.
                        Vector2 dir = (middlePos - position);
                        dir.Normalize();
                        dir *= 200;
                        moveStep = 0;
                        currentMovement = dir;
                    }
                }
                else if (state == State.MoveThroughMiddle)
                {
                    moveStep += deltaTime;
                    if (moveStep >= 0.8f)
                    {
                        currentMovement = Vector2.Zero;
                        state = State.Wait2;
                    }
                }
                else if (state == State.Wait2)
                {
                    // Continues from 0.8, so this pause lasts 0.5 seconds; Wait3 below works the
                    // same way.
                    moveStep += deltaTime;
                    if (moveStep >= 1.3f)
                    {
                        state = State.MoveToPlayer;
                        AudioPlayer.PlaySoundWhenNotPlaying("hit_lightning");
                        Player p = Utils.GetPlayer();

                        // With no player the state still advances but moveStep is not reset, so
                        // MoveToPlayer ends on the next update with the bolt standing still.
                        if (p != null)
                        {
                            // Aims hitbox centre to hitbox centre, so the bolt heads at the
                            // player's body rather than a corner.
                            Vector2 dir = (p.MovedHitBox.Center.ToVector2() - MovedHitBox.Center.ToVector2());
                            dir.Normalize();
                            dir *= 200;
                            moveStep = 0;
                            currentMovement = dir;
                        }
                    }
                }
                else if (state == State.MoveToPlayer)
                {
                    moveStep += deltaTime;
                    if (moveStep >= 0.8f)
                    {
                        currentMovement = Vector2.Zero;
                        state = State.Wait3;
                    }
                }
                else if (state == State.Wait3)
                {
                    moveStep += deltaTime;
                    if (moveStep >= 1.3f)
                    {
                        state = State.FinalMoveThroughMiddle;
                        AudioPlayer.PlaySoundWhenNotPlaying("hit_lightning");
                        Vector2 dir = (middlePos - position);
                        dir.Normalize();
                        dir *= 250;
                        // FinalMoveThroughMiddle has no branch of its own: the bolt keeps this
                        // velocity until the out-of-view check removes it.
                        deleteWhenOutsideView = true;
                        moveStep = 0;
                        currentMovement = dir;
                    }
                }
            }
        }

        /// <summary>
        /// Main boss state; defaults to IntroStart.
        /// </summary>
        private State state;

        private Sprite sprNormal;
        private Sprite sprBigBallSpawn;
        private Sprite sprBigBallDone;
        private Sprite sprFourWayBolt;
        private Sprite sprBulletSmall;
        private Sprite sprBulletBig;
        private Sprite sprBolt;

        /// <summary>
        /// Fade level passed to Draw; ramped by the intro and by the disappear and appear states.
        /// </summary>
        private float alpha;
        /// <summary>
        /// Timer shared by every state; states zero it as they hand over, and GetPositionForAppear
        /// may set it negative to stretch the next hidden pause.
        /// </summary>
        private float timeStep;
        /// <summary>
        /// Selects the attack run by UpdateAppearedMoves and where GetPositionForAppear places the
        /// boss; cycles 0, 1, 2, 3, then back to 0.
        /// </summary>
        private int moveIndex;

        /// <summary>
        /// World-space bounds for the boss's top-left position in the arena; the horizontal span is
        /// 112 pixels.
        /// </summary>
        private const int minX = 1600;
        private const int minY = 544;
        private const int maxX = 1712;
        private const int maxY = 624;

        /// <summary>
        /// Contact damage restored on each Appear, since damage is zeroed while hidden.
        /// </summary>
        private int myDamage;

        /// <summary>
        /// True when the moveIndex 2 sweep goes left to right.
        /// </summary>
        private bool flyDirection;
        /// <summary>
        /// False only until the first moveIndex 0 placement; that placement gets no extra delay.
        /// </summary>
        private bool firstTime;

        /// <summary>
        /// Counts explosion ticks in the defeat sequence; particular counts trigger flashes, light
        /// changes and the final removal.
        /// </summary>
        private int explodes;

        public LeakMachine(Vector2 position)
            : base(position)
        {
            // 40 health maps onto a 20-segment boss bar through DoDamage's health/2.
            health = 40;
            myDamage = 4 + (int)GameManager.Instance.Gamedata.Difficulty;
            iFramesNumber = 2;
            hitBox = new Rectangle(11, 6, 42, 53);

            CreateSprites();

            // Freezes the player for the intro; control returns at the end of IntroFillEnergy.
            if (Utils.GetPlayer() != null)
            {
                Utils.GetPlayer().SetState(Player.State.Cutscene);
                Utils.GetPlayer().MovementX = 0;
            }
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // Weapon ID 6 passes 20 to the base hit logic, whatever damage came in.
            if (weaponID == 6)
                return base.GetHitByPlayer(20, weaponID, hittingObject);
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        /// <summary>
        /// Does not remove the boss: it switches to GettingDefeated so Update can play the
        /// explosion sequence, and puts the player back into a cutscene for it.
        /// </summary>
        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");
            Player p = Utils.GetPlayer();
            if (p != null)
            {
                p.SetState(Player.State.Cutscene);
                p.CurrentMovement = Vector2.Zero;
            }
            state = State.GettingDefeated;
            currentMovement = Vector2.Zero;
            AudioPlayer.StopMusic();
        }

        /// <summary>
        /// All sprites come from one sheet; the two attack animations call BigBallSpawn and
        /// ShootFourWayBolts when they finish, which is what advances those attacks.
        /// </summary>
        private void CreateSprites()
        {
            sprNormal = new Sprite("Sprites\\leak_machine", 64, 64);
            sprNormal.AddFrame(new Point(0, 0), 0.1f);

            sprBigBallSpawn = new Sprite("Sprites\\leak_machine", 64, 64);
            sprBigBallSpawn.AddFrame(new Point(64, 0), 0.1f);
            sprBigBallSpawn.AddFrame(new Point(128, 0), 0.1f);
            sprBigBallSpawn.SetActionOnFinished(BigBallSpawn);

            sprBigBallDone = new Sprite("Sprites\\leak_machine", 64, 64);
            sprBigBallDone.AddFrame(new Point(64, 0), 0.1f);
            sprBigBallDone.AddFrame(new Point(0, 0), 0.1f);
            sprBigBallDone.SetActionOnFinished(BigBallDone);

            // Plays 0.05 + 0.05 + 0.05 + 0.1 = 0.25 seconds before the bolts fire.
            sprFourWayBolt = new Sprite("Sprites\\leak_machine", 64, 64);
            sprFourWayBolt.AddFrame(new Point(0, 64), 0.05f);
            sprFourWayBolt.AddFrame(new Point(64, 64), 0.05f);
            sprFourWayBolt.AddFrame(new Point(128, 64), 0.05f);
            sprFourWayBolt.AddFrame(new Point(64, 64), 0.1f);
            sprFourWayBolt.SetActionOnFinished(ShootFourWayBolts);

            sprBulletSmall = new Sprite("Sprites\\leak_machine", 8, 8);
            sprBulletSmall.AddFrame(new Point(196, 4), 0.1f);

            sprBulletBig = new Sprite("Sprites\\leak_machine", 15, 15);
            sprBulletBig.AddFrame(new Point(193, 113), 0.1f);

            sprBolt = new Sprite("Sprites\\leak_machine", 16, 16);
            sprBolt.AddFrame(new Point(192, 16), 0.1f);
            sprBolt.AddFrame(new Point(192, 32), 0.1f);
            sprBolt.AddFrame(new Point(192, 48), 0.1f);
            sprBolt.AddFrame(new Point(192, 64), 0.1f);
            sprBolt.AddFrame(new Point(192, 80), 0.1f);
            sprBolt.AddFrame(new Point(192, 96), 0.1f);

            sprite = sprNormal;
            // Hidden until IntroGetDark finishes, even though alpha already starts at 0.
            invisible = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible && sprite != null)
                sprite.Draw(spriteBatch, position, flipMode, alpha);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.IntroStart)
            {
                // IntroGetDark below waits for DarknessAlpha to reach 1 before the boss is shown.
                GameManager.Instance.CurrentMapScreen.SetDarkness(MapScreen.DarknessMode.StayDark);
                state = State.IntroGetDark;
            }
            else if (state == State.IntroGetDark)
            {
                Player p = Utils.GetPlayer();
                if (p != null)
                {
                    // Steps only the player's movement while they are in the cutscene state, so
                    // they settle on the ground before the intro continues.
                    p.UpdateOnlyMovement(deltaTime);
                    if (p.IsOnGround)
                    {
                        p.SetSprite(Player.SpriteIndex.Stand);
                        if (GameManager.Instance.CurrentMapScreen.DarknessAlpha >= 1.0f)
                        {
                            state = State.IntroWait1;
                            // Drawable from here, but alpha is still 0 until IntroAppear fades it
                            // in.
                            invisible = false;
                            AudioPlayer.PlaySound("leak_laugh");
                        }
                    }
                }
            }
            else if (state == State.IntroWait1)
            {
                timeStep += deltaTime;
                if (timeStep >= 1)
                {
                    AudioPlayer.PlayMusicTwoParts("boss_part1", "boss_part2", 6);
                    state = State.IntroAppear;
                }
            }
            else if (state == State.IntroAppear)
            {
                // Fades in over one second, slower than the 3x fades in the attack loop.
                alpha += deltaTime * 1.0f;
                if (alpha >= 1)
                {
                    alpha = 1;
                    GameManager.Instance.CurrentMapScreen.SetBossBar(new Point(72, 20));
                    timeStep = 0;
                    state = State.IntroFillEnergy;
                }
            }
            else if (state == State.IntroFillEnergy)
            {
                // Fills one bar segment every 0.1 seconds; the check after incrementing stops at
                // 20 segments, about two seconds.
                timeStep += deltaTime;
                if (timeStep >= 0.10f)
                {
                    timeStep = 0;
                    AudioPlayer.PlaySound("health");
                    GameManager.Instance.CurrentMapScreen.BossHealth++;
                    if (GameManager.Instance.CurrentMapScreen.BossHealth > 19)
                    {
                        state = State.Disappear;
                        // Control is handed back just as the boss begins its first disappearance.
                        GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Controllable);
                    }
                }
            }
            else if (state == State.Disappear)
            {
                alpha -= deltaTime * 3.0f;
                if (alpha <= 0)
                {
                    alpha = 0;
                    // While hidden the boss is invulnerable, deals no contact damage and has
                    // homing disabled.
                    disableHoming = true;
                    invulnerable = true;
                    damage = 0;
                    // timeStep must be zeroed before GetPositionForAppear, which may overwrite it
                    // with a negative delay.
                    timeStep = 0;
                    position = GetPositionForAppear();
                    state = State.Disappeared;
                }
            }
            else if (state == State.Disappeared)
            {
                timeStep += deltaTime;
                // Normally 1.5 seconds hidden; a negative start lengthens it, e.g. -3.5 on Easy
                // gives 5 seconds.
                if (timeStep >= 1.5f)
                {
                    timeStep = 0;
                    state = State.Appear;
                }
            }
            else if (state == State.Appear)
            {
                alpha += deltaTime * 3.0f;
                if (alpha >= 1)
                {
                    alpha = 1;
                    damage = myDamage;
                    disableHoming = false;
                    invulnerable = false;
                    timeStep = 0;
                    state = State.Appeared;
                }
            }
            else if (state == State.Appeared)
            {
                UpdateAppearedMoves(deltaTime);
            }
            else if (state == State.GettingDefeated)
            {
                // The player keeps only movement updates while the sequence plays.
                UpdateGetDefeated(deltaTime);

                Player p = Utils.GetPlayer();
                if (p != null)
                    p.UpdateOnlyMovement(deltaTime);
            }
        }

        private void UpdateGetDefeated(float deltaTime)
        {
            timeStep += deltaTime;
            // Every 0.15 seconds two explosions go off at random spots in a 48x48 area from the
            // boss's top-left, so 30 ticks take about 4.5 seconds.
            if (timeStep >= 0.15f)
            {
                timeStep = 0;
                StandardExplode(RandomUtils.GetVector2(position.X, position.X + 48, position.Y, position.Y + 48), false);
                StandardExplode2(RandomUtils.GetVector2(position.X, position.X + 48, position.Y, position.Y + 48), true);
                explodes++;
                if (explodes == 5 || explodes == 14 || explodes == 20)
                {
                    AudioPlayer.PlaySound("lightning");
                    ScreenFlash light1 = new ScreenFlash(0, 0.5f, 5, 0.2f, Color.White);
                    GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(light1);
                }
                if (explodes == 10)
                    GameManager.Instance.CurrentMapScreen.SetDarkness(MapScreen.DarknessMode.Off);
                if (explodes == 25)
                {
                    AudioPlayer.PlaySound("lightning");
                    ScreenFlash light1 = new ScreenFlash(0, 1.0f, 5, 0.4f, Color.White);
                    GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(light1);
                }

                // Alternating 1-pixel nudges shake the boss in place.
                if (explodes % 2 == 0)
                    X -= 1;
                else
                    X += 1;
                // Final tick: a defeat burst centred on the hitbox (-8, -10 centres the 16x20
                // frames), a fly-away object spawned, and the boss deleted.
                if (explodes == 30)
                {
                    Sprite expLeak = new Sprite("Sprites\\boss_defeat", 16, 20);
                    expLeak.AddFrame(new Point(0,100), 0.1f);
                    expLeak.AddFrame(new Point(16,100), 0.1f);
                    expLeak.AddFrame(new Point(32,100), 0.1f);
                    expLeak.AddFrame(new Point(48,100), 0.1f);
                    Utils.BotDefeatExplosion(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 10), expLeak);
                    AudioPlayer.PlaySound("player_die");
                    LeakFlyAway flyAway = new LeakFlyAway(new Vector2(MovedHitBox.Center.X - 13, MovedHitBox.Center.Y - 15));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyAway);
                    delete = true;
                }
            }
        }

        private void UpdateAppearedMoves(float deltaTime)
        {

            // Attack 0: sweep right at 300 pixels per second across the 112-pixel span (about 0.37
            // s), dropping a pair of arcing bullets every 0.1 s, so roughly three volleys.
            if (moveIndex == 0)
            {
                if (X < maxX - 1)
                {
                    X += 300 * deltaTime;
                    timeStep += deltaTime;
                    if (timeStep >= 0.10f)
                    {
                        timeStep = 0;
                        ShootBulletAt(5, 16);
                        ShootBulletAt(53, 16);
                        AudioPlayer.PlaySound("enemy_bullet");
                    }
                }
                else
                {
                    moveIndex = 1;
                    state = State.Disappear;
                }
            }
            else if (moveIndex == 1)
            {
                // Attack 1: a 0.2 s pause, then the ball animation; the boss stays in SpawnBigBall
                // until that animation's callbacks move it on.
                timeStep += deltaTime;
                if (timeStep >= 0.2f)
                {
                    sprBigBallSpawn.Reset();
                    sprite = sprBigBallSpawn;
                    state = State.SpawnBigBall;
                }
            }
            else if (moveIndex == 2)
            {
                // Attack 2: sweep along the bottom row at 300 pixels per second in the direction
                // GetPositionForAppear chose.
                if (flyDirection)
                {
                    if (X < maxX - 1)
                        X += 300 * deltaTime;
                    else
                    {
                        moveIndex = 3;
                        state = State.Disappear;
                    }
                }
                else
                {
                    if (X > minX + 1)
                        X -= 300 * deltaTime;
                    else
                    {
                        moveIndex = 3;
                        state = State.Disappear;
                    }
                }
            }
            else if (moveIndex == 3)
            {
                // Attack 3: a 0.5 s pause at the centre position (1656, 576), then the bolt
                // animation, which ShootFourWayBolts ends.
                timeStep += deltaTime;
                if (timeStep >= 0.5f)
                {
                    sprFourWayBolt.Reset();
                    sprite = sprFourWayBolt;
                    state = State.FourWayBolt;
                }
            }
        }

        private void ShootBulletAt(int x, int y)
        {
            // Offsets are from the boss's top-left; these bullets deal one less than contact
            // damage and start upward at 150 so gravity arcs them back down.
            EnemyBullet bullet = new EnemyBullet(new Vector2(position.X + x, position.Y + y), sprBulletSmall.Copy, myDamage - 1);
            bullet.AffectedByGravity = true;
            bullet.Invulnerable = true;
            bullet.DeleteWhenOutsideView = true;
            bullet.MovementY = -150.0f;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
        }

        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);

            // Keeps the boss bar in step with health at half scale, e.g. 40 health shows 20
            // segments and 15 shows 7 (integer division).
            GameManager.Instance.CurrentMapScreen.BossHealth = health/2;
        }

        private Vector2 GetPositionForAppear()
        {
            // Only the moveIndex 0 placement adds a delay, by setting timeStep negative so the
            // Disappeared wait lasts 1.5 s plus that amount: 2.5, 3, 4 or 5 seconds from GodBot to
            // Easy; any other difficulty keeps 1.5.
            if (moveIndex == 0)
            {
                if (firstTime)
                {
                    if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
                        timeStep = -1.0f;
                    else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
                        timeStep = -1.5f;
                    else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
                        timeStep = -2.5f;
                    else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Easy)
                        timeStep = -3.5f;
                }
                else
                {
                    // The first placement, right after the intro, skips the delay.
                    firstTime = true;
                }

                return new Vector2(minX, minY);
            }
            else if (moveIndex == 1)
            {
                // Left, centre (x 1656) or right of the top row with equal odds.
                int rand = RandomUtils.RNG.Next(3);

                if (rand == 0)
                    return new Vector2(minX, minY);
                if (rand == 1)
                    return new Vector2(minX + (maxX-minX)/2, minY);
                else
                    return new Vector2(maxX, minY);
            }
            else if (moveIndex == 2)
            {
                // One-in-three chance to start bottom-left and fly right; otherwise start
                // bottom-right and fly left.
                if (RandomUtils.RNG.Next(3) == 0)
                {
                    flyDirection = true;
                    return new Vector2(minX, maxY);
                }
                else
                {
                    flyDirection = false;
                    return new Vector2(maxX, maxY);
                }
            }
            else if (moveIndex == 3)
                return new Vector2(minX + (maxX - minX)/2, minY + 32);
            
            // Fallback for any other moveIndex.
            return new Vector2(minX, minY);
        }

        private void BigBallSpawn()
        {
            // The ball drops from just below the boss's hitbox, which ends at y + 59.
            BigBall ball = new BigBall(new Vector2(X + 24, Y + 61), sprBulletBig.Copy);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ball);
            // Switching to the return animation chains the next callback, BigBallDone.
            sprBigBallDone.Reset();
            sprite = sprBigBallDone;
        }

        private void BigBallDone()
        {
            sprite = sprNormal;
            // If defeat began during the animation, the attack loop is not resumed; the sprite is
            // still set back to normal first.
            if (state == State.GettingDefeated)
                return;
            moveIndex = 2;
            state = State.Disappear;
        }

        private void ShootFourWayBolts()
        {
            sprite = sprNormal;
            if (state == State.GettingDefeated)
                return;

            AudioPlayer.PlaySound("hit_lightning");

            // Fixed world point that every bolt dashes toward on its first and last runs.
            Vector2 realMiddlePos = new Vector2(1688, 616);
            // Left and right bolts slide 48 pixels outward from the sides; bUp and bDown both
            // start under the boss at different x and slide 48 pixels down.
            FourWayBolt bLeft = new FourWayBolt(new Vector2(X - 6, Y + 35), new Vector2(X - 6 - 48, Y + 35), realMiddlePos, sprBolt.Copy);
            FourWayBolt bRight = new FourWayBolt(new Vector2(X + 53, Y + 35), new Vector2(X + 53 + 48, Y + 35), realMiddlePos, sprBolt.Copy);
            FourWayBolt bUp = new FourWayBolt(new Vector2(X + 8, Y + 50), new Vector2(X + 8, Y + 50 + 48), realMiddlePos, sprBolt.Copy);
            FourWayBolt bDown = new FourWayBolt(new Vector2(X + 40, Y + 50), new Vector2(X + 40, Y + 50 + 48), realMiddlePos, sprBolt.Copy);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bLeft);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bRight);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bUp);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bDown);
            

            // Wraps back to the first attack.
            moveIndex = 0;
            state = State.Disappear;
        }
    }
}

/*
 * Runs a mini boss made of a tall solid column with a face that slides up and down inside it,
 * driven by a state machine in Update. The face bobs while a countdown runs, then plays a shooting
 * animation whose finish callback, ShootStay, starts a fan of eight bullets. It then bobs again,
 * pulls the player rightward for a random time, and loops back. Only hits that land on the face
 * rectangle reach the base damage handling; other hits are reflected. GetDestroyed replaces the
 * normal death with timed rounds of explosions before the object is flagged for deletion, and
 * several states reuse moveTime and shotsFired as their timers and counters.
 */
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.MiniBosses
{
    public class CrazyColumn : EnemyBase
    {
        /// <summary>
        /// The cycle runs Moving1, StartShooting, Shooting, Moving2, Suction, then back to Moving1;
        /// GetDefeated is entered only from GetDestroyed. Moving1 is the default value, so a new
        /// column starts by bobbing.
        /// </summary>
        public enum State
        {
            Moving1,
            StartShooting,
            Shooting,
            Moving2,
            Suction,
            GetDefeated
        }

        private CrazyColumn.State state;

        private Sprite spriteFace;
        private Sprite sprFaceBody;
        private Sprite sprFaceIdle;
        private Sprite sprFaceShoot;
        private Sprite sprFaceShootStay;
        private Sprite sprFaceSuction;
        private Sprite sprShot;
        private Sprite sprSuctionBubbles;
        private Sprite sprEyesClosed;

        /// <summary>
        /// True while the face moves down, with faceOffset growing; it starts false, so the face
        /// first rises from 16 toward 0.
        /// </summary>
        private bool moveDirection;
        /// <summary>
        /// Vertical offset of the face from the column top. Movement clamps it to 0..80, and 80
        /// plus the 28 px face height gives 108, which stays inside the 112 px column.
        /// </summary>
        private float faceOffset = 16f;
        /// <summary>
        /// Counts down in the moving and Suction states but counts up in Shooting and GetDefeated;
        /// each transition resets it for the next state.
        /// </summary>
        private float moveTime = 3f;
        /// <summary>
        /// Face speed in pixels per second; it only ever rises, to 60 or 70, as health drops.
        /// </summary>
        private float moveSpeed = 50f;
        /// <summary>
        /// Holds the bullets fired in the current volley, and in GetDefeated the number of
        /// explosion rounds spawned.
        /// </summary>
        private int shotsFired;

        public CrazyColumn(Vector2 position) : base(position)
        {
            // The column sprite and hitBox cover the whole 48x112 column, but GetHitByPlayer lets
            // only hits on the 48x28 face through.
            this.sprite = new Sprite("Sprites\\mini_boss_crazy_column", 48, 112);
            this.sprite.AddFrame(default(Point), 0.1f);
            this.sprFaceBody = new Sprite("Sprites\\mini_boss_crazy_column", 48, 28);
            this.sprFaceBody.AddFrame(new Point(48, 0), 0.1f);
            this.sprFaceIdle = new Sprite("Sprites\\mini_boss_crazy_column", 16, 28);
            this.sprFaceIdle.AddFrame(new Point(48, 28), 0.1f);
            this.sprFaceShoot = new Sprite("Sprites\\mini_boss_crazy_column", 16, 28);
            this.sprFaceShoot.AddFrame(new Point(64, 28), 0.1f);
            this.sprFaceShoot.AddFrame(new Point(80, 28), 0.3f);
            this.sprFaceShoot.AddFrame(new Point(48, 56), 0.1f);
            this.sprFaceShoot.AddFrame(new Point(64, 56), 0.1f);
            // Update has no branch for StartShooting, so this callback at the end of the shoot
            // animation is the only way into Shooting.
            this.sprFaceShoot.SetActionOnFinished(new System.Action(this.ShootStay));
            this.sprFaceShootStay = new Sprite("Sprites\\mini_boss_crazy_column", 16, 28);
            this.sprFaceShootStay.AddFrame(new Point(80, 56), 0.1f);
            this.sprFaceSuction = new Sprite("Sprites\\mini_boss_crazy_column", 16, 28);
            this.sprFaceSuction.AddFrame(new Point(48, 84), 0.2f);
            this.sprFaceSuction.AddFrame(new Point(64, 84), 0.15f);
            this.sprShot = new Sprite("Sprites\\mini_boss_crazy_column", 8, 8);
            this.sprShot.AddFrame(new Point(80, 84), 0.1f);
            this.sprShot.AddFrame(new Point(88, 84), 0.1f);
            this.sprSuctionBubbles = new Sprite("Sprites\\suction", 16, 8);
            this.sprSuctionBubbles.AddFrame(new Point(0, 0), 0.1f);
            this.sprSuctionBubbles.AddFrame(new Point(0, 8), 0.1f);
            this.sprSuctionBubbles.AddFrame(new Point(0, 16), 0.1f);
            this.sprEyesClosed = new Sprite("Sprites\\mini_boss_crazy_column", 16, 28);
            this.sprEyesClosed.AddFrame(new Point(80, 28), 0.1f);
            this.spriteFace = this.sprFaceIdle;
            this.health = 17;
            this.iFramesNumber = 2;
            this.hitBox = new Rectangle(0, 0, 48, 112);
            this.isSolid = true;
        }

        /// <summary>
        /// Draws the column first, then the face body and current face at faceOffset (skipped while
        /// invisible), and during Suction the bubbles on top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (this.sprite != null)
            {
                this.sprite.Draw(spriteBatch, this.position, SpriteEffects.None);
            }
            if (!this.invisible)
            {
                this.sprFaceBody.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + this.faceOffset), SpriteEffects.None);
                this.spriteFace.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + this.faceOffset), SpriteEffects.None);
            }
            if (this.state == CrazyColumn.State.Suction)
            {
                // The bubbles sit 16 px left of the column and 19 px below the face top, at
                // whole-pixel coordinates.
                this.sprSuctionBubbles.Draw(spriteBatch, new Vector2((int)this.position.X - 16, (int)(this.position.Y + this.faceOffset + 19f)), SpriteEffects.None);
            }
        }

        /// <summary>
        /// Builds the face rectangle at the current faceOffset. A hit that overlaps it goes to the
        /// base damage handling; any other hit while alive is reflected back and counts as no hit.
        /// A null hitting object or zero health returns false.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (this.health > 0 && hittingObject != null)
            {
                if (new Rectangle((int)this.position.X, (int)(this.position.Y + this.faceOffset), 48, 28).Intersects(hittingObject.MovedHitBox))
                {
                    return base.GetHitByPlayer(damage, weaponID, hittingObject);
                }
                hittingObject.GetReflected();
            }
            return false;
        }

        public override void Update(float deltaTime)
        {
            // A deleted column does nothing more, not even the base update.
            if (this.delete)
            {
                return;
            }
            base.Update(deltaTime);
            if (this.spriteFace != null)
            {
                // Only the face sprite is advanced here; the suction bubbles are advanced in the
                // Suction branch.
                this.spriteFace.Update(deltaTime, this.animationSpeed);
            }
            if (this.state == CrazyColumn.State.Moving1 || this.state == CrazyColumn.State.Moving2)
            {
                // While time is left the face bounces between 0 and 80. For example, at speed 50
                // with 1/60 s frames it moves about 0.83 px per frame, and reaching a limit clamps
                // it and reverses direction.
                this.moveTime -= deltaTime;
                if (this.moveTime > 0f)
                {
                    if (this.moveDirection)
                    {
                        this.faceOffset += deltaTime * this.moveSpeed;
                        if (this.faceOffset >= 80f)
                        {
                            this.faceOffset = 80f;
                            this.moveDirection = false;
                            return;
                        }
                    }
                    else
                    {
                        this.faceOffset -= deltaTime * this.moveSpeed;
                        if (this.faceOffset <= 0f)
                        {
                            this.faceOffset = 0f;
                            this.moveDirection = true;
                            return;
                        }
                    }
                }
                else if (this.state == CrazyColumn.State.Moving1)
                {
                    // When Moving1 runs out, the shoot animation starts; its finish callback, not
                    // this method, moves on to Shooting.
                    this.spriteFace = this.sprFaceShoot;
                    this.state = CrazyColumn.State.StartShooting;
                    return;
                }
                else
                {
                    if (this.state == CrazyColumn.State.Moving2)
                    {
                        // When Moving2 runs out, suction starts and lasts 2.5 s plus
                        // RandomUtils.GetFloat(2f).
                        this.moveTime = 2.5f + RandomUtils.GetFloat(2f);
                        this.spriteFace = this.sprFaceSuction;
                        this.state = CrazyColumn.State.Suction;
                    }
                    return;
                }
            }
            else if (this.state == CrazyColumn.State.Shooting)
            {
                // ShootStay sets moveTime to 0.2, so the first shot comes 0.04 s later and each
                // following shot 0.24 s apart; eight shots take about 1.72 s.
                this.moveTime += deltaTime;
                if (this.moveTime >= 0.24f)
                {
                    this.moveTime = 0f;
                    AudioPlayer.PlaySound("enemy_bullet");
                    this.SpawnShot();
                    // SpawnShot runs before this increment, so it sees 0 through 7 and picks one
                    // fan direction per shot.
                    this.shotsFired++;
                    if (this.shotsFired >= 8)
                    {
                        this.moveTime = 2f + RandomUtils.GetFloat(2f);
                        this.spriteFace = this.sprFaceIdle;
                        // The thresholds are checked in order, so the lower one wins: health 10
                        // gives 60, and health 4 passes both and ends at 70. Above 11 the speed is
                        // left unchanged.
                        if (this.health < 12)
                        {
                            this.moveSpeed = 60f;
                        }
                        if (this.health < 5)
                        {
                            this.moveSpeed = 70f;
                        }
                        this.state = CrazyColumn.State.Moving2;
                        return;
                    }
                }
            }
            else if (this.state == CrazyColumn.State.Suction)
            {
                this.sprSuctionBubbles.Update(deltaTime, 1f);
                // Probes 2 px to the right of the player's hitbox. Only if that spot is free of
                // solids is the player pulled right at 60 px per second, so the pull stops at
                // solids.
                Rectangle movedHitBox = GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox;
                movedHitBox.X += 2;
                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(movedHitBox, null))
                {
                    GameManager.Instance.CurrentMapScreen.GetPlayer().X += 60f * deltaTime;
                }
                // When suction ends, the speed thresholds are checked again, and bobbing restarts
                // in Moving1 for 2 s plus a random amount.
                this.moveTime -= deltaTime;
                if (this.moveTime <= 0f)
                {
                    if (this.health < 12)
                    {
                        this.moveSpeed = 60f;
                    }
                    if (this.health < 5)
                    {
                        this.moveSpeed = 70f;
                    }
                    this.moveTime = 2f + RandomUtils.GetFloat(2f);
                    this.spriteFace = this.sprFaceIdle;
                    this.state = CrazyColumn.State.Moving1;
                    return;
                }
            }
            else if (this.state == CrazyColumn.State.GetDefeated)
            {
                // GetDestroyed leaves moveTime at 0.2, so the first round fires on the next update
                // and later rounds every 0.1 s. Counts 1 to 27 each spawn a round, and on the 28th
                // tick the column is deleted, about 2.8 s after defeat.
                this.moveTime += deltaTime;
                if (this.moveTime >= 0.1f)
                {
                    this.moveTime = 0f;
                    this.shotsFired++;
                    if (this.shotsFired < 28)
                    {
                        this.SpawnExplosion();
                        return;
                    }
                    this.delete = true;
                }
            }
        }

        /// <summary>
        /// Plays the death sound and adds two explosion effects at random horizontal spots over the
        /// column: one on a row stepped by the round count, and one on a random row.
        /// </summary>
        private void SpawnExplosion()
        {
            AudioPlayer.PlaySound("enemy_die");
            Sprite sprite = new Sprite("Sprites\\explode1", 24, 24);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(24, 0), 0.05f);
            sprite.AddFrame(new Point(48, 0), 0.1f);
            sprite.AddFrame(new Point(72, 0), 0.1f);
            sprite.AddFrame(new Point(96, 0), 0.1f);
            sprite.AddFrame(new Point(120, 0), 0.1f);
            // The row cycles 0 to 6 with the round count, giving Y offsets from -20 to 76 in 16 px
            // steps. For example, round 9 gives row 2 and an offset of 12.
            int row = this.shotsFired % 7;
            int randomRow = RandomUtils.RNG.Next(8);
            EffectObject firstExplosion = new EffectObject(new Vector2(this.position.X - 4f + RandomUtils.GetFloat(32f), this.position.Y + (row * 16 - 20)), sprite, false);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(firstExplosion);
            EffectObject secondExplosion = new EffectObject(new Vector2(this.position.X - 4f + RandomUtils.GetFloat(32f), this.position.Y + (randomRow * 16 - 20)), sprite.Copy, false);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(secondExplosion);
        }

        /// <summary>
        /// Replaces the base death: it shows closed eyes, enters GetDefeated and resets shotsFired
        /// so it can count explosion rounds. There is no base call here, so removal comes only from
        /// Update setting delete.
        /// </summary>
        protected override void GetDestroyed()
        {
            this.spriteFace = this.sprEyesClosed;
            this.state = CrazyColumn.State.GetDefeated;
            this.moveTime = 0.2f;
            this.shotsFired = 0;
        }

        private void SpawnShot()
        {
            // Each bullet starts 3 px right of the column's left edge and 4 px below the face top,
            // so the fan follows the face's current height.
            EnemyBullet enemyBullet = new EnemyBullet(new Vector2(this.position.X + 3f, this.position.Y + this.faceOffset + 4f), this.sprShot.Copy, 3);
            enemyBullet.DeleteWhenOutsideView = true;
            enemyBullet.Invulnerable = true;
            // Every shot flies left at 120 px/s. Vertical speed steps by 30, from -100 (upward) at
            // shot 0 to 110 at shot 7, sweeping the fan from high to low.
            switch (this.shotsFired)
            {
                case 0:
                    enemyBullet.CurrentMovement = new Vector2(-120f, -100f);
                    break;
                case 1:
                    enemyBullet.CurrentMovement = new Vector2(-120f, -70f);
                    break;
                case 2:
                    enemyBullet.CurrentMovement = new Vector2(-120f, -40f);
                    break;
                case 3:
                    enemyBullet.CurrentMovement = new Vector2(-120f, -10f);
                    break;
                case 4:
                    enemyBullet.CurrentMovement = new Vector2(-120f, 20f);
                    break;
                case 5:
                    enemyBullet.CurrentMovement = new Vector2(-120f, 50f);
                    break;
                case 6:
                    enemyBullet.CurrentMovement = new Vector2(-120f, 80f);
                    break;
                case 7:
                    enemyBullet.CurrentMovement = new Vector2(-120f, 110f);
                    break;
                case 8:
                    enemyBullet.CurrentMovement = new Vector2(-120f, 80f);
                    break;
            }
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(enemyBullet);
        }

        /// <summary>
        /// Called when the shoot animation finishes. If the column was defeated in the meantime,
        /// the state is left alone so the explosions keep running.
        /// </summary>
        private void ShootStay()
        {
            if (this.state != CrazyColumn.State.GetDefeated)
            {
                this.moveTime = 0.2f;
                this.shotsFired = 0;
                this.state = CrazyColumn.State.Shooting;
                this.spriteFace = this.sprFaceShootStay;
            }
        }
    }
}

/*
 * Runs a mini boss that appears invulnerable and waits, then walks back and forth, firing bullet
 * bursts and jumping on timers. A second overlay sprite, faded by the map's darkness level, is
 * drawn over it. Update steps a state machine, and every pose change sets sprite and darkSprite
 * together so the overlay matches the base pose. Death runs through GetDestroyed twice: the first
 * call freezes the boss in a harmless die pose and turns the darkness off, and Update calls it
 * again one second later to finish with the base destruction.
 */
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.MiniBosses
{
    public class DarkHyperHeadroid : EnemyBase
    {
        /// <summary>
        /// Appear and ShortWait each last 1.5 s before WalkAndShoot; GetDestroyed is a one-second
        /// dying pause, and Destroyed has no behavior in Update.
        /// </summary>
        public enum State
        {
            Appear,
            ShortWait,
            WalkAndShoot,
            GetDestroyed,
            Destroyed
        }

        /// <summary>
        /// Overlay drawn over the base sprite with the map's darkness alpha; it stays null, and
        /// nothing extra is drawn, until Appear ends.
        /// </summary>
        private Sprite darkSprite;
        private Sprite sprStand;
        private Sprite sprStandDark;
        private Sprite sprWalk;
        private Sprite sprWalkDark;
        private Sprite sprJump;
        private Sprite sprJumpDark;
        private Sprite sprDie;
        private Sprite sprDieDark;
        private Sprite sprBullet;

        private DarkHyperHeadroid.State state;

        /// <summary>
        /// -1 for left and 1 for right; it also gives the sign of the bullet's speed and spawn
        /// offset.
        /// </summary>
        private int currentDirection = -1;
        /// <summary>
        /// Timer for Appear, ShortWait and the dying pause; it is reset to 0 on each transition.
        /// </summary>
        private float timeStep;
        /// <summary>
        /// shoots and jumps count within a burst, while shootStep and jumpStep are timers that are
        /// set negative to lengthen the next gap.
        /// </summary>
        private int shoots;
        private int jumps;
        private float shootStep;
        private float jumpStep;

        public DarkHyperHeadroid(Vector2 position) : base(position)
        {
            // Starts invulnerable, and this constructor sets no current sprite; Appear lifts the
            // invulnerability after 1.5 s.
            this.invulnerable = true;
            this.health = 20;
            this.damage = 3;
            this.iFramesNumber = 2;
            this.applySolidCollision = true;
            this.affectedByGravity = true;
            this.hitBox = new Rectangle(1, 6, 14, 14);
            this.sprStand = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprStand.AddFrame(new Point(0, 0), 0.1f);
            this.sprStandDark = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprStandDark.AddFrame(new Point(0, 20), 0.1f);
            this.sprWalk = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprWalk.AddFrame(new Point(16, 0), 0.1f);
            this.sprWalk.AddFrame(new Point(32, 0), 0.1f);
            this.sprWalk.AddFrame(new Point(48, 0), 0.1f);
            this.sprWalk.AddFrame(new Point(64, 0), 0.1f);
            this.sprWalkDark = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprWalkDark.AddFrame(new Point(16, 20), 0.1f);
            this.sprWalkDark.AddFrame(new Point(32, 20), 0.1f);
            this.sprWalkDark.AddFrame(new Point(48, 20), 0.1f);
            this.sprWalkDark.AddFrame(new Point(64, 20), 0.1f);
            this.sprJump = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprJump.AddFrame(new Point(80, 0), 0.1f);
            this.sprJumpDark = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprJumpDark.AddFrame(new Point(80, 20), 0.1f);
            this.sprDie = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprDie.AddFrame(new Point(96, 0), 0.1f);
            this.sprDieDark = new Sprite("Sprites\\dark_hyper_headroid", 16, 20);
            this.sprDieDark.AddFrame(new Point(96, 20), 0.1f);
            this.sprBullet = new Sprite("Sprites\\dark_hyper_headroid", 7, 7);
            this.sprBullet.AddFrame(new Point(146, 2), 0.1f);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The dark overlay is drawn on top, at the same position and flip, with the map's
            // DarknessAlpha.
            base.Draw(spriteBatch);
            if (this.darkSprite != null)
            {
                this.darkSprite.Draw(spriteBatch, this.position, this.flipMode, GameManager.Instance.CurrentMapScreen.DarknessAlpha, 0f);
            }
        }

        public override void Update(float deltaTime)
        {
            // base.Update runs in every state, including Destroyed, where the switch then does
            // nothing.
            base.Update(deltaTime);
            switch (this.state)
            {
                case DarkHyperHeadroid.State.Appear:
                    this.timeStep += deltaTime;
                    if (this.timeStep >= 1.5f)
                    {
                        this.timeStep = 0f;
                        this.sprite = this.sprStand;
                        this.darkSprite = this.sprStandDark;
                        this.invulnerable = false;
                        this.state = DarkHyperHeadroid.State.ShortWait;
                        return;
                    }
                    break;
                case DarkHyperHeadroid.State.ShortWait:
                    this.timeStep += deltaTime;
                    if (this.timeStep >= 1.5f)
                    {
                        this.timeStep = 0f;
                        this.sprite = this.sprWalk;
                        this.darkSprite = this.sprWalkDark;
                        this.state = DarkHyperHeadroid.State.WalkAndShoot;
                        return;
                    }
                    break;
                case DarkHyperHeadroid.State.WalkAndShoot:
                    // The pose follows ground contact each update: walking on the ground, the jump
                    // frame in the air.
                    if (this.isOnGround)
                    {
                        this.sprite = this.sprWalk;
                        this.darkSprite = this.sprWalkDark;
                    }
                    else
                    {
                        this.sprite = this.sprJump;
                        this.darkSprite = this.sprJumpDark;
                    }
                    // Only the overlay is advanced here.
                    this.darkSprite.Update(deltaTime, this.animationSpeed);
                    if (this.currentDirection == -1)
                    {
                        // Ledge check when facing left: a solid 8 px left and 4 px down, with
                        // space clear 8 px left and 8 px up, marks a step to hop. jumpStep 4
                        // already passes the 2 s threshold below, so the jump happens in this same
                        // update.
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X - 8f, this.position.Y + 4f), null) && !GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X - 8f, this.position.Y - 8f), null))
                        {
                            this.jumpStep = 4f;
                        }
                        // A solid 1 px left at foot height turns the boss around instead of moving
                        // it this update.
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X - 1f, this.position.Y + 4f), null))
                        {
                            this.currentDirection = 1;
                            this.flipMode = SpriteEffects.FlipHorizontally;
                        }
                        else
                        {
                            this.position.X = this.position.X - 60f * deltaTime;
                        }
                    }
                    else
                    {
                        // The same checks when facing right, probing 25 and 17 px right of
                        // position, about 9 and 1 px past the 16 px frame.
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X + 25f, this.position.Y + 4f), null) && !GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X + 25f, this.position.Y - 8f), null))
                        {
                            this.jumpStep = 4f;
                        }
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(this.position.X + 17f, this.position.Y + 4f), null))
                        {
                            this.currentDirection = -1;
                            this.flipMode = SpriteEffects.None;
                        }
                        else
                        {
                            this.position.X = this.position.X + 60f * deltaTime;
                        }
                    }
                    // Timed jumps fire every 2 s with an upward speed of 250. After each third
                    // jump, jumpStep restarts at -2, so the next gap is 4 s; starting from zero,
                    // jumps happen at 2, 4 and 6 s, then 10 s. Ledge-triggered jumps count toward
                    // the three.
                    this.jumpStep += deltaTime;
                    if (this.jumpStep >= 2f)
                    {
                        this.jumpStep = 0f;
                        this.jumps++;
                        if (this.jumps >= 3)
                        {
                            this.jumpStep = -2f;
                            this.jumps = 0;
                        }
                        AudioPlayer.PlaySound("jump");
                        this.MovementY = -250f;
                    }
                    // Fires every 0.4 s. After the fourth shot, shootStep restarts at -1, giving a
                    // 1.4 s pause, so bursts of four repeat.
                    this.shootStep += deltaTime;
                    if (this.shootStep >= 0.4f)
                    {
                        this.shootStep = 0f;
                        this.shoots++;
                        if (this.shoots >= 4)
                        {
                            this.shootStep = -1f;
                            this.shoots = 0;
                        }
                        this.Shoot();
                        return;
                    }
                    break;
                case DarkHyperHeadroid.State.GetDestroyed:
                    this.timeStep += deltaTime;
                    if (this.timeStep >= 1f)
                    {
                        // One second into the dying pause this calls GetDestroyed again, which now
                        // takes its second branch.
                        this.GetDestroyed();
                    }
                    break;
                // Destroyed, like any unhandled state, does nothing beyond the base update.
                default:
                    return;
            }
        }

        /// <summary>
        /// Spawns a 7x7 bullet centred on the hitbox by subtracting 3, shifted 7 px in the facing
        /// direction and moving 200 px/s horizontally that way.
        /// </summary>
        private void Shoot()
        {
            AudioPlayer.PlaySound("enemy_bullet");
            EnemyBullet enemyBullet = new EnemyBullet(new Vector2(this.MovedHitBox.Center.X - 3 + this.currentDirection * 7, this.MovedHitBox.Center.Y - 3), this.sprBullet.Copy, 2);
            enemyBullet.Invulnerable = true;
            enemyBullet.MovementX = this.currentDirection * 200f;
            enemyBullet.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(enemyBullet);
        }

        /// <summary>
        /// Adds a landing sound after the base landing handling.
        /// </summary>
        protected override void OnLanding(Rectangle hitSolid)
        {
            base.OnLanding(hitSolid);
            AudioPlayer.PlaySound("landing");
        }

        /// <summary>
        /// Works in two stages. The first call makes the boss harmless and invulnerable, shows the
        /// die pose and switches the map darkness off. The call from Update one second later sets
        /// Destroyed and runs the base destruction.
        /// </summary>
        protected override void GetDestroyed()
        {
            if (this.state != DarkHyperHeadroid.State.GetDestroyed)
            {
                this.damage = 0;
                this.invulnerable = true;
                this.timeStep = 0f;
                this.state = DarkHyperHeadroid.State.GetDestroyed;
                this.sprite = this.sprDie;
                this.darkSprite = this.sprDieDark;
                GameManager.Instance.CurrentMapScreen.SetDarkness(MapScreen.DarknessMode.Off, 0f);
                return;
            }
            this.state = DarkHyperHeadroid.State.Destroyed;
            base.GetDestroyed();
        }
    }
}

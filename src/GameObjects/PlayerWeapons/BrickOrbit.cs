/*
 * A brick that first plays a three-frame appear animation and only then starts damaging enemies it
 * overlaps. It loses one point of its own health for each hit an enemy accepts. After FlyAway it
 * hits harder and breaks after one accepted hit. On map screens it also collides with solids and
 * is removed once off view, so touching a solid breaks it too. Breaking plays a sound, scatters
 * four SubBrick fragments and marks the brick deleted. When Destroy runs, the callback given to
 * the constructor is invoked before the base cleanup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.PlayerWeapons
{
    public class BrickOrbit : GameObjectBase
    {
        private Sprite sprAppear;
        private Sprite sprBrick;

        /// <summary>
        /// Counts the accepted hits the brick can still deal. It starts at 4, so a brick breaks on
        /// its fourth accepted hit. FlyAway lowers it to 1.
        /// </summary>
        private int health = 4;
        private int damage = 1;
        /// <summary>
        /// Stays false until the appear animation finishes, so a brick that is still forming hurts
        /// nothing.
        /// </summary>
        private bool canDamage = false;

        /// <summary>
        /// Invoked from Destroy; it may be null, in which case nothing is notified.
        /// </summary>
        private Action notifyPlayerAction;

        /// <summary>
        /// While true, Update skips enemy collision entirely, so a reflected brick neither deals
        /// damage nor loses health.
        /// </summary>
        public bool WasReflected { get; set; }

        /// <summary>
        /// Set by FlyAway; the ceiling, wall and landing callbacks break the brick only while this
        /// is true.
        /// </summary>
        private bool flyAway = false;

        public BrickOrbit(Vector2 position, Action notifyPlayerAction)
            : base(position)
        {
            this.notifyPlayerAction = notifyPlayerAction;

            sprAppear = new Sprite("Sprites\\playerBot_Brick", 16, 16);
            sprAppear.AddFrame(new Point(48, 64), 0.06f);
            sprAppear.AddFrame(new Point(64, 64), 0.06f);
            sprAppear.AddFrame(new Point(80, 64), 0.06f);
            // When this animation ends, Appeared switches to the still brick sprite and enables
            // damage.
            sprAppear.SetActionOnFinished(Appeared);

            sprBrick = new Sprite("Sprites\\playerBot_Brick", 16, 16);
            sprBrick.AddFrame(new Point(96, 64), 0.1f);

            sprite = sprAppear;

            hitBox = new Rectangle(1, 1, 14, 14);
        }

        private void Appeared()
        {
            canDamage = true;
            sprite = sprBrick;
        }

        public void FlyAway()
        {
            damage = 3;
            health = 1;

            // Outside a map screen the flying brick neither collides with solids nor gets removed
            // when it leaves the view.
            if (GameManager.Instance.Screentype == GameManager.ScreenType.MapScreen)
            {
                applySolidCollision = true;
                deleteWhenOutsideView = true;
            }

            flyAway = true;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (canDamage)
            {
                if (WasReflected)
                {
                    return;
                }

                if (delete)
                {
                    return;
                }

                CollisionResult coll = new CollisionResult();

                // One collision result is checked per frame. GetHitByPlayer reports whether the
                // hit counted, and only counted hits cost health. For example, with health 1 after
                // FlyAway, the first accepted hit calls GetDestroyed.
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(EnemyBase), out coll))
                {
                    if (((EnemyBase)coll.HitGameObject).GetHitByPlayer(damage, 7, this))
                    {
                        health--;

                        if (health <= 0)
                        {
                            GetDestroyed();
                        }
                    }
                }
            }
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            if (flyAway)
            {
                GetDestroyed();
            }
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            if (flyAway)
            {
                GetDestroyed();
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            if (flyAway)
            {
                GetDestroyed();
            }
        }

        private void GetDestroyed()
        {
            AudioPlayer.PlaySoundWhenNotPlaying("enemy_die");

            // One 8x8 fragment sprite is built here, and each SubBrick receives its own Copy of it
            // rather than the shared instance.
            Sprite brickSprite = new Sprite("Sprites\\playerBot_Brick", 8, 8);
            brickSprite.AddFrame(new Point(32, 64), 0.1f);

            // The first two fragments start at the top corners (offset 0 or 8) and fly steeply out
            // at 80 sideways and 80 up. The other two both start 8 pixels down and drift out more
            // slowly, at 40 sideways and 30 up.
            SubBrick subBrick1 = new SubBrick(new Vector2(position.X, position.Y), brickSprite.Copy);
            subBrick1.CurrentMovement = new Vector2(-80, -80);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subBrick1);

            SubBrick subBrick2 = new SubBrick(new Vector2(position.X + 8, position.Y), brickSprite.Copy);
            subBrick2.CurrentMovement = new Vector2(80, -80);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subBrick2);

            SubBrick subBrick3 = new SubBrick(new Vector2(position.X, position.Y + 8), brickSprite.Copy);
            subBrick3.CurrentMovement = new Vector2(-40, -30);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subBrick3);

            SubBrick subBrick4 = new SubBrick(new Vector2(position.X, position.Y + 8), brickSprite.Copy);
            subBrick4.CurrentMovement = new Vector2(40, -30);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subBrick4);

            delete = true;
        }

        public override void Destroy()
        {
            if (notifyPlayerAction != null)
            {
                notifyPlayerAction.Invoke();
            }

            base.Destroy();
        }

        /// <summary>
        /// A sub brick that is spawned once the brick is destroyed.
        /// </summary>
        public class SubBrick : PlayerWeaponShot
        {
            public SubBrick(Vector2 position, Sprite sprite)
                : base(position, sprite)
            {
                // Fragments fall under gravity, deal 1 damage under weapon ID 7 like the brick
                // itself, and vanish on their first solid contact or once out of view.
                affectedByGravity = true;

                weaponID = 7;

                damage = 1;

                destroyOnSolidCollision = true;

                deleteWhenOutsideView = true;
            }
        }
    }
}

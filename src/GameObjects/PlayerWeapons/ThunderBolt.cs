/*
 * A homing bolt that flies along its starting velocity until it finds a target, then steers
 * straight at it. Without a target it asks the object manager for the nearest enemy every 0.04
 * seconds and locks on unless that enemy has homing disabled. With a target, it points its
 * velocity at the enemy's homing position at 200 each frame. A dead or deleted target is dropped
 * and the search starts again, and a reflected bolt neither searches nor steers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.PlayerWeapons
{
    /// <summary>
    /// Represents the homing ThunderBolt shot.
    /// </summary>
    public class ThunderBolt : PlayerBullet
    {
        private EnemyBase currentTarget;

        private float searchStep = 0;

        public ThunderBolt(Vector2 position, Vector2 initialMovement)
            : base(position)
        {
            damage = 2;
            weaponID = 1;

            sprite = new Sprite("Sprites\\playerBot_Thunder", 16, 16);
            sprite.AddFrame(new Point(0, 60), 0.1f);
            sprite.AddFrame(new Point(16, 60), 0.1f);
            sprite.AddFrame(new Point(32, 60), 0.1f);
            sprite.AddFrame(new Point(48, 60), 0.1f);

            currentMovement = initialMovement;

            hitBox = new Rectangle(1, 1, 14, 14);

            deleteWhenOutsideView = true;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (!wasReflected)
            {
                if (currentTarget != null)
                {
                    if (currentTarget.Health <= 0 || currentTarget.Delete)
                    {
                        currentTarget = null;
                        // Returning here skips steering for this frame; the old velocity carries
                        // on until a later search finds a new target.
                        return;
                    }

                    // The velocity is replaced, not blended, so the bolt turns at once, and its
                    // speed becomes 200 whatever the distance to the target.
                    Vector2 enemyVec = currentTarget.GetHomingPosition() - MovedHitBox.Center.ToVector2();
                    enemyVec.Normalize();
                    enemyVec *= 200f;

                    currentMovement = enemyVec;
                }
                else
                {
                    searchStep += deltaTime;

                    if (searchStep >= 0.04f)
                    {
                        searchStep = 0;

                        EnemyBase enemy = GameManager.Instance.CurrentMapScreen.GameObjectManager.GetNearestEnemy(MovedHitBox.Center.ToVector2());

                        if (enemy != null)
                        {
                            if (!enemy.DisableHoming)
                            {
                                currentTarget = enemy;
                            }
                        }
                    }
                }
            }
        }
    }
}

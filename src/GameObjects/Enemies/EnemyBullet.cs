/*
 * A general enemy projectile whose sprite and damage are set by whoever spawns it, with a hitbox
 * that is either the full sprite or a given rectangle. When DestroyOnSolidCollision is on,
 * landing, hitting a ceiling or hitting a wall each destroys it after the base handling. The
 * enemies above add gravity, collision and a destroy callback to it as needed.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyBullet : EnemyBase
    {
        private bool destroyOnSolidCollision;
        public bool DestroyOnSolidCollision
        {
            get { return destroyOnSolidCollision; }
            set { destroyOnSolidCollision = value; }
        }

        public EnemyBullet(Vector2 position, Sprite sprite, int damage)
            : base(position)
        {
            this.damage = damage;

            this.sprite = sprite;

            hitBox = new Rectangle(0, 0, sprite.Width, sprite.Height);
        }

        public EnemyBullet(Vector2 position, Sprite sprite, int damage, Rectangle hitBox)
            : base(position)
        {
            this.damage = damage;

            this.sprite = sprite;

            this.hitBox = hitBox;
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // The base handling runs first, then the bullet is destroyed if the flag is set.
            base.OnLanding(hitSolid);

            if (destroyOnSolidCollision)
                GetDestroyed();
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            base.OnHitCeiling(hitSolid);

            if (destroyOnSolidCollision)
                GetDestroyed();
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            base.OnHitWall(hitSolid);

            if (destroyOnSolidCollision)
                GetDestroyed();
        }
    }
}

/*
 * A player shot with a caller-supplied sprite that can break on walls, ceilings and floors,
 * leaving an optional effect and sound. Each solid-collision callback calls GetDestroyed only when
 * destroyOnSolidCollision is set. GetDestroyed then does its work once per shot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.GameObjects
{
    public class PlayerWeaponShot : PlayerBullet
    {
        protected bool destroyOnSolidCollision;
        protected Sprite destroyEffectSprite;
        /// <summary>
        /// An empty string means no sound is played on destruction.
        /// </summary>
        protected string destroySound = "";

        public bool DestroyOnSolidCollision
        {
            get { return destroyOnSolidCollision; }
            set { destroyOnSolidCollision = value; }
        }

        public Sprite DestroyEffectSprite
        {
            get { return destroyEffectSprite; }
            set { destroyEffectSprite = value; }
        }

        public string DestroySound
        {
            get { return destroySound; }
            set { destroySound = value; }
        }

        public PlayerWeaponShot(Vector2 position)
            : base(position)
        {
        }

        /// <summary>
        /// Passing direction 0 gives a still shot with damage 1 that is deleted outside the view.
        /// The hit box is then resized to cover the whole sprite.
        /// </summary>
        public PlayerWeaponShot(Vector2 position, Sprite sprite)
            : base(position, 0)
        {
            this.hitBox = new Rectangle(0, 0, sprite.Width, sprite.Height);
            this.sprite = sprite;
        }

        protected virtual void GetDestroyed()
        {
            // Because of this check, several collisions in one frame produce one effect and one
            // sound.
            if (!delete)
            {
                delete = true;
                if (destroyEffectSprite != null)
                {
                    // The effect is placed 12 pixels up and left of the hit-box centre, on the
                    // current map screen.
                    EffectObject effect = new EffectObject(MovedHitBox.Center.ToVector2() - new Vector2(12, 12), destroyEffectSprite.Copy, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);
                }
                if (destroySound != string.Empty)
                {
                    AudioPlayer.PlaySound(destroySound);
                }
            }
        }
        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            if (destroyOnSolidCollision)
            {
                GetDestroyed();
            }
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            if (destroyOnSolidCollision)
            {
                GetDestroyed();
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            if (destroyOnSolidCollision)
            {
                GetDestroyed();
            }
        }
    }
}

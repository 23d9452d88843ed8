/*
 * An invulnerable acid drop that deals 5 damage. It first hangs in place playing a three-frame
 * appear animation. Appeared, registered as that animation's finish action, then swaps to the fall
 * sprite, gives the drop an 8x8 hit box and turns on gravity and solid collision. When it lands,
 * OnLanding sets the delete flag and, if the drop is on screen, plays a sound and throws four
 * small particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyAcidDrop : EnemyBase
    {
        Sprite sprAppear;
        Sprite sprFall;
        Sprite sprParticle;
       
        public EnemyAcidDrop(Vector2 position) : base(position)
        {
            invulnerable = true;
            damage = 5;

            sprAppear = new Sprite("Sprites\\acid_drop", 8, 8);
            sprAppear.AddFrame(new Point(0, 0), 0.2f);
            sprAppear.AddFrame(new Point(8, 0), 0.2f);
            sprAppear.AddFrame(new Point(16, 0), 0.1f);
            sprAppear.SetActionOnFinished(Appeared);

            sprFall = new Sprite("Sprites\\acid_drop", 8, 8);
            sprFall.AddFrame(new Point(24, 0), 0.1f);

            sprParticle = new Sprite("Sprites\\acid_drop", 8, 8);
            sprParticle.AddFrame(new Point(32, 0), 0.1f);
            // Both frames use the same sheet cell, so the particle shows one still image that
            // loops every 0.3 s.
            sprParticle.AddFrame(new Point(32, 0), 0.2f);

            // No hit box, gravity or solid collision is set here; Appeared is where falling is
            // switched on.
            sprite = sprAppear;
            
        }

        private void Appeared()
        {
            sprite = sprFall;
            hitBox = new Rectangle(0, 0, 8, 8);
            affectedByGravity = true;
            applySolidCollision = true;
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // Landing only counts once Appeared has turned gravity on, so this method does not
            // remove a drop that is still appearing.
            if (affectedByGravity)
            {
                // Off screen the sound and particles are skipped, but the drop is still flagged
                // for deletion below.
                if (IsInsideView())
                {
                    AudioPlayer.PlaySound("drop");
                    // Each of the four particles gets its own sprite copy, gravity, solid
                    // collision and a random velocity from RandomUtils.GetVector2(-40, 40, -20,
                    // -50). Its 2x2 hit box at (3, 3) sits in the middle of the 8x8 cell.
                    EffectObject effect = new EffectObject(position, sprParticle.Copy, false);
                    effect.AffectedByGravity = true;
                    effect.ApplySolidCollision = true;
                    effect.CurrentMovement = RandomUtils.GetVector2(-40, 40, -20, -50);
                    effect.HitBox = new Rectangle(3, 3, 2, 2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);

                    EffectObject effect2 = new EffectObject(position, sprParticle.Copy, false);
                    effect2.AffectedByGravity = true;
                    effect2.ApplySolidCollision = true;
                    effect2.CurrentMovement = RandomUtils.GetVector2(-40, 40, -20, -50);
                    effect2.HitBox = new Rectangle(3, 3, 2, 2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect2);

                    EffectObject effect3 = new EffectObject(position, sprParticle.Copy, false);
                    effect3.AffectedByGravity = true;
                    effect3.ApplySolidCollision = true;
                    effect3.CurrentMovement = RandomUtils.GetVector2(-40, 40, -20, -50);
                    effect3.HitBox = new Rectangle(3, 3, 2, 2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect3);

                    EffectObject effect4 = new EffectObject(position, sprParticle.Copy, false);
                    effect4.AffectedByGravity = true;
                    effect4.ApplySolidCollision = true;
                    effect4.CurrentMovement = RandomUtils.GetVector2(-40, 40, -20, -50);
                    effect4.HitBox = new Rectangle(3, 3, 2, 2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect4);
                }
                delete = true;
            }
        }
    }
}

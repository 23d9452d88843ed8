/*
 * An acid blob moves and falls under gravity until it reaches a fixed height. It then removes
 * itself, plays a burst sound and spawns two smaller pieces that fly up and outward on either
 * side. Those pieces fall back and vanish just below that height. Both pieces are added to the
 * object manager of the current weapon-preview screen, so this relies on that screen being current
 * when the burst happens.
 */
using Microsoft.Xna.Framework;
namespace QuariNia.GameObjects.PreviewObjects
{
    public class AcidSplash: PreviewObject
    {
        public AcidSplash(Vector2 position, Vector2 moveVec) : base(position)
        {
            this.deleteWhenOutsideView = true;
            this.currentMovement = moveVec;
            this.affectedByGravity = true;
            this.hitBox = new Rectangle(1, 1, 9, 9);
            this.sprite = new Sprite("Sprites\\playerBot_Acid", 10, 10);
            this.sprite.AddFrame(new Point(82, 70), 0.1f);
            this.sprite.AddFrame(new Point(92, 70), 0.1f);
            this.sprite.AddFrame(new Point(102, 70), 0.1f);
        }
        
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            // Y grows downward, so this fires on the first frame the blob reaches or passes y 92.
            if(position.Y >= 92)
            {
                Splash();
            }
        }

        void Splash()
        {
            this.delete = true;
            AudioPlayer.PlaySoundWhenNotPlaying("acid_burst");

            // The two pieces get equal and opposite horizontal speeds with the same upward speed,
            // so they arc symmetrically. For example, (-70,-60) and (70,-60) mirror each other
            // around the burst point.
            var left = new SubSplash(this.position, new Vector2(-70, -60));
            var right = new SubSplash(this.position, new Vector2(70, -60));
            GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(left);
            GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(right);
            
        }

        public class SubSplash: PreviewObject
        {
            public SubSplash(Vector2 position, Vector2 moveVec)
                : base(position)
            {
                this.deleteWhenOutsideView = true;
                this.currentMovement = moveVec;
                this.affectedByGravity = true;
                this.hitBox = new Rectangle(2, 2, 8, 8);
                this.sprite = new Sprite("Sprites\\playerBot_Acid", 10, 10);
                this.sprite.AddFrame(new Point(102, 70), 0.1f);
            }
            public override void Update(float deltaTime)
            {
 	            base.Update(deltaTime);
                // The threshold is one pixel below the parent's 92, so a piece is removed once its
                // arc brings it back down to y 93.
                if (position.Y >= 93)
                {
                    delete = true;
                }
            }
        }
    }
}

/*
 * A player acid blob that falls under gravity and bursts when it touches anything solid. Whichever
 * of the three collision callbacks fires marks the blob deleted, plays the burst sound and adds
 * two SubSplash droplets to the current map's object manager. The droplet velocities depend on the
 * surface that was hit. Against a wall they spray back away from it, from a floor they go up and
 * outward, and from a ceiling they go down and outward. Each droplet takes over the parent's
 * inWater flag and deletes itself on its own first solid contact, so a burst never sets off
 * further bursts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PlayerWeapons
{
    public class AcidSplash : PlayerBullet
    {
        public AcidSplash(Vector2 position, Vector2 moveVec, bool inWater = false)
            : base(position)
        {
            weaponID = 5;
            damage = 2;
            deleteWhenOutsideView = true;
            currentMovement = moveVec;

            affectedByGravity = true;
            affectedByWaterGravity = true;
            applySolidCollision = true;

            // Stores the water state given by the caller; every burst handler passes this same
            // value on to each SubSplash it creates.
            this.inWater = inWater;

            hitBox = new Rectangle(1, 1, 9, 9);

            sprite = new Sprite("Sprites\\playerBot_Acid", 10, 10);
            // The three frames sit 10 pixels apart along one row of the sheet, matching the 10x10
            // frame size. SubSplash reuses the last of them (102, 70) as its only frame.
            sprite.AddFrame(new Point(82, 70), 0.1f);
            sprite.AddFrame(new Point(92, 70), 0.1f);
            sprite.AddFrame(new Point(102, 70), 0.1f);
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            delete = true;

            AudioPlayer.PlaySound("acid_burst");

            // The wall is taken to be on the right when its centre lies right of the blob's moved
            // hitbox centre, so both droplets get negative X and fly back left. For example, a
            // wall centred at X 120 against a hitbox centred at 110 gives (-90, -40) and (-45,
            // -60). Negative Y is upward on screen, so both droplets rise.
            if (hitSolid.Center.X > MovedHitBox.Center.X)
            {
                SubSplash subSplash1 = new SubSplash(position, new Vector2(-90, -40), inWater);
                SubSplash subSplash2 = new SubSplash(position, new Vector2(-45, -60), inWater);

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash2);
            }
            else
            {
                SubSplash subSplash1 = new SubSplash(position, new Vector2(90, -40), inWater);
                SubSplash subSplash2 = new SubSplash(position, new Vector2(45, -60), inWater);

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash2);
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            delete = true;

            AudioPlayer.PlaySound("acid_burst");

            // Floor burst: two mirrored droplets leave 70 to each side and 60 upward.
            SubSplash subSplash1 = new SubSplash(position, new Vector2(-70, -60), inWater);
            SubSplash subSplash2 = new SubSplash(position, new Vector2(70, -60), inWater);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash2);
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            delete = true;

            AudioPlayer.PlaySound("acid_burst");

            // Ceiling burst: a positive Y of 20 sends both droplets downward, away from the
            // ceiling, in opposite sideways directions.
            SubSplash subSplash1 = new SubSplash(position, new Vector2(-70, 20), inWater);
            SubSplash subSplash2 = new SubSplash(position, new Vector2(70, 20), inWater);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(subSplash2);
        }

        /// <summary>
        /// Represents the splash of the acid.
        /// </summary>
        public class SubSplash : PlayerBullet
        {
            public SubSplash(Vector2 position, Vector2 moveVec, bool inWater)
                : base(position)
            {
                // A droplet deals half the parent's damage but keeps the same weapon ID 5.
                damage = 1;
                weaponID = 5;
                deleteWhenOutsideView = true;
                currentMovement = moveVec;

                affectedByGravity = true;
                affectedByWaterGravity = true;
                applySolidCollision = true;

                this.inWater = inWater;

                hitBox = new Rectangle(2, 2, 8, 8);

                sprite = new Sprite("Sprites\\playerBot_Acid", 10, 10);
                sprite.AddFrame(new Point(102, 70), 0.1f);
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                // Any solid contact simply removes the droplet, with no sound and no further
                // spawns, so each burst makes exactly two pieces.
                delete = true;
            }

            protected override void OnLanding(Rectangle hitSolid)
            {
                delete = true;
            }

            protected override void OnHitCeiling(Rectangle hitSolid)
            {
                delete = true;
            }
        }
    }
}

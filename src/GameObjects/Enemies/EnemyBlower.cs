/*
 * A stationary enemy that blows the player sideways while the player is in a fixed zone in front
 * of it. Initialize picks the facing, builds the zone and caches the player once. Update then
 * pushes that cached player each frame, unless they are on a ladder or a solid lies just beside
 * them in the push direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyBlower : EnemyBase
    {
        private Sprite sprNormal;
        private Sprite sprEyesClosed;

        /// <summary>
        /// Fixed in Initialize at 80 by 32 pixels on the side the blower faces; it never moves
        /// afterwards.
        /// </summary>
        private Rectangle windRect;
        private Player player;
        /// <summary>
        /// -1 pushes left and 1 pushes right.
        /// </summary>
        private int windDirection;

        public EnemyBlower(Vector2 position)
            : base(position)
        {
            // These values stay in effect for any difficulty not listed below.
            health = 5;

            damage = 3;

            iFramesNumber = 2;

            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                health = 7;

                damage = 3;

                
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                health = 9;

                damage = 4;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                health = 15;

                damage = 5;
            }

            hitBox = new Rectangle(1, 1, 30, 30);

            sprNormal = new Sprite("Sprites\\enemy15", 32, 32);
            sprNormal.AddFrame(new Point(0, 0), 0.1f);
            sprNormal.AddFrame(new Point(32, 0), 0.1f);

            sprEyesClosed = new Sprite("Sprites\\enemy15", 32, 32);
            sprEyesClosed.AddFrame(new Point(64, 0), 0.1f);
            sprEyesClosed.AddFrame(new Point(96, 0), 0.1f);

            animationSpeed = 2;

            sprite = sprNormal;

            dropItemChance = 10;
            itemDropRare = DropItemType.HealthBig;
            itemDropMediumRare = DropItemType.BoltSmall;
            itemDropCommon = DropItemType.BoltSmall;
        }

        public override void Initialize()
        {
            LookAtPlayer();

            if (flipMode == SpriteEffects.None)
            {
                windDirection = -1;
                // Facing left, the zone spans the 80 pixels ending at the blower's left edge;
                // facing right it starts at x + 32, the blower's right edge.
                windRect = new Rectangle((int)position.X - 80, (int)position.Y, 80, 32);
            }
            else
            {
                windDirection = 1;
                windRect = new Rectangle((int)position.X + 32, (int)position.Y, 80, 32);
            }

            // Cached once; if there is no player at this point the wind never acts.
            player = GameManager.Instance.CurrentMapScreen.GetPlayer();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (sprite == sprNormal)
                sprEyesClosed.Update(deltaTime, animationSpeed);
            else
                sprNormal.Update(deltaTime, animationSpeed);

            if (player != null)
            {
                // A player on a ladder is not pushed.
                if (player.GetState() != Player.State.ControllableLadder)
                {
                    if (player.MovedHitBox.Intersects(windRect))
                    {
                        // The push is 60 pixels per second, which is one pixel in a 1/60 second
                        // frame.
                        float xAmount = windDirection * deltaTime * 60;

                        // Probes 2 pixels ahead in the push direction; if that spot is solid the
                        // player is not moved, so the wind does not shove them into a wall.
                        Rectangle newHitBoxX = player.MovedHitBox;
                        if (xAmount < 0)
                            newHitBoxX.X -= 2;
                        else
                            newHitBoxX.X += 2;

                        if (!GameManager.Instance.CurrentMapScreen.SolidCollision(newHitBoxX))
                            player.X += xAmount;
                    }
                }
            }
        }
    }
}

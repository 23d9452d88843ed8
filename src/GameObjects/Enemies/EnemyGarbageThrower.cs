/*
 * Stands in place and throws garbage in an arc while the player is within 96 px horizontally. Idle
 * checks the range once per second. A hit starts the four-frame throw animation, UpdateThrowing
 * releases one GarbageToss when the fourth frame shows, and ThrowFinished returns to Idle when the
 * animation ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyGarbageThrower : EnemyBase
    {
        public enum State
        {
            Idle,
            Throwing,
        }

        private State state;
        private Sprite sprIdle;
        private Sprite sprThrow;
        private float timeStep = 0;
        private bool thrown = false;

        public EnemyGarbageThrower(Vector2 position) : base(position)
        {
            // Health and damage scale with difficulty: a difficulty whose integer value is 2 gives
            // health 8 and damage 5.
            health = 4 + (int)GameManager.Instance.Gamedata.Difficulty * 2;
            damage = 3 + (int)GameManager.Instance.Gamedata.Difficulty;
            iFramesNumber = 4;

            hitBox = new Rectangle(0, 3, 20, 21);

            MakeSprites();

            sprite = sprIdle;

            dropItemChance = 14;
            itemDropCommon = DropItemType.HealthSmall;
            itemDropMediumRare = DropItemType.HealthBig;
            itemDropRare = DropItemType.BoltBig;

            state = State.Idle;
        }

        private void MakeSprites()
        {
            sprIdle = new Sprite(@"Sprites\enemy2", 20, 24);
            sprIdle.AddFrame(new Point(0, 0), 0.1f);
            sprIdle.AddFrame(new Point(20, 0), 0.1f);
            sprIdle.AddFrame(new Point(40, 0), 0.1f);
            sprIdle.AddFrame(new Point(20, 0), 0.1f);

            sprThrow = new Sprite(@"Sprites\enemy2", 20, 24);
            sprThrow.AddFrame(new Point(40, 0), 0.1f);
            sprThrow.AddFrame(new Point(60, 0), 0.3f);
            sprThrow.AddFrame(new Point(80, 0), 0.1f);
            // The last frame holds for 0.5 s; the toss happens as it begins.
            sprThrow.AddFrame(new Point(100, 0), 0.5f);

            sprThrow.SetActionOnFinished(ThrowFinished);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if(state == State.Idle)
            {
                UpdateIdle(deltaTime);
            }
            else if(state == State.Throwing)
            {
                UpdateThrowing(deltaTime);
            }
        }
    
        private void UpdateThrowing(float deltaTime)
        {
            // Frame index 3 stays current over many updates, so thrown limits the toss to once per
            // throw. UpdateIdle clears the flag before each throw.
            if (sprite.CurrentFrameIndex == 3 && !thrown)
            {
                thrown = true;
                AudioPlayer.PlaySound("throw");

                float dirX = HorizontalDistanceToPlayer_Signed();

                // The horizontal speed is 1.2 times the signed distance to the player, so a
                // distance of 50 gives 60. The upward launch speed is fixed at 240.
                Vector2 movement = new Vector2(dirX * 1.2f, -240);

                GarbageToss garbageToss = new GarbageToss(position, movement);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbageToss);
            }
        }

        private void UpdateIdle(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 1)
            {
                timeStep = 0;
                if (PlayerInHorizontalRange(96))
                {
                    state = State.Throwing;
                    thrown = false;
                    SetSprite(sprThrow, true);
                }
            }
        }

        private void ThrowFinished()
        {
            // timeStep is cleared so the next range check comes a full second after the throw
            // ends.
            timeStep = 0;
            state = State.Idle;
            sprite = sprIdle;
        }
    }
}

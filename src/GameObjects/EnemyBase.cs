/*
 * Shared base for enemies: it keeps health, damages the player on contact, gives blinking
 * invincibility frames after each hit, and on death either explodes and may drop an item or calls
 * a custom destroy action. Each Update runs the base update, then the contact check, then the
 * invincibility tick. GetHitByPlayer is the way in for player attacks, and DoDamage, GetDestroyed
 * and DropItem can be overridden. An assigned spawner is told when the enemy is destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects
{
    public class EnemyBase : GameObjectBase
    {
        /// <summary>
        /// None matches no branch in SpawnDropItem, so it spawns nothing.
        /// </summary>
        public enum DropItemType { None, HealthBig, HealthSmall, WeaponBig, WeaponSmall, OneUp, ETank, BoltSmall, BoltBig}

        protected int health;
        public int Health
        {
            get { return health; }
            set { health = value; }
        }

        /// <summary>
        /// Contact damage; zero or less turns off the contact check.
        /// </summary>
        protected int damage;

        protected bool invulnerable;
        public bool Invulnerable
        {
            get { return invulnerable; }
            set { invulnerable = value; }
        }

        /// <summary>
        /// Counted in 0.05-second ticks; for example, 10 gives half a second of blinking.
        /// </summary>
        protected int iFramesNumber;
        public int IFramesNumber
        {
            get { return iFramesNumber; }
            set { iFramesNumber = value; }
        }

        protected int currentIFrames;
        protected float iFrameStep;
        protected bool disableHoming;

        protected EnemySpawner mySpawner;

        public bool DisableHoming
        {
            get { return disableHoming; }
            set { disableHoming = value; }
        }

        /// <summary>
        /// Compared with a random 0 to 99 using &lt;=, so a value c succeeds on c + 1 of 100
        /// results: 20 gives 21%, 0 gives 1%, and 99 or more always drops.
        /// </summary>
        protected int dropItemChance;
        protected DropItemType itemDropCommon;
        protected DropItemType itemDropMediumRare;
        protected DropItemType itemDropRare;



        /// <summary>
        /// Called with the top-left position, not the hitbox centre, and it replaces both the
        /// explosion and the drop.
        /// </summary>
        private System.Action<Vector2> destroyAction;
        public System.Action<Vector2> DestroyAction
        {
            get { return destroyAction; }
            set { destroyAction = value; }
        }


        public EnemyBase(Vector2 position) : base(position)
        {
        }

        public void SetSpawner(EnemySpawner eSpawner)
        {
            mySpawner = eSpawner;
        }

        protected void CheckPlayerGetDamaged()
        {
            if (damage <= 0)
            {
                return;
            }

            if (GameManager.Instance.CurrentMapScreen != null)
            {
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                if(player != null)
                {
                    if (player.MovedHitBox.Intersects(MovedHitBox) == true)
                    {
                        player.GetHitByEnemy(damage);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the hit counts: never while invulnerable, and never while
        /// invincibility frames remain.
        /// </summary>
        public virtual bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (invulnerable == true)
            {
                return false;
            }

            if (currentIFrames <= 0)
            {
                DoDamage(damage, weaponID);
                // Invincibility frames start even on the killing hit.
                currentIFrames = iFramesNumber;
                if (health <= 0)
                {
                    GetDestroyed();
                }
                else
                {
                    AudioPlayer.PlaySound("enemy_hit");
                }
                return true;
            }
            return false;
        }



        protected virtual void DoDamage(int damage, int weaponID)
        {
            health -= damage;
        }

        protected virtual void GetDestroyed()
        {
            // The delete check makes destruction run once, even after several hits in the same
            // frame.
            if (delete == false)
            {
                delete = true;
                if (destroyAction == null)
                {
                    StandardExplode(MovedHitBox.Center.ToVector2() - new Vector2(12, 12));
                    DropItem();
                }
                else
                {
                    destroyAction(position);
                }
            }
        }

        protected void UpdateIFrames(float deltaTime)
        {
            iFrameStep += deltaTime;
            // iFrameStep keeps counting when there are no invincibility frames, so the first tick
            // after a hit can come sooner than 0.05 seconds.
            if (iFrameStep >= 0.05f)
            {
                iFrameStep = 0;
                if (currentIFrames > 0)
                {
                    currentIFrames -= 1;
                    invisible = !invisible;
                    // Forces the enemy visible at the end; for example, with 4 frames the ticks go
                    // hidden, shown, hidden, then forced shown.
                    if (currentIFrames <= 0)
                    {
                        invisible = false;
                    }
                }
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            // Contact damage is checked on every update, even while the enemy is blinking.
            CheckPlayerGetDamaged();
            UpdateIFrames(deltaTime);
        }

        protected bool PlayerInHorizontalRange(float range)
        {
            Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (p == null)
            {
                return false;
            }
            // Compares only the horizontal distance between hitbox centres, with the range itself
            // included.
            if (Math.Abs(p.MovedHitBox.Center.X - MovedHitBox.Center.X) <= range)
            {
                return true;
            }

            return false;
        }

        protected virtual void DropItem()
        {
            if (RandomUtils.RNG.Next(100) <= dropItemChance)
            {
                int type = RandomUtils.RNG.Next(100);//random between 0..99
                if (type < 4)//4% -> rare
                {
                    SpawnDropItem(itemDropRare);
                }
                else if (type < 15)// 11% -> medium-rare
                {
                    SpawnDropItem(itemDropMediumRare);
                }
                else//85% -> common
                {
                    SpawnDropItem(itemDropCommon);
                }
            }
        }

        protected void SpawnDropItem(DropItemType item)
        {
            GameObjectBase dropItem = null;

            if (item == DropItemType.HealthBig)
            {
                // Every drop is placed 8 pixels left of and above the enemy's hitbox centre.
                GameObjects.Items.HealthBig hp = new GameObjects.Items.HealthBig(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.HealthSmall)
            {
                GameObjects.Items.HealthSmall hp = new GameObjects.Items.HealthSmall(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.WeaponBig)
            {
                GameObjects.Items.WeaponBig hp = new GameObjects.Items.WeaponBig(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.WeaponSmall)
            {
                GameObjects.Items.WeaponSmall hp = new GameObjects.Items.WeaponSmall(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.BoltSmall)
            {
                GameObjects.Items.BoltSmall hp = new GameObjects.Items.BoltSmall(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.BoltBig)
            {
                GameObjects.Items.BoltBig hp = new GameObjects.Items.BoltBig(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.OneUp)
            {
                GameObjects.Items.OneUp hp = new GameObjects.Items.OneUp(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }
            else if (item == DropItemType.ETank)
            {
                GameObjects.Items.ETank hp = new GameObjects.Items.ETank(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hp);
                dropItem = hp;
            }

            CollisionResult result;
            // If the item appears inside a solid, it is moved up to sit on it; for example, a top
            // at 200 with an item hitbox of (0, 0, 16, 16) gives Y = 184.
            if (dropItem != null && GameManager.Instance.CurrentMapScreen.SolidCollision(dropItem.MovedHitBox, out result, null))
            {
                dropItem.Y = result.HitRectangle.Y - (dropItem.HitBox.Height - dropItem.HitBox.Y);
            }
        }

        public void LookAtPlayer()
        {
            Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (p != null)
            {
                // The unflipped sprite faces left; when the centres are level, the sprite is
                // flipped.
                if (p.MovedHitBox.Center.X < MovedHitBox.Center.X)
                {
                    flipMode = SpriteEffects.None;
                }
                else
                {
                    flipMode = SpriteEffects.FlipHorizontally;
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            if (mySpawner != null)
            {
                // Tells the spawner after the base Destroy has run.
                mySpawner.SpawnDestroyed();
            }
        }
    }
}

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using QuariNia.GameObjects.PreviewObjects;

namespace QuariNia.GameObjects
{
    public class PlayerBullet : GameObjectBase
    {
        /// <summary>
        /// Damage handed to the enemy on a hit. The direction constructor sets it to 1; the
        /// position-only constructor leaves it at the default 0.
        /// </summary>
        protected int damage;
        /// <summary>
        /// Forwarded with the damage so the enemy receives which weapon struck it.
        /// </summary>
        protected int weaponID;

        public int Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        public int WeaponID
        {
            get { return weaponID; }
            set { weaponID = value; }
        }

        /// <summary>
        /// When true, a hit the enemy accepts deletes the bullet only if the enemy still has health
        /// left, so the shot passes through enemies it kills.
        /// </summary>
        public bool StrikeThrough { get; set; }

        /// <summary>
        /// Leaves movement, sprite and hit box to the caller or a subclass; damage and weaponID
        /// start at 0.
        /// </summary>
        public PlayerBullet(Vector2 position)
            : base(position)
        {
        }

        /// <summary>
        /// direction scales the horizontal speed: 1 gives 300 to the right, -1 gives 300 to the
        /// left, and 0 leaves the bullet still, as PlayerWeaponShot uses it. The 7x7 hit box is
        /// inset one pixel inside the 9x9 sprite frame.
        /// </summary>
        public PlayerBullet(Vector2 position, int direction)
            : base(position)
        {
            deleteWhenOutsideView = true;
            damage = 1;
            weaponID = 0;
            currentMovement = new Vector2(direction * 300, 0);
            sprite = new Sprite("Sprites\\playerBot", 9, 9);
            sprite.AddFrame(new Point(1, 21), 0.1f);
            hitBox = new Rectangle(1, 1, 7, 7);
        }

        public override void Update(float deltaTime)
        {
            // Movement comes first so the hit test uses this frame's position.
            base.Update(deltaTime);

            HitCheck();
        }

        /// <summary>
        /// For hits that HitCheck does not look for. destroyedObject is not consulted; only
        /// StrikeThrough decides whether the bullet survives.
        /// </summary>
        public virtual void HitNonCheckableObject(bool destroyedObject)
        {
            if (!StrikeThrough)
            {
                delete = true;
            }
        }

        protected void HitCheck()
        {
            // A reflected bullet no longer damages enemies.
            if (WasReflected)
            {
                return;
            }

            // Once the bullet is marked for deletion it skips the test, so it cannot damage a
            // second enemy in the same frame.
            if (delete)
                return;

            CollisionResult cResult = new CollisionResult();

            //enemy check
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(EnemyBase), out cResult))
            {
                EnemyBase enemy = (EnemyBase)cResult.HitGameObject;
                // A false result, meaning the enemy refused the hit, leaves the bullet flying even
                // without StrikeThrough.
                if (enemy.GetHitByPlayer(damage, weaponID, this))
                {
                    if (!StrikeThrough)
                    {
                        delete = true;

                        return;
                    }
                    else
                    {
                        // For a piercing shot, a surviving enemy stops it and a killed one does
                        // not.
                        if (enemy.Health > 0)
                        {
                            delete = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the bullet back diagonally upward at a fixed speed. For example, moving right at
        /// 300 it becomes (-150, -150); a bullet with zero horizontal speed goes right.
        /// </summary>
        public override void GetReflected()
        {
            // Setting this makes HitCheck ignore the bullet from now on.
            WasReflected = true;

            AudioPlayer.PlaySound("reflect");

            if (currentMovement.X > 0)
            {
                currentMovement.X = -150f;
            }
            else
            {
                currentMovement.X = 150f;
            }
            currentMovement.Y = -150f;
        }
    }

    /// <summary>
    /// A Player used on the get-weapon screen to show a weapon in action. Outside a preview it only
    /// falls and moves, skipping the Player's own update.
    /// </summary>
    public class PlayerWeaponPreview : Player
    {
        /// <summary>
        /// True from StartPreview until the chosen weapon's timer runs out; selects the branch
        /// Update takes.
        /// </summary>
        private bool isPreviewing;

        private Weapon currentPreviewWeapon;

        /// <summary>
        /// Callback run when a preview ends; may be null.
        /// </summary>
        private Action actionOnFinishedPreview;

        /// <summary>
        /// Seconds elapsed in the current preview, reset by StartPreview.
        /// </summary>
        private float timeStep;

        /// <summary>
        /// Second timer, used only by the garbage preview to pace its spawns.
        /// </summary>
        private float timeStep2;

        /// <summary>
        /// Keeps the dark piercer sprite drawn beside the player during its preview.
        /// </summary>
        private bool drawDarkPiercer;

        public PlayerWeaponPreview(Vector2 position)
            : base(position)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            if (drawDarkPiercer)
            {
                // With darkPiercerDirection 1, the sprite sits 12 pixels right of the player's X
                // and 5 pixels down.
                sprDarkPiercer.Draw(spriteBatch, new Vector2(this.position.X + 1 + darkPiercerDirection * 11, this.position.Y + 5), flipMode);
            }
        }

        public override void Update(float deltaTime)
        {
            if (!isPreviewing)
            {
                if (affectedByGravity)
                {
                    // Adds 12 to the downward speed on each Update call, not scaled by deltaTime.
                    currentMovement.Y += 12f;
                }

                position += currentMovement * deltaTime;

                UpdateSprite(deltaTime);
            }
            else
            {
                // Each branch advances its own timer and ends the preview after its own duration.
                if (currentPreviewWeapon == Weapon.GarbageSpinner)
                {
                    UpdatePreview_Garbage(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.AcidSplash)
                {
                    UpdatePreview_Acid(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.DarkPiercer)
                {
                    UpdatePreview_Dark(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.BrickOrbit)
                {
                    UpdatePreview_Brick(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.ThunderBolt)
                {
                    UpdatePreview_Thunder(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.FlameBurner)
                {
                    UpdatePreview_Flame(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.FreezeBullet)
                {
                    UpdatePreview_Freeze(deltaTime);
                }
                else if (currentPreviewWeapon == Weapon.PlasmaCannon)
                {
                    UpdatePreview_Plasma(deltaTime);
                }
            }

            if (sprite != null)
            {
                // The animation runs in both modes, so the sprites chosen by StartPreview keep
                // playing.
                sprite.Update(deltaTime, animationSpeed);
            }
        }

        /// <summary>
        /// Resets both timers, so calling it again restarts the preview. Demonstration objects go
        /// to GameManager.Instance.CurrentGetWeaponScreen.
        /// </summary>
        public void StartPreview(Weapon weapon, Action actionOnFinished)
        {
            currentPreviewWeapon = weapon;
            this.actionOnFinishedPreview = actionOnFinished;

            timeStep = 0;
            timeStep2 = 0;

            if (currentPreviewWeapon == Weapon.GarbageSpinner)
            {
                sprite = sprSpin;

                AudioPlayer.PlaySound("spin");
            }
            else if (currentPreviewWeapon == Weapon.AcidSplash)
            {
                // The acid preview always fires to the right.
                int direction = 1;
                AudioPlayer.PlaySound("throwSmall");
                // Three blobs launch from X+13, Y+6 at (200,-80), (140,-65) and (80,-50), fanning
                // out from the fastest to the slowest.
                GameObjects.PreviewObjects.AcidSplash shot1 = new GameObjects.PreviewObjects.AcidSplash(new Vector2(this.position.X + 4 + direction * 9, this.position.Y + 6), new Vector2(200f * direction, -80));
                GameObjects.PreviewObjects.AcidSplash shot2 = new GameObjects.PreviewObjects.AcidSplash(new Vector2(this.position.X + 4 + direction * 9, this.position.Y + 6), new Vector2(140 * direction, -65f));
                GameObjects.PreviewObjects.AcidSplash shot3 = new GameObjects.PreviewObjects.AcidSplash(new Vector2(this.position.X + 4 + direction * 9, this.position.Y + 6), new Vector2(80 * direction, -50));
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(shot1);
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(shot2);
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(shot3);
            }
            else if (currentPreviewWeapon == Weapon.DarkPiercer)
            {
                // Fixed to the right, matching the offset used in Draw.
                darkPiercerDirection = 1;

                AudioPlayer.PlaySound("darkPiercer");
                drawDarkPiercer = true;

                sprite = sprDash;
            }
            else if (currentPreviewWeapon == Weapon.BrickOrbit)
            {
                // Uses the Player's own orbit logic; UpdatePreview_Brick tracks its progress.
                StartBrickOrbit();
            }
            else if (currentPreviewWeapon == Weapon.ThunderBolt)
            {
                AudioPlayer.PlaySound("thunder_bolt");

                GameObjects.PreviewObjects.ThunderBolt thunderBolt = new GameObjects.PreviewObjects.ThunderBolt(new Vector2(this.position.X + 14, this.position.Y + 2), new Vector2(200f, 0));
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(thunderBolt);

                //add thunder bolt
            }
            else if (currentPreviewWeapon == Weapon.FlameBurner)
            {
                GameObjects.PreviewObjects.FlameWheel flameWheel = new GameObjects.PreviewObjects.FlameWheel(new Vector2(this.position.X + 14, this.position.Y + 1));
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(flameWheel);

                //add flame wheel
            }
            else if (currentPreviewWeapon == Weapon.FreezeBullet)
            {
                // The freeze bullet starts 5 pixels up and left of the player's hit-box centre.
                GameObjects.PreviewObjects.FreezeBullet freezeBullet = new GameObjects.PreviewObjects.FreezeBullet(new Vector2(this.MovedHitBox.Center.X - 5, this.MovedHitBox.Center.Y - 5), PreviewObjects.FreezeBullet.Direction.Right);
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(freezeBullet);

                //add freeze bullet
            }
            else if (currentPreviewWeapon == Weapon.PlasmaCannon)
            {
                GameObjects.PreviewObjects.PlasmaBarrier PlasmaBarrier = new GameObjects.PreviewObjects.PlasmaBarrier(new Vector2(this.position.X + 13, this.position.Y + 6), 1);
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(PlasmaBarrier);

                AudioPlayer.PlaySound("plasma_shot");
            }

            // Set last, after all setup, so the next Update enters the preview branch.
            isPreviewing = true;
        }

        /// <summary>
        /// Ends after 0.6 s and throws a garbage piece every 0.15 s, about four in all.
        /// </summary>
        private void UpdatePreview_Garbage(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 0.6f)
            {
                // Restores the standing sprite that StartPreview replaced with the spin sprite.
                sprite = sprStand;
                isPreviewing = false;

                // isPreviewing is cleared before the callback, so the callback can start another
                // preview.
                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }

            timeStep2 += deltaTime;
            if (timeStep2 >= 0.15f)
            {
                // Reset to zero rather than reduced by 0.15, so time beyond 0.15 in that frame is
                // dropped.
                timeStep2 = 0;

                AudioPlayer.PlaySound("throwSmall");
                //spawn
                SpawnGarbage();
            }
        }

        private void SpawnGarbage()
        {
            AudioPlayer.PlaySound("throwSmall");

            // Spawned 5 pixels left of and 10 above the hit-box centre, with a random horizontal
            // speed between -60 and 60 and an upward launch speed.
            GameObjects.PreviewObjects.GarbageToss garbage = new GameObjects.PreviewObjects.GarbageToss(this.MovedHitBox.Center.ToVector2() - new Vector2(5, 10));
            garbage.AffectedByGravity = true;
            garbage.MovementX = RandomUtils.GetFloat(-60, 60);
            garbage.MovementY = RandomUtils.GetFloat(-160, -250);
            GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(garbage);
        }

        /// <summary>
        /// Only waits 1.2 s; the acid blobs were launched in StartPreview and move on their own.
        /// </summary>
        private void UpdatePreview_Acid(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 1.2f)
            {
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        private void UpdatePreview_Dark(float deltaTime)
        {
            // Advanced here because the sprite update in Update covers only the player's own
            // sprite.
            sprDarkPiercer.Update(deltaTime, animationSpeed);

            timeStep += deltaTime;
            if (timeStep >= 0.6f)
            {
                // After 0.6 s, hides the piercer and returns to the standing sprite.
                drawDarkPiercer = false;
                sprite = sprStand;
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        /// <summary>
        /// The thunder, flame, freeze and plasma previews only wait for their objects to play out:
        /// 0.6 s here, then 1 s, 1.5 s and 1.5 s in the next three methods.
        /// </summary>
        private void UpdatePreview_Thunder(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 0.6f)
            {
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        private void UpdatePreview_Flame(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 1f)
            {
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        private void UpdatePreview_Freeze(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 1.5f)
            {
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        private void UpdatePreview_Plasma(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 1.5f)
            {
                isPreviewing = false;

                if (actionOnFinishedPreview != null)
                {
                    actionOnFinishedPreview();
                }
            }
        }

        /// <summary>
        /// The orbit updates every frame, but the 1.5 s count runs only while the bricks are
        /// spinning, so the orbit's start-up does not shorten the display.
        /// </summary>
        private void UpdatePreview_Brick(float deltaTime)
        {
            UpdateBrickOrbit(deltaTime);

            if (this.brickOrbitState == BrickOrbitState.Spinning)
            {
                timeStep += deltaTime;
                if (timeStep > 1.5f)
                {
                    // Launches the bricks, then ends the preview in the same frame.
                    BrickOrbitFly();

                    isPreviewing = false;

                    if (actionOnFinishedPreview != null)
                    {
                        actionOnFinishedPreview();
                    }
                }
            }
        }
    }
}

/*
 * A 32-pixel solid block that falls under gravity, rides conveyor belts and breaks into eight
 * falling pieces once player shots bring its health to zero. Update does its own ground probing
 * and conveyor handling before handing movement to the base platform update. It then checks player
 * bullets and brick orbits against the block, unless the block is blinking through hit frames. A
 * fatal hit and the public DestroyBlock both go through GetDestroyed, which flags the block for
 * deletion and spawns the debris.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace QuariNia.GameObjects
{
    public class GarbageBlock : SolidMovingPlatform
    {
        /// <summary>
        /// Starts at 3. Player bullets subtract their Damage and orbits subtract 1.
        /// </summary>
        private int health;
        /// <summary>
        /// Remaining blink steps after a non-fatal hit; while this is above zero no hits are
        /// checked.
        /// </summary>
        private int currentIFrames = 0;
        /// <summary>
        /// Seconds counted toward the next 0.05 s blink step.
        /// </summary>
        private float iFrameStep = 0.0f;

        public GarbageBlock(Vector2 position)
            : base(position)
        {            
            // Inset one pixel on each side of the 32-pixel sprite, so the box is 30 wide.
            this.hitBox = new Rectangle(1, 0, 30, 32);
            this.health = 3;
            this.affectedByGravity = true;
            this.isSolid = true;
            this.isPlatform = true;
            this.deleteWhenOutsideView = true;
            this.sprite = new Sprite(@"Sprites\stomper", 32, 32);
            this.sprite.AddFrame(new Point(32, 0), 0.1f);
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // Plays the landing sound only when the block is in view, and not while the same sound
            // is already playing.
            if (IsInsideView())
            {
                AudioPlayer.PlaySoundWhenNotPlaying("big_landing");
            }
        }

        public override void Update(float deltaTime)
        {
            // Removed once its Y passes 8 pixels below the bottom of the current screen area.
            if (this.Y > GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Bottom + 8)
            {
                delete = true;
            }

            // Airborne: gravity adds to vertical speed each frame, then a probe 2 pixels below the
            // hit box looks for ground. On contact the block stops falling and snaps so its height
            // ends at the top of the hit rectangle.
            if (!isOnGround)
            {
                currentMovement.Y += GameManager.Instance.GravityForce;
                Rectangle downHitBox = MovedHitBox;
                downHitBox.Y += 2;
                CollisionResult result;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(downHitBox, out result, this))
                {
                    this.MovementY = 0f;
                    this.Y = result.HitRectangle.Y - this.HitBox.Height;
                    isOnGround = true;
                    OnLanding(result.HitRectangle);
                }
            }
            else
            {
                // Grounded: the same 2-pixel probe finding nothing makes the block airborne again.
                Rectangle downHitBox = MovedHitBox;
                downHitBox.Y += 2;
                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(downHitBox, this))
                {
                    isOnGround = false;
                }
            }

            // Conveyor speed is read one pixel under the block and replaces horizontal movement
            // only when nonzero. A block that leaves a belt onto plain ground keeps its last speed
            // until a wall probe or falling stops it.
            if (GameManager.Instance.CurrentMapScreen.HasConveyorBelts)
            {
                Rectangle temp = this.MovedHitBox;
                temp.Y++;
                float speed = GameManager.Instance.CurrentMapScreen.GetConveyorSolidValue(temp);
                if (speed != 0.0f)
                {
                    this.MovementX = speed;
                }

                temp = this.MovedHitBox;
                // A 2-pixel probe in the direction of travel stops the block against walls; with
                // no horizontal movement the probe stays on the current box. All of this runs only
                // on maps that have conveyor belts.
                if (currentMovement.X < 0)
                {
                    temp.X -= 2;
                }
                else if (currentMovement.X > 0)
                {
                    temp.X += 2;
                }
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(temp, this))
                {
                    currentMovement.X = 0f;
                }
            }

            // Horizontal movement is cleared in the air, so the block falls straight down.
            if (!isOnGround)
            {
                this.MovementX = 0f;
            }

            // The base update runs after the movement values above have been set.
            base.Update(deltaTime);

            // Only one hit counts per frame: the first overlapping bullet or orbit is handled and
            // Update returns. A 2-damage bullet takes health from 3 to 1 and starts blinking. The
            // next hit after the blink ends brings it to -1 and destroys the block.
            if (currentIFrames <= 0)
            {
                List<PlayerBullet> playerShots = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObjectsWithDerived<PlayerBullet>();
                foreach (PlayerBullet playerShot in playerShots)
                {
                    if (playerShot.MovedHitBox.Intersects(this.MovedHitBox))
                    {
                        health -= playerShot.Damage;
                        if (this.health <= 0)
                        {
                            GetDestroyed();
                        }
                        else
                        {
                            AudioPlayer.PlaySound("enemy_hit");
                            this.currentIFrames = 2;
                        }
                        // Tells the bullet whether this hit destroyed the block.
                        playerShot.HitNonCheckableObject(health <= 0);
                        return;
                    }
                }

                List<GameObjects.PlayerWeapons.BrickOrbit> orbits = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObjectsWithDerived<GameObjects.PlayerWeapons.BrickOrbit>();
                foreach (GameObjects.PlayerWeapons.BrickOrbit playerShot in orbits)
                {
                    if (playerShot.MovedHitBox.Intersects(this.MovedHitBox))
                    {
                        // Each orbit hit costs exactly one point.
                        health--;
                        if (this.health <= 0)
                        {
                            GetDestroyed();
                        }
                        else
                        {
                            AudioPlayer.PlaySound("enemy_hit");
                            this.currentIFrames = 2;
                        }
                        return;
                    }
                }
            }
            else
            {
                // Each 0.05 s step spends one hit frame and toggles visibility. With 2 frames the
                // block is hidden at 0.05 s and shown again at 0.10 s, after which hits are
                // checked again.
                iFrameStep += deltaTime;
                if (iFrameStep >= 0.05f)
                {
                    iFrameStep = 0f;
                    if (currentIFrames > 0 )
                    {
                        currentIFrames--;
                        this.invisible = !this.invisible;
                        if (currentIFrames <= 0)
                            this.invisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Breaks the block without any damage check, with the same sound and debris as a fatal
        /// hit.
        /// </summary>
        public void DestroyBlock()
        {
            GetDestroyed();
        }

        /// <summary>
        /// Debris consists of 8x8 cuts of the stomper sheet in four columns (X offsets 0, 8, 16,
        /// 24) and two rows (Y offsets 0 and 16), each with gravity and removal outside the view.
        /// The velocity arguments differ by column: the two left columns get negative first pairs
        /// and the two right columns positive ones. All pieces share the same negative second pair.
        /// </summary>
        private void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_die");
            this.delete = true;
            Sprite piecesprite1 = new Sprite(@"Sprites\stomper", 8, 8);            
            piecesprite1.AddFrame(new Point(32, 0), 0.1f);
            EffectObject piece1 = new EffectObject(new Vector2(this.position.X, this.position.Y), piecesprite1, true);
            piece1.AffectedByGravity = true;
            piece1.DeleteWhenOutsideView = true;
            piece1.CurrentMovement = RandomUtils.GetVector2(-100.0f, -50.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece1);

            Sprite piecesprite2 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite2.AddFrame(new Point(40, 0), 0.1f);
            EffectObject piece2 = new EffectObject(new Vector2(this.position.X + 8, this.position.Y), piecesprite2, true);
            piece2.AffectedByGravity = true;
            piece2.DeleteWhenOutsideView = true;
            piece2.CurrentMovement = RandomUtils.GetVector2(-60.0f, -30.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece2);

            Sprite piecesprite3 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite3.AddFrame(new Point(48, 0), 0.1f);
            EffectObject piece3 = new EffectObject(new Vector2(this.position.X + 16, this.position.Y), piecesprite3, true);
            piece3.AffectedByGravity = true;
            piece3.DeleteWhenOutsideView = true;
            piece3.CurrentMovement = RandomUtils.GetVector2(30.0f, 60.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece3);

            Sprite piecesprite4 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite4.AddFrame(new Point(56, 0), 0.1f);
            EffectObject piece4 = new EffectObject(new Vector2(this.position.X + 24, this.position.Y), piecesprite4, true);
            piece4.AffectedByGravity = true;
            piece4.DeleteWhenOutsideView = true;
            piece4.CurrentMovement = RandomUtils.GetVector2(50.0f, 100.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece4);

            Sprite piecesprite5 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite5.AddFrame(new Point(32, 8), 0.1f);
            EffectObject piece5 = new EffectObject(new Vector2(this.position.X, this.position.Y + 16), piecesprite5, true);
            piece5.AffectedByGravity = true;
            piece5.DeleteWhenOutsideView = true;
            piece5.CurrentMovement = RandomUtils.GetVector2(-100.0f, -50.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece5);

            Sprite piecesprite6 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite6.AddFrame(new Point(40, 8), 0.1f);
            EffectObject piece6 = new EffectObject(new Vector2(this.position.X + 8, this.position.Y + 16), piecesprite6, true);
            piece6.AffectedByGravity = true;
            piece6.DeleteWhenOutsideView = true;
            piece6.CurrentMovement = RandomUtils.GetVector2(-60.0f, -30.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece6);

            Sprite piecesprite7 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite7.AddFrame(new Point(48, 8), 0.1f);
            EffectObject piece7 = new EffectObject(new Vector2(this.position.X + 16, this.position.Y + 16), piecesprite7, true);
            piece7.AffectedByGravity = true;
            piece7.DeleteWhenOutsideView = true;
            piece7.CurrentMovement = RandomUtils.GetVector2(30.0f, 60.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece7);

            Sprite piecesprite8 = new Sprite(@"Sprites\stomper", 8, 8);
            piecesprite8.AddFrame(new Point(56, 8), 0.1f);
            EffectObject piece8 = new EffectObject(new Vector2(this.position.X + 24, this.position.Y + 16), piecesprite8, true);
            piece8.AffectedByGravity = true;
            piece8.DeleteWhenOutsideView = true;
            piece8.CurrentMovement = RandomUtils.GetVector2(50.0f, 100.0f, -100.0f, -50.0f);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(piece8);
        }
    }
}

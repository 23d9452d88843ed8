/*
 * A teleporter decides in Initialize whether it is active, based on its type and the map screen's
 * refight flags. While active, each Update sends the player to its target tile once the player
 * stands fully inside its hitbox on the ground. A teleport fires at most once per instance. If
 * animation tiles are set, it draws light strips there from a separate texture, with alpha pulsing
 * between 0 and 1. Activate can switch it on later, which is the only shown way for
 * ActivateBossBeaten to become active.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class Teleporter: GameObjectBase
    {
        /// <summary>
        /// AlwaysActive starts on, and each Refight_ type is on only while that refight is not
        /// done. BeatAllRefights is on only once all eight refights are done. Initialize never
        /// turns ActivateBossBeaten on.
        /// </summary>
        public enum Type
        {
            AlwaysActive = 0,
            ActivateBossBeaten,
            Refight_Thunder,
            Refight_Garbage,
            Refight_Flame,
            Refight_Dark,
            Refight_Acid,
            Refight_Freeze,
            Refight_Brick,
            Refight_Plasma,
            BeatAllRefights,
        }

        private Teleporter.Type teleporterType;
        private Point tilePosition;
        /// <summary>
        /// Latched true on the first teleport and never cleared, so the check in Update cannot fire
        /// again.
        /// </summary>
        private bool teleported;
        private Vector2 upperAnimPos;
        private Vector2 lowerAnimPos;
        private bool active;
        private bool animatedUpper;
        private bool animatedLower;
        private Texture2D textureLight;
        /// <summary>
        /// Alpha starts at 1 with animDir false, so the first pulse fades out.
        /// </summary>
        private float animAlpha = 1;
        private bool animDir;

        public Teleporter(Vector2 position, Point tilePosition, Teleporter.Type teleporterType, int width, int height)
            : base(position)
        {
            this.teleporterType = teleporterType;
            this.tilePosition = tilePosition;
            this.hitBox = new Rectangle(0, 0, width, height);
        }

        /// <summary>
        /// Point.Zero means "no animated tile", so a real tile at (0,0) cannot be animated. Tile
        /// coordinates become pixels by multiplying by 16; for example, tile (3,5) becomes (48,80).
        /// The light texture is loaded only when at least one tile is set.
        /// </summary>
        public void SetAnimationTiles(Point upperAnimTile, Point lowerAnimTile)
        {
            if (upperAnimTile != Point.Zero)
            {
                upperAnimPos = new Vector2(upperAnimTile.X * 16, upperAnimTile.Y * 16);
                animatedUpper = true;
            }

            if (lowerAnimTile != Point.Zero)
            {
                lowerAnimPos = new Vector2(lowerAnimTile.X * 16, lowerAnimTile.Y * 16);
                animatedLower = true;
            }

            if (animatedLower || animatedUpper)
            {
                this.textureLight = GameManager.Instance.Content.Load<Texture2D>("Sprites\\teleporter_lights");
            }
        }

        /// <summary>
        /// The result depends on the MapScreen flags at the moment this runs. This method only ever
        /// sets active to true, and the first matching type returns early.
        /// </summary>
        public override void Initialize()
        {
            if (this.teleporterType == Type.AlwaysActive)
            {
                this.active = true;
                return;
            }

            if (this.teleporterType == Type.Refight_Thunder)
            {
                if (!Screens.MapScreen.RefightDone_Thunder)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Garbage)
            {
                if (!Screens.MapScreen.RefightDone_Garbage)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Flame)
            {
                if (!Screens.MapScreen.RefightDone_Flame)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Dark)
            {
                if (!Screens.MapScreen.RefightDone_Dark)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Acid)
            {
                if (!Screens.MapScreen.RefightDone_Acid)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Freeze)
            {
                if (!Screens.MapScreen.RefightDone_Freeze)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Brick)
            {
                if (!Screens.MapScreen.RefightDone_Brick)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.Refight_Plasma)
            {
                if (!Screens.MapScreen.RefightDone_Plasma)
                {
                    this.active = true;
                    return;
                }
            }
            else if (this.teleporterType == Type.BeatAllRefights)
            {
                // All eight refight flags must be set; if any one is missing, the teleporter stays
                // inactive.
                if (Screens.MapScreen.RefightDone_Thunder && Screens.MapScreen.RefightDone_Garbage && Screens.MapScreen.RefightDone_Flame &&
                    Screens.MapScreen.RefightDone_Dark && Screens.MapScreen.RefightDone_Acid && Screens.MapScreen.RefightDone_Freeze
                    && Screens.MapScreen.RefightDone_Brick && Screens.MapScreen.RefightDone_Plasma)
                {
                    this.active = true;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn unless SetAnimationTiles loaded the texture and the teleporter is
            // active.
            if (textureLight != null && active)
            {
                if (animatedUpper)
                {
                    // The upper light uses the texture's top 32×16 strip, and the lower light uses
                    // the strip starting at y 16.
                    spriteBatch.Draw(textureLight, upperAnimPos, new Rectangle?(new Rectangle(0,0,32,16)), Color.White * animAlpha);
                }
                if (animatedLower)
                {
                    spriteBatch.Draw(textureLight, lowerAnimPos, new Rectangle?(new Rectangle(0, 16, 32, 16)), Color.White * animAlpha);
                }
            }
        }
        
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            // Only Teleport the player
            if (!teleported && active)
            {
                Player player = Utils.GetPlayer();
                if (player != null)
                {
                    // Sometimes the player can be "in" the teleporter hitbox while mid air, since the player can be taller
                    // than the tile the teleporter is placed on. The player needs to be on the ground before teleporting
                    if (MovedHitBox.Contains(player.MovedHitBox) && player.IsOnGround)
                    {
                        // Set before StartTeleport, so the player still standing here on the next
                        // frames does not trigger again.
                        teleported = true;
                        bool doFade = false;
                        // Decide if the teleporter should fade or not
                        if (teleporterType != Teleporter.Type.AlwaysActive 
                            && teleporterType != Teleporter.Type.BeatAllRefights
                            && teleporterType != Teleporter.Type.ActivateBossBeaten)
                        {
                            // Only the eight Refight_ types reach this line, so only refight
                            // teleports fade.
                            doFade = true;
                        }
                        player.StartTeleport(tilePosition, doFade);
                    }
                }
            }

            if (animDir) // Up
            {
                // Alpha changes by 2 per second, so each fade takes 0.5 s and a full pulse 1 s;
                // the clamps keep it within 0 to 1. This runs even while inactive, so the pulse is
                // already running when the teleporter is activated.
                animAlpha += deltaTime * 2;
                if (animAlpha >= 1)
                {
                    animAlpha = 1;
                    animDir = false;
                }
            }
            else // Down
            {
                animAlpha -= deltaTime * 2;
                if (animAlpha <= 0)
                {
                    animAlpha = 0;
                    animDir = true;
                }
            }
        }
        
        public virtual void Activate()
        {
            active = true;
        }
    }
}

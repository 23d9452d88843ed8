/*
 * A water surface draws one animated 16×16 tile repeated across its width and watches the player
 * crossing it. When an airborne player first overlaps its 8-px-tall hitbox after being outside, it
 * plays a splash sound and spawns a five-frame splash effect at the surface. playerOutside limits
 * this to one splash per entry. On every overlapping frame it also sets the player's InWater to
 * false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class WaterSurface: GameObjectBase
    {
        int widthInTiles;
        string texturePath;
        bool playerOutside = true;
        public WaterSurface(Vector2 position, int widthInTiles, string texturePath, Point source, int frames)
            : base(position)
        {
            this.widthInTiles = widthInTiles;
            this.texturePath = texturePath;
            this.sprite = new Sprite(texturePath, 16, 16);
            this.sprite.AddFrame(source, 0.1f);
            for (int i = 1; i < frames; i++) // Start at 1 because the first frame has been added already
            {
                // Frames sit 18 px apart: a 16-px tile plus a 2-px gap. For example, source (0,32)
                // with three frames gives x 0, 18 and 36.
                this.sprite.AddFrame(new Point(source.X + 18 * i, source.Y), 0.1f);
            }
            // This hitBox is used for collision with UnderWaterBubble
            this.hitBox = new Rectangle(0, 8, widthInTiles * 16, 8);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < widthInTiles; i++)
            {
                sprite.Draw(spriteBatch, new Vector2(position.X + i * 16, position.Y), SpriteEffects.None);
            }
        }
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            this.CheckForPlayerEnter();
        }

        private void CheckForPlayerEnter()
        {
            // The player should create a splash when they enter the water
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                if (this.MovedHitBox.Intersects(player.MovedHitBox))
                {
                    // An overlap while the player stands on the ground leaves playerOutside true,
                    // so a splash can still fire later when the player overlaps while airborne.
                    if (playerOutside && !player.IsOnGround)
                    {
                        playerOutside = false;
                        Sprite spr = new Sprite("Sprites\\water_stuff", 16, 16);
                        spr.AddFrame(new Point(0, 0), 0.1f);
                        spr.AddFrame(new Point(16, 0), 0.1f);
                        spr.AddFrame(new Point(32, 0), 0.1f);
                        spr.AddFrame(new Point(48, 0), 0.1f);
                        spr.AddFrame(new Point(60, 0), 0.1f);
                        AudioPlayer.PlaySoundWhenNotPlaying("splash");
                        // The effect's x is 8 px left of the player's centre, which centres the
                        // 16-px sprite on the player. Its y is 14 px above the hitbox top, and
                        // that top is itself 8 px below position.
                        EffectObject obj = new EffectObject(new Vector2(player.MovedHitBox.Center.X - 8, this.MovedHitBox.Y - 14), spr, false);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);
                    }
                    player.InWater = false;
                }
                else
                {
                    // The flag rearms only once the player's hitbox fully leaves the strip.
                    playerOutside = true;
                }
            }
        }

    }
}

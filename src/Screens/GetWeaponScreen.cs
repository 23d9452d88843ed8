/*
 * Plays the cutscene for a newly won weapon, then moves on to stage select. The constructor
 * records the matching boss as defeated and fills a background with drifting stars. Update
 * advances a timed state machine: a pause, a band opening across the screen, the character falling
 * in and landing, a first message, a flicker between the old and new weapon colors, the weapon
 * name, three previews and a final wait. The two message states have no Update branch: they end
 * only when a TextSlide calls back. Each callback resets the shared timeStep before the next timed
 * state begins.
 */
using QuariNia.GameObjects;
using static QuariNia.GameObjects.Player;
using QuariNia.GuiObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class GetWeaponScreen : GameScreenBase
    {
        #region Classes
        /// <summary>
        /// A background star that scrolls left. When its X falls below -15 it reappears at 192, the
        /// width the background is drawn at, so the field loops endlessly.
        /// </summary>
        public class BGStar : GameObjectBase
        {
            public BGStar(Vector2 position, Sprite spr)
                : base(position)
            {
                sprite = spr;
                MovementX = -200f;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (X < -15)
                    X = 192;
            }
        }
        #endregion

        #region Enums
        public enum State
        {
            Wait,
            TunnelAppear,
            HHBFallDown,
            Message1,
            TurnToNewColor,
            Message2,
            PreviewWeapon,
            InPreviewWeapon,
            Wait2,
            Done
        }
        #endregion

        private State state = State.Wait;
        private Texture2D texture;
        private float tunnelHeight = 0;
        private float timeStep = 0;
        private const float TUNNEL_APPEAR_SPEED = 100f;
        /// <summary>
        /// Holds only the background stars. It is updated before the state logic and drawn behind
        /// the band, while gameObjectManager is drawn last and also gets LateUpdate.
        /// </summary>
        private GameObjectManager manager;
        public GameObjectManager GameObjectManager { get { return gameObjectManager; } }
        private GameObjectManager gameObjectManager;
        private PlayerWeaponPreview playerPreview;
        private TextSlide text1;
        private TextSlide text2;
        private int swapColorCount = 0;

        private Weapon weapon;
        /// <summary>
        /// Counts finished previews. Three of them end the preview phase.
        /// </summary>
        private int weaponPreviewedCount = 0;

        /// <summary>
        /// Only the eight weapons listed set a defeated-boss flag. Any other weapon value leaves
        /// the game data unchanged.
        /// </summary>
        public GetWeaponScreen(Weapon weapon)
        {
            this.weapon = weapon;
            texture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\get_weapon_screen");
            manager = new GameObjectManager();
            gameObjectManager = new GameObjectManager();

            MakeStars();

            if (weapon == Weapon.GarbageSpinner)
            {
                GameManager.Instance.Gamedata.BossDown_GarbageHeadroid = true;
            }
            else if (weapon == Weapon.AcidSplash)
            {
                GameManager.Instance.Gamedata.BossDown_AcidHeadroid = true;
            }
            else if (weapon == Weapon.DarkPiercer)
            {
                GameManager.Instance.Gamedata.BossDown_DarkHeadroid = true;
            }
            else if (weapon == Weapon.BrickOrbit)
            {
                GameManager.Instance.Gamedata.BossDown_BrickHeadroid = true;
            }
            else if (weapon == Weapon.ThunderBolt)
            {
                GameManager.Instance.Gamedata.BossDown_ThunderHeadroid = true;
            }
            else if (weapon == Weapon.FlameBurner)
            {
                GameManager.Instance.Gamedata.BossDown_FlameHeadroid = true;
            }
            else if (weapon == Weapon.FreezeBullet)
            {
                GameManager.Instance.Gamedata.BossDown_FreezeHeadroid = true;
            }
            else if (weapon == Weapon.PlasmaCannon)
            {
                GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid = true;
            }
        }

        public override void Initialize()
        {
            AudioPlayer.PlayMusic("new_weapon", true);
        }

        private void MakeStars()
        {
            Sprite bgStarSprite = new Sprite("Sprites\\get_weapon_screen", 16, 16);
            bgStarSprite.AddFrame(new Point(16, 0), 0.1f);
            Sprite bgStarSprite2 = new Sprite("Sprites\\get_weapon_screen", 16, 16);
            bgStarSprite2.AddFrame(new Point(16, 16), 0.1f);
            Sprite bgStarSprite3 = new Sprite("Sprites\\get_weapon_screen", 16, 16);
            bgStarSprite3.AddFrame(new Point(16, 32), 0.1f);

            // Places one star in each cell of a 6-by-6 grid of 32-pixel cells, with random jitter.
            // The cell at x = 1 picks X between 24 and 56. Next(4) returns 0 to 3, so values 0 and
            // 1 give the first sprite, 2 gives the second and 3 gives the third. The first sprite
            // therefore appears about half the time.
            for (int x = 0; x < 6; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    Vector2 position = RandomUtils.GetVector2((x * (16 * 2) - 8), (x * (16 * 2) + 16 + 8), (y * (16 * 2) - 8), (y * (16 * 2) + 16 + 8));

                    int rndnum = RandomUtils.RNG.Next(4);
                    if (rndnum <= 1)
                    {
                        BGStar star = new BGStar(position, bgStarSprite.Copy);
                        manager.AddGameObject(star);
                    }
                    else if (rndnum <= 2)
                    {
                        BGStar star2 = new BGStar(position, bgStarSprite2.Copy);
                        manager.AddGameObject(star2);
                    }
                    else
                    {
                        BGStar star3 = new BGStar(position, bgStarSprite3.Copy);
                        manager.AddGameObject(star3);
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws layers back to front: one texture tile stretched over the whole 192 by 176
            // area, the stars, the band, the band's two edge strips, the texts, the character, and
            // then the second manager.
            spriteBatch.Draw(texture, new Rectangle(0, 0, 192, 176), new Rectangle(1, 1, 16 - 2, 16 - 2), Color.White);
            manager.Draw(spriteBatch);
            // The band stays centered on Y 88 as its height grows. The edge strips sit 15 pixels
            // above its top and 1 pixel above its bottom, so the strips meet when the height is 0.
            spriteBatch.Draw(texture, new Rectangle(0, (int)(88 - tunnelHeight / 2), 192, (int)tunnelHeight), new Rectangle(32, 0, 16, 48), Color.White);

            spriteBatch.Draw(texture, new Rectangle(0, (int)(88 - tunnelHeight / 2) - 15, 192, 16), new Rectangle(0, 16, 16, 16), Color.White);
            spriteBatch.Draw(texture, new Rectangle(0, (int)(88 + tunnelHeight / 2) - 1, 192, 16), new Rectangle(0, 16, 16, 16), Color.White);

            if(text1 != null)
                text1.Draw(spriteBatch);
            if(text2!=null)
                text2.Draw(spriteBatch);

            if (playerPreview != null)
                playerPreview.Draw(spriteBatch);

            gameObjectManager.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            manager.Update(deltaTime);
            if (state == State.Wait)
            {
                timeStep += deltaTime;
                if (timeStep >= 1f)
                {
                    timeStep = 0;
                    state = State.TunnelAppear;
                }
            }
            else if (state == State.TunnelAppear)
            {
                // The band grows by 100 units per unit of deltaTime until it is clamped at 48,
                // about half a second in total. The falling character is created above the screen
                // at Y -24 on that same frame.
                tunnelHeight += deltaTime * TUNNEL_APPEAR_SPEED;
                if (tunnelHeight >= 48)
                {
                    tunnelHeight = 48;
                    state = State.HHBFallDown;
                    playerPreview = new PlayerWeaponPreview(new Vector2(88, -24));
                }
            }
            else if (state == State.HHBFallDown)
            {
                // Once the character's Y reaches 74, it is snapped to 76, stopped and marked
                // grounded. The state then waits in Message1 until the first TextSlide's callback
                // switches to TurnToNewColor.
                if (playerPreview.Y >= 74)
                {
                    AudioPlayer.PlaySound("landing");
                    playerPreview.Y = 76;
                    playerPreview.AffectedByGravity = false;
                    playerPreview.MovementY = 0f;
                    playerPreview.IsOnGround = true;
                    playerPreview.SetSprite(SpriteIndex.Stand);
                    state = State.Message1;
                    text1 = new TextSlide(new Vector2(12, 53), "YOU GOT A NEW WEAPON!", 4.2f, Color.White, TextSlide1Finished);
                }
            }
            else if (state == State.TurnToNewColor)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.16f)
                {
                    // Each reset starts the timer higher, so the swaps speed up: the first two
                    // wait 0.16, the third waits 0.1525, and after count 22 the reset value of
                    // 0.165 already exceeds 0.16. Odd counts show the new weapon and even counts
                    // show the default one. Reaching 23 shows the new weapon, shows its name and
                    // waits in Message2.
                    timeStep = (swapColorCount) * (0.15f / 20);
                    swapColorCount++;
                    if (swapColorCount % 2 == 0)
                    {
                        playerPreview.ChangeWeapon(Weapon.HyperHeadBuster);
                    }
                    else
                    {
                        playerPreview.ChangeWeapon(weapon);
                    }

                    if (swapColorCount >= 23)
                    {

                        playerPreview.ChangeWeapon(weapon);
                        ShowWeaponText();
                        state = State.Message2;
                    }
                }
            }
            else if (state == State.PreviewWeapon)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.7f)
                {
                    timeStep = 0;
                    state = State.InPreviewWeapon;
                    // StartPreview gets OnePreviewFinished as a callback. The state stays in
                    // InPreviewWeapon until that callback runs.
                    playerPreview.StartPreview(weapon, OnePreviewFinished);
                }
            }
            else if (state == State.Wait2)
            {
                timeStep += deltaTime;
                if (timeStep >= 1.8f)
                {
                    timeStep = 0;
                    // Switching to Done right after starting the fade stops this branch from
                    // requesting the fade again on later frames.
                    GameManager.Instance.FadeToScreen(new StageSelectScreen());
                    state = State.Done;
                }
            }

            if (playerPreview != null)
                playerPreview.Update(deltaTime);

            if (text1 != null)
                text1.Update(deltaTime);

            if (text2 != null)
                text2.Update(deltaTime);

            gameObjectManager.Update(deltaTime);
            gameObjectManager.LateUpdate(deltaTime);
        }

        private void ShowWeaponText()
        {
            // The displayed names are not always the weapon's value name. A weapon not listed gets
            // an empty string, which places the text at X 96.
            string weaponStr = "";

            if (weapon == Weapon.GarbageSpinner)
                weaponStr = "GARBAGE SPINNER";
            else if (weapon == Weapon.AcidSplash)
                weaponStr = "ACID SPLASH";
            else if (weapon == Weapon.DarkPiercer)
                weaponStr = "DARK PIERCER";
            else if (weapon == Weapon.BrickOrbit)
                weaponStr = "BRICK ORBIT";
            else if (weapon == Weapon.ThunderBolt)
                weaponStr = "HOMING THUNDER";
            else if (weapon == Weapon.FlameBurner)
                weaponStr = "FLAME WHEEL";
            else if (weapon == Weapon.FreezeBullet)
                weaponStr = "FREEZE BULLET";
            else if (weapon == Weapon.PlasmaCannon)
                weaponStr = "PLASMA BARRIER";

            // Centers the name on X 96, assuming 8.5 pixels per character: "ACID SPLASH" has 11
            // characters and starts at 96 - 46.75 = 49.25.
            text2 = new TextSlide(new Vector2(96 - (weaponStr.Length * 8.5f) / 2, 80 + 35), weaponStr, 4.2f, Color.White, TextSlide2Finished);
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        private void TextSlide1Finished()
        {
            timeStep = 0;
            state = State.TurnToNewColor;
        }

        private void TextSlide2Finished()
        {
            timeStep = 0;
            state = State.PreviewWeapon;
        }

        /// <summary>
        /// Each finished preview returns to PreviewWeapon for another 0.7-second pause. The third
        /// one moves to Wait2 instead.
        /// </summary>
        private void OnePreviewFinished()
        {
            timeStep = 0;
            weaponPreviewedCount++;
            if (weaponPreviewedCount < 3)
            {
                state = State.PreviewWeapon;
            }
            else
            {
                state = State.Wait2;
            }
        }
    }
}

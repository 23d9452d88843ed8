/*
 * Runs the game as the MonoGame Game subclass: it loads sounds, music, the font and the GUI
 * texture, then swaps between screens behind a timed fade. The window is letterboxed to the
 * 192×176 virtual resolution. Each frame, Update advances the current screen and then the fade
 * state machine, and Draw renders that screen's world pass, its GUI pass and the fade overlay.
 * SetScreen and FadeToScreen are the only ways a screen becomes current, and SetScreen records
 * typed references that other code reads through the static Instance. Collected level item ids and
 * the level start point are kept here for other code to query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using InputManager = QuariNia.InputManager;
using QuariNia.GuiObjects;
using QuariNia.Screens;

namespace QuariNia
{
	public class GameManager : Game
	{
		/// <summary>
		/// Fade state machine driven by Update. Its zero value is FadeOut, but the first
		/// FadeToScreen call in Initialize sets it before any Update runs.
		/// </summary>
		private State state;
		private GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;
		private Texture2D guiTexture;

		/// <summary>
		/// Ratio of the letterboxed render width to the virtual width; for example, a 384 pixel
		/// wide render area gives 2. It is not rounded, so it can be fractional.
		/// </summary>
		private float screenScale = 1f;

		/// <summary>
		/// fadeToScreen holds the screen waiting to become current while state is FadeOut.
		/// </summary>
		private GameScreenBase currentScreen, fadeToScreen;

		/// <summary>
		/// Virtual resolution. The back buffer is a multiple of it, and GetRenderArea keeps its
		/// aspect ratio.
		/// </summary>
		public const int VIRTUAL_SCREEN_WIDTH = 192;
		public const int VIRTUAL_SCREEN_HEIGHT = 176;

		/// <summary>
		/// Assigned in the constructor, so the most recently constructed GameManager is the one
		/// returned.
		/// </summary>
		public static GameManager Instance { get; private set; }
		public Texture2D GUITexture { get { return this.guiTexture; } }
		public float ScreenScale { get { return this.screenScale; } }
		public ScreenType Screentype { get; private set; }
		/// <summary>
		/// These typed references are never cleared by SetScreen. After a switch to another screen
		/// type they still point at the last such screen, so check Screentype first.
		/// </summary>
		public MapScreen CurrentMapScreen { get { return this.currentMapScreen; } }
		public StageSelectScreen CurrentStageSelectScreen { get { return this.currentStageSelectScreen; } }
		public GetWeaponScreen CurrentGetWeaponScreen { get { return this.currentGetWeaponScreen; } }
		public EndingScreen2 CurrentEndingScreen2 { get { return this.currentEndingScreen2; } }
		/// <summary>
		/// SetScreen sets this for map, get-weapon and ending screens and nulls it for the stage
		/// select screen. For any other screen type it keeps its previous value.
		/// </summary>
		public GameObjectManager CurrentGameObjectManager { get; set; }
        private Point currentWindowSize;
        MapScreen currentMapScreen;
        StageSelectScreen currentStageSelectScreen;
        GetWeaponScreen currentGetWeaponScreen;
        EndingScreen2 currentEndingScreen2;
        public SpriteFont GameFont { get { return this.gameFont; } }
        SpriteFont gameFont;
        public BossIntroScreen.Boss CurrentStageMaster { get; set; }
        
		/// <summary>
		/// SetScreen assigns only MapScreen, StageSelectScreen, GetWeaponScreen and EndingScreen2.
		/// For other screens Screentype keeps its previous value, which starts as TitleScreen.
		/// </summary>
		public enum ScreenType
		{
			TitleScreen,
			StageSelectScreen,
			BossPreviewScreen,
			MapScreen,
			GetWeaponScreen,
			GameOverScreen,
			EndingScreen2
		}

		//Fading
		public enum State
		{
			/// <summary>
			/// Alpha moves by deltaTime per second, so each fade direction lasts about one second
			/// whatever the frame rate.
			/// </summary>
			FadeOut,
			FadeIn,
			Running
		}

		/// <summary>
		/// Overlay opacity, clamped by Update to the range 0 to 1.
		/// </summary>
		float fadeAlpha = 0f;
		/// <summary>
		/// Set only through SetLevelStartPoint.
		/// </summary>
		Point currentLevelStart;
		string currentLevelMap = string.Empty;
		public string CurrentLevelMap { get { return currentLevelMap; } }
		public Point CurrentLevelStartTile { get { return currentLevelStart; } }

		//Settings
		public Settings GameSettings { get; private set; }
		public GameData Gamedata
		{
			get
			{
				return this.gameData;
			}
			set
			{
				this.gameData = value;
			}
		}

		private GameData gameData = new GameData(); //this is the default value
        /// <summary>
        /// 0.75 multiplied by 16, which is 12.
        /// </summary>
        private float gravityForce = 0.75f * 16;
        public float GravityForce { get { return gravityForce; } }

		//Items collected in the level
		private List<Int32> collectedLevelItems;

		public void ClearCollectedLevelItems()
		{
			collectedLevelItems.Clear();
		}
		public bool HasCollectedLevelItem(int id)
		{
			return collectedLevelItems.Contains(id);
		}
		/// <summary>
		/// Adding an id that is already present stores it again. HasCollectedLevelItem is
		/// unaffected, and ClearCollectedLevelItems removes every copy.
		/// </summary>
		public void CollectedLevelItem(int id)
		{
			collectedLevelItems.Add(id);
		}

		/// <summary>
		/// The GraphicsDeviceManager is created here, and GameSettings is loaded here because
		/// RefreshScreenMode reads GameSettings.Screenmode during Initialize.
		/// </summary>
		public GameManager()
		{
			Instance = this;
			this.collectedLevelItems = new List<int>();

			graphics = new GraphicsDeviceManager(this);

			Content.RootDirectory = "Content";

			GameSettings = new Settings("settings.hhb");
		}

		/// <summary>
		/// The order matters: RefreshScreenMode needs graphics and GameSettings from the
		/// constructor, base.Initialize triggers LoadContent and so creates spriteBatch, and the
		/// first screen is set only after every asset is loaded.
		/// </summary>
		protected override void Initialize()
		{
			//game initialize
			RandomUtils.Initialize();
            InputManager.Initialize();

			RefreshScreenMode();
            
			this.Window.Title = "TelvoVel - DEMO VERSION 1.0";
			this.Window.AllowUserResizing = true;
			// Alt+F4 does not close the window, so in the shown code Escape in Update is the exit
			// path.
			this.Window.AllowAltF4 = false;
			// RefreshScreenMode has already called this handler directly, so scale and viewport
			// are valid before any user resize.
			this.Window.ClientSizeChanged += Window_ClientSizeChanged;

			base.Initialize();

			//font
			this.gameFont = Content.Load<SpriteFont>("PressStart");

			//Load audio
			AudioPlayer.Initialize();

			//sound
            AudioPlayer.LoadSound("bullet", @"Sounds\sndBullet");
			AudioPlayer.LoadSound("enemy_bullet", @"Sounds\sndEnemyBullet");
			AudioPlayer.LoadSound("jump", @"Sounds\sndJump");
			AudioPlayer.LoadSound("landing", @"Sounds\sndLanding");
			AudioPlayer.LoadSound("big_landing", @"Sounds\sndBigLanding");
			AudioPlayer.LoadSound("enemy_hit", @"Sounds\sndEnemyGetHit");
			AudioPlayer.LoadSound("enemy_die", @"Sounds\sndEnemyDestroy");
			AudioPlayer.LoadSound("player_hit", @"Sounds\sndPlayerGetHit");
			AudioPlayer.LoadSound("player_die", @"Sounds\sndDie");
			AudioPlayer.LoadSound("jetpack", @"Sounds\sndJetPack");
			AudioPlayer.LoadSound("jetpack_water", @"Sounds\sndJetUnderwater");
			AudioPlayer.LoadSound("cursor1", @"Sounds\sndCursor1");
			AudioPlayer.LoadSound("cursor2", @"Sounds\sndCursor2");
			AudioPlayer.LoadSound("decide1", @"Sounds\sndStageSelectDecision");
			AudioPlayer.LoadSound("door", @"Sounds\sndDoor");
			AudioPlayer.LoadSound("elevator", @"Sounds\sndElevator");
			AudioPlayer.LoadSound("elevator_stop", @"Sounds\sndElevatorStop");
			AudioPlayer.LoadSound("throw", @"Sounds\sndThrow");
			AudioPlayer.LoadSound("throwSmall", @"Sounds\sndThrowSmall");
			AudioPlayer.LoadSound("garbageBurst", @"Sounds\sndGarbageBurst");
			AudioPlayer.LoadSound("bossDoor", @"Sounds\sndBossDoor");
			AudioPlayer.LoadSound("health", @"Sounds\sndHealth");
			AudioPlayer.LoadSound("reflect", @"Sounds\sndReflect");
			AudioPlayer.LoadSound("letter", @"Sounds\sndLetter");
			AudioPlayer.LoadSound("spin", @"Sounds\sndSpin");
			AudioPlayer.LoadSound("drop", @"Sounds\sndDrop");
			AudioPlayer.LoadSound("splash", @"Sounds\sndSplash");
			AudioPlayer.LoadSound("acid_switch", @"Sounds\sndAcidSwitch");
			AudioPlayer.LoadSound("one_up", @"Sounds\sndOneUp");
			AudioPlayer.LoadSound("acid_burst", @"Sounds\sndAcidBurst");
			AudioPlayer.LoadSound("get_bolt_small", @"Sounds\sndGetBolt");
			AudioPlayer.LoadSound("get_bolt_big", @"Sounds\sndGetBoltBig");
			AudioPlayer.LoadSound("armor_ring", @"Sounds\sndArmorRing");
			AudioPlayer.LoadSound("armor_ring_go", @"Sounds\sndArmorRingGo");
			AudioPlayer.LoadSound("darkPiercer", @"Sounds\sndDarkPiercer");
			AudioPlayer.LoadSound("intro_flash", @"Sounds\sndIntroFlash");
			AudioPlayer.LoadSound("wrong_input", @"Sounds\sndWrongInput");
			AudioPlayer.LoadSound("fist_shot", @"Sounds\sndFistShot");
			AudioPlayer.LoadSound("brick_orbit_create", @"Sounds\sndBrickOrbitCreate");
			AudioPlayer.LoadSound("brick_orbit_fly", @"Sounds\sndBrickOrbitFly");
			AudioPlayer.LoadSound("pop",@"Sounds\sndPop");
			AudioPlayer.LoadSound("electric1", @"Sounds\sndElectric1");
			AudioPlayer.LoadSound("electric2", @"Sounds\sndElectric2");
			AudioPlayer.LoadSound("spark", @"Sounds\sndSpark");
			AudioPlayer.LoadSound("lightning", @"Sounds\sndLightning");
			AudioPlayer.LoadSound("hit_lightning", @"Sounds\sndHitLightning");
			AudioPlayer.LoadSound("thunder_bolt", @"Sounds\sndThunderBolt");
			AudioPlayer.LoadSound("fire1", @"Sounds\sndFire1");
			AudioPlayer.LoadSound("fire2", @"Sounds\sndFire2");
			AudioPlayer.LoadSound("fire3", @"Sounds\sndFire3");
			AudioPlayer.LoadSound("yoku", @"Sounds\sndYoku");
			AudioPlayer.LoadSound("icicle_shake", @"Sounds\sndIcicleShake");
			AudioPlayer.LoadSound("icicle_fall", @"Sounds\sndIcicleFall");
			AudioPlayer.LoadSound("icicle_landing", @"Sounds\sndIcicleLanding");
			AudioPlayer.LoadSound("ice1", @"Sounds\sndIce1");
			AudioPlayer.LoadSound("ice2", @"Sounds\sndIce2");
			AudioPlayer.LoadSound("plasma_beam", @"Sounds\sndPlasmaBeam");
			AudioPlayer.LoadSound("plasma_barrier", @"Sounds\sndPlasmaBarrier");
			AudioPlayer.LoadSound("plasma_ball_throw", @"Sounds\sndPlasmaBallThrow");
			AudioPlayer.LoadSound("plasma_shot", @"Sounds\sndPlasmaShot");
			AudioPlayer.LoadSound("charge1", @"Sounds\sndCharge1");
			AudioPlayer.LoadSound("charge2", @"Sounds\sndCharge2");
			AudioPlayer.LoadSound("charge3", @"Sounds\sndCharge3");
			AudioPlayer.LoadSound("hyper_buster", @"Sounds\sndHyperBuster");
			AudioPlayer.LoadSound("teleportOut", @"Sounds\sndTeleport");
			AudioPlayer.LoadSound("teleportIn", @"Sounds\sndTeleport2");
			AudioPlayer.LoadSound("leak_laugh", @"Sounds\sndLeakLaugh");
			AudioPlayer.LoadSound("tb_letter1", @"Sounds\sndTextboxLetter1");
			AudioPlayer.LoadSound("tb_letter2", @"Sounds\sndTextboxLetter2");
			AudioPlayer.LoadSound("tb_letter3", @"Sounds\sndTextboxLetter3");
			AudioPlayer.LoadSound("leak_dash", @"Sounds\sndLeakDash");
			AudioPlayer.LoadSound("leak_ball1", @"Sounds\sndLeakBall1");
			AudioPlayer.LoadSound("leak_jump", @"Sounds\sndLeakJump");
			AudioPlayer.LoadSound("crack_open", @"Sounds\sndCrackOpen");
			AudioPlayer.LoadSound("long_fall", @"Sounds\sndLongFall");
			AudioPlayer.LoadSound("leak_smack", @"Sounds\sndLeakSmack");
			//music
			AudioPlayer.LoadMusic("stage_select", @"Music\StageSelect");
			AudioPlayer.LoadMusic("garbage_headroid", @"Music\GarbageHeadroid");
			AudioPlayer.LoadMusic("boss_part1", @"Music\BossBattlePart1");
			AudioPlayer.LoadMusic("boss_part2", @"Music\BossBattlePart2");
			AudioPlayer.LoadMusic("victory", @"Music\BossDefeated");
			AudioPlayer.LoadMusic("boss_intro", @"Music\BossIntro");
			AudioPlayer.LoadMusic("new_weapon", @"Music\GetWeapon");
			AudioPlayer.LoadMusic("title_screen", @"Music\Title");
			AudioPlayer.LoadMusic("game_over", @"Music\GameOver");


			//textures etc
			this.guiTexture = Content.Load<Texture2D>(@"Sprites\gui");
			// Frame receives the GUI texture, so this call must follow the texture load.
			Frame.Initialize(guiTexture);

			// No screen is current yet, so FadeToScreen sets the splash screen at once with the
			// overlay fully opaque and fades it in.
			FadeToScreen(new SplashScreen());
		}

		/// <summary>
		/// Maps the screen mode to a multiplier, for example WindowedX3 giving 576×528. Full screen
		/// uses 1, so it requests a 192×176 back buffer. Any unlisted mode also uses 1 but stays
		/// windowed.
		/// </summary>
		public void RefreshScreenMode()
		{
			int newHeightMuliplier = 1;
			//get screenmode
			switch (GameSettings.Screenmode)
			{
				case Settings.ScreenMode.FullScreen :
					newHeightMuliplier = 1;
					break;
				case Settings.ScreenMode.WindowedX2:
					newHeightMuliplier = 2;
					break;
				case Settings.ScreenMode.WindowedX3:
					newHeightMuliplier = 3;
					break;
				case Settings.ScreenMode.WindowedX4:
					newHeightMuliplier = 4;
					break;
				default:
					break;
			}

			//apply screenmode
			graphics.PreferredBackBufferWidth = VIRTUAL_SCREEN_WIDTH * newHeightMuliplier;
			graphics.PreferredBackBufferHeight = VIRTUAL_SCREEN_HEIGHT * newHeightMuliplier;
			graphics.IsFullScreen = GameSettings.Screenmode == Settings.ScreenMode.FullScreen;
			graphics.ApplyChanges();
			// DesktopGL raises no ClientSizeChanged for this resize, so scale and viewport are set here.
			Window_ClientSizeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Recomputes the letterboxed area, points the viewport at it and updates screenScale from
		/// its width.
		/// </summary>
		void Window_ClientSizeChanged(object sender, EventArgs e)
		{
			currentWindowSize = new Point(Window.ClientBounds.Width, Window.ClientBounds.Height);
			Rectangle renderArea = GetRenderArea();
			this.GraphicsDevice.Viewport = new Viewport(renderArea);
			this.screenScale = renderArea.Width / (float)VIRTUAL_SCREEN_WIDTH;

		}

		/// <summary>
		/// Fits the largest 192:176 rectangle in the client area and centres it. For a 1000×700
		/// client, height 916 exceeds 700, so height becomes 700 and width (int)(700×1.0909)=763.
		/// That gives x=500−381=119 and y=0.
		/// </summary>
		private Rectangle GetRenderArea()
		{
			float targetAspectRatio = VIRTUAL_SCREEN_WIDTH / (float)VIRTUAL_SCREEN_HEIGHT;
			int width = this.Window.ClientBounds.Width;
			int height = (int)(width / targetAspectRatio);
			if (height > this.Window.ClientBounds.Height)
			{
				height = this.Window.ClientBounds.Height;
				width = (int)(height * targetAspectRatio);
			}

			int x = this.Window.ClientBounds.Width / 2 - width / 2;
			int y = this.Window.ClientBounds.Height / 2 - height / 2;
			return new Rectangle(x, y, width, height);
		}

		protected override void LoadContent()
		{
			this.spriteBatch = new SpriteBatch(GraphicsDevice);
		}

		protected override void UnloadContent()
		{

		}

		/// <summary>
		/// The screen updates first, then the fade advances, and only then InputManager and
		/// AudioPlayer update.
		/// </summary>
		protected override void Update(GameTime gameTime)
		{
			float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // This local shadows the state field; it only checks Escape.
            KeyboardState state = Keyboard.GetState();
            //debug
            if (state.IsKeyDown(Keys.Escape))
                Exit();

            //update game
            if (this.currentScreen != null)
            {
            	// Screens keep updating while a fade is in progress.
            	this.currentScreen.Update(deltaTime);
				this.currentScreen.LateUpdate(deltaTime);
            }
            //fade
            switch (this.state)
            {
                // At 60 fps alpha rises about 0.0167 per frame, so the swap happens after roughly
                // 60 frames.
                case State.FadeOut:
                    fadeAlpha += deltaTime;
                    if (fadeAlpha >= 1f)
                    {
                        fadeAlpha = 1f;
                        SetScreen(this.fadeToScreen);
                        // Must come after SetScreen, which sets state to Running.
                        this.state = State.FadeIn;
                    }
                    break;
                case State.FadeIn:
                    fadeAlpha -= deltaTime;
                    if (fadeAlpha <= 0f)
                    {
                        fadeAlpha = 0f;
                        this.state = State.Running;
                    }
					break;
            }

			//Update input
            InputManager.Update(deltaTime);
			//Update audio
			AudioPlayer.Update(deltaTime);

			base.Update(gameTime);
		}

		/// <summary>
		/// Nothing is drawn, not even the clear, while no screen is current.
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
			if (this.currentScreen != null)
			{
				// The clear colour shows in the letterbox bars outside the viewport.
				GraphicsDevice.Clear(Color.Black);

				//Ingame graphics
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, currentScreen.GetTransformationMatrix());
				this.currentScreen.Draw(spriteBatch);
				spriteBatch.End();
				//GUI
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, currentScreen.GetGUITransformationMatrix());
				this.currentScreen.DrawGUI(spriteBatch);
				//Fade screen
				switch (this.state)
				{
					case State.FadeOut:
					case State.FadeIn:
						//fade screen
						spriteBatch.Draw(guiTexture, new Rectangle(0, 0, VIRTUAL_SCREEN_WIDTH, VIRTUAL_SCREEN_HEIGHT), new Rectangle(0, 24, 4, 4), Color.White * fadeAlpha);
						break;
				}
				spriteBatch.End();
				
			}
		}

		/// <summary>
		/// Switches immediately, without a fade. Because it sets state to Running, calling it
		/// during a FadeOut drops the pending fadeToScreen.
		/// </summary>
		public void SetScreen(GameScreenBase screen)
		{
			//dispose old screen
			if (this.currentScreen != null)
				this.currentScreen.Destroy();

			//Set current screen
			this.currentScreen = screen;

			//Set screentype
			if (screen.GetType().Equals(typeof(MapScreen)))
			{
				Screentype = ScreenType.MapScreen;
				this.currentMapScreen = ((MapScreen)currentScreen);
				this.CurrentGameObjectManager = this.currentMapScreen.GameObjectManager;
			}
			else if (screen.GetType().Equals(typeof(StageSelectScreen)))
			{
				Screentype = ScreenType.StageSelectScreen;
				this.currentStageSelectScreen = ((StageSelectScreen)currentScreen);
                this.CurrentGameObjectManager = null;
			}
			else if (screen.GetType().Equals(typeof(GetWeaponScreen)))
			{
				Screentype = ScreenType.GetWeaponScreen;
				this.currentGetWeaponScreen = (GetWeaponScreen)currentScreen;
                this.CurrentGameObjectManager = this.currentGetWeaponScreen.GameObjectManager;
			}
			else if (screen.GetType().Equals(typeof(EndingScreen2)))
			{
				Screentype = ScreenType.EndingScreen2;
				this.currentEndingScreen2 = ((EndingScreen2)currentScreen);
				this.CurrentGameObjectManager = this.currentEndingScreen2.GameObjectManager;
			}

            //initialize
			this.currentScreen.Initialize();
			this.state = State.Running;
		}

		/// <summary>
		/// With a current screen, the swap is deferred until Update's fade-out reaches alpha 1.
		/// Calling this again mid-fade replaces the pending screen and restarts the alpha from 0.
		/// </summary>
		public void FadeToScreen(GameScreenBase screen)
		{

			//fade to screen
			if (this.currentScreen != null)
			{
				this.fadeToScreen = screen;
				this.fadeAlpha = 0f;
				this.state = State.FadeOut;
			}
			else
			{
				// On the very first screen there is nothing to fade out, so it starts fully
				// covered and only fades in.
				this.fadeAlpha = 1f;
				SetScreen(screen);
				this.state = State.FadeIn;
			}
		}

		/// <summary>
		/// Only stores the values; CurrentLevelMap and CurrentLevelStartTile return them.
		/// </summary>
		public void SetLevelStartPoint(string levelMap, Point startPoint)
		{
			currentLevelMap = levelMap;
			currentLevelStart = startPoint;
		}
	}
}

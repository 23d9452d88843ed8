/*
 * Plays the end-of-game credits as a timed state machine. Update moves the single state field
 * through these phases: a title that fades out, a scrolling roll, a special-thanks page that fades
 * in, holds and fades out, and a thank-you message, after which it hands over to the title screen.
 * DrawGUI reads the same state, together with the shared opacity alpha1, to decide what to draw.
 * The constructor builds the roll once as three CreditsRollObject blocks at fixed roll offsets,
 * each holding Text and Grafix entries placed relative to the block. While the roll scrolls, the
 * decreasing rollY is added to every block's offset, so all content moves together, and each entry
 * skips drawing when it is off screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace QuariNia.Screens
{
  public class CreditsScreen : GameScreenBase
  {
    /// <summary>
    /// Phases in the order Update steps through them. No phase ever goes back to an earlier one.
    /// Update has no case for Done, so once it is reached only base.Update runs each frame.
    /// </summary>
    public enum State
    {
      ShowCreditsText,
      ShowCreditsRoll,
      ShowSpecialThanks,
      SayThankYou,
      HideSpecialThanks,
      Done
    }
    /// <summary>
    /// Left uninitialised, so it starts at ShowCreditsText, the first member of the enum with value
    /// 0.
    /// </summary>
    private State state;

    /// <summary>
    /// Seconds counted in the current waiting phase. It is reset to 0 on entering ShowSpecialThanks
    /// and SayThankYou. It is not reset on entering ShowCreditsRoll, because the roll phase never
    /// reads it.
    /// </summary>
    private float timeStep;
    /// <summary>
    /// Opacity factor shared by every text phase. It starts at 1 so the title shows fully at once,
    /// and each transition clamps it to 0 or 1. It moves by deltaTime per frame, so every fade
    /// lasts about one second.
    /// </summary>
    private float alpha1 = 1.0f;
    /// <summary>
    /// Vertical scroll offset of the whole roll. It starts at 0, only decreases, and is added to
    /// each block's Y when drawing.
    /// </summary>
    private float rollY;
    /// <summary>
    /// The three roll blocks, drawn and updated in list order.
    /// </summary>
    private List<CreditsRollObject> creditObjects;

    public CreditsScreen()
    {
      // The roll is built once here, so its sprites keep their animation state for the life of the
      // screen.
      CreateCreditsRoll();
    }

    /// <summary>
    /// Uniform scale by the game's screen scale, so coordinates in virtual-screen units map onto
    /// the window. The GUI matrix below returns the same scale.
    /// </summary>
    public override Matrix GetTransformationMatrix()
    {
      return Matrix.CreateScale(GameManager.Instance.ScreenScale);
    }
    public override Matrix GetGUITransformationMatrix()
    {
      return Matrix.CreateScale(GameManager.Instance.ScreenScale);
    }

    /// <summary>
    /// All drawing happens in this GUI pass. Multiplying a Color by alpha1 scales all four
    /// channels, which gives the fade effect.
    /// </summary>
    public override void DrawGUI( SpriteBatch spriteBatch )
    {
      switch( state )
      {
        case State.ShowCreditsText:
        {
          spriteBatch.DrawString( GameManager.Instance.GameFont, "TELVOVEL - CREDITS", new Vector2( 24, 80 ), Color.Yellow * alpha1 );
          break;
        }
        // The roll is drawn at full colour. alpha1 is not applied here, and it has already been
        // clamped to 0 when this phase starts.
        case State.ShowCreditsRoll:
        {
          foreach( CreditsRollObject rollObject in creditObjects )
          {
            rollObject.Draw( spriteBatch, rollY );
          }
          break;
        }
        // Both phases draw the same page, so fading out shows exactly what faded in.
        case State.ShowSpecialThanks:
        case State.HideSpecialThanks:
        {
          spriteBatch.DrawString( GameManager.Instance.GameFont, "SPECIAL THANKS", new Vector2( 24, 24 ), Color.CornflowerBlue * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "ANNA", new Vector2( 50, 48 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "BERTRAM", new Vector2( 50, 64 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "CLARA", new Vector2( 50, 80 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "DORA", new Vector2( 50, 96 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "EMIL", new Vector2( 50, 112 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "M_ROE", new Vector2( 50, 128 ), Color.LawnGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "THE BLUE BOMBER", new Vector2( 50, 144 ), Color.LawnGreen * alpha1 );
          break;
        }
        // Done still draws the message and keeps the last alpha1 (1 after the clamp), so the
        // screen does not go blank after Update stops changing state.
        case State.SayThankYou:
        case State.Done:
        {
          spriteBatch.DrawString( GameManager.Instance.GameFont, "THANK YOU SO MUCH", new Vector2( 16, 64 ), Color.ForestGreen * alpha1 );
          spriteBatch.DrawString( GameManager.Instance.GameFont, "FOR PLAYING!", new Vector2( 80, 80 ), Color.ForestGreen * alpha1 );
          break;
        }
      }
    }

    public override void Update( float deltaTime )
    {
      // base.Update runs every frame before the phase step, in every state, including Done.
      base.Update( deltaTime );
      switch( state )
      {
        case State.ShowCreditsText:
        {
          // The title stays at full opacity for 2 seconds, then loses 1 unit of opacity per
          // second. At 60 frames per second (deltaTime ≈ 0.0167) the fade takes about 60 frames,
          // so the roll starts roughly 3 seconds in.
          timeStep += deltaTime;
          // Wait a little until we fade out.
          if( timeStep >= 2.0f )
          {
            // Fade out to BG.
            alpha1 -= deltaTime;
            // Clamping before the switch keeps alpha1 from going negative. The roll then starts
            // from rollY 0 on the next frame.
            if( alpha1 <= 0.0f )
            {
              alpha1 = 0.0f;
              state = State.ShowCreditsRoll;
            }
          }
          break;
        }
        case State.ShowCreditsRoll:
        {
          // Scroll the credit roll up.
          float scrollSpeed = 20.0f;
          // Holding down sets 200 units per second and holding up sets 6; the default is 20. Down
          // is checked first, so it wins when both are held. Reaching the −2400 end takes 120
          // seconds at 20, 12 seconds at 200 and 400 seconds at 6.
          if( InputManager.IsKeyDown_DirectionDown() )
          {
            scrollSpeed = 200.0f;
          }
          else if( InputManager.IsKeyDown_DirectionUp() )
          {
            scrollSpeed = 6.0f;
          }
          // Subtracting makes every entry's Y shrink, so the content moves up the screen.
          rollY -= deltaTime * scrollSpeed;

          // Update roll objects.
          foreach( CreditsRollObject rollObject in creditObjects )
          {
            // Sprite animations advance only in this phase. They are neither updated nor drawn in
            // the others.
            rollObject.Update( deltaTime );
          }

          // Once it finishes, switch to the special thanks.
          if( rollY < -2400 )
          {
            // The end point matches the last block: its final line sits at 720 + 1672 = 2392 on
            // the roll, which is −8 once rollY reaches −2400, just above the top and still inside
            // the −24 margin used by Text.Draw. Resetting alpha1 and timeStep prepares the fade-in
            // of the next page.
            alpha1 = 0.0f;
            timeStep = 0.0f;
            state = State.ShowSpecialThanks;
          }
          break;
        }
        case State.ShowSpecialThanks:
        {
          // Fade in.
          if( alpha1 < 1.0f )
          {
            // The page fades in at 1 per second and is clamped to exactly 1. That clamp is what
            // lets the else branch run on later frames.
            alpha1 += deltaTime;
            if( alpha1 >= 1.0f )
            {
              alpha1 = 1.0f;
            }
          }
          else
          {
            // Wait.
            timeStep += deltaTime;
            // The 5-second wait starts only after the page is fully opaque, so the page spends
            // about 6 seconds before it starts to fade out.
            if( timeStep >= 5.0f )
            {
              // HideSpecialThanks starts from alpha1 = 1 and fades out at 1 per second.
              state = State.HideSpecialThanks;
            }
          }
          break;
        }
        case State.HideSpecialThanks:
        {
          // Fade out to BG.
          alpha1 -= deltaTime;
          if( alpha1 <= 0.0f )
          {
            // Both values are reset here so the thank-you message fades in from 0 and its wait
            // counts from 0.
            alpha1 = 0.0f;
            timeStep = 0.0f;
            state = State.SayThankYou;
          }
          break;
        }
        case State.SayThankYou:
        {
          // Fade in.
          alpha1 += deltaTime;
          // Unlike ShowSpecialThanks, the wait clock runs during the fade-in, so the message is
          // opaque after about 1 second and leaves after 5 seconds in total. The clamp repeats
          // each frame once alpha1 passes 1.
          if( alpha1 >= 1.0f )
          {
            alpha1 = 1.0f;
          }
          // Wait.
          timeStep += deltaTime;
          if( timeStep >= 5.0f )
          {
            // The music stops and the state is set to Done before the title screen is requested.
            // Done has no case in this switch, so later frames cannot request the change again. If
            // the state stayed at SayThankYou, timeStep would still be ≥ 5 and the request would
            // repeat on every frame.
            AudioPlayer.StopMusic();
            state = State.Done;
            GameManager.Instance.FadeToScreen( new TitleScreen() );
            return; // Early return!
          }
          break;
        }
      }
    }

    /// <summary>
    /// Builds the three roll blocks, at roll offsets 192, 560 and 720. Entry Y values inside a
    /// block are relative to that block's offset, so moving a block moves all of its entries. The
    /// last entry's absolute position must stay close to the −2400 end point used in Update.
    /// </summary>
    private void CreateCreditsRoll()
    {
      creditObjects = new List<CreditsRollObject>();

      // Crew block: each white heading has its CornflowerBlue name 16 units below it, and pairs
      // are 40 units apart. The last name, at 336, ends near 192 + 352 = 544, just before the next
      // block at 560.
      CreditsRollObject rollObject = new CreditsRollObject(new Vector2( 0, 192.0f) );
      rollObject.AddTextCentered( 0, "PROGRAMMING", Color.White );
      rollObject.AddTextCentered( 16, "J_DOE @J_DOE_", Color.CornflowerBlue );
      rollObject.AddTextCentered( 40, "LEVEL DESIGN", Color.White );
      rollObject.AddTextCentered( 56, "J_DOE @J_DOE_", Color.CornflowerBlue );
      rollObject.AddTextCentered( 80, "ENEMY DESIGN", Color.White );
      rollObject.AddTextCentered( 96, "J_DOE @J_DOE_", Color.CornflowerBlue );
      rollObject.AddTextCentered( 120, "GRAPHICS", Color.White );
      rollObject.AddTextCentered( 136, "J_DOE @J_DOE_", Color.CornflowerBlue );
      rollObject.AddTextCentered( 160, "MUSIC", Color.White );
      rollObject.AddTextCentered( 176, "M_ROE @M_ROETUNES", Color.CornflowerBlue );
      rollObject.AddTextCentered( 200, "TESTING", Color.White );
      rollObject.AddTextCentered( 216, "M_ROE @M_ROETUNES", Color.CornflowerBlue );
      rollObject.AddTextCentered( 240, "QA", Color.White );
      rollObject.AddTextCentered( 256, "M_ROE @M_ROETUNES", Color.CornflowerBlue );
      rollObject.AddTextCentered( 280, "SOUND EFFECTS", Color.White );
      rollObject.AddTextCentered( 296, "J_DOE @J_DOE_", Color.CornflowerBlue );
      rollObject.AddTextCentered( 320, "EXECUTIVE PRODUCER", Color.White );
      rollObject.AddTextCentered( 336, "J_DOE @J_DOE_", Color.CornflowerBlue );
      creditObjects.Add( rollObject );

      rollObject = new CreditsRollObject( new Vector2( 0, 560.0f ) );
      rollObject.AddTextCentered( 0, "TWITTER SUPPORTERS", Color.DeepSkyBlue );
      Sprite sprite = new Sprite( @"Sprites\enemy13", 24, 16 );
      sprite.AddFrame( new Point( 0, 0 ), 0.2f );
      sprite.AddFrame( new Point( 24, 0 ), 0.2f );
      sprite.AddFrame( new Point( 48, 0 ), 0.2f );
      // The same animated sprite is placed at x 0 and, through Copy, at x 168 (192 − 24), flanking
      // the heading. AddGrafix takes the x directly instead of centring.
      rollObject.AddGrafix( new Vector2( 0, -4 ), sprite );
      rollObject.AddGrafix( new Vector2( 192 - 24, -4 ), sprite.Copy );
      rollObject.AddTextCentered( 24, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 40, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 56, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 72, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 88, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 104, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 120, "YOUR TWITTER NAME", Color.White );
      rollObject.AddTextCentered( 136, "YOUR TWITTER NAME", Color.White );
      creditObjects.Add( rollObject );

      // Cast block: most entries are a sprite centred by AddGrafixCentered with its name centred a
      // little below it. The gap from sprite to name grows with the sprite's size, for example 16
      // → 36 for the first entry and 992 → 1044 for the largest one.
      rollObject = new CreditsRollObject( new Vector2( 0, 720.0f ) );
      rollObject.AddTextCentered( 0, "CAST", Color.MediumVioletRed );

      sprite = new Sprite( @"Sprites\enemy1", 26, 16 );
      sprite.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite.AddFrame( new Point( 0, 16 ), 0.1f );
      sprite.AddFrame( new Point( 0, 32 ), 0.1f );
      sprite.AddFrame( new Point( 0, 48 ), 0.1f );
      sprite.AddFrame( new Point( 0, 64 ), 0.1f );
      sprite.AddFrame( new Point( 0, 80 ), 0.1f );
      sprite.AddFrame( new Point( 26, 0 ), 0.1f );
      sprite.AddFrame( new Point( 26, 16 ), 0.1f );
      sprite.AddFrame( new Point( 26, 32 ), 0.1f );
      sprite.AddFrame( new Point( 26, 48 ), 0.1f );
      sprite.AddFrame( new Point( 26, 64 ), 0.1f );
      sprite.AddFrame( new Point( 26, 80 ), 0.1f );
      sprite.AddFrame( new Point( 52, 0 ), 0.1f );
      sprite.AddFrame( new Point( 52, 16 ), 0.1f );
      sprite.AddFrame( new Point( 52, 32 ), 0.1f );
      sprite.AddFrame( new Point( 52, 48 ), 0.1f );
      sprite.AddFrame( new Point( 52, 64 ), 0.1f );
      sprite.AddFrame( new Point( 52, 80 ), 0.1f );
      sprite.AddFrame( new Point( 78, 0 ), 0.1f );
      sprite.AddFrame( new Point( 78, 16 ), 0.1f );
      sprite.AddFrame( new Point( 78, 32 ), 0.1f );
      rollObject.AddGrafixCentered( 16, sprite );
      rollObject.AddTextCentered( 36, "ROTO FLYER", Color.Gray );

      Sprite sprite2 = new Sprite( @"Sprites\enemy2", 20, 24 );
      sprite2.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 20, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 40, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 60, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 80, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 100, 0 ), 0.1f );
      sprite2.AddFrame( new Point( 80, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 52, sprite2 );
      rollObject.AddTextCentered( 80, "GARBAGE HEAD", Color.DarkOrange );

      Sprite sprite3 = new Sprite( @"Sprites\enemy4", 17, 20 );
      sprite3.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite3.AddFrame( new Point( 17, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 96, sprite3 );
      rollObject.AddTextCentered( 120, "HELI SHOOTER", Color.Orange );

      Sprite sprite4 = new Sprite( @"Sprites\enemy5", 24, 24 );
      sprite4.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite4.AddFrame( new Point( 24, 0 ), 0.1f );
      sprite4.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite4.AddFrame( new Point( 24, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 136, sprite4 );
      rollObject.AddTextCentered( 164, "ACID HOPPER", Color.LawnGreen );

      Sprite sprite5 = new Sprite( @"Sprites\enemy6", 16, 16 );
      sprite5.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite5.AddFrame( new Point( 16, 0 ), 0.1f );
      sprite5.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite5.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite5.AddFrame( new Point( 64, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 180, sprite5 );
      rollObject.AddTextCentered( 200, "SLIDER", Color.Gray );

      // Two sprites from the same sheet are centred at the same Y. Grafix entries are drawn in the
      // order they were added, so sprite6 is issued after sprite62 at the same spot.
      Sprite sprite62 = new Sprite( @"Sprites\enemy7", 16, 16 );
      sprite62.AddFrame( new Point( 0, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 216, sprite62 );
      Sprite sprite6 = new Sprite( @"Sprites\enemy7", 16, 16 );
      sprite6.AddFrame( new Point( 16, 0 ), 1.0f );
      sprite6.AddFrame( new Point( 32, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 216, sprite6 );
      rollObject.AddTextCentered( 236, "MAD PIPE", Color.GreenYellow );

      Sprite sprite7 = new Sprite( @"Sprites\enemy8", 16, 16 );
      sprite7.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite7.AddFrame( new Point( 16, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 252, sprite7 );
      rollObject.AddTextCentered( 272, "WATER MINE", Color.LightSlateGray );

      Sprite sprite72 = new Sprite( @"Sprites\enemy9", 16, 16 );
      sprite72.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite72.AddFrame( new Point( 16, 0 ), 0.1f );
      sprite72.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite72.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite72.AddFrame( new Point( 0, 16 ), 0.1f );
      sprite72.AddFrame( new Point( 16, 16 ), 0.1f );
      sprite72.AddFrame( new Point( 32, 16 ), 0.1f );
      sprite72.AddFrame( new Point( 48, 16 ), 0.1f );
      rollObject.AddGrafixCentered( 288, sprite72 );
      rollObject.AddTextCentered( 308, "PIT RAISER", Color.Red );

      Sprite sprite8 = new Sprite( @"Sprites\enemy10", 20, 20 );
      sprite8.AddFrame( new Point( 0, 0 ), 0.1f );
      Sprite sprite9 = new Sprite( @"Sprites\enemy10", 20, 20 );
      sprite9.AddFrame( new Point( 20, 0 ), 0.1f );
      sprite9.AddFrame( new Point( 40, 0 ), 0.1f );
      sprite9.AddFrame( new Point( 60, 0 ), 0.1f );
      sprite9.AddFrame( new Point( 80, 0 ), 0.1f );
      Sprite sprite10 = new Sprite( @"Sprites\enemy10", 20, 20 );
      sprite10.AddFrame( new Point( 20, 20 ), 0.1f );
      sprite10.AddFrame( new Point( 40, 20 ), 0.1f );
      sprite10.AddFrame( new Point( 60, 20 ), 0.1f );
      sprite10.AddFrame( new Point( 80, 20 ), 0.1f );
      // Three layers share Y 324. They are added in the order sprite9, sprite8, sprite10, not the
      // order they were created, and that added order is the order they are drawn.
      rollObject.AddGrafixCentered( 324, sprite9 );
      rollObject.AddGrafixCentered( 324, sprite8 );
      rollObject.AddGrafixCentered( 324, sprite10 );
      rollObject.AddTextCentered( 348, "ARMOR RING", Color.HotPink );

      Sprite sprite11 = new Sprite( @"Sprites\enemy11", 16, 16 );
      sprite11.AddFrame( new Point( 0, 0 ), 2.0f );
      sprite11.AddFrame( new Point( 16, 0 ), 1.0f );
      rollObject.AddGrafixCentered( 364, sprite11 );
      rollObject.AddTextCentered( 384, "FROBBOT", Color.ForestGreen );

      Sprite sprite12 = new Sprite( @"Sprites\enemy12", 32, 32 );
      sprite12.AddFrame( new Point( 0, 0 ), 2.0f );
      sprite12.AddFrame( new Point( 0, 32 ), 0.1f );
      sprite12.AddFrame( new Point( 0, 64 ), 0.5f );
      sprite12.AddFrame( new Point( 0, 32 ), 0.1f );
      rollObject.AddGrafixCentered( 400, sprite12 );
      rollObject.AddTextCentered( 436, "CATAPULTRON", Color.GreenYellow );

      Sprite sprite13 = new Sprite( @"Sprites\enemy13", 24, 16 );
      sprite13.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite13.AddFrame( new Point( 24, 0 ), 0.1f );
      sprite13.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite13.AddFrame( new Point( 24, 0 ), 0.1f );
      // This sprite uses an explicit x of 76 instead of centring, which leaves room for the three
      // small copies at x 100, 110 and 120, placed at slightly different Y values.
      rollObject.AddGrafix( new Vector2( 76, 452 ), sprite13 );
      rollObject.AddTextCentered( 472, "A. BIRD", Color.CornflowerBlue );

      // sprite132 itself is never added to the roll. Only its Copy values are placed.
      Sprite sprite132 = new Sprite( @"Sprites\enemy13", 9, 8 );
      sprite132.AddFrame( new Point( 53, 16 ), 0.1f );
      sprite132.AddFrame( new Point( 63, 16 ), 0.1f );
      rollObject.AddGrafix( new Vector2( 100, 458 ), sprite132.Copy );
      rollObject.AddGrafix( new Vector2( 110, 456 ), sprite132.Copy );
      rollObject.AddGrafix( new Vector2( 120, 460 ), sprite132.Copy );

      Sprite sprite14 = new Sprite( @"Sprites\enemy14", 16, 16 );
      sprite14.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 16, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 64, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 80, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 112, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 128, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 144, 0 ), 0.1f );
      sprite14.AddFrame( new Point( 0, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 16, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 32, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 48, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 64, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 80, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 96, 16 ), 0.1f );
      sprite14.AddFrame( new Point( 112, 16 ), 0.1f );
      rollObject.AddGrafixCentered( 488, sprite14 );
      rollObject.AddTextCentered( 508, "STALKER", Color.DimGray );

      Sprite sprite15 = new Sprite( @"Sprites\enemy15", 32, 32 );
      sprite15.AddFrame( new Point( 0, 0 ), 0.05f );
      sprite15.AddFrame( new Point( 32, 0 ), 0.05f );
      rollObject.AddGrafixCentered( 524, sprite15 );
      rollObject.AddTextCentered( 560, "AIR FAN :-)", Color.Blue );

      Sprite sprite16 = new Sprite( @"Sprites\enemy17", 28, 28 );
      sprite16.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite16.AddFrame( new Point( 28, 0 ), 0.1f );
      sprite16.AddFrame( new Point( 56, 0 ), 0.1f );
      sprite16.AddFrame( new Point( 84, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 576, sprite16 );
      rollObject.AddTextCentered( 608, "SPARKY", Color.DeepPink );

      Sprite sprite17 = new Sprite( @"Sprites\enemy18", 20, 20 );
      sprite17.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite17.AddFrame( new Point( 20, 0 ), 0.1f );
      sprite17.AddFrame( new Point( 40, 0 ), 0.1f );
      sprite17.AddFrame( new Point( 20, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 624, sprite17 );
      rollObject.AddTextCentered( 648, "FIRE WALKER", Color.OrangeRed );

      Sprite sprite18 = new Sprite( @"Sprites\enemy19", 32, 32 );
      sprite18.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite18.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite18.AddFrame( new Point( 64, 0 ), 0.1f );
      sprite18.AddFrame( new Point( 96, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 664, sprite18 );
      rollObject.AddTextCentered( 700, "SHIELDON", Color.LightSkyBlue );

      Sprite sprite19 = new Sprite( @"Sprites\enemy20", 16, 16 );
      sprite19.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite19.AddFrame( new Point( 16, 0 ), 0.1f );
      sprite19.AddFrame( new Point( 32, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 716, sprite19 );
      rollObject.AddTextCentered( 736, "FIRE EYE", Color.IndianRed );

      Sprite sprite20 = new Sprite( @"Sprites\enemy21", 20, 20 );
      sprite20.AddFrame( new Point( 0, 0 ), 1.5f );
      sprite20.AddFrame( new Point( 20, 0 ), 0.5f );
      rollObject.AddGrafixCentered( 752, sprite20 );
      rollObject.AddTextCentered( 776, "FLABBIT", Color.BlueViolet );

      Sprite sprite21 = new Sprite( @"Sprites\enemy22", 20, 16 );
      sprite21.AddFrame( new Point( 0, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 792, sprite21 );
      rollObject.AddTextCentered( 812, "PENKWIN", Color.CadetBlue );

      Sprite sprite22 = new Sprite( @"Sprites\enemy23", 24, 24 );
      sprite22.AddFrame( new Point( 0, 0 ), 1.0f );
      sprite22.AddFrame( new Point( 24, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 72, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 120, 0 ), 1.0f );
      sprite22.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 72, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite22.AddFrame( new Point( 24, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 828, sprite22 );
      rollObject.AddTextCentered( 856, "ROCKET LAUNCHA", Color.DodgerBlue );

      Sprite sprite23 = new Sprite( @"Sprites\enemy24", 20, 20 );
      sprite23.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite23.AddFrame( new Point( 20, 0 ), 0.1f );
      sprite23.AddFrame( new Point( 40, 0 ), 0.1f );
      sprite23.AddFrame( new Point( 60, 0 ), 0.1f );
      sprite23.AddFrame( new Point( 0, 20 ), 0.1f );
      sprite23.AddFrame( new Point( 20, 20 ), 0.1f );
      sprite23.AddFrame( new Point( 40, 20 ), 0.1f );
      sprite23.AddFrame( new Point( 60, 20 ), 0.1f );
      rollObject.AddGrafixCentered( 872, sprite23 );
      rollObject.AddTextCentered( 896, "PLASMA DUDE", Color.LightGoldenrodYellow );

      Sprite sprite24 = new Sprite( @"Sprites\enemy25", 24, 24 );
      sprite24.AddFrame( new Point( 0, 0 ), 1.0f );
      sprite24.AddFrame( new Point( 24, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 72, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 120, 0 ), 1.0f );
      sprite24.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 72, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite24.AddFrame( new Point( 24, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 912, sprite24 );
      rollObject.AddTextCentered( 940, "RAPIDFIRE JOE", Color.Yellow );

      Sprite sprite25 = new Sprite( @"Sprites\enemy26", 16, 16 );
      sprite25.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite25.AddFrame( new Point( 16, 0 ), 0.1f );
      sprite25.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite25.AddFrame( new Point( 48, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 956, sprite25 );
      rollObject.AddTextCentered( 976, "PLASMA SPARK", Color.LightGoldenrodYellow );

      Sprite sprite26 = new Sprite( @"Sprites\enemy27", 48, 48 );
      sprite26.AddFrame( new Point( 0, 0 ), 0.1f );
      sprite26.AddFrame( new Point( 48, 0 ), 0.1f );
      sprite26.AddFrame( new Point( 96, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 992, sprite26 );
      rollObject.AddTextCentered( 1044, "BIG MOMMA", Color.LightPink );

      Sprite sprite28 = new Sprite( @"Sprites\enemy28", 20, 20 );
      sprite28.AddFrame( new Point( 0, 0 ), 1.5f );
      sprite28.AddFrame( new Point( 20, 0 ), 0.6f );

      Sprite sprite29 = new Sprite( @"Sprites\enemy28", 20, 20 );
      sprite29.AddFrame( new Point( 0, 20 ), 1.5f );
      sprite29.AddFrame( new Point( 20, 20 ), 0.6f );

      Sprite sprite30 = new Sprite( @"Sprites\enemy28", 20, 20 );
      sprite30.AddFrame( new Point( 0, 40 ), 1.5f );
      sprite30.AddFrame( new Point( 20, 40 ), 0.6f );

      // Three sprites from different rows of one sheet are set side by side, 24 units apart, at x
      // 60, 84 and 108.
      rollObject.AddGrafix( new Vector2( 60, 1060 ), sprite28 );
      rollObject.AddGrafix( new Vector2( 84, 1060 ), sprite29 );
      rollObject.AddGrafix( new Vector2( 108, 1060 ), sprite30 );

      rollObject.AddTextCentered( 1084, "SHELLIES", Color.AliceBlue );

      Sprite sprite31 = new Sprite( @"Sprites\thunder_headroid", 32, 32 );
      sprite31.AddFrame( new Point( 0, 0 ), 2.0f );
      sprite31.AddFrame( new Point( 0, 32 ), 0.1f );
      sprite31.AddFrame( new Point( 32, 32 ), 0.1f );
      sprite31.AddFrame( new Point( 64, 32 ), 0.1f );
      sprite31.AddFrame( new Point( 96, 32 ), 0.1f );
      rollObject.AddGrafixCentered( 1100, sprite31 );
      rollObject.AddTextCentered( 1136, "THUNDER HEADROID", Color.Yellow );

      Sprite sprite32 = new Sprite( @"Sprites\garbage_headroid", 20, 24 );
      sprite32.AddFrame( new Point( 0, 0 ), 2.0f );
      sprite32.AddFrame( new Point( 60, 0 ), 0.1f );
      sprite32.AddFrame( new Point( 80, 0 ), 0.1f );
      sprite32.AddFrame( new Point( 100, 0 ), 0.1f );
      sprite32.AddFrame( new Point( 80, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1152, sprite32 );
      rollObject.AddTextCentered( 1180, "GARBAGE HEADROID", Color.Gray );

      Sprite sprite33 = new Sprite( @"Sprites\flame_headroid", 32, 32 );
      sprite33.AddFrame( new Point( 0, 0 ), 2.0f );
      sprite33.AddFrame( new Point( 32, 0 ), 0.1f );
      sprite33.AddFrame( new Point( 64, 0 ), 0.1f );
      sprite33.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite33.AddFrame( new Point( 0, 0 ), 0.05f );
      sprite33.AddFrame( new Point( 32, 0 ), 0.05f );
      sprite33.AddFrame( new Point( 64, 0 ), 0.05f );
      sprite33.AddFrame( new Point( 96, 0 ), 0.05f );
      sprite33.AddFrame( new Point( 0, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 32, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 64, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 96, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 0, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 32, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 64, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 96, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 128, 96 ), 0.05f );
      sprite33.AddFrame( new Point( 128, 64 ), 0.05f );
      sprite33.AddFrame( new Point( 128, 32 ), 0.05f );
      sprite33.AddFrame( new Point( 0, 96 ), 0.05f );
      rollObject.AddGrafixCentered( 1196, sprite33 );
      rollObject.AddTextCentered( 1232, "FLAME HEADROID", Color.OrangeRed );

      Sprite sprite34 = new Sprite( @"Sprites\dark_headroid", 28, 28 );
      sprite34.AddFrame( new Point( 0, 0 ), 0.3f );
      sprite34.AddFrame( new Point( 56, 0 ), 0.2f );
      sprite34.AddFrame( new Point( 84, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 112, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 140, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 168, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 196, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 112, 0 ), 0.1f );
      sprite34.AddFrame( new Point( 56, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1248, sprite34 );
      rollObject.AddTextCentered( 1280, "DARK HEADROID", Color.DarkViolet );

      Sprite sprite35 = new Sprite( @"Sprites\acid_headroid", 40, 40 );
      sprite35.AddFrame( new Point( 0, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 80, 40 ), 0.2f );
      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 80, 40 ), 0.2f );
      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 0, 40 ), 0.1f );

      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 80, 40 ), 0.2f );
      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 80, 40 ), 0.2f );
      sprite35.AddFrame( new Point( 40, 40 ), 0.1f );
      sprite35.AddFrame( new Point( 0, 40 ), 0.1f );

      sprite35.AddFrame( new Point( 0, 0 ), 1.0f );
      rollObject.AddGrafixCentered( 1296, sprite35 );
      rollObject.AddTextCentered( 1340, "ACID HEADROID", Color.Green );

      Sprite sprite36 = new Sprite( @"Sprites\freeze_headroid", 32, 32 );
      sprite36.AddFrame( new Point( 0, 0 ), 0.8f );
      sprite36.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 128, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 0, 0 ), 0.2f );
      sprite36.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 128, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite36.AddFrame( new Point( 0, 0 ), 0.2f );
      rollObject.AddGrafixCentered( 1356, sprite36 );
      rollObject.AddTextCentered( 1392, "FREEZE HEADROID", Color.CornflowerBlue );

      Sprite sprite37 = new Sprite( @"Sprites\brick_headroid", 32, 32 );
      sprite37.AddFrame( new Point( 0, 32 ), 1.0f );
      sprite37.AddFrame( new Point( 32, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 64, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 96, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 128, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 96, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 64, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 32, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 0, 32 ), 0.1f );
      sprite37.AddFrame( new Point( 64, 0 ), 0.1f );
      sprite37.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite37.AddFrame( new Point( 128, 0 ), 0.1f );
      sprite37.AddFrame( new Point( 96, 0 ), 0.1f );
      sprite37.AddFrame( new Point( 64, 0 ), 0.1f );
      sprite37.AddFrame( new Point( 0, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1408, sprite37 );
      rollObject.AddTextCentered( 1444, "BRICK HEADROID", Color.Orange );

      Sprite sprite38 = new Sprite( @"Sprites\plasma_headroid" , 16, 16 );
      sprite38.AddFrame( new Point( 64, 0 ), 0.1f );
      Sprite sprite39 = new Sprite( @"Sprites\plasma_headroid", 32, 32 );
      sprite39.AddFrame( new Point( 0, 0 ), 0.3f );
      sprite39.AddFrame( new Point( 0, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 32, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 64, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 96, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 32, 32 ), 0.08f );
      sprite39.AddFrame( new Point( 0, 32 ), 0.08f );
      // Two small sprites sit at x 84 and 92. The larger centred sprite39 is added after them, so
      // it is drawn after them.
      rollObject.AddGrafix( new Vector2( 84, 1468 ), sprite38 );
      rollObject.AddGrafix( new Vector2( 92, 1468 ), sprite38.Copy );
      rollObject.AddGrafixCentered( 1460, sprite39 );
      rollObject.AddTextCentered( 1496, "PLASMA HEADROID", Color.DarkCyan );

      Sprite sprite40 = new Sprite( @"Sprites\leak_bot_form" , 40, 40 );
      sprite40.AddFrame( new Point( 0, 0 ), 1.0f );
      sprite40.AddFrame( new Point( 80, 0 ), 0.1f );
      sprite40.AddFrame( new Point( 120, 0 ), 0.1f );
      sprite40.AddFrame( new Point( 0, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1512, sprite40 );
      rollObject.AddTextCentered( 1556, "L.E.A.K.", Color.BlueViolet );

      Sprite sprite41 = new Sprite( @"Sprites\ending", 16, 16 );
      sprite41.AddFrame( new Point( 112, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1572, sprite41 );
      rollObject.AddTextCentered( 1592, "STAROID L.E.A.K.", Color.DarkViolet );

      Sprite sprite42 = new Sprite( @"Sprites\ending", 16, 20 );
      sprite42.AddFrame( new Point( 0, 132 ), 0.1f );
      sprite42.AddFrame( new Point( 16, 132 ), 0.1f );
      sprite42.AddFrame( new Point( 32, 132 ), 0.1f );
      sprite42.AddFrame( new Point( 48, 132 ), 0.1f );
      sprite42.AddFrame( new Point( 64, 132 ), 0.1f );
      sprite42.AddFrame( new Point( 80, 132 ), 0.1f );
      rollObject.AddGrafixCentered( 1608, sprite42 );
      rollObject.AddTextCentered( 1632, "OFFICER B. OTTO", Color.CornflowerBlue );

      Sprite sprite43 = new Sprite( @"Sprites\playerBot", 16, 20 );
      sprite43.AddFrame( new Point( 0, 0 ), 0.1f );
      rollObject.AddGrafixCentered( 1648, sprite43 );
      rollObject.AddTextCentered( 1672, "HYPER HEADROID", Color.DarkRed );

      // Adding entries below 1672 in this block pushes the end of the roll lower, and the −2400
      // threshold in Update would then need to grow to match.
      creditObjects.Add( rollObject );
    }

    /// <summary>
    /// A group of texts and sprites sharing one origin on the roll. Draw shifts only the Y of that
    /// origin by the scroll offset, while its X (0 for every block built here) is used as is.
    /// </summary>
    public class CreditsRollObject
    {
      private Vector2 positionOnRoll;

      private List<Text> texts;
      private List<Grafix> grafix;

      public CreditsRollObject( Vector2 positionOnRoll )
      {
        texts = new List<Text>();
        grafix = new List<Grafix>();

        this.positionOnRoll = positionOnRoll;
      }

      /// <summary>
      /// Places text at an explicit offset from the block origin, with no centring.
      /// </summary>
      public void AddText( Vector2 position, string text, Color color )
      {
        Text textObject = new Text( position, text, color );
        texts.Add( textObject );
      }

      /// <summary>
      /// Centres by assuming every character is 8 units wide. For example, "CAST" is 4 × 8 = 32
      /// wide, so x = VIRTUAL_SCREEN_WIDTH / 2 − 16. Strings whose glyphs differ from 8 units per
      /// character will sit off centre.
      /// </summary>
      public void AddTextCentered( float y, string text, Color color )
      {
        Text textObject = new Text( new Vector2( GameManager.VIRTUAL_SCREEN_WIDTH / 2 - (text.Length * 8) / 2, y ), text, color );
        texts.Add( textObject );
      }

      public void AddGrafix( Vector2 position, Sprite sprite )
      {
        Grafix grafixObject = new Grafix( position, sprite );
        grafix.Add( grafixObject );
      }

      /// <summary>
      /// Centres a sprite horizontally using its Width, at the given Y relative to the block.
      /// </summary>
      public void AddGrafixCentered( float y, Sprite sprite )
      {
        Grafix grafixObject = new Grafix( new Vector2( GameManager.VIRTUAL_SCREEN_WIDTH / 2 - sprite.Width/2, y ), sprite );
        grafix.Add( grafixObject );
      }

      /// <summary>
      /// Texts are drawn before sprites, so a sprite appears over any text it overlaps. Each entry
      /// decides for itself whether it is on screen.
      /// </summary>
      public void Draw( SpriteBatch spriteBatch, float rollOffset )
      {
        foreach( Text text in texts )
        {
          text.Draw( spriteBatch, new Vector2( positionOnRoll.X, positionOnRoll.Y + rollOffset ) );
        }
        foreach( Grafix grafixObject in grafix )
        {
          grafixObject.Draw( spriteBatch, new Vector2( positionOnRoll.X, positionOnRoll.Y + rollOffset ) );
        }
      }

      /// <summary>
      /// Only sprites animate; texts have no per-frame state.
      /// </summary>
      public void Update( float deltaTime )
      {
        foreach( Grafix grafixObject in grafix )
        {
          grafixObject.Update( deltaTime );
        }
      }
    }

    /// <summary>
    /// One line of text, fixed at construction and positioned relative to its block.
    /// </summary>
    public class Text
    {
      private Vector2 position;
      private string text;
      private Color color;

      public Text( Vector2 position, string text, Color color )
      {
        this.position = position;
        this.text = text;
        this.color = color;
      }

      public void Draw( SpriteBatch spriteBatch, Vector2 parentPosition )
      {
        // Drawn only while its absolute top Y lies between −24 and the virtual screen height. The
        // −24 margin keeps a line partly above the top visible: a line at −10 is drawn, one at −30
        // is skipped. X is not checked.
        if( position.Y + parentPosition.Y < GameManager.VIRTUAL_SCREEN_HEIGHT && ( position.Y + parentPosition.Y > -24 ) )
        {
          spriteBatch.DrawString( GameManager.Instance.GameFont, text, position + parentPosition, color );
        }
      }      
    }

    /// <summary>
    /// One sprite at a fixed offset within its block. A null sprite is tolerated, and both drawing
    /// and updating are skipped for it.
    /// </summary>
    public class Grafix
    {
      private Vector2 position;
      private Sprite sprite;

      public Grafix( Vector2 position, Sprite sprite )
      {
        this.position = position;
        this.sprite = sprite;
      }

      public void Draw( SpriteBatch spriteBatch, Vector2 parentPosition )
      {
        if( sprite != null )
        {
          // The cull margin is the sprite's own Height, so a sprite keeps drawing until its top is
          // Height units above the screen. A 48-high sprite at −40 is drawn, while one at −50 is
          // skipped.
          if( position.Y + parentPosition.Y < GameManager.VIRTUAL_SCREEN_HEIGHT && ( position.Y + parentPosition.Y > -sprite.Height ) )
          {
            sprite.Draw( spriteBatch, position + parentPosition, SpriteEffects.None );
          }
        }
      }
      /// <summary>
      /// Advances the sprite's animation by the frame time. CreditsRollObject calls it only while
      /// the roll is in the ShowCreditsRoll phase.
      /// </summary>
      public void Update( float deltaTime )
      {
        if( sprite != null )
        {
          sprite.Update( deltaTime, 1.0f );
        }
      }
    }
  }
}

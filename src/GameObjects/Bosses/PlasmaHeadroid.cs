/*
 * Runs a boss that fights with two plasma balls attached to its body, cycling through a fixed
 * chain of patterns that NextPattern picks from the id of the pattern that just finished. The boss
 * owns the balls: it builds them in Initialize, updates and draws them itself, and drops them when
 * destroyed. Patterns steer the balls through StartBallAttack, StartPlasmaBarrier and Return, then
 * wait until both balls report Attached again. While the barrier is up, the left ball's position
 * and the tile height set in DrawPlasmaBarrier define a column of plasma that the boss draws and
 * checks against the player every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;
using Microsoft.Xna.Framework.Audio;

namespace QuariNia.GameObjects.Bosses
{
  public class PlasmaHeadroid : BossBase
  {
    /// <summary>
    /// A ball runs its own state machine in Update; outside the Attached state it moves on its own,
    /// and it turns player bullets back while away from the body.
    /// </summary>
    public class PlasmaBall : EnemyBase
    {
      public enum State
      {
        Attached,
        BallAttack,
        StartPlasmaBarrier,
        PlasmaBarrier,
        Return
      }

      /// <summary>
      /// Starts as Attached, the enum's first value, so a new ball follows the body until a pattern
      /// sends it out.
      /// </summary>
      State state;

      PlasmaHeadroid plasmaHeadroid;

      Sprite sprNormal;
      Sprite sprGlowing;

      /// <summary>
      /// Picks the attach offset, the throw direction and the barrier target, and only the left
      /// ball plays the barrier sound, so the sound is not doubled.
      /// </summary>
      bool leftBall;

      public State CurrentState { get { return state; } }

      bool plasmaBarrierMovingLeft;

      Vector2 plasmaBarrierStartPosition;
      Vector2 plasmaBarrierTargetPosition;
      /// <summary>
      /// Goes from 0 to 1 as deltaTime adds up, and is used as the SmoothStep amount for the rise
      /// into barrier position.
      /// </summary>
      float plasmaBarrierMovestep;

      /// <summary>
      /// Set to 1 when the barrier starts, so with the 0.6 threshold the first sound plays on the
      /// first PlasmaBarrier frame and then every 0.6.
      /// </summary>
      float soundStep;

      public PlasmaBall(Vector2 position, PlasmaHeadroid plasmaHeadroid, bool leftBall)
        :base(position)
      {
        damage = 3;
        health = 100;

        // A 14 by 14 box inset by 1 on each side of the 16 by 16 sprite.
        hitBox = new Rectangle(1, 1, 14, 14);

        this.plasmaHeadroid = plasmaHeadroid;
        this.leftBall = leftBall;

        sprNormal = new Sprite(@"Sprites\plasma_headroid", 16, 16);
        sprNormal.AddFrame(new Point(64, 0), 0.1f);

        sprGlowing = new Sprite(@"Sprites\plasma_headroid", 16, 16);
        sprGlowing.AddFrame(new Point(80, 0), 0.1f);
        sprGlowing.AddFrame(new Point(64, 16), 0.1f);
        sprGlowing.AddFrame(new Point(80, 16), 0.1f);

        sprite = sprNormal;
      }

      public override void Update(float deltaTime)
      {
        base.Update(deltaTime);

        // Position is rewritten every Attached frame from the body's position (X plus 4 for the
        // left ball, plus 12 for the right, Y plus 8), so the ball follows the body whatever its
        // movement is.
        if (state == State.Attached)
        {
          if (leftBall)
            position = new Vector2(plasmaHeadroid.position.X + 4, plasmaHeadroid.Position.Y + 8);
          else
            position = new Vector2(plasmaHeadroid.position.X + 12, plasmaHeadroid.Position.Y + 8);
            
        }
        else if (state == State.BallAttack)
        {
          // A ball that leaves the view stops colliding with solids and heads home, the same as
          // when it hits a wall in OnHitWall.
          if (IsInsideView() == false)
          {
            applySolidCollision = false;
            state = State.Return;
          }

          ReflectPlayerShots();
        }
        else if (state == State.Return)
        {
          Vector2 attachPoint = new Vector2(plasmaHeadroid.position.X + 4, plasmaHeadroid.Position.Y + 8);
          if (leftBall == false)
            attachPoint = new Vector2(plasmaHeadroid.position.X + 12, plasmaHeadroid.Position.Y + 8);

          // Homes in at 150 per unit of time along the straight line to its attach point; within 8
          // of it the ball counts as Attached and the Attached branch snaps it into place.
          if (Vector2.Distance(position, attachPoint) > 8)
          {
            Vector2 move = attachPoint - position;
            move.Normalize();
            move *= 150;
            currentMovement = move;
          }
          else
          {
            state = State.Attached;
          }

          ReflectPlayerShots();
        }
        else if (state == State.StartPlasmaBarrier)
        {
          // The step is clamped to exactly 1 so that the SmoothStep below lands the ball exactly
          // on its target on the frame the rise ends.
          plasmaBarrierMovestep += deltaTime;
          if (plasmaBarrierMovestep >= 1)
          {
            plasmaBarrierMovestep = 1;
            
            if (plasmaBarrierMovingLeft)
              MovementX = -120;
            else
              MovementX = 120;

            sprite = sprGlowing;
            // Both balls call this when their rise ends, so the barrier height is taken from the
            // vertical gap between them at that moment.
            plasmaHeadroid.DrawPlasmaBarrier(true);
            // Solid collision is turned on so that walls reach OnHitWall, which reverses the
            // barrier's sideways run.
            applySolidCollision = true;

            soundStep = 1;
            state = State.PlasmaBarrier;
          }

          ReflectPlayerShots();

          position = Vector2.SmoothStep(plasmaBarrierStartPosition, plasmaBarrierTargetPosition, plasmaBarrierMovestep);
        }
        else if (state == State.PlasmaBarrier)
        {
          ReflectPlayerShots();

          if (leftBall)
          {
            soundStep += deltaTime;
            if (soundStep >= 0.6f)
            {
              soundStep = 0;
              AudioPlayer.PlaySound("plasma_barrier");
            }
          }
        }
      }

      /// <summary>
      /// Turns back every player bullet overlapping the ball's moved hitbox, skipping bullets
      /// already reflected so one is not turned twice while it still overlaps.
      /// </summary>
      private void ReflectPlayerShots()
      {
        CollisionResult cr;
        if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(PlayerBullet), out cr))
        {
          foreach (var go in cr.HitGameObjects)
          {
            if (go.WasReflected == false)
              go.GetReflected();
          }
        }
      }

      /// <summary>
      /// The two balls fly apart, left to the left and right to the right, at 150; collision stays
      /// on so a wall ends the throw through OnHitWall.
      /// </summary>
      public void StartBallAttack()
      {
        applySolidCollision = true;
        state = State.BallAttack;
        if (leftBall)
          currentMovement = new Vector2(-150, 0);
        else
          currentMovement = new Vector2(150, 0);       
      }

      /// <summary>
      /// Resets the glow sprite and hides the barrier before homing; Update then drives the ball
      /// back to Attached.
      /// </summary>
      public void Return()
      {
        sprite = sprNormal;
        plasmaHeadroid.DrawPlasmaBarrier(false);
        state = State.Return;
      }

      /// <summary>
      /// Records the start point and a target. Both targets end at the body's X plus 8, so the
      /// balls line up in one column. From the attached points the left ball rises 32 (48 when
      /// large) and the right drops 8, which gives a gap of 40 or 56.
      /// </summary>
      public void StartPlasmaBarrier(bool toLeft, bool large)
      {
        plasmaBarrierMovingLeft = toLeft;
        plasmaBarrierStartPosition = position;

        if (leftBall)
        {
          if (large == false)
            plasmaBarrierTargetPosition = new Vector2(position.X + 4, position.Y - 32);
          else
            plasmaBarrierTargetPosition = new Vector2(position.X + 4, position.Y - 48);
        }
         else
          plasmaBarrierTargetPosition = new Vector2(position.X - 4, position.Y + 8);

        plasmaBarrierMovestep = 0;
        state = State.StartPlasmaBarrier;
      }

      /// <summary>
      /// In BallAttack a wall sends the ball home; in PlasmaBarrier it flips the ±120 sideways
      /// speed so the barrier bounces between walls. Other states ignore walls.
      /// </summary>
      protected override void OnHitWall(Rectangle hitSolid)
      {
        if (state == State.BallAttack)
        {
          state = State.Return;
          applySolidCollision = false;
        }
        else if (state == State.PlasmaBarrier)
        {
          if (plasmaBarrierMovingLeft)
          {
            plasmaBarrierMovingLeft = false;
            MovementX = 120;
          }
          else
          {
            plasmaBarrierMovingLeft = true;
            MovementX = -120;
          }
        }
      }
    }

    public class PlasmaBarrier : EnemyBase
    {
      public PlasmaBarrier(Vector2 position)
        :base(position)
      {
        invulnerable = true;
        damage = 3;
      }
    }

    public enum SpriteIndex
    {
      Stand,
      Fall,
      Attack,
      Die,
      PlasmaShot
    }

    PlasmaBall ballLeft;

    public PlasmaBall BallLeft { get { return ballLeft; } }

    PlasmaBall ballRight;

    public PlasmaBall BallRight {  get { return ballRight; } }


    Sprite sprPlasmaShot;

    Sprite sprPlasma;

    /// <summary>
    /// The callback is attached to whichever sprite is current after the switch, so patterns can
    /// act when an animation ends (PlasmaShot calls SpawnShot, Attack calls Finish).
    /// </summary>
    public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
    {
      switch (spr)
      {
        case SpriteIndex.Stand:
          SetSprite(sprStand, true);
          break;
        case SpriteIndex.Fall:
          SetSprite(sprFalling, true);
          break;
        case SpriteIndex.Attack:
          // The Attack index plays the intro animation.
          SetSprite(sprIntro, true);
          break;
        case SpriteIndex.Die:
          SetSprite(sprDie, true);
          break;
        case SpriteIndex.PlasmaShot:
          SetSprite(sprPlasmaShot, true);
          break;  
      }

      sprite.SetActionOnFinished(actionOnFinished);

    }

    protected override void DefeatedInRefight()
    {
      MapScreen.RefightDone_Plasma = true;
    }

    public PlasmaHeadroid(Vector2 position, bool bossIntroScreen)
      :base(position, bossIntroScreen)
    {
      CreateSprites();

      damage = 3;

      // At 20 health the barrier becomes large once health drops to 10 or less (see NextPattern).
      health = 20;
      iFramesNumber = 8;

      affectedByGravity = true;

      bossDefeatIndex = 7;

      hitBox = new Rectangle(8, 9, 16, 23);
    }

    public override void Initialize()
    {
      base.Initialize();

      // The balls start at the same offsets the Attached state uses, so they sit on the body from
      // the first frame.
      ballLeft = new PlasmaBall(new Vector2(position.X + 4, position.Y + 8), this, true);
      ballRight = new PlasmaBall(new Vector2(position.X + 12, position.Y + 8), this, false);
    }

    /// <summary>
    /// Tile height is the vertical gap divided by 16, truncated, plus 1: a 40 gap gives 2 + 1 = 3
    /// tiles, and the large 56 gap gives 3 + 1 = 4.
    /// </summary>
    public void DrawPlasmaBarrier(bool b)
    {
      if (ballLeft != null && ballRight != null)
      {
        plasmaBarrierTileHeight = (int)(Math.Abs(ballLeft.Y - ballRight.Y) / 16) + 1;
      }

      drawPlasmaBarrier = b;

    }

    bool drawPlasmaBarrier = false;

    int plasmaBarrierTileHeight;

    /// <summary>
    /// Draws back to front: barrier tiles, left ball, right ball, then the body on top. The barrier
    /// is drawn only while the left ball exists.
    /// </summary>
    public override void Draw(SpriteBatch spriteBatch)
    {
      if (invisible == false)
      {
        if (ballLeft != null)
        {
          if (drawPlasmaBarrier)
          {
            // left
            for (int i = 0; i < plasmaBarrierTileHeight; i++)
            {
              // Tiles stack downward from 2 below the left ball's top, 16 apart.
              sprPlasma.Draw(spriteBatch, new Vector2(ballLeft.X, ballLeft.Y + 2 + i*16), SpriteEffects.None);
            }
          }

          ballLeft.Draw(spriteBatch);
        }

        if (ballRight != null)
        {
          ballRight.Draw(spriteBatch);
        }

        if (sprite != null)
          sprite.Draw(spriteBatch, position, flipMode);
      }
    }

    private void CreateSprites()
    {
      sprStand = new Sprite(@"Sprites\plasma_headroid", 32, 32);
      sprStand.AddFrame(new Point(0, 0), 0.1f);

      sprFalling = new Sprite(@"Sprites\plasma_headroid", 32, 32);
      sprFalling.AddFrame(new Point(32, 0), 0.1f);

      // Frame times add up to 0.3 + 12 × 0.08 = 1.26, which sets how long the barrier pattern
      // runs, because its Finish waits for this animation to end.
      sprIntro = new Sprite(@"Sprites\plasma_headroid", 32, 32);
      sprIntro.AddFrame(new Point(0, 0), 0.3f);
      sprIntro.AddFrame(new Point(0, 32), 0.08f);
      sprIntro.AddFrame(new Point(32, 32), 0.08f);
      sprIntro.AddFrame(new Point(64, 32), 0.08f);
      sprIntro.AddFrame(new Point(96, 32), 0.08f);
      sprIntro.AddFrame(new Point(64, 32), 0.08f);
      sprIntro.AddFrame(new Point(96, 32), 0.08f);
      sprIntro.AddFrame(new Point(64, 32), 0.08f);
      sprIntro.AddFrame(new Point(96, 32), 0.08f);
      sprIntro.AddFrame(new Point(64, 32), 0.08f);
      sprIntro.AddFrame(new Point(96, 32), 0.08f);
      sprIntro.AddFrame(new Point(32, 32), 0.08f);
      sprIntro.AddFrame(new Point(0, 32), 0.08f);
      

      // Frame times add up to 3 × 0.06 + 8 × 0.03 = 0.42 before SpawnShot fires the bullet.
      sprPlasmaShot = new Sprite(@"Sprites\plasma_headroid", 32, 32);
      sprPlasmaShot.AddFrame(new Point(0, 32), 0.06f);
      sprPlasmaShot.AddFrame(new Point(32, 32), 0.06f);
      sprPlasmaShot.AddFrame(new Point(64, 32), 0.06f);
      sprPlasmaShot.AddFrame(new Point(96, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(64, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(96, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(64, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(96, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(64, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(96, 32), 0.03f);
      sprPlasmaShot.AddFrame(new Point(32, 32), 0.03f);

      sprDie = new Sprite(@"Sprites\plasma_headroid", 32, 32);
      sprDie.AddFrame(new Point(128, 32), 0.1f);
      sprDie.AddFrame(new Point(128, 0), 0.1f);

      sprPlasma = new Sprite(@"Sprites\plasma_headroid", 16, 16);
      sprPlasma.AddFrame(new Point(96, 0), 0.1f);
      sprPlasma.AddFrame(new Point(112, 0), 0.1f);
      sprPlasma.AddFrame(new Point(96, 16), 0.1f);
      sprPlasma.AddFrame(new Point(112, 16), 0.1f);
      
      
    }

    protected override Point GetBarSheetPosition()
    {
      return new Point(56, 28);
    }

    /// <summary>
    /// Clearing both balls makes Update and Draw skip them, and it also stops the barrier's drawing
    /// and damage, which are nested under the left ball check.
    /// </summary>
    protected override void GetDestroyed()
    {
      ballLeft = null;
      ballRight = null;

      AudioPlayer.PlaySound("enemy_hit");

      damage = 0;
      invulnerable = true;

      EnterGetDefeatedState();
    }


    /// <summary>
    /// Weapons are matched by id. ThunderBolt, DarkPiercer and FreezeBullet deal 1 and
    /// ChargedHyperShot deals 2. FlameBurner, AcidSplash, GarbageSpinner and PlasmaCannon shots are
    /// reflected and deal nothing. GarbageSpinnerBody deals nothing and is not reflected. Any other
    /// weapon passes its damage through unchanged.
    /// </summary>
    public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
    {
      if (weaponID == (int)Player.Weapon.ThunderBolt)
      {
        return base.GetHitByPlayer(1, weaponID, hittingObject);
      }
      else if (weaponID == (int)Player.Weapon.FlameBurner)
      {
        if (hittingObject != null)
          hittingObject.GetReflected();
        return false;
      }
      else if (weaponID == (int)Player.Weapon.AcidSplash)
      {
        if (hittingObject != null)
          hittingObject.GetReflected();
        return false;
      }
      else if (weaponID == (int)Player.Weapon.GarbageSpinner)
      {
        if (hittingObject != null)
          hittingObject.GetReflected();
        return false;
      }
      else if (weaponID == (int)Player.Weapon.GarbageSpinnerBody)
      {
        // no damage from weapon
        return false;
      }
      else if (weaponID == (int)Player.Weapon.PlasmaCannon)
      {
        if (hittingObject != null)
          hittingObject.GetReflected();
        return false;
      }
      else if (weaponID == (int)Player.Weapon.DarkPiercer)
      {
        return base.GetHitByPlayer(1, weaponID, hittingObject);
      }
      else if (weaponID == (int)Player.Weapon.BrickOrbit)
      {
        // The brick orbit deals its own damage plus 2.
        return base.GetHitByPlayer(damage + 2, weaponID, hittingObject);
      }
      else if (weaponID == (int)Player.Weapon.FreezeBullet)
      {
        return base.GetHitByPlayer(1, weaponID, hittingObject);
      }
      else if (weaponID == (int)Player.Weapon.ChargedHyperShot)
      {
        return base.GetHitByPlayer(2, weaponID, hittingObject);
      }

      return base.GetHitByPlayer(damage, weaponID, hittingObject);
    }

    protected override void DoDamage(int damage, int weaponID)
    {
      base.DoDamage(damage, weaponID);
      // Copies the health left after the hit to the map screen's boss health value.
      GameManager.Instance.CurrentMapScreen.BossHealth = health;
    }

    public override void Update(float deltaTime)
    {
      // The balls are not separate objects in the manager; the boss advances them here after its
      // own update.
      base.Update(deltaTime);

      if (ballLeft != null)
      {
        ballLeft.Update(deltaTime);

        if (drawPlasmaBarrier)
        {
          sprPlasma.Update(deltaTime, animationSpeed);

          // The damage area is 14 wide, starting 1 right of the left ball and 16 below its top,
          // and is plasmaBarrierTileHeight × 16 tall. For 3 tiles that is 48.
          Rectangle barrierHitBox = new Rectangle((int)ballLeft.X + 1, (int)ballLeft.Y + 16,
            14, plasmaBarrierTileHeight * 16);

          Player player = Utils.GetPlayer();
          if (player != null)
          {
            if (player.MovedHitBox.Intersects(barrierHitBox))
            {
              // Called on every frame of overlap; each call passes 4, whatever the player's own
              // handling of repeated hits does.
              player.GetHitByEnemy(4);
            }
          }
        }
      }

      if (ballRight != null)
      {
        ballRight.Update(deltaTime);
      }
    }

    // set first pattern
    protected override Pattern FirstPattern()
    {
      // Id 0 starts the cycle with a half-unit pause.
      return new Pattern_Wait(this, 0, 0.5f);
    }

    // find next pattern from pattern loop
    protected override Pattern NextPattern(Pattern finishedPattern)
    {
      // Cycle: 0 wait, 1 jump, 2 ball throw, 3 jump, 4 shot, 5 jump, 6 raise barrier, 7 wait, 8
      // jump, 9 shot, 10 jump, 11 shot, 12 jump, 13 lower barrier. Id 13 matches no branch and
      // falls through to FirstPattern, which restarts at 0. The barrier stays up from 6 to 12
      // while the body jumps and shoots.
      if (finishedPattern.PatternID == 0)
      {
        return new Pattern_Jump(this, 1);
      }
      else if (finishedPattern.PatternID == 1)
      {
        return new Pattern_BallAttack(this, 2);
      }
      else if (finishedPattern.PatternID == 2)
      {
        return new Pattern_Jump(this, 3);
      }
      else if (finishedPattern.PatternID == 3)
      {
        return new Pattern_PlasmaShot(this, 4);
      }
      else if (finishedPattern.PatternID == 4)
      {
        return new Pattern_Jump(this, 5);
      }
      else if (finishedPattern.PatternID == 5)
      {
        // The size is chosen each time the barrier starts, so a fight that falls to 10 health or
        // less gets the 4-tile barrier from then on.
        bool large = false;
        if (health <= 10)
          large = true;

        return new Pattern_StartPlasmaBarrier(this, 6, large);
      }
      else if (finishedPattern.PatternID == 6)
      {
        return new Pattern_Wait(this, 7, 0.5f);
      }
      else if (finishedPattern.PatternID == 7)
      {
        return new Pattern_Jump(this, 8);
      }
      else if (finishedPattern.PatternID == 8)
      {
        return new Pattern_PlasmaShot(this, 9);
      }
      else if (finishedPattern.PatternID == 9)
      {
        return new Pattern_Jump(this, 10);
      }
      else if (finishedPattern.PatternID == 10)
      {
        return new Pattern_PlasmaShot(this, 11);
      }
      else if (finishedPattern.PatternID == 11)
      {
        return new Pattern_Jump(this, 12);
      }
      else if (finishedPattern.PatternID == 12)
      {
        return new Pattern_StopPlasmaBarrier(this, 13);
      }

      return FirstPattern();
    }

    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_Wait : Pattern
    {
      float time;
      public Pattern_Wait(BossBase bossObject, int id, float time)
        : base(bossObject)
      {
        PatternID = id;
        this.time = time;
      }

      public override void Initialize()
      {
        bossObject.LookAtPlayer();
      }

      public override void Update(float deltaTime)
      {
        base.Update(deltaTime);

        // Counts the given time down and finishes once it reaches zero or below.
        time -= deltaTime;
        if (time <= 0)
          IsFinished = true;
      }
    }

    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_Jump : Pattern
    {
      public Pattern_Jump(BossBase bossObject, int id)
        : base(bossObject)
      {
        PatternID = id;
      }

      public override void Initialize()
      {
        Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
        // An upward launch; the pattern ends only when OnLanding runs.
        bossObject.MovementY = -340;

        // Random.Next(3) returns 0 to 2, so the body drifts 30, 60 or 90 toward the player's side.
        if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
          bossObject.MovementX = -30 - 30 * RandomUtils.RNG.Next(3);
        else
          bossObject.MovementX = 30 + 30 * RandomUtils.RNG.Next(3);
      }

      public override void OnLanding(Rectangle hitRectangle)
      {
        bossObject.MovementX = 0;
        bossObject.LookAtPlayer();
        AudioPlayer.PlaySound("landing");
        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
        IsFinished = true;
      }
    }

    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_BallAttack : Pattern
    {
      public Pattern_BallAttack(BossBase bossObject, int id)
        : base(bossObject)
      {
        PatternID = id;
      }

      public override void Initialize()
      {
        AudioPlayer.PlaySound("plasma_ball_throw");
        ((PlasmaHeadroid)bossObject).BallLeft.StartBallAttack();
        ((PlasmaHeadroid)bossObject).BallRight.StartBallAttack();
      }

      public override void Update(float deltaTime)
      {
        base.Update(deltaTime);

        // Finishes only when both balls are back in Attached, after each has gone out, hit a wall
        // or left the view, and homed back.
        if (((PlasmaHeadroid)bossObject).BallLeft.CurrentState == PlasmaBall.State.Attached &&
          ((PlasmaHeadroid)bossObject).BallRight.CurrentState == PlasmaBall.State.Attached)
        {
          IsFinished = true;
        }
      }

    }

    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_PlasmaShot : Pattern
    {
      public Pattern_PlasmaShot(BossBase bossObject, int id)
        : base(bossObject)
      {
        PatternID = id;
      }

      public override void Initialize()
      {
        base.Initialize();

        bossObject.LookAtPlayer();

        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.PlasmaShot, SpawnShot);
      }

      private void SpawnShot()
      {
        Sprite spr = new Sprite(@"Sprites\plasma_headroid", 16, 16);
        spr.AddFrame(new Point(160, 0), 0.1f);
        spr.AddFrame(new Point(160, 32), 0.1f);
        spr.AddFrame(new Point(160, 16), 0.1f);
        spr.AddFrame(new Point(160, 32), 0.1f);

        // By default the bullet goes left at 140 from the body's X. When the body is flipped
        // horizontally it goes right and starts 16 further right.
        Vector2 speed = new Vector2(-140, 0);
        Vector2 position = new Vector2(bossObject.Position.X, bossObject.Position.Y + 7);

        if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
        {
          speed.X = 140;
          position.X += 16;
        }

        var enemyBullet = new EnemyBullet(position, spr, 3);

        enemyBullet.DeleteWhenOutsideView = true;
        enemyBullet.CurrentMovement = speed;
        enemyBullet.FlipMode = bossObject.FlipMode;
        enemyBullet.HitBox = new Rectangle(4, 5, 7, 7);

        enemyBullet.Invulnerable = true;

        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(enemyBullet);

        AudioPlayer.PlaySound("plasma_shot");

        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
        // Sets the stand sprite and finishes in the same callback, so the next pattern starts
        // right after the shot.
        IsFinished = true;
      }
    }

    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_StartPlasmaBarrier : Pattern
    {
      bool large;
      
      public Pattern_StartPlasmaBarrier(BossBase bossObject, int id, bool large)
        : base(bossObject)
      {
        PatternID = id;
        this.large = large;
      }

      public override void Initialize()
      {
        base.Initialize();
        bool toLeft = true;

        bossObject.LookAtPlayer();

        // LookAtPlayer sets FlipMode first, so the barrier starts its run toward the side the body
        // now faces.
        if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
          toLeft = false;

        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.Attack, Finish);
        ((PlasmaHeadroid)bossObject).BallLeft.StartPlasmaBarrier(toLeft, large);
        ((PlasmaHeadroid)bossObject).BallRight.StartPlasmaBarrier(toLeft, large);
      }

      private void Finish()
      {
        ((PlasmaHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
        IsFinished = true;
      }
    }
    /////////////////////////////////////////////////////////////////
    // pattern 
    public class Pattern_StopPlasmaBarrier : Pattern
    {
      public Pattern_StopPlasmaBarrier(BossBase bossObject, int id)
        : base(bossObject)
      {
        PatternID = id;
      }

      /// <summary>
      /// Return hides the barrier at once and sends both balls homing. Update ends the pattern when
      /// both are Attached again.
      /// </summary>
      public override void Initialize()
      {
        ((PlasmaHeadroid)bossObject).BallLeft.Return();
        ((PlasmaHeadroid)bossObject).BallRight.Return();
      }

      public override void Update(float deltaTime)
      {
        base.Update(deltaTime);

        if (((PlasmaHeadroid)bossObject).BallLeft.CurrentState == PlasmaBall.State.Attached &&
          ((PlasmaHeadroid)bossObject).BallRight.CurrentState == PlasmaBall.State.Attached)
        {
          IsFinished = true;
        }
      }

    }
  }
}

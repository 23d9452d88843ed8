/*
 * Runs a boss made of five solid columns standing side by side, where only the "active" column
 * carries the face (eyes and jewel) and the damageable hit box. Update first plays an intro that
 * raises the fifth column and fills the boss bar. It then cycles through attack states, each
 * moving columns between a rest height and a raised height and firing aimed shots when the jewel
 * animation ends. The boss moves the columns only by changing their MovementY, while the columns
 * are added as separate game objects. When health runs out, a timed chain of explosions ends in a
 * flash and cutscene, and then the columns and the boss are deleted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.Screens;
using QuariNia.GuiObjects;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects.Enemies;

namespace QuariNia.GameObjects.Bosses
{
    /// <summary>
    /// Boss object that owns five Column platforms and runs them from one intro state machine, one
    /// attack state machine and a defeat sequence.
    /// </summary>
    public class FortressBoss_MultiColumn : EnemyBase
    {
        /// <summary>
        /// Intro phases in order: raise column 5 to full height, fill the boss health bar, then
        /// hand control to the attack states.
        /// </summary>
        public enum IntroState { ComeUp, FillEnergy, Done }       
        /// <summary>
        /// Attack phases, which always run in the order SinkAll, FastRaiseAndShoot, RaiseTwoNoFace,
        /// RaiseTwoWithFace, LongRaiseRandomColumns and back to SinkAll; GetDefeated is entered
        /// only from EnterDefeatState.
        /// </summary>
        public enum State { SinkAll, FastRaiseAndShoot, RaiseTwoNoFace, RaiseTwoWithFace, LongRaiseRandomColumns, GetDefeated }

        #region Sprites

        /// <summary>
        /// All sprites come from one sheet; the column sprite is 32x128, so the 128 px climb
        /// between startY and minY equals one column height.
        /// </summary>
        Sprite sprColumn, sprEyes, sprEyesBlink, sprEyesClosed;
        Sprite sprJewel, sprJewelShoot;
        Sprite sprShot;

        /// <summary>
        /// The sprites currently shown for the face; they are swapped between the idle, blinking,
        /// closed, and shooting variants above, and Update advances whichever is current.
        /// </summary>
        Sprite eyesSprite, jewelSprite;
        /// <summary>
        /// Seconds until the next blink. The first blink comes 1 s into the fight; after that
        /// EyeBlinked picks a new random wait.
        /// </summary>
        float eyesBlinkStep = 1;
        #endregion Sprites

        #region Other objects    
        /// <summary>
        /// Columns 1 to 5 from left to right, 32 px apart. They are nulled only at the end of the
        /// defeat sequence.
        /// </summary>
        Column column1, column2, column3, column4, column5;               
        #endregion Other objects

        #region Vars
        IntroState introState = IntroState.ComeUp;
        /// <summary>
        /// Number (1 to 5) of the column that carries the face, the hit box and the shot origin; 0
        /// means no column, so ActiveColumn returns null.
        /// </summary>
        int activeColumn = 0;
        #endregion Vars

        #region Vars / Intro
        /// <summary>
        /// startY is the rest height of every column and minY the raised height, 128 px above it;
        /// barFillStep times the health bar fill during the intro.
        /// </summary>
        float minY, startY, barFillStep;
        #endregion Vars / Intro

        #region Vars / Boss Fight
        State state = State.SinkAll;
        /// <summary>
        /// Shared timer for every attack state. Some sub-steps count it down from health / 10 as a
        /// pause, others count it up from 0 to a fixed limit, so each transition sets it to the
        /// value that the next step expects.
        /// </summary>
        float timeStep1 = 0;
        /// <summary>
        /// Step inside the current attack state; each state that reads it must be entered with it
        /// set to 0.
        /// </summary>
        int subStateIndex = 0;
        /// <summary>
        /// Columns picked to rise in the two-column patterns: the first from 1 to 3 (or 1 to 4, or
        /// 1 to 2, in LongRaiseRandomColumns), the second from 4 to 5 (or 3 to 4).
        /// </summary>
        int raiseColumnNr1 = 0;
        int raiseColumnNr2 = 0;
        #endregion Vars / Boss Fight

        #region Vars / Defeat
        /// <summary>
        /// Number of explosions spawned so far in the defeat sequence. It shortens the interval
        /// between explosions and triggers the flash and the removal.
        /// </summary>
        int explodes;
        #endregion Vars / Defeat        

        public FortressBoss_MultiColumn(Vector2 position)
            : base(position)
        {
            // Gives the boss 8 frames of invulnerability after each hit.
            iFramesNumber = 8; // frames
            // 20 matches the intro, which fills the boss bar until it passes 19.
            health = 20;
            disableHoming = true;

            startY = position.Y;

            // Raised height: a column rises until its Y reaches 128 px above the rest height.
            minY = position.Y - 128f;

            // 32x32 box relative to the boss position; Update moves it onto the face of the active
            // column each frame.
            hitBox = new Rectangle(0, 0, 32, 32);

            // Sprites must exist before the columns, because CreateColumns hands each column
            // sprColumn.Copy.
            CreateSprites();
            CreateColumns();

            // Column 5 carries the face during the intro, since that is the column the ComeUp
            // phase raises.
            SetActiveColumn(5);
        }

        /// <summary>
        /// Places five columns at the boss position, spaced 32 px (one column width) apart, so they
        /// span 160 px to the right. Each is registered with the map's object manager, so it
        /// updates and draws as its own object, while the boss only steers its MovementY.
        /// </summary>
        private void CreateColumns()
        {
            column1 = new Column(new Vector2(position.X, position.Y), sprColumn.Copy);
            column2 = new Column(new Vector2(position.X + 32, position.Y), sprColumn.Copy);
            column3 = new Column(new Vector2(position.X + 32 + 32, position.Y), sprColumn.Copy);
            column4 = new Column(new Vector2(position.X + 32 + 32 + 32, position.Y), sprColumn.Copy);
            column5 = new Column(new Vector2(position.X + 32 + 32 + 32 + 32, position.Y), sprColumn.Copy);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(column1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(column2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(column3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(column4);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(column5);
        }

        /// <summary>
        /// Builds every sprite variant from the shared sheet and registers callbacks on the two
        /// one-shot animations. The blink calls EyeBlinked and the jewel shot calls
        /// JewelShootAnimDone when each finishes.
        /// </summary>
        private void CreateSprites()
        {
            sprColumn = new Sprite(@"Sprites\boss_multi_column", 32, 128);
            sprColumn.AddFrame(new Point(0, 0), 0.1f);

            sprEyes = new Sprite(@"Sprites\boss_multi_column", 32, 32);
            sprEyes.AddFrame(new Point(32, 80), 0.1f);

            sprEyesBlink = new Sprite(@"Sprites\boss_multi_column", 32, 32);
            // Blink frames last 0.05 + 0.08 + 0.05 = 0.18 s at normal animation speed.
            sprEyesBlink.AddFrame(new Point(32, 112), 0.05f);
            sprEyesBlink.AddFrame(new Point(32, 144), 0.08f);
            sprEyesBlink.AddFrame(new Point(32, 112), 0.05f);
            sprEyesBlink.SetActionOnFinished(EyeBlinked);

            sprEyesClosed = new Sprite(@"Sprites\boss_multi_column", 32, 32);
            sprEyesClosed.AddFrame(new Point(32, 144), 0.08f);

            sprJewel = new Sprite(@"Sprites\boss_multi_column", 20, 20);
            sprJewel.AddFrame(new Point(44, 0), 0.1f);

            sprJewelShoot = new Sprite(@"Sprites\boss_multi_column", 20, 20);
            // The shoot animation runs 0.1 x 3 + 0.02 x 2 = 0.34 s at normal speed before its
            // finish callback spawns the bullet.
            sprJewelShoot.AddFrame(new Point(44, 20), 0.1f);
            sprJewelShoot.AddFrame(new Point(44, 40), 0.1f);
            sprJewelShoot.AddFrame(new Point(44, 60), 0.1f);
            sprJewelShoot.AddFrame(new Point(44, 40), 0.02f);
            sprJewelShoot.AddFrame(new Point(44, 20), 0.02f);
            sprJewelShoot.SetActionOnFinished(JewelShootAnimDone);

            sprShot = new Sprite(@"Sprites\boss_multi_column", 16, 16);
            sprShot.AddFrame(new Point(0, 128), 0.1f);
            sprShot.AddFrame(new Point(0, 144), 0.1f);
            sprShot.AddFrame(new Point(0, 160), 0.1f);

            /* Defaults */
            eyesSprite = sprEyes;
            jewelSprite = sprJewel;
        }

        /// <summary>
        /// Finish callback of the blink animation: returns to the open-eye sprite and sets a random
        /// pause of 0.6 to 2 s before the next blink.
        /// </summary>
        private void EyeBlinked()
        {
            eyesBlinkStep = RandomUtils.GetFloat(0.6f, 2f);
            eyesSprite = sprEyes;
        }

        /// <summary>
        /// After base damage handling, copies the remaining health into the map screen's boss bar
        /// so the bar follows every hit.
        /// </summary>
        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);

            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        /// <summary>
        /// Called when health is used up. It starts the defeat sequence instead of removing the
        /// boss at once, so deletion happens later in UpdateState_GetDefeated.
        /// </summary>
        protected override void GetDestroyed()
        {
            // Zeroes the damage field and makes the boss invulnerable so no further hits are taken
            // while the defeat sequence plays.
            damage = 0;

            invulnerable = true;

            AudioPlayer.PlaySound("enemy_hit");

            EnterDefeatState();
        }

        /// <summary>
        /// Freezes all five columns, closes the eyes and switches to GetDefeated. It also puts the
        /// player into the cutscene state with horizontal movement and move input cleared, and
        /// stops the music.
        /// </summary>
        private void EnterDefeatState()
        {
            // All five columns must still exist here; they are nulled only at the end of this same
            // sequence.
            column1.MovementY = 0;
            column2.MovementY = 0;
            column3.MovementY = 0;
            column4.MovementY = 0;
            column5.MovementY = 0;

            eyesSprite = sprEyesClosed;           

            state = State.GetDefeated;

            Player player = Utils.GetPlayer();

            if (player != null)
            {
                // The player is switched to the cutscene state; during the defeat,
                // UpdateState_GetDefeated then calls only the player's movement update each frame.
                player.SetState(Player.State.Cutscene);
                player.MovementX = 0;
                player.ResetMoveInput();
                player.Invisible = false;
            }
            
            AudioPlayer.StopMusic();
        }

        #region Activeness
        /// <summary>
        /// Finish callback of the jewel shoot animation: spawns one bullet from the active column
        /// aimed at the player, then returns the jewel to its idle sprite. The jewel resets even
        /// when no column or no player exists and nothing is fired.
        /// </summary>
        private void JewelShootAnimDone()
        {
            Column column = ActiveColumn;

            if (column != null)
            {
                Player player = Utils.GetPlayer();

                if (player != null)
                {
                    // The bullet starts 10 px right of and 82 px below the column's top-left
                    // corner, near where Draw places the jewel (X + 6, Y + 78). The third argument
                    // is 3 plus the numeric difficulty value.
                    EnemyBullet bullet = new EnemyBullet(new Vector2(column.Position.X + 10, column.Position.Y + 82), sprShot.Copy, 3+(int)GameManager.Instance.Gamedata.Difficulty);
                    bullet.Invulnerable = true;
                    bullet.DeleteWhenOutsideView = true;

                    // Aims from the bullet's centre to the player's centre and scales the unit
                    // vector to length 180. For example, a player straight to the right gives a
                    // movement of (180, 0).
                    Vector2 direction = Utils.GetPlayer().MovedHitBox.Center.ToVector2() - bullet.MovedHitBox.Center.ToVector2();
                    direction.Normalize();
                    direction = direction * 180;

                    bullet.CurrentMovement = direction;

                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                    AudioPlayer.PlaySound("plasma_shot");                                     
                }                    
            }

            jewelSprite = sprJewel;
        }

        /// <summary>
        /// Accepts only 1 to 5; any other number leaves the current active column unchanged.
        /// </summary>
        private void SetActiveColumn(int nr)
        {
            if (nr > 0 && nr < 6)
            {
                activeColumn = nr;
            }
        }

        /// <summary>
        /// Maps activeColumn to its Column field; it returns null for 0 and also once the defeat
        /// sequence has nulled the columns.
        /// </summary>
        private Column ActiveColumn
        {
            get
            {
                if (activeColumn == 1) return column1;
                if (activeColumn == 2) return column2;
                if (activeColumn == 3) return column3;
                if (activeColumn == 4) return column4;
                if (activeColumn == 5) return column5;

                return null;
            }
        }
        #endregion Activeness

        /// <summary>
        /// Each frame, after the base update, runs the intro until it is Done, then either the
        /// current attack state plus the hit box and blink handling, or the defeat sequence. The
        /// face sprites are animated last, in every phase.
        /// </summary>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (introState == IntroState.ComeUp)
            {
                // Lowers MovementY by 5 on each update while column 5 is below the raised height,
                // so the value builds up the longer the climb lasts. On arrival it is zeroed and Y
                // is snapped to minY so any overshoot is removed. Every raise and lower in the
                // attack states uses this same pattern.
                if (column5.Y > minY)
                {
                    column5.MovementY -= 5;
                }
                else
                {
                    column5.MovementY = 0;
                    column5.Y = minY;

                    // Once column 5 is up, the boss bar appears and the energy fill begins.
                    GameManager.Instance.CurrentMapScreen.SetBossBar(new Point(8, 28));
                    introState = IntroState.FillEnergy;
                }
            }
            else if (introState == IntroState.FillEnergy)
            {
                barFillStep += deltaTime;

                // Adds one health point to the bar every 0.07 s; starting from 0, the bar would
                // take 20 steps, about 1.4 s, to pass 19.
                if (barFillStep >= 0.07f)
                {
                    barFillStep = 0;

                    AudioPlayer.PlaySound("health");
                    GameManager.Instance.CurrentMapScreen.BossHealth++;

                    if (GameManager.Instance.CurrentMapScreen.BossHealth > 19)
                    {
                        // The player becomes controllable only after the bar is full, and only
                        // then do the attack states start to run.
                        GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Controllable);
                        introState = IntroState.Done;
                    }
                }
            }
            else
            {
                // Only the current state's updater runs. Each updater hands over to the next state
                // itself and sets the timer and subStateIndex that the next state expects.
                if (state == State.SinkAll)
                {
                    UpdateState_SinkAll(deltaTime);
                }
                else if (state == State.FastRaiseAndShoot)
                {
                    UpdateState_FastRaiseAndShoot(deltaTime);
                }
                else if (state == State.RaiseTwoNoFace)
                {
                    UpdateState_RaiseTwoNoFace(deltaTime);
                }
                else if (state == State.RaiseTwoWithFace)
                {
                    UpdateState_RaiseTwoWithFace(deltaTime);
                }
                else if (state == State.LongRaiseRandomColumns)
                {
                    UpdateState_LongRaiseRandomColumns(deltaTime);
                }

                if (state != State.GetDefeated)
                {
                    Column column = ActiveColumn;

                    if (column != null)
                    {
                        // Keeps the hit box on the active column's eyes: it is relative to the
                        // boss position, so the column's offset from the boss is used. The +8
                        // matches the Y + 8 at which Draw places the 32x32 eye sprite.
                        hitBox.X = (int)(column.Position.X - this.X);
                        hitBox.Y = (int)(column.Position.Y + 8 - Y);
                    }

                    eyesBlinkStep -= deltaTime;

                    // The 2 only holds off a new blink while the 0.18 s blink plays; EyeBlinked
                    // then replaces it with a random wait.
                    if (eyesBlinkStep <= 0)
                    {
                        eyesBlinkStep = 2;
                        sprEyesBlink.Reset();
                        eyesSprite = sprEyesBlink;
                    }
                }
                else
                {
                    UpdateState_GetDefeated(deltaTime);
                }
            }

            eyesSprite.Update(deltaTime, animationSpeed);
            jewelSprite.Update(deltaTime, animationSpeed);            
        }

        #region Updaters / Defeat
        /// <summary>
        /// Spawns explosions at a shrinking interval, (30 - explodes) / 6 x 0.07 s. That is 0.35 s
        /// for the first, 0.07 s once 24 have gone off, and 0 at 30, so the last ones come every
        /// frame. It also keeps updating the player's movement during the cutscene.
        /// </summary>
        private void UpdateState_GetDefeated(float deltaTime)
        {
            timeStep1 += deltaTime;

            if (timeStep1 >= (30 - explodes) / 6f * 0.07f)
            {
                timeStep1 = 0;

                // One explosion lands in the 144x16 band along the boss position and, while a
                // column is active, another lands on that column's body.
                StandardExplode(RandomUtils.GetVector2(position.X, position.X + 144, position.Y, position.Y + 16), false);

                if (ActiveColumn != null)
                {
                    StandardExplode(RandomUtils.GetVector2(ActiveColumn.X, ActiveColumn.X + 16, ActiveColumn.Y, ActiveColumn.Y + 112), true);
                }
                
                explodes++;

                // At the 13th explosion, a white screen flash starts (its callback starts the
                // victory music) and the clear cutscene object is added, while the explosions
                // carry on.
                if (explodes == 13)
                {
                    ScreenFlash flash = new ScreenFlash(0f, 1f, 0.4f, 1f, Color.White, DefeatFlashDone);
                    GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(flash);

                    ClearFortressBossCutScene cutScene = new ClearFortressBossCutScene(Vector2.Zero, 9f, BossIntroScreen.Boss.LEAK2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(cutScene);
                }

                // After the 31st explosion, all columns and the boss are marked for deletion. The
                // column fields are nulled so that SinkAll and Draw skip them.
                if (explodes > 30)
                {
                    column1.Delete = true;
                    column1 = null;
                    column2.Delete = true;
                    column2 = null;
                    column3.Delete = true;
                    column3 = null;
                    column4.Delete = true;
                    column4 = null;
                    column5.Delete = true;
                    column5 = null;
                    delete = true;
                }
            }

            Player player = Utils.GetPlayer();

            if (player != null)
            {
                player.UpdateOnlyMovement(deltaTime);
            }
        }

        /// <summary>
        /// Flash callback that starts the victory music; the false argument is passed unchanged to
        /// PlayMusic.
        /// </summary>
        private void DefeatFlashDone()
        {
            AudioPlayer.PlayMusic("victory", false);
        }
        #endregion Updaters / Defeat

        #region Updaters / Boss Fight
        /// <summary>
        /// Column 5 is the active column on entry, with the timer set to health / 10. Steps: 0
        /// waits out that time; 1 raises the face column and fires; 2 waits 0.5 s and picks a
        /// column from 1 to 4; 3 raises it; 4 waits 0.5 s and fires again; 5 lowers it; 6 waits
        /// health / 10 s; 7 raises one of columns 1 and 2 and one of 3 and 4; 8 fires, waits 0.5 s
        /// and lowers them, then returns to SinkAll.
        /// </summary>
        private void UpdateState_LongRaiseRandomColumns(float deltaTime)
        {
            if (subStateIndex == 0)
            {
                if (timeStep1 <= 0)
                {
                    subStateIndex = 1;
                }
                else
                {
                    timeStep1 -= deltaTime;
                }
            }
            else if (subStateIndex == 1)
            {
                Column column = ActiveColumn;

                if (column != null)
                {
                    if (column.Y > minY)
                    {
                        // The active column is column 5, set by RaiseTwoWithFace before entering
                        // this state. It stays raised for the rest of this state and only comes
                        // down in SinkAll.
                        column.MovementY -= 5;
                    }
                    else
                    {
                        column.MovementY = 0;
                        column.Y = minY;

                        sprJewelShoot.Reset();
                        jewelSprite = sprJewelShoot;

                        timeStep1 = 0;
                        subStateIndex = 2;
                    }
                }
            }
            else if (subStateIndex == 2)
            {
                timeStep1 += deltaTime;

                if (timeStep1 >= 0.5f)
                {
                    timeStep1 = 0;

                    // Next(4) + 1 gives 1 to 4, never column 5, which is already up.
                    raiseColumnNr1 = RandomUtils.RNG.Next(4) + 1;
                    subStateIndex = 3;
                }
            }
            else if (subStateIndex == 3)
            {
                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y > minY)
                    {
                        column1.MovementY -= 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = minY;

                        subStateIndex = 4;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y > minY)
                    {
                        column2.MovementY -= 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = minY;

                        subStateIndex = 4;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y > minY)
                    {
                        column3.MovementY -= 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = minY;

                        subStateIndex = 4;
                    }
                }
                else if (raiseColumnNr1 == 4)
                {
                    if (column4.Y > minY)
                    {
                        column4.MovementY -= 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = minY;

                        subStateIndex = 4;
                    }
                }
            }
            else if (subStateIndex == 4)
            {
                timeStep1 += deltaTime;

                if (timeStep1 >= 0.5f)
                {
                    // Sets up the pause that step 6 counts down after the lowering; at 20 health
                    // that is 2 s, and at 5 health 0.5 s, so the pauses shorten as the boss loses
                    // health.
                    timeStep1 = health / 10f;
                    
                    sprJewelShoot.Reset();
                    jewelSprite = sprJewelShoot;

                    subStateIndex = 5;
                }
            }
            else if (subStateIndex == 5)
            {
                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y < startY)
                    {
                        column1.MovementY += 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = startY;

                        subStateIndex = 6;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y < startY)
                    {
                        column2.MovementY += 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = startY;

                        subStateIndex = 6;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y < startY)
                    {
                        column3.MovementY += 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = startY;

                        subStateIndex = 6;
                    }
                }
                else if (raiseColumnNr1 == 4)
                {
                    if (column4.Y < startY)
                    {
                        column4.MovementY += 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = startY;

                        subStateIndex = 6;
                    }
                }
            }
            else if (subStateIndex == 6)
            {
                if (timeStep1 <= 0)
                {
                    // Picks one column from the left pair (1 or 2) and one from the right pair (3
                    // or 4) to rise together.
                    raiseColumnNr1 = 1 + RandomUtils.RNG.Next(2);
                    raiseColumnNr2 = 3 + RandomUtils.RNG.Next(2);

                    timeStep1 = 0;
                    subStateIndex = 7;
                }
                else
                {
                    timeStep1 -= deltaTime;
                }
            }
            else if (subStateIndex == 7)
            {
                // Counts the columns that are at their target this frame. A column already at minY
                // is snapped and counted again on every frame, so the count reaches 2 once both
                // have arrived, even if they arrive on different frames.
                int rows = 0;

                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y > minY)
                    {
                        column1.MovementY -= 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = minY;

                        rows++;
                    }
                }
                else
                {
                    if (column2.Y > minY)
                    {
                        column2.MovementY -= 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = minY;

                        rows++;
                    }
                }

                if (raiseColumnNr2 == 3)
                {
                    if (column3.Y > minY)
                    {
                        column3.MovementY -= 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = minY;

                        rows++;
                    }
                }
                else
                {
                    if (column4.Y > minY)
                    {
                        column4.MovementY -= 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = minY;

                        rows++;
                    }
                }
                                
                if (rows >= 2)
                {
                    timeStep1 = 0;
                    subStateIndex = 8;

                    sprJewelShoot.Reset();
                    jewelSprite = sprJewelShoot;
                }
            }
            else if (subStateIndex == 8)
            {
                // The jewel shot started at the end of step 7 plays during this 0.5 s wait; the
                // two columns start sinking only afterwards.
                if (timeStep1 < 0.5f)
                {
                    timeStep1 += deltaTime;
                }
                else
                {
                    int rows = 0;

                    if (raiseColumnNr1 == 1)
                    {
                        if (column1.Y < startY)
                        {
                            column1.MovementY += 5;
                        }
                        else
                        {
                            column1.MovementY = 0;
                            column1.Y = startY;

                            rows++;
                        }
                    }
                    else
                    {
                        if (column2.Y < startY)
                        {
                            column2.MovementY += 5;
                        }
                        else
                        {
                            column2.MovementY = 0;
                            column2.Y = startY;

                            rows++;
                        }
                    }

                    if (raiseColumnNr2 == 3)
                    {
                        if (column3.Y < startY)
                        {
                            column3.MovementY += 5;
                        }
                        else
                        {
                            column3.MovementY = 0;
                            column3.Y = startY;

                            rows++;
                        }
                    }
                    else
                    {
                        if (column4.Y < startY)
                        {
                            column4.MovementY += 5;
                        }
                        else
                        {
                            column4.MovementY = 0;
                            column4.Y = startY;

                            rows++;
                        }
                    }

                    if (rows >= 2)
                    {
                        // subStateIndex is not reset here, because SinkAll does not read it and
                        // sets it to 0 when it hands over to FastRaiseAndShoot.
                        state = State.SinkAll;
                    }
                }
            }
        }

        /// <summary>
        /// Raises columns raiseColumnNr1 (1 to 3) and raiseColumnNr2 (4 to 5) together, with the
        /// face on one of them, picked when RaiseTwoNoFace ended. Once both are up it waits 0.5 s,
        /// starts the jewel shot, holds 1 s and lowers both. It then moves the face to column 5 and
        /// starts LongRaiseRandomColumns after a health / 10 s pause.
        /// </summary>
        private void UpdateState_RaiseTwoWithFace(float deltaTime)
        {
            if (subStateIndex == 0)
            {
                if (timeStep1 <= 0)
                {
                    subStateIndex = 1;
                }
                else
                {
                    timeStep1 -= deltaTime;
                }
            }
            else if (subStateIndex == 1)
            {
                // Same arrival count as in LongRaiseRandomColumns: columns already at minY count
                // on every frame, so both must be up before moving on.
                int columns = 0;

                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y > minY)
                    {
                        column1.MovementY -= 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y > minY)
                    {
                        column2.MovementY -= 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y > minY)
                    {
                        column3.MovementY -= 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = minY;

                        columns++;
                    }
                }

                if (raiseColumnNr2 == 4)
                {
                    if (column4.Y > minY)
                    {
                        column4.MovementY -= 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr2 == 5)
                {
                    if (column5.Y > minY)
                    {
                        column5.MovementY -= 5;
                    }
                    else
                    {
                        column5.MovementY = 0;
                        column5.Y = minY;

                        columns++;
                    }
                }

                if (columns >= 2)
                {
                    timeStep1 = 0;
                    subStateIndex = 2;
                }
            }
            else if (subStateIndex == 2)
            {
                timeStep1 += deltaTime;

                if (timeStep1 >= 0.5f)
                {
                    timeStep1 = 0;
                    subStateIndex = 3;

                    // The shot fires from the active column, which is one of the two raised
                    // columns, when the 0.34 s animation ends during the 1 s hold in step 3.
                    sprJewelShoot.Reset();
                    jewelSprite = sprJewelShoot;
                }
            }
            else if (subStateIndex == 3)
            {
                timeStep1 += deltaTime;

                if (timeStep1 >= 1f)
                {
                    timeStep1 = 0;
                    subStateIndex = 4;
                }
            }
            else if (subStateIndex == 4)
            {
                int columns = 0;

                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y < startY)
                    {
                        column1.MovementY += 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y < startY)
                    {
                        column2.MovementY += 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y < startY)
                    {
                        column3.MovementY += 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = startY;

                        columns++;
                    }
                }

                if (raiseColumnNr2 == 4)
                {
                    if (column4.Y < startY)
                    {
                        column4.MovementY += 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr2 == 5)
                {
                    if (column5.Y < startY)
                    {
                        column5.MovementY += 5;
                    }
                    else
                    {
                        column5.MovementY = 0;
                        column5.Y = startY;

                        columns++;
                    }
                }

                if (columns >= 2)
                {
                    // The timer value becomes LongRaiseRandomColumns' opening pause, which its
                    // step 0 counts down.
                    timeStep1 = health / 10f;
                    subStateIndex = 0;

                    SetActiveColumn(5);

                    state = State.LongRaiseRandomColumns;
                }
            }
        }

        /// <summary>
        /// Uses the columns picked at the end of FastRaiseAndShoot. After the health / 10 s pause
        /// it raises both, holds 0.5 s without firing and lowers both. It then picks a new pair,
        /// moves the face onto one of them, and starts RaiseTwoWithFace.
        /// </summary>
        private void UpdateState_RaiseTwoNoFace(float deltaTime)
        {
            if (subStateIndex == 0)
            {
                if (timeStep1 <= 0)
                {
                    subStateIndex = 1;
                }
                else
                {
                    timeStep1 -= deltaTime;
                }
            }
            else if (subStateIndex == 1)
            {
                int columns = 0;

                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y > minY)
                    {
                        column1.MovementY -= 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y > minY)
                    {
                        column2.MovementY -= 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y > minY)
                    {
                        column3.MovementY -= 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = minY;

                        columns++;
                    }
                }

                if (raiseColumnNr2 == 4)
                {
                    if (column4.Y > minY)
                    {
                        column4.MovementY -= 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = minY;

                        columns++;
                    }
                }
                else if (raiseColumnNr2 == 5)
                {
                    if (column5.Y > minY)
                    {
                        column5.MovementY -= 5;
                    }
                    else
                    {
                        column5.MovementY = 0;
                        column5.Y = minY;

                        columns++;
                    }
                }

                if (columns >= 2)
                {
                    timeStep1 = 0;
                    subStateIndex = 2;
                }
            }
            else if (subStateIndex == 2)
            {
                // The timer is not reset on leaving this step; step 3 never reads it, and the end
                // of step 3 sets it to health / 10.
                timeStep1 += deltaTime;

                if (timeStep1 >= 0.5f)
                {
                    subStateIndex = 3;
                }
            }
            else if (subStateIndex == 3)
            {
                int columns = 0;

                if (raiseColumnNr1 == 1)
                {
                    if (column1.Y < startY)
                    {
                        column1.MovementY += 5;
                    }
                    else
                    {
                        column1.MovementY = 0;
                        column1.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 2)
                {
                    if (column2.Y < startY)
                    {
                        column2.MovementY += 5;
                    }
                    else
                    {
                        column2.MovementY = 0;
                        column2.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr1 == 3)
                {
                    if (column3.Y < startY)
                    {
                        column3.MovementY += 5;
                    }
                    else
                    {
                        column3.MovementY = 0;
                        column3.Y = startY;

                        columns++;
                    }
                }

                if (raiseColumnNr2 == 4)
                {
                    if (column4.Y < startY)
                    {
                        column4.MovementY += 5;
                    }
                    else
                    {
                        column4.MovementY = 0;
                        column4.Y = startY;

                        columns++;
                    }
                }
                else if (raiseColumnNr2 == 5)
                {
                    if (column5.Y < startY)
                    {
                        column5.MovementY += 5;
                    }
                    else
                    {
                        column5.MovementY = 0;
                        column5.Y = startY;

                        columns++;
                    }
                }

                if (columns >= 2)
                {
                    timeStep1 = health / 10f;
                    subStateIndex = 0;

                    // New pair for RaiseTwoWithFace: first column 1 to 3, second column 4 to 5.
                    raiseColumnNr1 = 1 + RandomUtils.RNG.Next(3);                   
                    raiseColumnNr2 = 4 + RandomUtils.RNG.Next(2);

                    // Even odds for which column of the new pair carries the face and the hit box.
                    if (RandomUtils.RNG.Next(100) < 50)
                    {
                        SetActiveColumn(raiseColumnNr1);
                    }
                    else
                    {
                        SetActiveColumn(raiseColumnNr2);
                    }                   

                    state = State.RaiseTwoWithFace;
                }
            }
        }

        /// <summary>
        /// Starts with a random active column at rest. It waits health / 10 s, raises that column,
        /// starts the jewel shot on arrival, holds 1 s and lowers it. It then picks the pair for
        /// RaiseTwoNoFace and moves to that state.
        /// </summary>
        private void UpdateState_FastRaiseAndShoot(float deltaTime)
        {
            if (subStateIndex == 0)
            {
                // Returns early during the pause so the raise does not start on the same frame the
                // countdown runs out.
                if (timeStep1 > 0)
                {
                    timeStep1 -= deltaTime;
                    return;
                }

                Column column = ActiveColumn;

                if (column != null)
                {
                    if (column.Y > minY)
                    {
                        column.MovementY -= 5;
                    }
                    else
                    {
                        column.MovementY = 0;
                        column.Y = minY;

                        timeStep1 = 0;
                        subStateIndex = 1;

                        sprJewelShoot.Reset();
                        jewelSprite = sprJewelShoot;
                    }
                }
            }
            else if (subStateIndex == 1)
            {
                timeStep1 += deltaTime;

                if (timeStep1 >= 1f)
                {
                    timeStep1 = 0;
                    subStateIndex = 2;
                }
            }
            else if (subStateIndex == 2)
            {
                Column column = ActiveColumn;

                if (column != null)
                {
                    if (column.Y < startY)
                    {
                        column.MovementY += 5;
                    }
                    else
                    {
                        column.MovementY = 0;
                        column.Y = startY;

                        raiseColumnNr1 = 1 + RandomUtils.RNG.Next(3);
                        raiseColumnNr2 = 4 + RandomUtils.RNG.Next(2);

                        subStateIndex = 0;
                        timeStep1 = health / 10f;
                        state = State.RaiseTwoNoFace;
                    }
                }
            }
        }

        /// <summary>
        /// Lowers every column that still exists back to startY. Once all five are at rest, it
        /// picks a random active column and starts FastRaiseAndShoot.
        /// </summary>
        private void UpdateState_SinkAll(float deltaTime)
        {
            int columns = 0;

            if (column1 != null)
            {
                if (column1.Y < startY)
                {
                    column1.MovementY += 5;
                }
                else
                {
                    column1.MovementY = 0;
                    column1.Y = startY;

                    columns++;
                }                
            }

            if (column2 != null)
            {
                if (column2.Y < startY)
                {
                    column2.MovementY += 5;
                }
                else
                {
                    column2.MovementY = 0;
                    column2.Y = startY;

                    columns++;
                }
            }

            if (column3 != null)
            {
                if (column3.Y < startY)
                {
                    column3.MovementY += 5;
                }
                else
                {
                    column3.MovementY = 0;
                    column3.Y = startY;

                    columns++;
                }
            }

            if (column4 != null)
            {
                if (column4.Y < startY)
                {
                    column4.MovementY += 5;
                }
                else
                {
                    column4.MovementY = 0;
                    column4.Y = startY;

                    columns++;
                }
            }

            if (column5 != null)
            {
                if (column5.Y < startY)
                {
                    column5.MovementY += 5;
                }
                else
                {
                    column5.MovementY = 0;
                    column5.Y = startY;

                    columns++;
                }
            }

            // All five must be counted on one frame; since columns already at rest count on every
            // frame, this holds once the last one arrives.
            if (columns >= 5)
            {
                // At 20 health this gives FastRaiseAndShoot a 2 s opening pause, and at 10 health
                // 1 s.
                timeStep1 = health / 10f;

                // Next(5) + 1 gives any column from 1 to 5.
                SetActiveColumn(RandomUtils.RNG.Next(5) + 1);

                subStateIndex = 0;
                state = State.FastRaiseAndShoot;
            }
        }
        #endregion Updaters / Boss Fight

        /// <summary>
        /// Draws only the face on the active column: the eyes at Y + 8, which lines up with the hit
        /// box, and the jewel at (X + 6, Y + 78). The columns draw themselves as separate objects.
        /// While invisible is set the eyes are skipped, but the jewel is still drawn.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (column1 != null && activeColumn == 1)
            {
                if (!invisible)
                {
                    eyesSprite.Draw(spriteBatch, new Vector2(column1.X, column1.Y + 8), flipMode);
                }
                
                jewelSprite.Draw(spriteBatch, new Vector2(column1.X + 6, column1.Y + 32 + 46), flipMode);
            }

            if (column2 != null && activeColumn == 2)
            {
                if (!invisible)
                {
                    eyesSprite.Draw(spriteBatch, new Vector2(column2.X, column2.Y + 8), flipMode);
                }

                jewelSprite.Draw(spriteBatch, new Vector2(column2.X + 6, column2.Y + 32 + 46), flipMode);
            }

            if (column3 != null && activeColumn == 3)
            {
                if (!invisible)
                {
                    eyesSprite.Draw(spriteBatch, new Vector2(column3.X, column3.Y + 8), flipMode);
                }

                jewelSprite.Draw(spriteBatch, new Vector2(column3.X + 6, column3.Y + 32 + 46), flipMode);
            }

            if (column4 != null && activeColumn == 4)
            {
                if (!invisible)
                {
                    eyesSprite.Draw(spriteBatch, new Vector2(column4.X, column4.Y + 8), flipMode);
                }

                jewelSprite.Draw(spriteBatch, new Vector2(column4.X + 6, column4.Y + 32 + 46), flipMode);
            }

            if (column5 != null && activeColumn == 5)
            {
                if (!invisible)
                {
                    eyesSprite.Draw(spriteBatch, new Vector2(column5.X, column5.Y + 8), flipMode);
                }

                jewelSprite.Draw(spriteBatch, new Vector2(column5.X + 6, column5.Y + 32 + 46), flipMode);
            }
        }

        /// <summary>
        /// Solid moving platform used as one boss column. The boss changes only its MovementY and
        /// Y, and its position and motion come from the SolidMovingPlatform base.
        /// </summary>
        public class Column : SolidMovingPlatform
        {
            public Column(Vector2 position, Sprite columnSprite)
                : base(position)
            {
                isSolid = true;
                // The 32x128 collision box matches the column sprite frame size.
                hitBox = new Rectangle(0, 0, 32, 128);
                sprite = columnSprite;
            }
        }
    }
}

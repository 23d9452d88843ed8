/*
 * Runs a pre-fight delay, then either spawns the selected boss or starts an exit sequence. For one
 * second, Update advances only the player's movement and then calls BossAppear. BossAppear spawns
 * the boss, starts the two-part boss music and deletes the intro. For a Headroid already marked
 * beaten in Gamedata, with MapScreen.EnableRefights false, no boss spawns and the music stops
 * instead. Once 2.5 s have passed since the intro began, the player switches to the jetpack sprite
 * and rises at 100 pixels per second. When the player is 32 pixels above the current screen area,
 * the game fades to StageSelectScreen. Initialize must run first, because Update uses the player
 * it caches.
 */
using QuariNia.GameObjects.Bosses;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class BossRoomIntro : GameObjectBase
    {
        /// <summary>
        /// Only the eight Headroid entries check a beaten flag in BossAppear; MultiColumn and
        /// Amoeba never do.
        /// </summary>
        public enum Boss
        {
            GarbageHeadroid,
            AcidHeadroid,
            DarkHeadroid,
            BrickHeadroid,
            ThunderHeadroid,
            FlameHeadroid,
            FreezeHeadroid,
            PlasmaHeadroid,
            MultiColumn,
            Amoeba
        }

        public enum FlyOutState
        {
            Wait,
            FlyOut,
            Done
        }

        Boss boss;
        /// <summary>
        /// Cached in Initialize and used in Update without a null check.
        /// </summary>
        Player player;
        /// <summary>
        /// One shared timer: it reaches just over 1 s for the spawn delay and is not reset, so the
        /// fly-out wait ends about 1.5 s later, at 2.5 s total.
        /// </summary>
        float timeStep;

        /// <summary>
        /// Set by BossAppear when the boss is already beaten; from then on Update runs the fly-out
        /// states instead of the countdown.
        /// </summary>
        bool bossAlreadyBeatenFlyOut;
        FlyOutState flyOutState;

        public BossRoomIntro(Vector2 position, Boss boss) : base(position)
        {
            this.boss = boss;
        }

        public override void Initialize()
        {
            player = GameManager.Instance.CurrentMapScreen.GetPlayer();
        }
        public override void Update(float deltaTime)
        {
            if (bossAlreadyBeatenFlyOut == false)
            {
                // During the delay, the intro advances the player's movement itself on every
                // frame.
                player.UpdateOnlyMovement(deltaTime);

                timeStep += deltaTime;
                // BossAppear runs on the first frame past 1 s. On the beaten path, the flag it
                // sets stops this branch from running again.
                if (timeStep > 1f)
                    BossAppear();

            }
            else
            {
                switch (flyOutState)
                {
                    case FlyOutState.Wait:
                        timeStep += deltaTime;
                        if (timeStep >= 2.5f)
                        {
                            player.SetSprite(Player.SpriteIndex.JetPack);
                            flyOutState = FlyOutState.FlyOut;
                        }
                        break;

                    case FlyOutState.FlyOut:
                        // The player rises at 100 pixels per second, and only its sprite animation
                        // is advanced alongside.
                        player.Y -= 100 * deltaTime;
                        player.UpdateSpriteAnimation(deltaTime);

                        // Called every frame, so the jetpack sound is requested again whenever it
                        // is not already playing.
                        AudioPlayer.PlaySoundWhenNotPlaying("jetpack");

                        // FlyOutState.Done has no case, so after the fade starts this object does
                        // nothing more.
                        if (player.Y < GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Y - 32)
                        {
                            flyOutState = FlyOutState.Done;
                            GameManager.Instance.FadeToScreen(new StageSelectScreen());
                        }
                        break;
                }
            }
        }

        void BossAppear()
        {
            // Stays true when a boss spawns; false marks the already-beaten exit path.
            bool continueMusic = true;
            if (boss == Boss.GarbageHeadroid)
            {
                // With refights enabled, the beaten flag is ignored and the Headroid is spawned
                // again.
                if (GameManager.Instance.Gamedata.BossDown_GarbageHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    GarbageHeadroid garbageHeadroid = new GarbageHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbageHeadroid);
                }
            }
            else if (boss == Boss.AcidHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_AcidHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    AcidHeadroid acidHeadroid = new AcidHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(acidHeadroid);
                }
            }
            else if (boss == Boss.DarkHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_DarkHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    DarkHeadroid darkHeadroid = new DarkHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(darkHeadroid);
                }
            }
            else if (boss == Boss.BrickHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_BrickHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    BrickHeadroid brickHeadroid = new BrickHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(brickHeadroid);
                }
            }
            else if (boss == Boss.ThunderHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_ThunderHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else 
                {
                    ThunderHeadroid thunderHeadroid = new ThunderHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(thunderHeadroid);
                }
            }
            else if (boss == Boss.FlameHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_FlameHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    FlameHeadroid flameHeadroid = new FlameHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flameHeadroid);
                }
            }
            else if (boss == Boss.FreezeHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_FreezeHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    FreezeHeadroid freezeHeadroid = new FreezeHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeHeadroid);
                }
            }
            else if (boss == Boss.PlasmaHeadroid)
            {
                if (GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid && MapScreen.EnableRefights == false)
                {
                    continueMusic = false;
                }
                else
                {
                    PlasmaHeadroid plasmaHeadroid = new PlasmaHeadroid(position, false);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(plasmaHeadroid);
                }
            }
            else if (boss == Boss.MultiColumn)
            {
                // The fortress bosses are spawned without any beaten check, so they always take
                // the music path below.
                FortressBoss_MultiColumn fBoss = new FortressBoss_MultiColumn(this.position);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(fBoss);
            }
            else if (boss == Boss.Amoeba)
            {
                FortressBoss_Amoeba fBossA= new FortressBoss_Amoeba(this.position);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(fBossA);
            }

            //continue music
            if (continueMusic == true)
            {

                // The intro deletes itself once the boss is spawned, since its work is done.
                AudioPlayer.PlayMusicTwoParts("boss_part1", "boss_part2",6);
                delete = true;
            }
            else
            {
                // The intro stays alive here to run the fly-out sequence in Update.
                AudioPlayer.StopMusic();
                bossAlreadyBeatenFlyOut = true;
            }
        }
    }
}

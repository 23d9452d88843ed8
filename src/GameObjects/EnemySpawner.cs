/*
 * Places enemies, mini-bosses and garbage blocks into the current map's object manager, using a
 * timing rule checked each frame in Update. Update decides when to fire. Spawn then compares the
 * game's difficulty with the spawner's own level and builds the object named by the enemy string,
 * reading extra settings from the optional map properties through the GetProperty helpers. Every
 * spawned object except the garbage block is given SetSpawner(this). SpawnDestroyed is the public
 * entry that zeroes the shared intervalStep timer and reopens the single-instance gate used by
 * IntervalOneAtTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace QuariNia.GameObjects
{
    public class EnemySpawner : GameObjectBase
    {
        /// <summary>
        /// Timing rule read by Update: Once fires on first sight, Interval on a repeating timer,
        /// IntervalOneAtTime on a timer that stays shut until SpawnDestroyed, and
        /// PlayerHorizontalDistance on a timer gated by the player's horizontal distance.
        /// </summary>
        public enum SpawnMode
        {
            Once, 
            Dynamic,
            Interval,
            IntervalOneAtTime,
            PlayerHorizontalDistance
        }
        private SpawnMode spawnMode;
        /// <summary>
        /// Seconds that must accumulate in intervalStep before a timed mode may spawn. The
        /// comparison is &gt;=, so 0 lets a timed mode fire every frame, or for IntervalOneAtTime
        /// whenever the gate is open.
        /// </summary>
        private float interval = 1.0f;
        /// <summary>
        /// Minimum game difficulty for this spawner. Spawn compares it with the game's current
        /// setting by the enum's underlying order and deletes the spawner instead of spawning when
        /// the game is below it.
        /// </summary>
        private GameData.DifficultyMode difficulty;
        /// <summary>
        /// Type name matched case-sensitively against the literal names in Spawn; a name that
        /// matches none spawns nothing and leaves the spawner in place.
        /// </summary>
        private string enemy;
        /// <summary>
        /// Latch for Once mode, set before Spawn runs so the object is created at most once even
        /// while the spawner stays in view.
        /// </summary>
        bool hasSpawned = false;
        /// <summary>
        /// Seconds accumulated since the last spawn or reset, shared by all timed modes and cleared
        /// by SpawnDestroyed.
        /// </summary>
        private float intervalStep = 0.0f;
        /// <summary>
        /// Gate for IntervalOneAtTime: cleared on each spawn and set again only by SpawnDestroyed,
        /// so that mode spawns at most once between calls of SpawnDestroyed.
        /// </summary>
        private bool canSpawn = true;
        /// <summary>
        /// Optional per-enemy settings from the map; may be null, which the GetProperty helpers
        /// treat like a missing key.
        /// </summary>
        private Dictionary<string, string> properties;
        /// <summary>
        /// Horizontal range for PlayerHorizontalDistance, compared with the gap between hit-box
        /// centers in the same units as hit-box coordinates.
        /// </summary>
        private int distance = 0;

        /// <summary>
        /// Width and height become the hit box at offset (0,0). That box feeds the view check for
        /// Once, the center used by the distance check and the garbage-block solid probe, and the
        /// pipe length.
        /// </summary>
        public EnemySpawner(Vector2 position, string enemy, SpawnMode spawnMode, int width, int height, Dictionary<string, string> properties = null, float interval = 1.0f, int distance = 0, GameData.DifficultyMode difficulty = GameData.DifficultyMode.Easy)
            : base(position)
        {
            this.difficulty = difficulty;
            this.interval = interval;
            this.distance = distance;
            this.properties = properties;
            this.enemy = enemy;
            this.spawnMode = spawnMode;
            this.hitBox = new Rectangle(0, 0, width, height);
        }

        public override void Update(float deltaTime)
        {
            // Once: waits until the position lies inside the view rectangle obtained with the
            // hit-box width as argument, then fires a single time.
            if (spawnMode == SpawnMode.Once)
            {
                if (!hasSpawned)
                {
                    if (GameManager.Instance.CurrentMapScreen.GetCurrentViewRectangle(this.hitBox.Width).Contains(this.position))
                    {
                        hasSpawned = true;
                        Spawn();
                    }
                }
            }
            else if (spawnMode == SpawnMode.Interval)
            {
                // Interval: the timer resets to zero rather than subtracting the interval, so
                // overshoot is dropped. With interval 1.0 and 0.4 s frames the timer reads 0.4,
                // 0.8 and 1.2, spawns on the third frame and restarts from 0, not 0.2.
                intervalStep += deltaTime;
                if (intervalStep >= interval)
                {
                    intervalStep = 0.0f;
                    Spawn();
                }
            }
            else if (spawnMode == SpawnMode.IntervalOneAtTime)
            {
                // IntervalOneAtTime: the timer keeps growing while the gate is shut.
                // SpawnDestroyed zeroes it, so the next spawn comes a full interval after that
                // call rather than at once.
                intervalStep += deltaTime;
                if (intervalStep >= interval && canSpawn)
                {
                    canSpawn = false;
                    intervalStep = 0.0f;
                    Spawn();
                }
            }
            else if (spawnMode == SpawnMode.PlayerHorizontalDistance)
            {
                // PlayerHorizontalDistance: after the interval has passed, the timer is not reset
                // until a spawn actually happens. The check therefore repeats every frame and
                // fires as soon as the player comes in range.
                intervalStep += deltaTime;
                if (intervalStep >= interval)
                {
                    Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                    // With no player the timer keeps running and nothing spawns.
                    if (player != null)
                    {
                        // Only the X gap between hit-box centers counts. Centers at 200 and 150
                        // give 50, which spawns when distance is 64 but not when it is 40. A
                        // distance of 0 needs both centers on the same X.
                        if (Math.Abs(player.MovedHitBox.Center.X - this.MovedHitBox.Center.X) <= distance)
                        {
                            intervalStep = 0.0f;
                            Spawn();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the configured object and adds it to the current map's object manager. If the
        /// game difficulty is below the spawner's level, nothing is built and the spawner flags
        /// itself for deletion instead. Several branches shift the start point a few pixels from
        /// the spawner's position, for example two up for HeliShooterUp, four right for AcidDrop
        /// and fifteen down for PitRaiser.
        /// </summary>
        private void Spawn()
        {
            if (GameManager.Instance.Gamedata.Difficulty >= this.difficulty)
            {
                if (enemy.Equals("RotoFlyer"))
                {
                    GameObjects.Enemies.EnemyRotoFlyer rotoFlyer = new GameObjects.Enemies.EnemyRotoFlyer(this.position);
                    rotoFlyer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(rotoFlyer);
                }
                else if (enemy.Equals("GarbageThrower"))
                {
                    GameObjects.Enemies.EnemyGarbageThrower garbage = new GameObjects.Enemies.EnemyGarbageThrower(this.position);
                    garbage.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbage);
                }
                else if (enemy.Equals("HeliShooterUp"))
                {
                    GameObjects.Enemies.EnemyHeliShooterUp heliShooter = new GameObjects.Enemies.EnemyHeliShooterUp(new Vector2(this.position.X, this.position.Y - 2));
                    heliShooter.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(heliShooter);
                }
                else if (enemy.Equals("GarbageBlock"))
                {
                    // The garbage block is skipped when the map reports a solid at the spawner's
                    // center point. This early return happens before anything is created.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(this.MovedHitBox.Center.ToVector2()))
                    {
                        return;
                    }
                    GarbageBlock stomper = new GarbageBlock(new Vector2(position.X, position.Y));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(stomper);
                    // If the player overlaps the spawn area when the block appears, the player's Y
                    // is set so that Y plus its hit-box top offset equals the spawner's bottom
                    // edge. This places the player's hit box just below the spawn area.
                    Player player = Utils.GetPlayer();
                    if (player != null)
                    {
                        if (player.MovedHitBox.Intersects(this.MovedHitBox))
                        {
                            player.Y = this.MovedHitBox.Bottom - player.HitBox.Y;
                        }
                    }
                }
                else if (enemy.Equals("HeliShooterLeftRight"))
                {
                    GameObjects.Enemies.EnemyHeliShooterRightLeft heliShooter = new GameObjects.Enemies.EnemyHeliShooterRightLeft(new Vector2(this.position.X, this.position.Y));
                    heliShooter.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(heliShooter);
                }
                else if (enemy.Equals("AcidDrop"))
                {
                    GameObjects.Enemies.EnemyAcidDrop acidDrop = new GameObjects.Enemies.EnemyAcidDrop(new Vector2(this.position.X + 4, this.position.Y));
                    acidDrop.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(acidDrop);
                }
                else if (enemy.Equals("AcidHopper"))
                {
                    bool water = GetPropertyBool("Water");
                    GameObjects.Enemies.EnemyAcidHopper hopper = new GameObjects.Enemies.EnemyAcidHopper(new Vector2(this.position.X, this.position.Y), water);
                    hopper.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hopper);
                }
                else if (enemy.Equals("Slider"))
                {
                    GameObjects.Enemies.EnemySlider slider = new GameObjects.Enemies.EnemySlider(new Vector2(this.position.X, this.position.Y));
                    slider.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(slider);
                }
                else if (enemy.Equals("Pipe"))
                {
                    // Pipe length in 16-pixel tiles by integer division: a 48-high spawner gives 3
                    // and a 40-high one gives 2. HeadTile falls back to -1 when absent.
                    int height = this.hitBox.Height / 16;
                    int headTile = this.GetPropertyInt32("HeadTile");
                    GameObjects.Enemies.EnemyPipe pipe = new GameObjects.Enemies.EnemyPipe(new Vector2(this.position.X, this.position.Y), height, headTile);
                    pipe.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(pipe);
                }
                else if (enemy.Equals("CrazyColumn"))
                {
                    GameObjects.MiniBosses.CrazyColumn crazyColumn = new GameObjects.MiniBosses.CrazyColumn(new Vector2(this.position.X, this.position.Y));
                    crazyColumn.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(crazyColumn);
                }
                else if (enemy.Equals("WaterBomb"))
                {
                    GameObjects.Enemies.EnemyWaterBomb pipe = new GameObjects.Enemies.EnemyWaterBomb(new Vector2(this.position.X, this.position.Y));
                    pipe.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(pipe);
                }
                else if (enemy.Equals("Hopper"))
                {
                    bool water = GetPropertyBool("Water");
                    GameObjects.Enemies.EnemyHopper hopper = new GameObjects.Enemies.EnemyHopper(new Vector2(this.position.X, this.position.Y), water);
                    hopper.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hopper);
                }
                else if (enemy.Equals("ArmorRing"))
                {
                    GameObjects.Enemies.EnemyArmorRing house = new GameObjects.Enemies.EnemyArmorRing(new Vector2(this.position.X, this.position.Y));
                    house.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(house);
                }
                else if (enemy.Equals("PitRaiser"))
                {
                    GameObjects.Enemies.EnemyPitRaiser house = new GameObjects.Enemies.EnemyPitRaiser(new Vector2(this.position.X, this.position.Y + 15));
                    house.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(house);
                }
                else if (enemy.Equals("DarkHyperHeadroid"))
                {
                    GameObjects.MiniBosses.DarkHyperHeadroid darkMini = new GameObjects.MiniBosses.DarkHyperHeadroid(new Vector2(this.position.X, this.position.Y));
                    darkMini.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(darkMini);
                }
                else if (enemy.Equals("BrickCatapult"))
                {
                    GameObjects.Enemies.EnemyCatapult.FixedDirection dir = GameObjects.Enemies.EnemyCatapult.FixedDirection.None;
                    // A missing ForceDirection yields an empty string and keeps None. Otherwise
                    // Enum.Parse, case-sensitive here, needs a member name or a numeric value and
                    // throws ArgumentException for anything else.
                    string str = this.GetProperty("ForceDirection");
                    if (str != string.Empty)
                    {
                        dir = (GameObjects.Enemies.EnemyCatapult.FixedDirection)Enum.Parse(typeof(GameObjects.Enemies.EnemyCatapult.FixedDirection), str);
                    }
                    GameObjects.Enemies.EnemyCatapult catapult = new GameObjects.Enemies.EnemyCatapult(new Vector2(this.position.X, this.position.Y), GameObjects.Enemies.EnemyCatapult.CatapultType.Bricks, dir);
                    catapult.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(catapult);
                }
                else if (enemy.Equals("BrickBird"))
                {
                    GameObjects.Enemies.EnemyBrickBird bird = new GameObjects.Enemies.EnemyBrickBird(new Vector2(this.position.X, this.position.Y));
                    bird.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bird);
                }
                else if (enemy.Equals("EggBird"))
                {
                    GameObjects.Enemies.EnemyEggBird bird = new GameObjects.Enemies.EnemyEggBird(new Vector2(this.position.X, this.position.Y));
                    bird.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bird);
                }
                else if (enemy.Equals("Holer"))
                {
                    GameObjects.Enemies.EnemyHoler holer = new GameObjects.Enemies.EnemyHoler(new Vector2(this.position.X, this.position.Y));
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("BrickWall"))
                {
                    GameObjects.MiniBosses.BrickWall wall = new GameObjects.MiniBosses.BrickWall(new Vector2(this.position.X, this.position.Y));
                    wall.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wall);
                    // The wall is added to the manager first; CreateBlocks then runs with the
                    // Variant flag, which is false when absent.
                    bool variant = GetPropertyBool("Variant");
                    wall.CreateBlocks(variant);
                }
                else if (enemy.Equals("Blower"))
                {
                    GameObjects.Enemies.EnemyBlower holer = new GameObjects.Enemies.EnemyBlower(new Vector2(this.position.X, this.position.Y));
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("Sparky"))
                {
                    GameObjects.Enemies.EnemySparky holer = new GameObjects.Enemies.EnemySparky(new Vector2(this.position.X, this.position.Y));
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("Elecolumn"))
                {
                    GameObjects.MiniBosses.Elecolumn holer = new GameObjects.MiniBosses.Elecolumn(new Vector2(this.position.X, this.position.Y));
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("FireWalker"))
                {
                    GameObjects.Enemies.EnemyFireWalker holer = new GameObjects.Enemies.EnemyFireWalker(new Vector2(this.position.X, this.position.Y));
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("ShieldFlyer"))
                {
                    // Defaults apply when the keys are absent: facing left and a distance of 64.
                    // This local distance comes from the properties and is separate from the
                    // spawner's own distance field.
                    bool left = GetPropertyBool("Left", true);
                    int distance = GetPropertyInt32("Distance", 64);
                    GameObjects.Enemies.EnemyShieldFlyer holer = new GameObjects.Enemies.EnemyShieldFlyer(new Vector2(this.position.X, this.position.Y), distance, left);
                    holer.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(holer);
                }
                else if (enemy.Equals("Flame"))
                {
                    GameObjects.Enemies.EnemyFlame flame = new GameObjects.Enemies.EnemyFlame(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("BlazeDoggo"))
                {
                    GameObjects.MiniBosses.BlazeDoggo flame = new GameObjects.MiniBosses.BlazeDoggo(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("SnowBunny"))
                {
                    GameObjects.Enemies.EnemySnowBunny flame = new GameObjects.Enemies.EnemySnowBunny(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("SlidePenguin"))
                {
                    GameObjects.Enemies.EnemySlidePenguin flame = new GameObjects.Enemies.EnemySlidePenguin(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("ShieldShooter1"))
                {
                    GameObjects.Enemies.EnemyShieldShooter flame = new GameObjects.Enemies.EnemyShieldShooter(new Vector2(this.position.X, this.position.Y), GameObjects.Enemies.EnemyShieldShooter.Type.RocketLauncher);
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("ShieldShooter2"))
                {
                    GameObjects.Enemies.EnemyShieldShooter flame = new GameObjects.Enemies.EnemyShieldShooter(new Vector2(this.position.X, this.position.Y), GameObjects.Enemies.EnemyShieldShooter.Type.BulletShooter);
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("Frostoise"))
                {
                    GameObjects.MiniBosses.Frostoise flame = new GameObjects.MiniBosses.Frostoise(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("SolarEye"))
                {
                    GameObjects.Enemies.EnemySolarEye flame = new GameObjects.Enemies.EnemySolarEye(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("PlasmaBall"))
                {
                    GameObjects.Enemies.EnemyPlasmaBall flame = new GameObjects.Enemies.EnemyPlasmaBall(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("BigMomma"))
                {
                    GameObjects.Enemies.EnemyBigMomma flame = new GameObjects.Enemies.EnemyBigMomma(new Vector2(this.position.X, this.position.Y));
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
                else if (enemy.Equals("Shell"))
                {
                    // Variant is 0 when the key is absent.
                    int variant = GetPropertyInt32("Variant", 0);
                    GameObjects.Enemies.EnemyShell flame = new GameObjects.Enemies.EnemyShell(new Vector2(this.position.X, this.position.Y), variant);
                    flame.SetSpawner(this);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
                }
            }
            else
            {
                // The delete flag means a spawner below the required difficulty makes only this
                // one attempt, whatever its mode.
                this.delete = true;
            }
        }

        /// <summary>
        /// Returns the raw string, or an empty string when properties is null or the key is
        /// missing; callers test for empty to mean not set.
        /// </summary>
        private string GetProperty(string name)
        {
            if (this.properties != null)
            {
                if (this.properties.ContainsKey(name))
                {
                    return this.properties[name];
                }
            }
            return "";
        }

        /// <summary>
        /// Convert.ToInt32 parses with the current culture and throws FormatException for
        /// non-numeric text; a stored null yields 0. A missing key or null properties returns
        /// defaultValue, which is -1 unless the caller passes one.
        /// </summary>
        private int GetPropertyInt32(string name, int defaultValue = -1)
        {
            if (this.properties != null)
            {
                if (this.properties.ContainsKey(name))
                {
                    return Convert.ToInt32(this.properties[name]);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean accepts True or False in any letter case with surrounding whitespace
        /// and throws FormatException otherwise; a stored null yields false. A missing key returns
        /// defaultValue.
        /// </summary>
        private bool GetPropertyBool(string name, bool defaultValue = false)
        {
            if (this.properties != null)
            {
                if (this.properties.ContainsKey(name))
                {
                    return Convert.ToBoolean(this.properties[name]);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Public reset that zeroes the timer and reopens canSpawn. In IntervalOneAtTime this
        /// starts the wait for the next spawn; in Interval and PlayerHorizontalDistance it only
        /// restarts the timer.
        /// </summary>
        public void SpawnDestroyed()
        {
            intervalStep = 0f;
            canSpawn = true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Bosses;
using QuariNia.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuariNia.Tests
{
    /// <summary>
    /// Runs the real GameManager in this process (under Xvfb), one fixed 60 Hz frame at a time,
    /// with the keyboard state MonoGame's SDL event pump would set.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        static readonly MethodInfo DoUpdate = typeof(Game).GetMethod("DoUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly MethodInfo DoDraw = typeof(Game).GetMethod("DoDraw", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly FieldInfo KeysField = typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic);
        static List<Keys> PressedKeys => (List<Keys>)KeysField.GetValue(null);
        static readonly FieldInfo ShouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        /// <summary>
        /// One game per test process: OpenAL and SDL are set up once, so every driver shares it and
        /// starts it over in a fresh working folder, as a new start of the program there would.
        /// </summary>
        static GameManager shared;
        public GameManager Game => shared;
        public bool Exited => (bool)ShouldExit.GetValue(shared);
        public string Folder { get; }
        readonly string oldFolder = Directory.GetCurrentDirectory();
        static TimeSpan total;
        public int Frames { get; private set; }

        public GameDriver(string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory("quarinia").FullName;
            Directory.SetCurrentDirectory(Folder);
            if (shared == null)
            {
                shared = new GameManager();
                KeysField.SetValue(null, new List<Keys>());
                shared.RunOneFrame();
                return;
            }
            PressedKeys.Clear();
            ShouldExit.SetValue(shared, false);
            typeof(GameManager).GetField("<GameSettings>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shared, new Settings("settings.hhb"));
            shared.Gamedata = new GameData();
            shared.ClearCollectedLevelItems();
            shared.SetScreen(new SplashScreen());
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                total += FrameTime;
                var time = new GameTime(total, FrameTime);
                DoUpdate.Invoke(Game, new object[] { time });
                if (Frames++ % 4 == 0)
                    DoDraw.Invoke(Game, new object[] { time });
            }
        }

        public void Seconds(float seconds) => Step((int)(seconds * 60));

        public void Hold(params Keys[] keys) { foreach (var k in keys) if (!PressedKeys.Contains(k)) PressedKeys.Add(k); }
        public void Release(params Keys[] keys) { foreach (var k in keys) PressedKeys.Remove(k); }
        public void ReleaseAll() => PressedKeys.Clear();

        /// <summary>Presses and releases a key as a player taps it.</summary>
        public void Press(Keys key, int frames = 3)
        {
            Step();
            Hold(key);
            Step(frames);
            Release(key);
            Step(frames);
        }

        /// <summary>Steps until the condition holds; fails the test after the given seconds.</summary>
        public void Until(Func<bool> condition, float seconds, string what)
        {
            int limit = (int)(seconds * 60);
            for (int i = 0; i < limit; i++)
            {
                if (condition()) return;
                Step();
            }
            Assert.True(condition(), "not reached within " + seconds + " s: " + what);
        }

        /// <summary>Holds the keys and taps shoot (S) every 8 frames, as a player does, until the condition holds; then lets them go.</summary>
        public void UntilShooting(Func<bool> condition, float seconds, string what, params Keys[] keys)
        {
            Hold(keys);
            int frame = 0;
            Until(() =>
            {
                if (frame++ % 8 == 0) Hold(Keys.S); else Release(Keys.S);
                return condition();
            }, seconds, what);
            Release(keys);
            Release(Keys.S);
        }

        public object Screen => Field(Game, "currentScreen");
        public MapScreen Map => Screen as MapScreen;
        public Player Player => Map?.GetPlayer();

        /// <summary>
        /// Starts a stage as StageSelect does once a stage is chosen (past its demo gate), at the
        /// stage's own start tile or another one, and waits until the player has landed.
        /// </summary>
        public void StartStage(BossIntroScreen.Boss boss, Point? startTile = null)
        {
            Utils.GetStageStartData(boss, out string mapPath, out Point tile, out string music);
            Game.CurrentStageMaster = boss;
            Game.SetLevelStartPoint(mapPath, startTile ?? tile);
            Game.FadeToScreen(new MapScreen(mapPath, music));
            Until(() => Player != null, 15, "player on " + mapPath);
        }

        public T Find<T>() where T : GameObjectBase => Game.CurrentGameObjectManager?.FindGameObjectsWithDerived<T>().Find(o => true);

        /// <summary>True once a boss has filled its health bar and started its patterns.</summary>
        public bool BossFightStarted()
        {
            var boss = Find<BossBase>();
            return boss != null && Field(boss, "bossState").ToString() == "Patterns" && Map.BossHealth >= 20;
        }

        /// <summary>Reads a private field, as the game keeps most of its state in them.</summary>
        public static object Field(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public void Dispose()
        {
            PressedKeys.Clear();
            Directory.SetCurrentDirectory(oldFolder);
        }
    }
}

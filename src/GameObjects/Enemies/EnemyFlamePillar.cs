/*
 * Spouts rising flames on a timed on/off cycle read from a comma-separated list of durations in
 * seconds. Update toggles active each time the current duration elapses and moves to the next
 * entry, wrapping at the end. While active, a Flame is added every 0.12 s, 14 px above the pillar.
 * A static flag shared by all pillars limits the fire sound to one play per frame, and LateUpdate
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyFlamePillar : GameObjectBase
    {
        public EnemyFlamePillar(Vector2 position, string intervalStr) : base(position)
        {
            // An empty string leaves intervals null, so the pillar never turns on. An entry that
            // is not a number makes Convert.ToSingle throw.
            if(intervalStr != string.Empty)
            {
                intervals = new List<float>();
                string[] splitStr = intervalStr.Split(',');
                foreach(string str in splitStr)
                {
                    // Parsed with the invariant culture, so the decimal separator is always a
                    // point regardless of system settings.
                    float interval = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    intervals.Add(interval);
                }
            }
        }

        protected bool active = false;
        protected List<float> intervals; // how long the pillar is on/off.
        protected int currentIntervalIndex = 0;
        protected float timeStep = 0;
        protected float spawnStep = 0;
        protected static bool soundPlayedThisFrame = false;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (intervals != null)
            {
                timeStep += deltaTime;
                // The pillar starts off, so entry 0 is an off time, entry 1 an on time, and so on.
                // With an odd count the roles swap each pass: "1,0.5,2" gives off 1, on 0.5, off
                // 2, then on 1.
                if (timeStep >= intervals[currentIntervalIndex])
                {
                    timeStep = 0;

                    currentIntervalIndex++;
                    if (currentIntervalIndex >= intervals.Count)
                    {
                        currentIntervalIndex = 0;
                    }

                    active = !active;

                    if (active)
                    {
                        // spawnStep is reset so the first flame of a burst comes 0.12 s after
                        // switching on.
                        spawnStep = 0;
                    }
                }
            }

            if (active)
            {
                spawnStep += deltaTime;
                if (spawnStep >= 0.12f)
                {
                    spawnStep = 0;
                    SpawnFlame();
                }
            }
        }

        private void SpawnFlame()
        {
            // The sound plays only for a pillar inside the view, and only once per frame across
            // all pillars. The flame itself is spawned even off screen.
            if (IsInsideView() && !soundPlayedThisFrame)
            {
                AudioPlayer.PlaySound("fire3");
                soundPlayedThisFrame = true;
            }
            Flame flame = new Flame(new Vector2(position.X, position.Y - 14));
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flame);
        }

        public override void LateUpdate(float deltaTime)
        {
            // Clearing the flag here, after the frame's updates, lets the first spawning pillar of
            // the next frame play the sound again.
            soundPlayedThisFrame = false;
        }

        public class Flame : EnemyBase
        {
            public Flame(Vector2 position) : base(position)
            {
                invulnerable = true;
                damage = 3;

                hitBox = new Rectangle(0, 0, 16, 16);

                sprite = new Sprite(@"Sprites\flame_up", 16, 16);
                sprite.AddFrame(new Point(0, 0), 0.05f);
                sprite.AddFrame(new Point(16, 0), 0.1f);
                sprite.AddFrame(new Point(32, 0), 0.1f);
                sprite.AddFrame(new Point(48, 0), 0.1f);
                sprite.AddFrame(new Point(64, 0), 0.05f);
                sprite.AddFrame(new Point(80, 0), 0.05f);
                sprite.AddFrame(new Point(96, 0), 0.05f);

                // The frames total 0.5 s, so a flame rising at 100 climbs about 50 units before
                // deleting itself.
                sprite.SetActionOnFinished(DeleteMe);
                MovementY = -100;
            }
            
            private void DeleteMe()
            {
                delete = true;
            }
        }
    }
}

/*
 * A timer advances a tick every 0.05 s, from 1 up to range. Past range it wraps to 0, calls
 * StartNewTurn on every YokuBlock, and then passes each block the current tick. The block list is
 * filled in ScreenLoaded, so only blocks in the map's object manager at that moment take part;
 * before that the list is empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class YokuBlockTimer: GameObjectBase
    {
        int range;
        float timeStep;
        int currentTick;
        List<YokuBlock> blocks;
        public YokuBlockTimer(Vector2 position, int range)
            : base(position)
        {
            this.range = range;
            this.blocks = new List<YokuBlock>();
        }

        public override void ScreenLoaded()
        {
            blocks = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObjects<YokuBlock>();
        }

        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            timeStep += deltaTime;
            if (timeStep >= 0.05f)
            {
                // The accumulator is reset rather than reduced, so leftover time is dropped and
                // long frames slightly stretch the cycle.
                timeStep = 0;
                currentTick++;
                // Start a new turn and notify all blocks
                if (currentTick > range)
                {
                    currentTick = 0;
                    foreach (YokuBlock b in blocks)
                    {
                        b.StartNewTurn();
                    }
                }
                // Loop through all the blocks
                foreach (YokuBlock block in blocks)
                {
                    block.OnTick(currentTick);
                }
            }
        }
    }
}

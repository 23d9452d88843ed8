/*
 * Base for boss attack patterns tied to one BossBase: subclasses override the empty lifecycle and
 * collision hooks, each of which does nothing by default, and PatternID and IsFinished are plain
 * settable properties.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Bosses
{
    public class Pattern
    {
        protected BossBase bossObject;

        public int PatternID
        {
            get;
            set;
        }

        public bool IsFinished
        {
            get;
            set;
        }

        public Pattern(BossBase bossObject)
        {
            this.bossObject = bossObject;
        }

        public virtual void Initialize() { }
        public virtual void Update(float deltaTime) { }
        public virtual void Finished() { }

        public virtual void OnLanding(Rectangle hitRectangle) { }
        public virtual void OnHitWall(Rectangle hitRectangle) { }
        public virtual void OnHitCeiling(Rectangle hitRectangle) { }
    }
}

/*
 * Plays an exit sequence: it counts down the given delay, switches the player to the jetpack
 * sprite and lifts them at 100 pixels per second. Once the player is 32 pixels above the current
 * screen area, it looks up the start map, start point and map effect for the given stage. It
 * stores those as the level start point and fades to a new MapScreen for that map. The FadeOut
 * state has no handling, so the transition is requested only once.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class ClearFortressBossCutScene : GameObjectBase
    {
        public enum State
        {
            Wait,
            FlyAway,
            FadeOut
        }

        float timeStep;
        BossIntroScreen.Boss stage;
        State state;

        public ClearFortressBossCutScene(Vector2 position, float time, BossIntroScreen.Boss stage) : base(position)
        {
            // The delay counts down from the given time rather than up from zero.
            this.timeStep = time;
            this.stage = stage;
            state = State.Wait;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.Wait)
            {
                timeStep -= deltaTime;
                if (timeStep <= 0)
                {
                    state = State.FlyAway;
                    Player player = Utils.GetPlayer();
                    if (player != null)
                        player.SetSprite(Player.SpriteIndex.JetPack);
                }
            }
            else if (state == State.FlyAway)
            {
                // The player rises at 100 pixels per second, with only its sprite animation
                // advanced alongside.
                GameManager.Instance.CurrentMapScreen.GetPlayer().Y -= 100 * deltaTime;
                GameManager.Instance.CurrentMapScreen.GetPlayer().UpdateSpriteAnimation(deltaTime);
                AudioPlayer.PlaySoundWhenNotPlaying("jetpack");

                if (GameManager.Instance.CurrentMapScreen.GetPlayer().Y < GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Y - 32)
                {
                    string map, mapEffect;
                    Point start;
                    // The map name, start point and map effect all come back as out parameters.
                    Utils.GetStageStartData(stage, out map, out start, out mapEffect); ;
                    GameManager.Instance.SetLevelStartPoint(map, start);
                    GameManager.Instance.FadeToScreen(new MapScreen(map, mapEffect));
                    // Leaving FlyAway stops further movement and keeps the fade from being
                    // requested again.
                    state = State.FadeOut;
                }
            }
        }
    }
}

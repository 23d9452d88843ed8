/*
 * Runs a small text command when a screen finishes loading, if the object was created with the
 * OnScreenLoaded trigger. The command is comma-separated with the verb first; Delete looks up
 * another object by id and flags it for removal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace QuariNia.GameObjects
{
    public class EventObject : GameObjectBase
    {
        public enum Trigger
        {
            PlayerCollision,
            OnScreenLoaded
        }

        private Trigger trigger;
        private string command = string.Empty;

        public EventObject(Vector2 position, Trigger trigger, string command)
            : base(position)
        {
            this.trigger = trigger;
            this.command = command;
        }

        public override void ScreenLoaded()
        {
            if (trigger == Trigger.OnScreenLoaded)
            {
                Execute();
            }
        }

        private void Execute()
        {
            // The expected form is Delete followed by a comma and an id. Delete with no id throws
            // IndexOutOfRangeException, and an unknown verb or unknown id does nothing.
            string[] commandSplit = command.Split(',');
            if (commandSplit[0].Equals("Delete"))
            {
                string id = commandSplit[1];
                GameObjectBase gameObject = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObject(id);
                if (gameObject != null)
                {
                    gameObject.Delete = true;
                }
            }
        }
    }
}

/*
 * Chooses between player one's gamepad and the keyboard as the single input source, and answers
 * held or released queries for four directions and six named buttons through it. Initialize sets
 * the mode from the gamepad's connection state. Update rechecks that state every half second of
 * accumulated time and calls the registered callback with the new mode when it flips. All state is
 * static and shared, so every query follows whichever source the last check chose. Directions map
 * to the D-pad or arrow keys; the other buttons are looked up in the game manager's settings on
 * each call, so rebinding takes effect on the next query.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QuariNia
{
    public class InputManager
    {
        /// <summary>
        /// True routes every query to the gamepad and false to the keyboard; only Initialize and
        /// Update assign it, from the gamepad's IsConnected flag.
        /// </summary>
        protected static bool useGamepad = false;
        /// <summary>
        /// Mode found by the previous check; Update compares against it so the callback runs once
        /// per change rather than on every refresh.
        /// </summary>
        protected static bool lastGamePadState = false;
        /// <summary>
        /// Seconds of accumulated deltaTime between connection checks.
        /// </summary>
        private static float refreshTime = 0.5f;
        /// <summary>
        /// Time gathered since the last check. It is reset to zero rather than reduced by
        /// refreshTime, so overshoot is dropped: two steps of 0.3 reach 0.6, trigger a check, and
        /// leave 0 instead of 0.1.
        /// </summary>
        private static float timeStep = 0.0f;
        /// <summary>
        /// Returns the cached mode from the last check, not a live reading, so it can lag a
        /// connection change by up to refreshTime.
        /// </summary>
        public static bool GamePadConnected() { return useGamepad; }

        public enum Button { ActionButton1, ActionButton2, LeftShoulderButton, RightShoulderButton, StartButton, SelectButton }

        /// <summary>
        /// Null until a caller registers one; it receives true on a switch to the gamepad and false
        /// on a switch to the keyboard.
        /// </summary>
        private static Action<bool> actionInputModeChanged = null;

        /// <summary>
        /// Call before the first Update: setting lastGamePadState to the same value here means a
        /// gamepad already connected at startup is not reported as a change.
        /// </summary>
        public static void Initialize()
        {
            if (GamePad.GetState(PlayerIndex.One).IsConnected) 
                useGamepad = true;
            else
                useGamepad = false;

            lastGamePadState = useGamepad;
        }

        /// <summary>
        /// Must run every frame with deltaTime in seconds for the mode to follow plugging and
        /// unplugging; between checks the mode stays fixed.
        /// </summary>
        public static void Update(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= refreshTime)
            {
                timeStep = 0.0f;

                if (GamePad.GetState(PlayerIndex.One).IsConnected) 
                    useGamepad = true;
                else
                    useGamepad = false;

                // Fires only when the mode differs from the previous check and a callback is
                // registered.
                if ((useGamepad != lastGamePadState) && (actionInputModeChanged != null))
                    actionInputModeChanged(useGamepad);

                // Recorded after the callback so the next check compares against this result.
                lastGamePadState = useGamepad;
            }
        }

        /// <summary>
        /// Although this is an instance method, it writes the static field, so one callback is
        /// shared across the class and each call replaces the previous one; passing null stops
        /// notifications.
        /// </summary>
        public void SetActionInputModeChanged(Action<bool> action)
        {
            actionInputModeChanged = action;
        }

        /// <summary>
        /// Each query reads a fresh device snapshot and reports the held state at that moment, not
        /// a press or release transition; on the gamepad only the D-pad counts, not the
        /// thumbsticks.
        /// </summary>
        public static bool IsKeyDown_DirectionDown()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(Keys.Down));
            }
        }

        public static bool IsKeyDown_DirectionUp()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(Keys.Up));
            }
        }

        public static bool IsKeyDown_DirectionRight()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(Keys.Right));
            }
        }

        public static bool IsKeyDown_DirectionLeft()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(Keys.Left));
            }
        }

        /// <summary>
        /// Bindings come from the game manager's settings on every call, so the game manager
        /// instance and its settings must exist before any button query runs.
        /// </summary>
        public static bool IsKeyDown_Action1()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_ActionButton1));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_ActionButton1));
            }
        }

        public static bool IsKeyDown_Action2()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_ActionButton2));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_ActionButton2));
            }
        }

        public static bool IsKeyDown_ShoulderL()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_ShoulderL));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_ShoulderL));
            }
        }

        public static bool IsKeyDown_ShoulderR()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_ShoulderR));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_ShoulderR));
            }
        }

        public static bool IsKeyDown_Start()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_Start));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_Start));
            }
        }

        public static bool IsKeyDown_Select()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonDown(GameManager.Instance.GameSettings.GamePad_Select));
            }
            else
            {
                return (Keyboard.GetState().IsKeyDown(GameManager.Instance.GameSettings.KeyboardBinding_Select));
            }
        }

        /// <summary>
        /// Released queries use the same source rule: with the gamepad they compare the D-pad or
        /// button against released, and with the keyboard they call IsKeyUp, so for any one
        /// snapshot they are the inverse of the matching down query.
        /// </summary>
        public static bool IsKeyUp_DirectionDown()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Released));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(Keys.Down));
            }
        }

        public static bool IsKeyUp_DirectionUp()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Released));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(Keys.Up));
            }
        }

        public static bool IsKeyUp_DirectionRight()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Released));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(Keys.Right));
            }
        }

        public static bool IsKeyUp_DirectionLeft()
        {
            if (useGamepad)
            {
                return ((GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Released));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(Keys.Left));
            }
        }

        public static bool IsKeyUp_Action1()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_ActionButton1));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_ActionButton1));
            }
        }

        public static bool IsKeyUp_Action2()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_ActionButton2));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_ActionButton2));
            }
        }

        public static bool IsKeyUp_ShoulderL()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_ShoulderL));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_ShoulderL));
            }
        }

        public static bool IsKeyUp_ShoulderR()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_ShoulderR));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_ShoulderR));
            }
        }

        public static bool IsKeyUp_Start()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_Start));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_Start));
            }
        }

        public static bool IsKeyUp_Select()
        {
            if (useGamepad)
            {
                return (GamePad.GetState(PlayerIndex.One).IsButtonUp(GameManager.Instance.GameSettings.GamePad_Select));
            }
            else
            {
                return (Keyboard.GetState().IsKeyUp(GameManager.Instance.GameSettings.KeyboardBinding_Select));
            }
        }
    }
}

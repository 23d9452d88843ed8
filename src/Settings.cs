/*
 * Holds audio, video, cheat and input-binding options and persists them to a binary file. The
 * constructor applies every default first, then reads the file back field by field if it exists.
 * Any read failure restores the defaults and rewrites the file, and a missing file is created from
 * the defaults. SaveSettings writes the same fields in the same order, so the reads and writes
 * together define the file layout and must change in step.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;

namespace QuariNia
{
    public class Settings
    {
        public int VolumeMusic { get; set; }
        public int VolumeSFX { get; set; }
        public ScreenMode Screenmode { get; set; }
        public bool DynamicCamera { get; set; }
        public bool GodModeEnabled { get; set; }

        // Keyboard controls.
        public Keys KeyboardBinding_ActionButton1 { get; set; }
        public Keys KeyboardBinding_ActionButton2 { get; set; }
        public Keys KeyboardBinding_ShoulderL { get; set; }
        public Keys KeyboardBinding_ShoulderR { get; set; }
        public Keys KeyboardBinding_Start { get; set; }
        public Keys KeyboardBinding_Select { get; set; }

        // GamePad controls.
        public Buttons GamePad_ActionButton1 { get; set; }
        public Buttons GamePad_ActionButton2 { get; set; }
        public Buttons GamePad_ShoulderL { get; set; }
        public Buttons GamePad_ShoulderR { get; set; }
        public Buttons GamePad_Start { get; set; }
        public Buttons GamePad_Select { get; set; }

        /// <summary>
        /// Stored in the file as its integer position, so reordering or inserting members changes
        /// what saved files mean.
        /// </summary>
        public enum ScreenMode { WindowedX1, WindowedX2, WindowedX3, WindowedX4, FullScreen }

        // Constructor.
        public Settings(string settingsFile)
        {
            // Defaults are applied before reading so every property has a value even when the file
            // is missing or unreadable.
            Default();
            DefaultKeyInput();
            DefaultButtonInput();

            // True: Use settings file.
            // False: Use default values.
            if (File.Exists(settingsFile) == true)
            {
                // Closed explicitly on both the success and failure paths below.
                BinaryReader file = new BinaryReader(new FileStream(settingsFile, FileMode.Open));
                try
                {
                    // Read sound.
                    VolumeMusic = file.ReadInt32();
                    VolumeSFX = file.ReadInt32();

                    // Read video.
                    Screenmode = (ScreenMode)file.ReadInt32();
                    DynamicCamera = file.ReadBoolean();

                    // Read cheats.
                    GodModeEnabled = file.ReadBoolean();

                    // Keyboard controls.
                    KeyboardBinding_ActionButton1 = (Keys)file.ReadInt32();
                    KeyboardBinding_ActionButton2 = (Keys)file.ReadInt32();
                    KeyboardBinding_ShoulderL = (Keys)file.ReadInt32();
                    KeyboardBinding_ShoulderR = (Keys)file.ReadInt32();
                    KeyboardBinding_Start = (Keys)file.ReadInt32();
                    KeyboardBinding_Select = (Keys)file.ReadInt32();

                    // GamePad controls.
                    GamePad_ActionButton1 = (Buttons)file.ReadInt32();
                    GamePad_ActionButton2 = (Buttons)file.ReadInt32();
                    GamePad_ShoulderL = (Buttons)file.ReadInt32();
                    GamePad_ShoulderR = (Buttons)file.ReadInt32();
                    GamePad_Start = (Buttons)file.ReadInt32();
                    GamePad_Select = (Buttons)file.ReadInt32();

                    // Close file.
                    file.Close();
                }
                catch (Exception)
                {
                    // Closing first releases the handle so SaveSettings can reopen the same path
                    // for writing. A truncated file lands here too: one holding only the two
                    // volumes throws at the Screenmode read, and the volumes already read are
                    // reset along with everything else.
                    file.Close();
                    // Reset to default.
                    Default();
                    DefaultKeyInput();
                    DefaultButtonInput();
                    // Save default file.
                    SaveSettings(settingsFile);
                }
            }
            else
                SaveSettings(settingsFile); // Create settings file.
        }

        /// <summary>
        /// Resets only the sound, video and cheat options; key and button bindings are left as they
        /// are.
        /// </summary>
        private void Default()
        {
            VolumeMusic = 70;
            VolumeSFX = 100;
            Screenmode = ScreenMode.WindowedX3;
            DynamicCamera = true;
            GodModeEnabled = false;
        }

        // Default: Keyboard controls.
        public void DefaultKeyInput()
        {
            KeyboardBinding_ActionButton1 = Keys.A;
            KeyboardBinding_ActionButton2 = Keys.S;
            KeyboardBinding_ShoulderL = Keys.W;
            KeyboardBinding_ShoulderR = Keys.E;
            KeyboardBinding_Start = Keys.Enter;
            KeyboardBinding_Select = Keys.Space;
        }

        // Default: Gamepad controls.
        public void DefaultButtonInput()
        {
            GamePad_ActionButton1 = Buttons.A;
            GamePad_ActionButton2 = Buttons.B;
            GamePad_ShoulderL = Buttons.LeftShoulder;
            GamePad_ShoulderR = Buttons.RightShoulder;
            GamePad_Start = Buttons.Start;
            GamePad_Select = Buttons.Back;
        }

        /// <summary>
        /// Persists the current values to the given path in the layout the constructor reads.
        /// </summary>
        public void Save(string settingsFile)
        {
            SaveSettings(settingsFile);
        }

        /// <summary>
        /// The layout matches the constructor's reads: two Int32 volumes, an Int32 screen mode, two
        /// booleans of one byte each, six Int32 keys and six Int32 buttons, 62 bytes in all.
        /// </summary>
        private void SaveSettings(string settingsFile)
        {
            BinaryWriter file = new BinaryWriter(new FileStream(settingsFile, FileMode.OpenOrCreate));
            // Write errors are caught and ignored here; the writer is closed after the block
            // either way.
            try
            {
                // Write sound.
                file.Write(VolumeMusic);
                file.Write(VolumeSFX);

                // Write video.
                file.Write((int)Screenmode);
                file.Write(DynamicCamera);

                // Write cheats.
                file.Write(GodModeEnabled);

                // Keyboard controls.
                file.Write((int)KeyboardBinding_ActionButton1);
                file.Write((int)KeyboardBinding_ActionButton2);
                file.Write((int)KeyboardBinding_ShoulderL);
                file.Write((int)KeyboardBinding_ShoulderR);
                file.Write((int)KeyboardBinding_Start);
                file.Write((int)KeyboardBinding_Select);

                // GamePad controls.
                file.Write((int)GamePad_ActionButton1);
                file.Write((int)GamePad_ActionButton2);
                file.Write((int)GamePad_ShoulderL);
                file.Write((int)GamePad_ShoulderR);
                file.Write((int)GamePad_Start);
                file.Write((int)GamePad_Select);
            }
            catch (Exception)
            {
            }

            // Close file.
            file.Close();
        }

        /// <summary>
        /// Resets the non-input options in memory only; bindings stay unchanged and nothing is
        /// written until Save is called.
        /// </summary>
        public void SetDefault()
        {
            Default();
        }
    }
}

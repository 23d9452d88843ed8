/*
 * Holds one save slot's progress: difficulty, lives, bolts, energy tanks, two item flags, a death
 * count, which of eight bosses are down and a cutscene flag. SaveFile and LoadFile move these as a
 * fixed binary sequence, so both must list the same fields in the same order and with the same
 * types, or every later value is read from the wrong bytes. DrawFileSlot renders a compact summary
 * of the same values for a slot picker, using a SpriteBatch that the caller has already begun.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO;

namespace QuariNia
{
    public class GameData
    {
        /// <summary>
        /// Stored in the save as its int value (Easy 0, Normal 1, Hard 2, GodBot 3), so reordering
        /// or inserting members changes how existing saves load.
        /// </summary>
        public enum DifficultyMode
        {
            Easy,
            Normal,
            Hard,
            GodBot
        }

        public DifficultyMode Difficulty { get; set; }
        public int PlayerLives { get; set; }
        public int PlayerBolts { get; set; }
        public int PlayerETanks { get; set; }
        public bool PlayerHasIEnhancer { get; set; }
        public bool PlayerHasPowerChip { get; set; }
        public int Deaths { get; set; }

        public bool BossDown_ThunderHeadroid { get; set; }
        public bool BossDown_GarbageHeadroid { get; set; }
        public bool BossDown_FlameHeadroid { get; set; }
        public bool BossDown_DarkHeadroid{ get; set; }
        public bool BossDown_AcidHeadroid { get; set; }
        public bool BossDown_FreezeHeadroid { get; set; }
        public bool BossDown_BrickHeadroid { get; set; }
        public bool BossDown_PlasmaHeadroid { get; set; }

        public bool PlayedCutsceneStageSelect { get; set; }

        public int PlayerWeapon_Thunder { get; set; }
        public int PlayerWeapon_Garbage { get; set; }
        public int PlayerWeapon_Flame { get; set; }
        public int PlayerWeapon_Dark { get; set; }
        public int PlayerWeapon_Acid { get; set; }
        public int PlayerWeapon_Freeze { get; set; }
        public int PlayerWeapon_Brick { get; set; }
        public int PlayerWeapon_Plasma { get; set; }

        /// <summary>
        /// Only lives, deaths and bolts are set here. Difficulty keeps the default value 0 (Easy),
        /// ETanks is 0 and every flag is false.
        /// </summary>
        public GameData() 
        {
            // defaults
            PlayerLives = 2;
            Deaths = 0;
            PlayerBolts = 0;
        }

        /// <summary>
        /// Returns true after writing and closing, or false if anything throws. The caller gets no
        /// exception details.
        /// </summary>
        public bool SaveFile(string filePath)
        {
            try
            {
                // Each Write call emits a fixed-size value: an int takes 4 bytes and a bool takes
                // 1. Five ints and eleven bools give a 31-byte record.
                BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.OpenOrCreate));
                bw.Write(PlayerLives);
                bw.Write(PlayerBolts);
                bw.Write(PlayerETanks);
                bw.Write(PlayerHasIEnhancer);
                bw.Write(PlayerHasPowerChip);
                bw.Write(Deaths);
                bw.Write(BossDown_ThunderHeadroid);
                bw.Write(BossDown_GarbageHeadroid);
                bw.Write(BossDown_FlameHeadroid);
                bw.Write(BossDown_DarkHeadroid);
                bw.Write(BossDown_AcidHeadroid);
                bw.Write(BossDown_FreezeHeadroid);
                bw.Write(BossDown_BrickHeadroid);
                bw.Write(BossDown_PlasmaHeadroid);
                bw.Write(PlayedCutsceneStageSelect);
                // The enum is written as its underlying int so that LoadFile can read it back with
                // ReadInt32 and cast it.
                bw.Write((int)Difficulty);

                bw.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without touching any field when the file does not exist.
        /// </summary>
        public bool LoadFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    // The reads must mirror SaveFile exactly; a bool read where an int was written
                    // would shift every following value.
                    BinaryReader br = new BinaryReader(new FileStream(filePath, FileMode.Open));

                    PlayerLives = br.ReadInt32();
                    PlayerBolts = br.ReadInt32();
                    PlayerETanks = br.ReadInt32();
                    PlayerHasIEnhancer = br.ReadBoolean();
                    PlayerHasPowerChip = br.ReadBoolean();
                    Deaths = br.ReadInt32();
                    BossDown_ThunderHeadroid = br.ReadBoolean();
                    BossDown_GarbageHeadroid = br.ReadBoolean();
                    BossDown_FlameHeadroid = br.ReadBoolean();
                    BossDown_DarkHeadroid = br.ReadBoolean();
                    BossDown_AcidHeadroid = br.ReadBoolean();
                    BossDown_FreezeHeadroid = br.ReadBoolean();
                    BossDown_BrickHeadroid = br.ReadBoolean();
                    BossDown_PlasmaHeadroid = br.ReadBoolean();
                    PlayedCutsceneStageSelect = br.ReadBoolean();
                    // The cast does not check the range, so an unknown number is kept as is and
                    // DrawFileSlot then draws no difficulty letter.
                    Difficulty = (DifficultyMode)br.ReadInt32();

                    br.Close();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Draws the slot at position; every 16 by 16 sheet cell is scaled by 0.5 to 8 by 8 pixels,
        /// which is why the offsets step by 8.
        /// </summary>
        public void DrawFileSlot(SpriteBatch spriteBatch, Vector2 position, Texture2D itemTexture)
        {
            // The boss icons form a grid of four columns and two rows at X offsets 0, 8, 16 and 24
            // and Y offsets 0 and 8. A boss that is not down leaves its cell blank.
            if (BossDown_ThunderHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X, position.Y), new Rectangle(48, 62, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_GarbageHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 8, position.Y), new Rectangle(16, 78, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_FlameHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 16, position.Y), new Rectangle(48, 78, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_DarkHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 24, position.Y), new Rectangle(16, 94, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);

            if (BossDown_AcidHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X, position.Y + 8), new Rectangle(48, 94, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_FreezeHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 8, position.Y + 8), new Rectangle(16, 110, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_BrickHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 16, position.Y + 8), new Rectangle(48, 110, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            if (BossDown_PlasmaHeadroid)
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(position.X + 24, position.Y + 8), new Rectangle(16, 126, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);

            spriteBatch.Draw(itemTexture, new Vector2(position.X + 32, position.Y + 1), new Rectangle(0, 64, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            // The leading "0" is plain concatenation, not padding: lives 2 shows as "02", but
            // lives 12 shows as "012".
            spriteBatch.DrawString(GameManager.Instance.GameFont, "0"+PlayerLives.ToString(), new Vector2(position.X + 40, position.Y + 1), Color.White);

            spriteBatch.Draw(itemTexture, new Vector2(position.X + 64, position.Y + 1), new Rectangle(0, 96, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "0" + PlayerETanks.ToString(), new Vector2(position.X + 74, position.Y + 1), Color.White);


            spriteBatch.Draw(itemTexture, new Vector2(position.X + 32, position.Y + 7), new Rectangle(0, 80, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            // D3 pads to at least three digits: 7 bolts show as "007", while 1234 shows as "1234"
            // and can run into the icons drawn to its right.
            spriteBatch.DrawString(GameManager.Instance.GameFont, PlayerBolts.ToString("D3"), new Vector2(position.X + 40, position.Y + 9), Color.White);

            // The two item icons sit side by side at X offsets 64 and 73 on the second row. They
            // are drawn only when owned.
            if(PlayerHasIEnhancer)
            spriteBatch.Draw(itemTexture, new Vector2(position.X + 64, position.Y + 9), new Rectangle(0, 128, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);
            
            if(PlayerHasPowerChip)
                spriteBatch.Draw(itemTexture, new Vector2(position.X+73, position.Y+9), new Rectangle(16, 128, 16, 16), Color.White, 0.0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0.001f);

            // specifies file difficulty
            if(Difficulty == DifficultyMode.Easy)
                spriteBatch.DrawString(GameManager.Instance.GameFont, "E", new Vector2(position.X + 82, position.Y + 9), Color.White);
            else if (Difficulty == DifficultyMode.Normal)
                spriteBatch.DrawString(GameManager.Instance.GameFont, "N", new Vector2(position.X + 82, position.Y + 9), Color.White);
            else if (Difficulty == DifficultyMode.Hard)
                spriteBatch.DrawString(GameManager.Instance.GameFont, "H", new Vector2(position.X + 82, position.Y + 9), Color.White);
            else if (Difficulty == DifficultyMode.GodBot)
                spriteBatch.DrawString(GameManager.Instance.GameFont, "G", new Vector2(position.X + 82, position.Y + 9), Color.White);

        }
    }
}

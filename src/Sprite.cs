/*
 * Plays a frame animation from one texture. Each frame stores a top-left offset into the texture
 * and a duration, and all frames share the width and height set at construction. Update advances
 * the frame once its duration has accumulated, wrapping to the first frame and calling the finish
 * callback after the last. Draw copies the current frame's rectangle into the sprite batch and
 * indexes the frame list directly, so at least one frame must be added before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia
{
    public class Sprite
    {
        private int width;
        private int height;
        private int currentFrame;
        private float frameStep;

        public class SpriteFrame
        {
            public Point SourcePosition { get; set; }
            public float Duration { get; set; }
        }
        private List<SpriteFrame> frames;
        private Texture2D texture;
        public Texture2D Texture { get { return texture; } }
        /// <summary>
        /// Called on every wrap, so a looping animation reports once per pass.
        /// </summary>
        private Action actionOnFinished;

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int CurrentFrameIndex { get { return currentFrame; } }

        public Sprite(String texturePath, int width, int height)    
        {
            this.width = width;
            this.height = height;
            frames = new List<SpriteFrame>();
            currentFrame = 0;

            // Load texture.
            texture = GameManager.Instance.Content.Load<Texture2D>(texturePath); // Normal one.
        }
        public Sprite(Texture2D texture, int width, int height)
        {
            this.texture = texture;
            this.width = width;
            this.height = height;
            frames = new List<SpriteFrame>();
            currentFrame = 0;
        }
        
        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            Draw(spriteBatch, position, SpriteEffects.None);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects flipMode)
        {
            if (this.texture != null)
            {
                Point sourcePos = frames[currentFrame].SourcePosition;
                // The source rectangle is the frame offset plus the shared width and height; a
                // zero origin places the frame's top-left corner at position, drawn at scale 1 and
                // layer depth 0.001.
                spriteBatch.Draw(texture, position, new Rectangle(sourcePos.X, sourcePos.Y, width, height), Color.White, 0.0f, Vector2.Zero, 1.0f, flipMode, 0.001f);
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects flipMode, float alpha, float rotation = 0.0f)
        {
            if (this.texture != null)
            {
                Point sourcePos = frames[currentFrame].SourcePosition;
                // Color.White * alpha scales all four channels, so 0.5 draws the frame at half
                // strength; rotation turns about the top-left corner.
                spriteBatch.Draw(texture, position, new Rectangle(sourcePos.X, sourcePos.Y, width, height), Color.White*alpha, rotation, Vector2.Zero, 1.0f, flipMode, 0.001f);
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, SpriteEffects flipMode, float alpha, float rotation, Vector2 origin)
        {
            if (this.texture != null)
            {
                Point sourcePos = frames[currentFrame].SourcePosition;
                // The origin is both the rotation pivot and the point of the frame placed at
                // position.
                spriteBatch.Draw(texture, position, new Rectangle(sourcePos.X, sourcePos.Y, width, height), Color.White * alpha, rotation, origin, 1.0f, flipMode, 0.001f);
            }
        }
        

        /// <summary>
        /// Advances at most one frame per call and drops leftover time: with 0.1 durations, a 0.25
        /// step moves one frame, not two. An animationSpeed of 2 makes each frame last half its
        /// duration.
        /// </summary>
        public void Update(float deltaTime, float animationSpeed = 1f)
        {
            // Check amount of frames.
            if (frames.Count <= 0)
                return;

            // Update.
            frameStep += deltaTime*animationSpeed;
            if (frameStep >= frames[currentFrame].Duration)
            {
                frameStep = 0.0f;
                currentFrame += 1;
                if (currentFrame >= frames.Count)
                {
                    // Runs before the index wraps, so inside the callback CurrentFrameIndex equals
                    // the frame count.
                    if (actionOnFinished != null)
                        actionOnFinished();
                    currentFrame = 0;
                }
            }            
        }

        public void Reset()
        {
            frameStep = 0.0f;
            currentFrame = 0;
        }

        public void AddFrame(Point sourceOffset, float duration = 0.1f)
        {
            SpriteFrame frame = new SpriteFrame();
            frame.SourcePosition = sourceOffset;
            frame.Duration = duration;

            frames.Add(frame);
        }

        public void SetActionOnFinished(Action a)
        {
            actionOnFinished = a;
        }

        /// <summary>
        /// The copy shares the texture object and callback but gets its own frame list, starting at
        /// frame 0 with a cleared timer.
        /// </summary>
        public Sprite Copy
        {
            get
            {
                Sprite s = new Sprite(texture, width, height);
                foreach (SpriteFrame frame in frames)
                {
                    s.AddFrame(frame.SourcePosition, frame.Duration);
                }
                s.actionOnFinished = actionOnFinished;
                return s;
            }
        }

        /// <summary>
        /// Frames are kept, so their offsets must fit the new texture's layout.
        /// </summary>
        public void ChangeTexture(String texturePath)
        {
            // Load texture.
            texture = GameManager.Instance.Content.Load<Texture2D>(texturePath);
        }

        public void ChangeTexture(Texture2D texture)
        {
            this.texture = texture;
        }
    }
}

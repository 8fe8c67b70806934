/*
 * Plays an Animation by keeping the current frame index and the seconds gathered toward the next
 * frame. Each Draw call both advances time and renders, so frames only progress while the player
 * is being drawn. PlayAnimation must be called before Draw, and it restarts only when given a
 * different Animation. Being a struct, a copy keeps its own frame and time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GGJGoodHydrations
{
    struct AnimationPlayer
    {
        Animation animation;

        int frameIndex;

        float time;

        public Animation Animation
        {
            get { return animation; }
        }

        public int FrameIndex
        {
            get { return frameIndex; }
        }

        public Vector2 Origin
        {
            // The origin is the bottom-centre of a frame, so the draw position marks where the
            // sprite stands.
            get { return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight); }
        }

        public void PlayAnimation(Animation animation)
        {
            // This is a reference comparison. Replaying the same Animation keeps its progress
            // instead of going back to frame 0.
            if (Animation == animation)
            {
                return;
            }

            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Color color, Vector2 position, float scale, SpriteEffects spriteEffects)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // This loops rather than taking one step, so a long gap can skip frames. For example,
            // 0.25 s elapsed with a FrameTime of 0.1 advances two frames and leaves 0.05 s.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;
                
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // Non-looping animations hold on their last frame.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            Rectangle source = new Rectangle(FrameIndex * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);

            spriteBatch.Draw(Animation.Texture, position, source, color, 0, Origin, scale, spriteEffects, 0);
        }
    }
}

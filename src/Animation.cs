/*
 * Describes a horizontal sprite strip. The frames sit side by side in one texture, each FrameWidth
 * wide and as tall as the texture. It also holds a per-frame duration in seconds and a looping
 * flag, which AnimationPlayer reads when it advances frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GGJGoodHydrations
{
    class Animation
    {
        Texture2D texture;

        float frameTime;

        bool isLooping;

        int frameWidth;
       
        public Texture2D Texture
        {
            get { return texture; }
        }

        public float FrameTime
        {
            get { return frameTime; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
        }

        public int FrameCount
        {
            // This is integer division. For example, a 256×64 strip with 64-wide frames gives 4
            // frames. Leftover columns narrower than a frame are never drawn.
            get { return Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            get { return frameWidth; }
        }

        public int FrameHeight { get { return Texture.Height; } }

        /// <summary>
        /// Without an explicit width, frames are taken as square: each is as wide as the texture is
        /// tall.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping) : this(texture, frameTime, isLooping, texture.Height) { }
        public Animation(Texture2D texture, float frameTime, bool isLooping, int width)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameWidth = width;
        }
    }
}

/*
 * Moves a sprite horizontally away from the centre of bounds and down, while enlarging it. Every
 * step scales with e^counter, and counter grows by 0.05 each time 0.05 s of elapsed time has
 * gathered. The caller sets isCloud after construction, which adds an upward move and extra
 * growth.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GGJGoodHydrations
{
    class MovingObject
    {
        public Texture2D texture;
        private Game game;
        private Rectangle bounds;

        private Vector2 position;
        private Vector2 velocity;
        public Vector2 Origin
        {
            get { return new Vector2(texture.Width / 2f, texture.Height); }
        }

        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// These are public flags for the caller to set; only isCloud is read here.
        /// </summary>
        public bool isCloud, isShadow;
        private float scale = 0.1f;
        private Vector2 maxSpeed = new Vector2(0f, 2f);
        /// <summary>
        /// counter starts at 1, so the first factor is e, about 2.72.
        /// </summary>
        private float counter = 1, timer = 0f;

        public MovingObject(Game game, Texture2D texture, Vector2 position, Rectangle bounds)
        {
            this.texture = texture;
            this.position = position;
            this.bounds = bounds;
        }
        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (isCloud)
            {
                // For clouds this upward move exactly cancels the shared downward move below, so Y
                // stays fixed. Scale also gets an extra 0.00001·e^counter.
                position.Y -= 0.05f * (float)Math.Pow(Math.E, counter);
                scale += 0.00001f * (float)Math.Pow(Math.E, counter);
            }
            // Objects left of the horizontal centre drift further left and the rest drift right.
            // At counter 1, each update moves them about 0.14 px.
            if (position.X < bounds.Width / 2)
                position.X -= 0.05f * (float)Math.Pow(Math.E, counter);
            else
                position.X += 0.05f * (float)Math.Pow(Math.E, counter);
            position.Y += 0.05f * (float)Math.Pow(Math.E, counter);
            // Scale starts at 0.1. At counter 1 it grows by about 0.0014 per update.
            scale += 0.0005f * (float)Math.Pow(Math.E, counter);

            if (timer > 0.05f)
            {
                timer = 0;
                counter += 0.05f;
            }

        }
        public void Draw(SpriteBatch spriteBatch)
        {
                spriteBatch.Draw(texture, position, new Rectangle(0, 0,   texture.Width, texture.Height), Color.White, 0, Origin, scale, SpriteEffects.None, 0);
        }

    }
}

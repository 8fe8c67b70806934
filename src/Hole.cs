/*
 * Moves a sprite down the screen at a speed that grows exponentially. Each Update moves it by
 * 0.005·e^counter, and every 0.05 s of gathered time raises counter by 0.05. Draw scales the
 * sprite by 0.2 plus whatever Game.GetScale returns for its Y position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GGJGoodHydrations
{
    class Hole
    {
        public Texture2D texture;

        private Rectangle bounds;
        private Game game;

        private Vector2 position;
        public Vector2 Origin
        {
            get { return new Vector2(texture.Width / 2f, texture.Height); }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The constructor always overwrites counter's initial 5. timer gathers seconds toward the
        /// next counter step.
        /// </summary>
        private float counter = 5, timer = 0;

        public Hole(Game game, Texture2D texture, Vector2 position, Rectangle bounds, float counter)
        {
            this.texture = texture;
            this.position = position;
            this.bounds = bounds;
            this.game = game;
            this.counter = counter;
        }
        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // This is per update, not per second: 0.005·e^counter pixels, ≈ 0.74 from a start of 5,
            // about 5% more after each counter step.
            position.Y += 0.005f * (float)Math.Pow(Math.E, counter);
            // timer is reset to zero rather than reduced by 0.05, so any overshoot past the
            // threshold is dropped.
            if (timer > 0.05f)
            {
                timer = 0;
                counter += 0.05f;
            }

        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // The source rectangle covers the whole texture, and Origin puts the bottom-centre at
            // position.
            spriteBatch.Draw(texture, position, new Rectangle(0, 0,   texture.Width, texture.Height), Color.White, 0, Origin, 0.2f + game.GetScale(position.Y), SpriteEffects.None, 0);
        }

    }
}

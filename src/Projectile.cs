/*
 * A projectile starts inactive until Activate places it. Type 0 travels along a unit vector toward
 * the given target, and every other type rises straight up. Update moves it a fixed distance per
 * call. Draw renders the held AnimationPlayer scaled by 1 plus Game.GetScale of its Y position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GGJGoodHydrations
{
    class Projectile
    {
        /// <summary>
        /// This is a public field holding a mutable struct. Calling sprite.Draw through it
        /// therefore advances this stored player and not a temporary copy.
        /// </summary>
        public AnimationPlayer sprite;

        public Vector2 Position;
        public Vector2 Direction;
        public short Type;

        private Game game;
        public bool Active;

        private float timer = 0f, counter = 1f;

        public Projectile(Game game, short type, AnimationPlayer sprite, Animation animation)
        {
            this.game = game;
            this.sprite = sprite;
            Type = type;
            Active = false;

            // The animation is set on the field after the copy is made, so it lands on this
            // projectile's own player.
            this.sprite.PlayAnimation(animation);

        }

        public void Activate(Vector2 position, Vector2 target)
        {
            Active = true;

            // Only type 0 uses target. Other types keep whatever Direction they already had.
            if (Type == 0)
            {

                Position = position;
                Direction.X = target.X - position.X;
                Direction.Y = target.Y - position.Y;
                // After normalizing, Direction has length 1, so Update moves 2 px per call
                // whatever the distance to the target.
                Direction.Normalize();
            }
            else
            {
                Position = position;
            }
        }

        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (Type == 0)
                Position += Direction * 2;
            else
                Position.Y -= 3;
            if (timer > 0.05f)
            {
                timer = 0;
                counter += 0.05f;
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Color.White, Position, 1 + game.GetScale(Position.Y), SpriteEffects.None);
        }

    }
}

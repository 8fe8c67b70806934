/*
 * Runs a scene in which timers spawn holes, scenery and clouds near a horizon a quarter of the way
 * down the window. Each frame moves those objects and drops any whose position has left the
 * viewport. Projectiles come from a fixed pool filled once in LoadContent, and Fire turns new
 * mouse presses into reactivated idle ones, so it must see the mouse once per frame. Draw layers
 * clouds, scenery, holes, then active projectiles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GGJGoodHydrations
{
    /// <summary>
    /// Spawns holes, scenery and clouds that come toward the viewer, and fires projectiles on mouse clicks.
    /// </summary>
    class Game : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Random random = new Random();

        Texture2D holeTexture, sceneryTexture, cloudTexture;

        List<Hole> holes = new List<Hole>();
        List<MovingObject> scenery = new List<MovingObject>();
        List<MovingObject> clouds = new List<MovingObject>();
        public List<Projectile> projectiles = new List<Projectile>();

        /// <summary>
        /// Number of projectiles built per type; with two types the pool holds 16, and at most 8 of
        /// one type fly at once.
        /// </summary>
        public const int PoolSize = 8;

        /// <summary>
        /// Each timer resets to zero when it spawns, so any time past its threshold is dropped.
        /// </summary>
        private float holeTimer = 0, sceneryTimer = 0, cloudTimer = 0;
        private MouseState lastMouse;

        public Game()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            holeTexture = Content.Load<Texture2D>("hole");
            sceneryTexture = Content.Load<Texture2D>("scenery");
            cloudTexture = Content.Load<Texture2D>("cloud");
            // The array index is the projectile type: type 0 loops its animation, type 1 plays
            // once.
            Animation[] animations =
            {
                new Animation(Content.Load<Texture2D>("projectile0"), 0.1f, true),
                new Animation(Content.Load<Texture2D>("projectile1"), 0.1f, false)
            };
            for (short type = 0; type < animations.Length; type++)
                for (int i = 0; i < PoolSize; i++)
                    projectiles.Add(new Projectile(this, type, new AnimationPlayer(), animations[type]));
        }

        /// <summary>
        /// Perspective scale at height y: 0 at the top of the window, 1 at its bottom.
        /// </summary>
        public float GetScale(float y)
        {
            // Example: in a 480 pixel tall window, y = 120 gives 0.25.
            return y / GraphicsDevice.Viewport.Height;
        }

        protected override void Update(GameTime gameTime)
        {
            Rectangle bounds = GraphicsDevice.Viewport.Bounds;
            // Integer division comes first, so a 482 pixel tall window gives 120, not 120.5.
            float horizon = bounds.Height / 4;
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            holeTimer += elapsed;
            sceneryTimer += elapsed;
            cloudTimer += elapsed;
            if (holeTimer > 1.5f)
            {
                holeTimer = 0;
                holes.Add(new Hole(this, holeTexture, new Vector2(random.Next(bounds.Width), horizon), bounds, 5));
            }
            if (sceneryTimer > 0.7f)
            {
                sceneryTimer = 0;
                scenery.Add(new MovingObject(this, sceneryTexture, new Vector2(bounds.Width / 2 + random.Next(-40, 40), horizon), bounds));
            }
            if (cloudTimer > 2f)
            {
                cloudTimer = 0;
                // Clouds start at a y in [20, horizon). Random.Next throws if the horizon is below
                // 20, so the window needs at least 80 pixels of height.
                MovingObject cloud = new MovingObject(this, cloudTexture, new Vector2(bounds.Width / 2 + random.Next(-40, 40), random.Next(20, (int)horizon)), bounds);
                cloud.isCloud = true;
                clouds.Add(cloud);
            }

            holes.ForEach(hole => hole.Update(gameTime));
            scenery.ForEach(thing => thing.Update(gameTime));
            clouds.ForEach(cloud => cloud.Update(gameTime));
            // Removal follows the moves, so an object goes on the frame its position point leaves;
            // sprite size plays no part.
            holes.RemoveAll(hole => !bounds.Contains(hole.Position));
            scenery.RemoveAll(thing => !bounds.Contains(thing.Position));
            clouds.RemoveAll(cloud => !bounds.Contains(cloud.Position));

            Fire(Mouse.GetState());
            foreach (Projectile projectile in projectiles)
            {
                if (!projectile.Active)
                    continue;
                projectile.Update(gameTime);
                // Checked after the move. y = Height lies outside Rectangle.Contains, so a shot
                // starting on the bottom edge stays active only if its first update carries it
                // inside.
                projectile.Active = bounds.Contains(projectile.Position);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// A new left press aims a type 0 projectile from the bottom centre at the cursor; a new right press
        /// sends a type 1 projectile up from the bottom edge under the cursor.
        /// </summary>
        public void Fire(MouseState mouse)
        {
            Rectangle bounds = GraphicsDevice.Viewport.Bounds;
            Vector2 target = new Vector2(mouse.X, mouse.Y);
            if (mouse.LeftButton == ButtonState.Pressed && lastMouse.LeftButton == ButtonState.Released)
                Activate(0, new Vector2(bounds.Width / 2, bounds.Height), target);
            if (mouse.RightButton == ButtonState.Pressed && lastMouse.RightButton == ButtonState.Released)
                Activate(1, new Vector2(mouse.X, bounds.Height), target);
            // Stored after both buttons are checked, so a button held across many calls fires only
            // once.
            lastMouse = mouse;
        }

        void Activate(short type, Vector2 position, Vector2 target)
        {
            // Takes the first idle projectile of the type; when all are busy, the press is
            // ignored.
            Projectile projectile = projectiles.Find(p => p.Type == type && !p.Active);
            if (projectile != null)
                projectile.Activate(position, target);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            // Begin with no arguments draws in call order, so later calls cover earlier ones.
            clouds.ForEach(cloud => cloud.Draw(spriteBatch));
            scenery.ForEach(thing => thing.Draw(spriteBatch));
            holes.ForEach(hole => hole.Draw(spriteBatch));
            foreach (Projectile projectile in projectiles)
                if (projectile.Active)
                    projectile.Draw(gameTime, spriteBatch);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}

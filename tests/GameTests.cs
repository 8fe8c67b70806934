/*
 * Drives a real Game with exact frame times and mouse states and checks the numbers it produces.
 * GameFixture makes the Game on its own worker thread and runs device work there. One fixture
 * serves every test in GameTests, so tests that count projectiles first reset the shared pool with
 * StopAllProjectiles.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GGJGoodHydrations
{
    /// <summary>
    /// One real Game, run for a frame; OpenGL wants every call on the thread that made it, so all go through Run.
    /// </summary>
    public class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        internal Game Game;

        public GameFixture()
        {
            // The worker runs queued actions one at a time in order, which keeps device work on
            // the thread that made the device.
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            // Created and run once on the worker, so the device and the projectile pool exist
            // before any test.
            Run(() => { Game = new Game(); Game.RunOneFrame(); });
        }

        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // An exception is captured rather than ending the worker, and done is set either
                // way, so the caller's Wait returns.
                work.Add(() => { try { action(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } done.Set(); });
                done.Wait();
            }
            // Rethrown on the calling thread with its original stack trace, so a failed assertion
            // inside Run fails the calling test.
            error?.Throw();
        }

        public void Dispose()
        {
            // Disposed through Run before the queue closes, since once CompleteAdding is called no
            // more work can be queued.
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    public class GameTests : IClassFixture<GameFixture>
    {
        readonly GameFixture fixture;
        readonly Game game;
        readonly Rectangle bounds;

        public GameTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.Game;
            bounds = game.GraphicsDevice.Viewport.Bounds;
        }

        static GameTime Step(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        static MouseState Mouse(int x, int y, ButtonState left, ButtonState right)
        {
            return new MouseState(x, y, 0, left, ButtonState.Released, right, ButtonState.Released, ButtonState.Released);
        }

        static void Play(ref AnimationPlayer player, SpriteBatch batch, double seconds)
        {
            batch.Begin();
            player.Draw(Step(seconds), batch, Color.White, player.Origin, 1, SpriteEffects.None);
            batch.End();
        }

        void StopAllProjectiles()
        {
            game.projectiles.ForEach(projectile => projectile.Active = false);
            // A default MouseState has every button released. This resets Fire's stored state, so
            // the next press counts as new.
            game.Fire(new MouseState());
        }

        [Fact]
        public void Start_RunsAFrameAndStopsAProjectileThatLeftTheWindow()
        {
            StopAllProjectiles();
            Projectile shot = game.projectiles.Find(projectile => projectile.Type == 1);
            // Starts two pixels below the top, so one frame is expected to carry it out of the
            // window, and Update then clears Active.
            shot.Activate(new Vector2(300, 2), Vector2.Zero);
            fixture.Run(game.RunOneFrame);
            Assert.False(shot.Active);
        }

        [Fact]
        public void GetScale_IsZeroAtTheTopAndOneAtTheBottom()
        {
            Assert.Equal(0, game.GetScale(0));
            Assert.Equal(1, game.GetScale(bounds.Height));
        }

        [Fact]
        public void Hole_SlidesDownFasterOnceItsCounterSteps()
        {
            Hole hole = new Hole(game, null, new Vector2(100, 100), bounds, 5);
            hole.Update(Step(0.06));
            float first = hole.Position.Y - 100;
            // With 5 as the last argument, 0.06 s moves the hole 0.74 pixels; the next 0.01 s must
            // move it further than that whole first step.
            Assert.Equal(0.74, first, 2);
            hole.Update(Step(0.01));
            Assert.True(hole.Position.Y - 100 - first > first);
            Hole slow = new Hole(game, null, new Vector2(100, 100), bounds, 0);
            slow.Update(Step(0.01));
            Assert.Equal(0.005, slow.Position.Y - 100, 4);
        }

        [Fact]
        public void MovingObject_DriftsAwayFromTheCentre_ACloudKeepsItsHeight()
        {
            // These checks assume the window's horizontal centre lies between 300 and 500.
            MovingObject left = new MovingObject(game, null, new Vector2(300, 120), bounds);
            MovingObject right = new MovingObject(game, null, new Vector2(500, 120), bounds);
            MovingObject cloud = new MovingObject(game, null, new Vector2(300, 60), bounds) { isCloud = true };
            foreach (MovingObject thing in new[] { left, right, cloud })
                thing.Update(Step(1 / 60.0));
            Assert.True(left.Position.X < 300 && left.Position.Y > 120);
            Assert.True(right.Position.X > 500 && right.Position.Y > 120);
            Assert.Equal(60, cloud.Position.Y, 3);
        }

        [Fact]
        public void LeftPress_AimsOneProjectileFromTheBottomCentreAtTheCursor()
        {
            StopAllProjectiles();
            MouseState press = Mouse(bounds.Width / 2, 100, ButtonState.Pressed, ButtonState.Released);
            game.Fire(press);
            // The repeat sees the left button already pressed in the stored state, so it fires
            // nothing.
            game.Fire(press);
            Projectile shot = Assert.Single(game.projectiles, projectile => projectile.Active);
            Assert.Equal(0, shot.Type);
            shot.Update(Step(1 / 60.0));
            // The cursor is straight above the bottom-centre start, so after 1/60 s only y has
            // changed, by 2 pixels.
            Assert.Equal(new Vector2(bounds.Width / 2, bounds.Height - 2), shot.Position);
        }

        [Fact]
        public void RightPress_SendsAProjectileUpFromUnderTheCursor()
        {
            StopAllProjectiles();
            game.Fire(Mouse(300, 100, ButtonState.Released, ButtonState.Pressed));
            Projectile shot = Assert.Single(game.projectiles, projectile => projectile.Active);
            Assert.Equal(1, shot.Type);
            shot.Update(Step(1 / 60.0));
            Assert.Equal(new Vector2(300, bounds.Height - 3), shot.Position);
        }

        [Fact]
        public void Press_WithEveryProjectileActive_DoesNothing()
        {
            StopAllProjectiles();
            // Makes PoolSize + 1 presses, each followed by a release so that every one is new; the
            // last finds no idle type 0 projectile and is dropped.
            for (int i = 0; i <= Game.PoolSize; i++)
            {
                game.Fire(Mouse(300, 100, ButtonState.Pressed, ButtonState.Released));
                game.Fire(new MouseState());
            }
            Assert.Equal(Game.PoolSize, game.projectiles.Count(projectile => projectile.Active));
        }

        [Fact]
        public void AnimationPlayer_LoopsOrHoldsItsLastFrame()
        {
            Assert.Throws<NotSupportedException>(() => new AnimationPlayer().Draw(Step(0), null, Color.White, Vector2.Zero, 1, SpriteEffects.None));
            fixture.Run(() =>
            {
                Texture2D strip = new Texture2D(game.GraphicsDevice, 32, 16);
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                Animation once = new Animation(strip, 0.1f, false);
                AnimationPlayer player = new AnimationPlayer();
                player.PlayAnimation(new Animation(strip, 0.1f, true));
                // 0.25 s holds two whole 0.1 s steps, after which the looping animation is
                // expected back at frame 0.
                Play(ref player, batch, 0.25);
                Assert.Equal(0, player.FrameIndex);
                player.PlayAnimation(once);
                Play(ref player, batch, 0.25);
                // Replaying the current animation does not restart it, so the one-shot animation
                // still holds frame 1.
                player.PlayAnimation(once);
                Assert.Equal(1, player.FrameIndex);
            });
        }

        [Fact]
        public void AnimationPlayer_DrawsTheWholeCurrentFrameOfANonSquareStrip()
        {
            fixture.Run(() =>
            {
                GraphicsDevice device = game.GraphicsDevice;
                Texture2D strip = new Texture2D(device, 64, 16);
                // Pixels are row-major: columns below 32 are red and the rest blue, so with 32
                // pixel frames, frame 0 is red and frame 1 is blue.
                strip.SetData(Enumerable.Range(0, 64 * 16).Select(i => i % 64 < 32 ? Color.Red : Color.Blue).ToArray());
                RenderTarget2D target = new RenderTarget2D(device, 32, 16);
                AnimationPlayer player = new AnimationPlayer();
                player.PlayAnimation(new Animation(strip, 0.1f, true, 32));
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                // 0.15 s is one 0.1 s step, which makes frame 1 current. Drawn at its own origin,
                // it is expected to cover the whole target and leave no black.
                Play(ref player, new SpriteBatch(device), 0.15);
                device.SetRenderTarget(null);
                Color[] drawn = new Color[32 * 16];
                target.GetData(drawn);
                Assert.All(drawn, color => Assert.Equal(Color.Blue, color));
            });
        }
    }
}

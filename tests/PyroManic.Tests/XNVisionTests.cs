/*
 * Runs xUnit facts against the XNVision library: an object pool, animated sprites, a particle
 * system subclass, input read from hand-built gamepad states, the screen manager's stack, and the
 * high score manager. Facts that need a graphics device, a screen manager or simulated time open a
 * Harness in a using block, so it is disposed when the fact ends. Harness.Elapsed builds the
 * GameTime for a single step, and h.Run advances the running game by the given seconds. The screen
 * fact changes the stack between runs and checks each state as time passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNVision;
using Xunit;

namespace PyroManic.Tests
{
    /// <summary>
    /// The library rules that play rests on: pools, animations, particles, input, screens and high
    /// scores.
    /// </summary>
    public class XNVisionTests
    {
        /// <summary>
        /// An empty type whose only job is to be the pool's element type.
        /// </summary>
        class Item
        {
        }

        [Fact]
        public void PoolHandsOutInOrderAndTakesBackWhileWalked()
        {
            // The pool holds three nodes, so the fourth Get finds none left and returns null.
            XNPool<Item> pool = new XNPool<Item>(3);
            XNPool<Item>.Node first = pool.Get();
            XNPool<Item>.Node second = pool.Get();
            XNPool<Item>.Node third = pool.Get();
            Assert.Null(pool.Get());
            // OrderedList gives the active nodes in the order they were handed out.
            Assert.Equal(new[] { first, second, third }, pool.OrderedList);

            // Nodes are returned inside the foreach over ActiveNodes, so this also checks that the
            // pool keeps walking correctly while nodes leave it.
            foreach (XNPool<Item>.Node node in pool.ActiveNodes)
            {
                if (node != third)
                    pool.Return(node);
            }
            Assert.Equal(1, pool.ActiveCount);
            Assert.Equal(2, pool.AvailableCount);
            // ToArray yields the items held by the active nodes, not the nodes themselves.
            Assert.Equal(new[] { third.Item }, pool.ToArray());

            // A node taken again goes to the end of the order.
            XNPool<Item>.Node again = pool.Get();
            Assert.Equal(new[] { third, again }, pool.OrderedList);

            // Clear takes back every node, so all three become available again.
            pool.Clear();
            Assert.Equal(0, pool.ActiveCount);
            Assert.Equal(3, pool.AvailableCount);
        }

        [Fact]
        public void AnimationStepsLoopsAndHoldsItsLastFrame()
        {
            using (Harness h = new Harness())
            {
                // A 40 by 10 strip cut into 10 by 10 frames gives four frames, indexed 0 to 3.
                Texture2D strip = new Texture2D(h.Game.GraphicsDevice, 40, 10);
                SpriteBatch batch = new SpriteBatch(h.Game.GraphicsDevice);
                XNAnimatedSprite looping = new XNAnimatedSprite();
                looping.AddAnimation(new XNAnimation(strip, new Vector2(10, 10), "loop", 0.1f, XNAnimationDirection.RIGHT, true));
                looping.SetAnimation(0);
                looping.Play();
                XNAnimatedSprite once = new XNAnimatedSprite();
                once.AddAnimation(new XNAnimation(strip, new Vector2(10, 10), "once", 0.1f, XNAnimationDirection.RIGHT, false));
                once.SetAnimation(0);
                once.Play();
                // Width reports one frame's width, not the strip's 40.
                Assert.Equal(10, looping.Width);

                // A SpriteBatch must be begun before Draw is called on it and ended afterwards.
                batch.Begin();
                int[] loopFrames = new int[5];
                int[] onceFrames = new int[5];
                for (int i = 0; i < 5; i++)
                {
                    looping.Draw(Harness.Elapsed(0.1), batch);
                    once.Draw(Harness.Elapsed(0.1), batch);
                    loopFrames[i] = looping.AnimationController.FrameIndex;
                    onceFrames[i] = once.AnimationController.FrameIndex;
                }
                batch.End();

                // Each 0.1 second Draw moves one frame: 1, 2, 3, and then the looping sprite wraps
                // to 0 on the fourth step and reaches 1 on the fifth, while the one-shot sprite
                // stays on its last frame, 3.
                Assert.Equal(new[] { 1, 2, 3, 0, 1 }, loopFrames);
                Assert.Equal(new[] { 1, 2, 3, 3, 3 }, onceFrames);
            }
        }

        /// <summary>
        /// Sets every random range to a single value so counts, positions and velocities can be
        /// predicted, and records each particle as it is set up.
        /// </summary>
        class CountingParticles : XNParticleSystem
        {
            public readonly List<XNParticle> Started = new List<XNParticle>();

            /// <summary>
            /// The 2 given to the base, with four particles per burst, leaves room for eight
            /// particles, as the first asserts show.
            /// </summary>
            public CountingParticles(Texture2D texture)
                : base(texture, 2)
            {
            }

            /// <summary>
            /// Each min equals its max, so every particle heads at angle 0 (straight right) at
            /// speed 10, with no acceleration, for one second, four to a burst.
            /// </summary>
            protected override void InitializeConstants()
            {
                minAngle = 0;
                maxAngle = 0;
                minInitialSpeed = maxInitialSpeed = 10;
                minAcceleration = maxAcceleration = 0;
                minLifetime = maxLifetime = 1;
                minScale = maxScale = 1;
                minNumParticles = maxNumParticles = 4;
                minRotationSpeed = maxRotationSpeed = 0;
            }

            /// <summary>
            /// The base sets the particle up first; Started then counts only particles that found
            /// room.
            /// </summary>
            protected override void InitializeParticle(XNParticle p, Vector2 where, Color colour)
            {
                base.InitializeParticle(p, where, colour);
                Started.Add(p);
            }
        }

        [Fact]
        public void ParticleBurstsFillTheirRoomAndFreeItWhenTheirLivesEnd()
        {
            using (Harness h = new Harness())
            {
                CountingParticles particles = new CountingParticles(new Texture2D(h.Game.GraphicsDevice, 1, 1));

                // Room for two bursts of four: the third finds none.
                particles.AddParticles(Vector2.Zero);
                particles.AddParticles(Vector2.Zero);
                particles.AddParticles(Vector2.Zero);
                // Three bursts added eight particles, so the third burst got none.
                Assert.Equal(8, particles.Started.Count);

                // Moving at 10 a second along the angle, here straight right.
                particles.Update(Harness.Elapsed(0.5));
                // Speed 10 times 0.5 seconds with no acceleration gives an X of 5, compared to
                // three decimal places.
                Assert.Equal(5, particles.Started[0].Position.X, 3);
                particles.AddParticles(Vector2.Zero);
                // Half a second into a one-second life the particles still hold their room, so
                // this burst adds nothing.
                Assert.Equal(8, particles.Started.Count);

                // Past their lifetime of a second the particles are free again.
                particles.Update(Harness.Elapsed(0.6));
                // With both angles set to PiOver2, the velocity of 10 points along Y. Particles 8
                // to 11 form this burst, so index 11 is its last particle.
                particles.AddParticles(Vector2.Zero, Color.Red, Color.Blue, MathHelper.PiOver2, MathHelper.PiOver2);
                Assert.Equal(12, particles.Started.Count);
                Assert.Equal(10, particles.Started[11].Velocity.Y, 3);

                // The angles given hold for that burst alone.
                particles.AddParticles(Vector2.Zero);
                // Particle 15 is the last of a burst with no angles given, so it moves along X
                // again.
                Assert.Equal(10, particles.Started[15].Velocity.X, 3);

                particles.Clear();
                particles.AddParticles(Vector2.Zero);
                particles.AddParticles(Vector2.Zero);
                // Clear frees every place, so two more bursts of four raise the total from 16 to
                // 24.
                Assert.Equal(24, particles.Started.Count);
            }
        }

        /// <summary>
        /// Sets the current and last state of only the given pad; passing 0 for Buttons means no
        /// buttons are down.
        /// </summary>
        static XNInput Input(PlayerIndex pad, Buttons current, Buttons last)
        {
            XNInput input = new XNInput();
            input.CurrentGamePadStates[(int)pad] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(current), new GamePadDPad());
            input.LastGamePadStates[(int)pad] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(last), new GamePadDPad());
            return input;
        }

        [Fact]
        public void InputSeesNewPressesOnTheControllingPadOrAny()
        {
            PlayerIndex pad;
            // A new press is a button that is down now and was up in the last state.
            Assert.True(Input(PlayerIndex.One, Buttons.A, 0).IsNewButtonPress(Buttons.A, PlayerIndex.One, out pad));
            Assert.False(Input(PlayerIndex.One, Buttons.A, Buttons.A).IsNewButtonPress(Buttons.A, PlayerIndex.One, out pad));
            // A press on pad Three does not count when pad One is asked about; on the next line,
            // null means any pad, and the out value names the pad that pressed.
            Assert.False(Input(PlayerIndex.Three, Buttons.A, 0).IsNewButtonPress(Buttons.A, PlayerIndex.One, out pad));
            Assert.True(Input(PlayerIndex.Three, Buttons.A, 0).IsNewButtonPress(Buttons.A, null, out pad));
            Assert.Equal(PlayerIndex.Three, pad);

            // Start counts as select and Back as cancel, but A does not cancel.
            Assert.True(Input(PlayerIndex.One, Buttons.Start, 0).IsMenuSelect(null, out pad));
            Assert.True(Input(PlayerIndex.One, Buttons.Back, 0).IsMenuCancel(null, out pad));
            Assert.False(Input(PlayerIndex.One, Buttons.A, 0).IsMenuCancel(null, out pad));
            // The D-pad and the left stick both move through menus, and each direction is checked
            // on its own.
            Assert.True(Input(PlayerIndex.One, Buttons.DPadUp, 0).IsMenuUp(null));
            Assert.True(Input(PlayerIndex.One, Buttons.LeftThumbstickDown, 0).IsMenuDown(null));
            Assert.False(Input(PlayerIndex.One, Buttons.DPadDown, 0).IsMenuUp(null));
            // Back pauses the game, but B does not.
            Assert.True(Input(PlayerIndex.One, Buttons.Back, 0).IsPauseGame(PlayerIndex.One));
            Assert.False(Input(PlayerIndex.One, Buttons.B, 0).IsPauseGame(PlayerIndex.One));
        }

        /// <summary>
        /// Counts its HandleInput calls; every instance takes 0.2 seconds to come on, and the
        /// caller chooses the popup flag, the input sharing and the off time.
        /// </summary>
        class TestScreen : XNScreen
        {
            public int Inputs;

            public TestScreen(bool popup, bool inputBelow, double offSeconds)
            {
                IsPopup = popup;
                AllowInputToScreenBelow = inputBelow;
                TransitionOnTime = TimeSpan.FromSeconds(0.2);
                TransitionOffTime = TimeSpan.FromSeconds(offSeconds);
            }

            public override void HandleInput(XNInput input)
            {
                Inputs++;
            }
        }

        [Fact]
        public void ScreensTransitionAndShareFocusAsTheStackSays()
        {
            using (Harness h = new Harness())
            {
                // Removes any screens already on the stack, so only this fact's screens receive
                // updates and input.
                foreach (XNScreen screen in h.Manager.GetScreens())
                    h.Manager.RemoveScreen(screen);

                TestScreen bottom = new TestScreen(false, false, 0.2);
                h.Manager.AddScreen(bottom, null);
                h.Run(0.1);
                // At 0.1 of the 0.2 second on time the screen is still coming on; 0.2 seconds
                // later it is Active and fully opaque at 255.
                Assert.Equal(XNScreenState.TransitionOn, bottom.ScreenState);
                h.Run(0.2);
                Assert.Equal(XNScreenState.Active, bottom.ScreenState);
                Assert.Equal(255, bottom.TransitionAlpha);

                // A popup leaves the screen beneath shown, but takes the input and focus.
                TestScreen popup = new TestScreen(true, false, 0);
                h.Manager.AddScreen(popup, null);
                // Saving the count shows that the bottom screen gets no input while the popup is
                // above it.
                int before = bottom.Inputs;
                h.Run(0.3);
                Assert.Equal(XNScreenState.Active, bottom.ScreenState);
                // The screen state stays Active, but IsActive is false, because focus belongs to
                // the popup.
                Assert.False(bottom.IsActive);
                Assert.Equal(before, bottom.Inputs);
                Assert.True(popup.Inputs > 0);

                // Exiting with no off time removes it at once.
                popup.ExitScreen();
                // The screen leaves the stack at once, with no Run needed.
                Assert.DoesNotContain(popup, h.Manager.GetScreens());

                // One that allows input below leaves it to the screen beneath too.
                TestScreen sharing = new TestScreen(true, true, 0);
                h.Manager.AddScreen(sharing, null);
                h.Run(0.1);
                Assert.True(bottom.Inputs > before);
                Assert.True(bottom.IsActive);
                // RemoveScreen takes the screen off directly, with no transition.
                h.Manager.RemoveScreen(sharing);

                // A screen that is not a popup covers the one beneath, which transitions off.
                TestScreen cover = new TestScreen(false, false, 0.2);
                h.Manager.AddScreen(cover, null);
                h.Run(0.3);
                // After 0.3 seconds the bottom screen has passed its 0.2 second off time and is
                // Hidden.
                Assert.Equal(XNScreenState.Hidden, bottom.ScreenState);

                // Exiting transitions off first, then removes it.
                cover.ExitScreen();
                h.Run(0.1);
                // At 0.1 of its 0.2 second off time the exiting screen is still transitioning and
                // still on the stack; a further 0.2 seconds removes it.
                Assert.Equal(XNScreenState.TransitionOff, cover.ScreenState);
                Assert.Contains(cover, h.Manager.GetScreens());
                h.Run(0.2);
                Assert.DoesNotContain(cover, h.Manager.GetScreens());
                h.Run(0.3);
                // With nothing covering it, the bottom screen comes back on over 0.2 seconds and
                // is Active again.
                Assert.Equal(XNScreenState.Active, bottom.ScreenState);
            }
        }

        [Fact]
        public void HighScoresAreOrderedFilteredByPadAndKept()
        {
            using (Harness h = new Harness())
            {
                // A gamer is signed in through the harness before scores are set, and later scores
                // are filtered by that gamer on pad One.
                Harness.SignIn(true);
                XNHighscoreManager manager = XNHighscoreManager.Global;
                XNHighscore raised = null;
                // Keeps the score that HighscoresChanged passes, which must be the top of the
                // list.
                manager.HighscoresChanged += (sender, highest) => raised = highest;

                // Ticks modulo 100000 gives a value from 0 to 99999, so scores fall between 1000
                // and 100999, setting this run's entries apart from ones kept from earlier runs.
                int unique = 1000 + (int)(DateTime.Now.Ticks % 100000);
                XNHighscore low = manager.SetNewScore(PlayerIndex.One, unique, 30);
                XNHighscore high = manager.SetNewScore(PlayerIndex.One, unique + 1, 40);

                XNHighscore[] scores = new XNHighscore[100];
                // GetHighscores fills the array and returns how many entries it wrote; only those
                // entries are checked for descending order.
                int count = manager.GetHighscores(scores);
                for (int i = 1; i < count; i++)
                    Assert.True(scores[i - 1].Score >= scores[i].Score);
                Assert.True(Array.IndexOf(scores, high) < Array.IndexOf(scores, low));
                Assert.Same(scores[0], raised);

                // Only the gamer signed in on that pad, and none where nobody is.
                count = manager.GetHighscores(scores, PlayerIndex.One);
                Assert.Contains(high, scores.Take(count));
                Assert.All(scores.Take(count), s => Assert.Equal(Environment.UserName, s.Gamer));
                Assert.Equal(0, manager.GetHighscores(scores, PlayerIndex.Two));

                // A new manager, as at the next start, reads them back.
                XNHighscoreManager reloaded = new XNHighscoreManager(h.Game);
                count = reloaded.GetHighscores(scores);
                Assert.Contains(scores.Take(count), s => s.Score == unique + 1 && s.Time == 40);
            }
        }
    }
}

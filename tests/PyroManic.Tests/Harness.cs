using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PyroManic;
using XNVision;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PyroManic.Tests
{
    /// <summary>
    /// Runs the game as Program does, one window at a time, stepping its screen manager with a
    /// fixed frame time and handing input to the screens.
    /// </summary>
    sealed class Harness : IDisposable
    {
        public readonly Main Game;
        public readonly XNScreenManager Manager;
        TimeSpan total;

        public Harness()
        {
            // Every game starts from an empty high-score table, not the scores of earlier runs.
            using (IsolatedStorageFile store = XNHighscoreManager.Store())
                store.DeleteFile(XNHighscoreManager.FileName);
            Game = new Main();
            Game.RunOneFrame();
            Manager = Game.Components.OfType<XNScreenManager>().Single();
        }

        /// <summary>
        /// Updates and draws the screens for the given game time, in frames of a 20th of a second.
        /// </summary>
        public void Run(double seconds)
        {
            TimeSpan frame = TimeSpan.FromSeconds(1 / 20.0);
            for (double t = 0; t < seconds; t += frame.TotalSeconds)
            {
                total += frame;
                GameTime gameTime = new GameTime(total, frame);
                // As Game.Tick does: lets finished sounds be played again.
                FrameworkDispatcher.Update();
                Manager.Update(gameTime);
                Manager.Draw(gameTime);
            }
        }

        /// <summary>
        /// A frame of the given length, for updating one part by hand.
        /// </summary>
        public static GameTime Elapsed(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// A private field of one of the game's objects.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Sets a private field of one of the game's objects, declared on its type or the type given.
        /// </summary>
        public static void SetField(object o, string name, object value, Type declaringType = null)
        {
            (declaringType ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        /// <summary>
        /// Runs until a screen of that type is active on the stack, at most the seconds given.
        /// </summary>
        public T RunUntil<T>(double seconds = 10) where T : XNScreen
        {
            for (double t = 0; t < seconds; t += 0.1)
            {
                T screen = Manager.GetScreens().OfType<T>().LastOrDefault();
                if (screen != null && screen.ScreenState == XNScreenState.Active)
                    return screen;
                Run(0.1);
            }
            throw new Exception(typeof(T).Name + " never became active; screens: " +
                string.Join(", ", Manager.GetScreens().Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// Hands a screen a frame in which the buttons are newly pressed on player one's pad.
        /// </summary>
        public static void Press(XNScreen screen, Buttons buttons)
        {
            screen.HandleInput(Input(buttons));
        }

        public static XNInput Input(Buttons buttons, float rightTrigger = 0, float leftTrigger = 0)
        {
            XNInput input = new XNInput();
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(),
                new GamePadTriggers(leftTrigger, rightTrigger), new GamePadButtons(buttons), new GamePadDPad());
            return input;
        }

        /// <summary>
        /// Runs until the condition holds, at most the seconds given.
        /// </summary>
        public void RunUntil(Func<bool> condition, double seconds)
        {
            for (double t = 0; !condition(); t += 0.1)
            {
                Assert.True(t < seconds, "the condition never held");
                Run(0.1);
            }
        }

        /// <summary>
        /// Signs player one in (or out) and starts a game from the main menu, run until its first
        /// wave is active.
        /// </summary>
        public GameplayScreen ToGame()
        {
            SignIn(true);
            Press(ToMainMenu(), Buttons.A);
            GameplayScreen gameplay = RunUntil<GameplayScreen>();
            RunUntil(() => Wave.ActiveWave.State == WaveState.Active, 15);
            return gameplay;
        }

        public static void SignIn(bool signedIn)
        {
            Gamer.signedIn.Clear();
            if (signedIn)
                Guide.ShowSignIn(1, false);
        }

        /// <summary>
        /// From the start to the main menu, skipping the company screen.
        /// </summary>
        public MainMenuScreen ToMainMenu()
        {
            CompanyScreen company = RunUntil<CompanyScreen>();
            Press(company, Buttons.A);
            return RunUntil<MainMenuScreen>();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}

using System;
using System.Linq;
using Microsoft.Xna.Framework;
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
        public readonly Main Game = new Main();
        public readonly XNScreenManager Manager;
        TimeSpan total;

        public Harness()
        {
            Game.RunOneFrame();
            Manager = Game.Components.OfType<XNScreenManager>().Single();
        }

        /// <summary>
        /// Updates and draws the screens for the given game time, in frames of a 30th of a second.
        /// </summary>
        public void Run(double seconds)
        {
            TimeSpan frame = TimeSpan.FromSeconds(1 / 30.0);
            for (double t = 0; t < seconds; t += frame.TotalSeconds)
            {
                total += frame;
                GameTime gameTime = new GameTime(total, frame);
                Manager.Update(gameTime);
                Manager.Draw(gameTime);
            }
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

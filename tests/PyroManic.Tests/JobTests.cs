using System.Linq;
using Microsoft.Xna.Framework.Input;
using XNVision;
using Xunit;

namespace PyroManic.Tests
{
    /// <summary>
    /// One test a job of the game, run through Main as Program starts it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartLeadsFromTheCompanyScreenToTheMainMenu()
        {
            using (Harness h = new Harness())
            {
                Assert.Equal(1280, h.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, h.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.IsType<CompanyScreen>(h.Manager.GetScreens().Single());

                // Without a press the company screen gives way after its fade-in and four seconds.
                h.RunUntil<MainMenuScreen>(8);
                Assert.Equal(new[] { typeof(MainMenuBackgroundScreen), typeof(MainMenuScreen) },
                    h.Manager.GetScreens().Select(s => s.GetType()));
            }
        }
    }
}

#region Using Statements
using Microsoft.Xna.Framework;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// The game: a 1280x720 window running the screen manager and the high scores, starting on
    /// the company screen.
    /// </summary>
    public class Main : Game
    {
        GraphicsDeviceManager graphics;
        XNScreenManager screenManager;

        public Main()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            screenManager = new XNScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new XNHighscoreManager(this));

            screenManager.AddScreen(new CompanyScreen(), null);
        }

        protected override void LoadContent()
        {
            // The medals are drawn by screens reached before any game.
            Medal.Initialise(Content);

            base.LoadContent();
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}

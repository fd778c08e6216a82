#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// Stands between two sets of screens: every current screen exits, and once they are gone
    /// the next screens are added. A slow load shows "Loading..." meanwhile.
    /// </summary>
    class LoadingScreen : XNScreen
    {
        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;

        XNScreen[] screensToLoad;

        #endregion

        #region Initialization

        private LoadingScreen(bool loadingIsSlow, XNScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Exits every current screen and brings in the given ones for that player.
        /// </summary>
        public static void Load(XNScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params XNScreen[] screensToLoad)
        {
            foreach (XNScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once the previous screens have finished transitioning off, load the next ones.
            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (XNScreen screen in screensToLoad)
                {
                    if (screen != null)
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                }

                // Loading may take a while, so the next frame is not to carry that time.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // This screen is drawn alone once the others are gone; the load starts on the
            // next update, after "Loading..." has been shown.
            if ((ScreenState == XNScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font1;

                const string message = "Loading...";

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                Color color = new Color(Color.White, TransitionAlpha);

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }

        #endregion
    }
}

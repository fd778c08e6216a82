using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XNVision;

namespace PyroManic
{
    /// <summary>
    /// This screen is the first thing a player sees on application start-up and if they wish to
    /// they can choose to skip past it straight to the menu, if they do not they should see the
    /// company emblem
    /// </summary>
    class CompanyScreen : XNScreen
    {
        ContentManager content;
        Texture2D background;
        XNSprite logo;
        bool skip;

        /// <summary>
        /// Counted down only while the screen is Active, so the two-second fade-in is extra.
        /// </summary>
        TimeSpan duration = TimeSpan.FromSeconds(4);

        //------------------------------------------------------------------------------------

        public CompanyScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.3);
        }

        //------------------------------------------------------------------------------------

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            //Load all of the game sprites
            background = content.Load<Texture2D>("Backgrounds/blank");
            logo = new XNSprite(content.Load<Texture2D>("Logos/CompanyLogo"));
            logo.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
        }

        //------------------------------------------------------------------------------------

        public override void UnloadContent()
        {
            content.Unload();
        }

        //------------------------------------------------------------------------------------

        public override void HandleInput(XNInput input)
        {
            //if they press A or start, they get to skip the artwork
            var buttons = input.CurrentGamePadStates[0].Buttons;
            // Reads only the first gamepad.
            if (buttons.A == ButtonState.Pressed || buttons.Start == ButtonState.Pressed)
            {
                skip = true;
            }
        }

        //------------------------------------------------------------------------------------

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for being covered, so the timer runs regardless of screens above.
            base.Update(gameTime, screenHasFocus, false);

            if (ScreenState == XNScreenState.Active)
            {
                //Decrement the duration of the screen
                duration -= gameTime.ElapsedGameTime;

                //If the screen duration has expired navigate to the main menu
                if (duration.TotalSeconds <= 0 || skip)
                {
                    // Resets the game clock so the menu's first frame does not carry the wait on
                    // this screen.
                    ScreenManager.Game.ResetElapsedTime();
                    LoadingScreen.Load(ScreenManager, false, null,
                        new MainMenuBackgroundScreen(), new MainMenuScreen());
                }
            }
        }

        //------------------------------------------------------------------------------------

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            
            Rectangle backgroundRectangle = new Rectangle(0, 0, viewPort.Width, viewPort.Height);

            // Fade the popup alpha during transitions.
            byte alpha = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(background, backgroundRectangle, Color.Black);

            // Fades the logo in and out with the screen transition.
            logo.Colour = new Color(alpha, alpha, alpha);
            logo.Draw(spriteBatch);

            spriteBatch.End();
        }
    }

}

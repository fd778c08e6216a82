/*
 * Plays a wave's banner animation over the game, with a message and a hint under it, and fades all
 * three with the screen's transition. The constructor stores the texts without a place.
 * LoadContent starts the banner and sets the texts below it, so the banner's position must be set
 * before LoadContent runs. Update counts down three seconds of the Active state and then exits the
 * screen.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// Popup over the game playing a wave's banner with its text and hint for a few seconds; it
    /// then exits by itself. The game beneath keeps its input.
    /// </summary>
    class WaveMessageScreen : XNScreen
    {
        XNAnimatedSprite message;
        XNText messageText;
        XNText hintText;

        /// <summary>
        /// Counted only while Active, so the fade-in is extra.
        /// </summary>
        TimeSpan duration = TimeSpan.FromSeconds(3);

        public WaveMessageScreen(XNAnimatedSprite message, string messageText, string hintText)
        {
            this.message = message;
            this.messageText = new XNText(messageText, Vector2.Zero, new Vector2(1.2f), Color.White, XNTextAlignment.Centered);
            this.hintText = new XNText(hintText, Vector2.Zero, new Vector2(0.8f), Color.OrangeRed, XNTextAlignment.Centered);

            IsPopup = true;
            AllowInputToScreenBelow = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            message.Play(true);
            // The message goes half the banner's height plus 30 below the banner's position, and
            // the hint goes 50 below the message.
            messageText.Position = new Vector2(message.Position.X, message.Position.Y + message.Height / 2 + 30);
            hintText.Position = new Vector2(messageText.Position.X, messageText.Position.Y + 50);
        }

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the transition runs as if no screen lay
            // over this one.
            base.Update(gameTime, screenHasFocus, false);

            if (ScreenState == XNScreenState.Active)
            {
                // After 3 seconds of Active time the screen exits. With the 0.5 second fade in and
                // the 0.5 second fade out, it shows for about 4 seconds in all.
                duration -= gameTime.ElapsedGameTime;

                if (duration.TotalSeconds <= 0)
                    ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color colour = new Color(Color.White, TransitionAlpha);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            message.Colour = colour;
            message.Draw(gameTime, spriteBatch);

            messageText.Colour = colour;
            messageText.Draw(spriteBatch);

            // The hint keeps its orange-red colour but fades with the rest.
            hintText.Colour = new Color(Color.OrangeRed, TransitionAlpha);
            hintText.Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}

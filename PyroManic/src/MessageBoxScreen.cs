#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : XNScreen
    {
        #region Fields

        /// <summary>
        /// Drawn centred in the viewport. Its position is recalculated on every Draw, so the zero
        /// position given here never appears on screen.
        /// </summary>
        private XNText message;
        private XNText usage;

        #endregion

        #region Events
        /// <summary>
        /// Event raised when the user accepts the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;


        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, false)
        {
        }

        /// <summary>
        /// Create an instance of this class passing in parameters
        /// </summary>
        /// <param name="message">Required</param>
        /// <param name="okOnly">You can optionally specify an okay
        /// option," and exclude the cancel option.</param>
        public MessageBoxScreen(string message, bool okOnly)
        {
            this.message = new XNText(message,
                new Vector2(0, 0), new Vector2(.8f), Color.White, XNTextAlignment.Centered);
            // okOnly changes only the prompt text. HandleInput still raises Cancelled and closes
            // the box on a cancel press.
            string usageText = okOnly ? "[A] OK" : "[A] OK      [B] Cancel";
            this.usage = new XNText(usageText,
                new Vector2(0, 0),
                new Vector2(1), Color.White, XNTextAlignment.Centered);

            // Flag that there is no need for the game to transition
            // off when the message box exits.
            IsPopup = true;

            // Set the transition time between screens.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion
        
        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(XNInput input)
        {
            PlayerIndex playerIndex;

            // We can accept the dialog by pressing either the A button on the
            // gamepad or the enter key on the keyboard.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Handlers are optional. The quit confirmation in PauseMenuScreen attaches only
                // Accepted, so Cancelled is null there.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // The box closes after the handler has run, whether or not a handler is attached.
                ExitScreen();
            }
            // Pressing the B button, back key, or the escape key all
            // cancel the dialog.
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        #endregion

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(
                MathHelper.Min(TransitionAlpha, 200));

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            
            // Both texts are placed from the current viewport each frame. For example, 1280x720
            // puts the message at (640,360) and the prompt 100 pixels lower at (640,460).
            message.Position = viewportSize / 2;
            usage.Position = new Vector2(message.Position.X, message.Position.Y + 100);

            // Draw the message box text.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Only the two text items are drawn. The darkening of the screens beneath comes from
            // the fade call above.
            message.Draw(spriteBatch);
            usage.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}

/*
 * Shows a full-screen objective image over a dimmed backdrop, with OK and Previous prompts. The
 * image is loaded through the screen's own ContentManager, so UnloadContent can release it along
 * with the screen. Select goes through OnCancel, while cancel opens the controls screen and exits
 * this one.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNVision;
#endregion

namespace PyroManic
{
    class ObjectiveMenuScreen : MenuScreen
    {
        /// <summary>
        /// Created in LoadContent; unloading it frees the texture when the screen goes.
        /// </summary>
        private ContentManager content;
        private Texture2D texture;
        private XNText ok;
        private XNText previous;

        public ObjectiveMenuScreen()
            : base("Objective")
        {
        }

        public override void Initialise()
        {
            // Title centred horizontally, 25 px below the safe area's top.
            TitlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.SafeArea.Top + 25);
            ok = new XNText("[A] OK", new Vector2(ScreenManager.SafeArea.Right - 650, ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White, XNTextAlignment.Left);
            previous = new XNText("[B] Previous", new Vector2(ScreenManager.SafeArea.Right - 400, ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White, XNTextAlignment.Left);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            content = new ContentManager(ScreenManager.Game.Services, "Content");

            texture = content.Load<Texture2D>("HowToPlay/Objective");
        }

        public override void UnloadContent()
        {
            // The screen's own content is released before the base class unloads.
            content.Unload();
            base.UnloadContent();
        }

        public override void HandleInput(XNInput input)
        {
            PlayerIndex pi;
            // The base HandleInput is never called, so only these two checks run; select is routed
            // to OnCancel.
            if (input.IsMenuSelect(ControllingPlayer, out pi))
                OnCancel(pi);
            if (input.IsMenuCancel(ControllingPlayer, out pi))
            {
                // Previous page: the controls screen is added for ControllingPlayer before this
                // screen exits.
                ScreenManager.AddScreen(new ControlsMenuScreen(), ControllingPlayer);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Partial dim: a full TransitionAlpha of 255 becomes 196.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha / 1.3f));

            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // The image is stretched to fill the whole viewport whatever its aspect ratio.
            batch.Draw(texture, new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height), new Color(Color.White, TransitionAlpha));

            previous.Colour = new Color(Color.White, TransitionAlpha);
            ok.Colour = new Color(Color.White, TransitionAlpha);

            previous.Draw(batch);
            ok.Draw(batch);

            batch.End();
        }
    }
}

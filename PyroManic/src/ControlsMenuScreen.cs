namespace PyroManic
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using XNVision;

    /// <summary>
    /// Handles the screen for the controls.
    /// Used in the How To Play section of menus.
    /// </summary>
    internal class ControlsMenuScreen : MenuScreen
    {
        /// <summary>
        /// The screen's own content manager.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// The image with details of the controls.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// XNText shown for the Next option.
        /// </summary>
        private XNText next;

        /// <summary>
        /// XNText shown for the Back option.
        /// </summary>
        private XNText back;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlsMenuScreen"/> class.
        /// </summary>
        public ControlsMenuScreen()
            : base("Controls")
        {
        }

        /// <summary>
        /// Initialises defaults for this screen.
        /// </summary>
        public override void Initialise()
        {
            // The title is centred horizontally and sits 25 pixels below the top of the safe area,
            // so it stays visible on screens that crop their edges.
            base.TitlePosition = new Vector2(this.ScreenManager.GraphicsDevice.Viewport.Width / 2, this.ScreenManager.SafeArea.Top + 25);
            // Both prompts are measured back from the bottom right of the safe area, so they move
            // with it when the resolution changes.
            this.next = new XNText("[A] Next", new Vector2(this.ScreenManager.SafeArea.Right - 650, this.ScreenManager.SafeArea.Bottom - 30), new Vector2(1), Color.White, XNTextAlignment.Left);
            this.back = new XNText("[B] Back", new Vector2(this.ScreenManager.SafeArea.Right - 400, this.ScreenManager.SafeArea.Bottom - 30), new Vector2(1), Color.White, XNTextAlignment.Left);
        }

        /// <summary>
        /// Loads the screen's content.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // This creates its own ContentManager instead of sharing the game's, so the controls
            // texture is loaded separately from content loaded elsewhere.
            this.content = new ContentManager(this.ScreenManager.Game.Services, "Content");
            this.texture = content.Load<Texture2D>("HowToPlay/Controls");
        }

        /// <summary>
        /// Unloads the screen's content.
        /// </summary>
        public override void UnloadContent()
        {
            this.content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Handles the input for the screen.
        /// </summary>
        /// <param name="input">XNInput for the devices connected.</param>
        public override void HandleInput(XNInput input)
        {
            PlayerIndex playerIndex;
            // Selecting adds the next How To Play screen before this one exits, so the menu stack
            // is never left empty between the two.
            if (input.IsMenuSelect(this.ControllingPlayer, out playerIndex))
            {
                this.ScreenManager.AddScreen(new ObjectiveMenuScreen(), this.ControllingPlayer);
                this.ExitScreen();
            }

            if (input.IsMenuCancel(this.ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Draws the screen and its menu entries.
        /// </summary>
        /// <param name="gameTime">The game's GameTime object.</param>
        public override void Draw(GameTime gameTime)
        {
            // Dividing by 1.3 keeps the fade behind this screen lighter than full black, even at
            // full transition alpha.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha / 1.3f));
            base.Draw(gameTime);
            SpriteBatch batch = this.ScreenManager.SpriteBatch;
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The controls image is stretched over the whole viewport, not only the safe area, and
            // it fades in with the screen's transition.
            batch.Draw(this.texture, new Rectangle(0, 0, this.ScreenManager.GraphicsDevice.Viewport.Width, this.ScreenManager.GraphicsDevice.Viewport.Height), new Color(Color.White, TransitionAlpha));
            // The prompt colours are set again on every draw so that they follow TransitionAlpha
            // as the screen fades in and out.
            this.next.Colour = new Color(Color.White, TransitionAlpha);
            this.back.Colour = new Color(Color.White, TransitionAlpha);
            this.next.Draw(batch);
            this.back.Draw(batch);
            batch.End();
        }
    }
}

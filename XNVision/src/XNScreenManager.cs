using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    /// <summary>
    /// Keeps the stack of screens: updates them top-down, giving input and focus to the
    /// topmost active screen, and draws them bottom up.
    /// </summary>
    public class XNScreenManager : DrawableGameComponent
    {
        #region Fields

        private readonly List<XNScreen> screens = new List<XNScreen>();
        private readonly List<XNScreen> screensToUpdate = new List<XNScreen>();
        private readonly XNInput input = new XNInput();

        private ContentManager content;
        private SpriteBatch spriteBatch;
        private SpriteFont font1;
        private SpriteFont font2;
        private Texture2D blankTexture;
        private bool isInitialized;

        #endregion

        #region Properties

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font1
        {
            get { return font1; }
        }

        public SpriteFont Font2
        {
            get { return font2; }
        }

        /// <summary>
        /// The part of the viewport a television is sure to show.
        /// </summary>
        public Rectangle SafeArea
        {
            get { return GraphicsDevice.Viewport.TitleSafeArea; }
        }

        #endregion

        public XNScreenManager(Game game)
            : base(game)
        {
        }

        #region Initialization

        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        protected override void LoadContent()
        {
            content = new ContentManager(Game.Services, "Content");

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font1 = content.Load<SpriteFont>("Fonts/Font1");
            font2 = content.Load<SpriteFont>("Fonts/Font2");
            blankTexture = content.Load<Texture2D>("Backgrounds/blank");
            XNText.DefaultFont = font1;

            foreach (XNScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (XNScreen screen in screens)
            {
                screen.UnloadContent();
            }
            content.Unload();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // A copy, so that screens may add or remove screens while they update.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                XNScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == XNScreenState.TransitionOn ||
                    screen.ScreenState == XNScreenState.Active)
                {
                    // The topmost active screen takes the input; one that allows input to the
                    // screen below leaves it the focus as well.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        if (!screen.AllowInputToScreenBelow)
                            otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (XNScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == XNScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a screen for the given player, loading its content once the manager's own is.
        /// </summary>
        public void AddScreen(XNScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.Initialise();
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Unloads a screen and takes it off the stack at once.
        /// </summary>
        public void RemoveScreen(XNScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the stack, the bottom first.
        /// </summary>
        public XNScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Draws black over the viewport with the given alpha.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, alpha));
            spriteBatch.End();
        }

        #endregion
    }
}

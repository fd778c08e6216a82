#region Using Statements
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
    /// A popup menu drawn over gameplay, offering Continue, Restart and Quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Marked as a popup so the gameplay screen beneath does not transition off while
            // paused.
            IsPopup = true;            
        }

        /// <summary>
        /// Creates the menu entries and positions the menu.
        /// </summary>
        public override void Initialise()
        {
            MenuEntry continueGameMenuEntry = new MenuEntry("Continue", this);
            MenuEntry restartGameMenuEntry = new MenuEntry("Restart", this);
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit", this);

            continueGameMenuEntry.Scale = new Vector2(0.7f);
            restartGameMenuEntry.Scale = new Vector2(0.7f);
            quitGameMenuEntry.Scale = new Vector2(0.7f);

            // Continue reuses the cancel path, so it behaves exactly like pressing back: it plays
            // the exit sound and closes the menu.
            continueGameMenuEntry.Selected += OnCancel;
            restartGameMenuEntry.Selected += RestartMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitMenuEntrySelected;

            MenuEntries.Add(continueGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);

            // The title is centred horizontally at one third of the height, with entries starting
            // 125 pixels below it. For example, 1280x720 gives the title at (640,240) and entries
            // from (640,365).
            TitlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 3);
            MenuEntriesStartPosition = new Vector2(TitlePosition.X, TitlePosition.Y + 125);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Restart Game menu entry is selected.
        /// </summary>
        void RestartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Replaces the current screens with a fresh background and gameplay screen, keeping
            // the same controlling player.
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen(), new GameplayScreen());
        }


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string MessageText = "Quit to main menu?";
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(MessageText);

            // Only Accepted is hooked, so cancelling the box just closes it and leaves this menu
            // open.
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to end the game?" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Passes no controlling player, unlike Restart, which passes ControllingPlayer.
            LoadingScreen.Load(ScreenManager, false, null, new MainMenuBackgroundScreen(), new MainMenuScreen());
        }

        #endregion

        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkening is capped at 175, lighter than the message box's 200. The menu is then
            // drawn on top.
            ScreenManager.FadeBackBufferToBlack(MathHelper.Min(TransitionAlpha, 175));

            base.Draw(gameTime);
        }
    }
}

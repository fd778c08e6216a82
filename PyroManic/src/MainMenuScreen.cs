/*
 * Builds the title menu: four entries whose Selected events either start gameplay through the
 * loading screen or push another menu screen, plus buy and quit prompts. Choosing Play checks that
 * the choosing controller has a signed-in profile; if not, a message box either opens the sign-in
 * guide or, when cancelled, starts play anyway. Cancelling the menu asks for confirmation before
 * exiting the game. In trial mode the Y button removes every screen and shows the nag screen, and
 * the buy prompt is drawn only in trial mode.
 */
#region Using Statements
using System;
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
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Prompt labels, created at position zero in Initialise and placed once the safe area is
        /// read.
        /// </summary>
        private XNText buy;
        private XNText quit;

        public MainMenuScreen()
            : base("")
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.75);
        }

        public override void Initialise()
        {
            buy = new XNText("[Y] Buy", new Vector2(0), new Vector2(1f), Color.White, XNTextAlignment.Left);
            quit = new XNText("[B] Quit", new Vector2(0), new Vector2(1f), Color.White, XNTextAlignment.Left);

            #region Menu Entries

            MenuEntry playEntry = new MenuEntry("Play", this);
            MenuEntry highscoreEntry = new MenuEntry("High Scores", this);
            MenuEntry controlsEntry = new MenuEntry("How To Play", this);
            MenuEntry creditsEntry = new MenuEntry("Credits", this);

            // Play is drawn at twice normal size while the other entries use 0.7, so it dominates
            // the list.
            playEntry.Scale = new Vector2(2);
            highscoreEntry.Scale = new Vector2(0.7f);
            controlsEntry.Scale = new Vector2(0.7f);
            creditsEntry.Scale = new Vector2(0.7f);

            playEntry.Selected += PlayMenuEntrySelected;
            highscoreEntry.Selected += HighScoresMenuEntrySelected;
            controlsEntry.Selected += HowToPlayMenuEntrySelected;
            creditsEntry.Selected += CreditsMenuEntrySelected;

            MenuEntries.Add(playEntry);
            MenuEntries.Add(highscoreEntry);
            MenuEntries.Add(controlsEntry);
            MenuEntries.Add(creditsEntry);

            #endregion

            // Both prompts share a baseline 85 px above the safe area's bottom; buy sits 175 px
            // left of quit.
            buy.Position = new Vector2(ScreenManager.SafeArea.Right - 425, ScreenManager.SafeArea.Bottom - 85);
            quit.Position = new Vector2(ScreenManager.SafeArea.Right - 250, ScreenManager.SafeArea.Bottom - 85);
        }

        void PlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Scans the signed-in gamers for the controller that chose Play and stops at the first
            // match.
            bool isSignedIn = false;
            foreach (SignedInGamer sg in Gamer.SignedInGamers)
            {
                if (sg.PlayerIndex == e.PlayerIndex)
                {
                    isSignedIn = true;
                    break;
                }
            }

            // A signed-in player goes straight in; LoadingScreen.Load is handed a fresh background
            // and gameplay screen.
            if (isSignedIn)
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new BackgroundScreen(), new GameplayScreen());
            else
            {
                // Otherwise the player gets a prompt whose two outcomes are wired to the handlers
                // below.
                const string message = "Not signed-in! Please select a profile.\nIf cancelled, scores will not be saved.";

                MessageBoxScreen confirmLoginMessageBox = new MessageBoxScreen(message);
                confirmLoginMessageBox.Accepted += ConfirmLoginMessageBoxAccepted;
                confirmLoginMessageBox.Cancelled += ConfirmLoginMessageBoxCancelled;
                ScreenManager.AddScreen(confirmLoginMessageBox, e.PlayerIndex);
            }
        }

        void ConfirmLoginMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Opens the sign-in guide with one pane and without limiting it to online profiles;
            // nothing here starts the game afterwards, so the player picks Play again.
            Guide.ShowSignIn(1, false);
        }

        void ConfirmLoginMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            // Cancelling plays without a profile, which the prompt text warns means scores are not
            // saved.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new BackgroundScreen(), new GameplayScreen());
        }

        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoresMenuScreen(), e.PlayerIndex);
        }

        void HowToPlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ControlsMenuScreen(), e.PlayerIndex);
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsMenuScreen(), e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Stops any controller rumble before the quit prompt appears.
            XNInput.StopRumble();

            const string message = "Are you sure you want to quit?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
            // Only Accepted is handled, so declining leaves the player on this menu.
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        public override void HandleInput(XNInput input)
        {
            // Base handling runs first so menu navigation and cancel still work alongside the Y
            // check.
            base.HandleInput(input);

            PlayerIndex pi;
            // Y acts only in trial mode; pi receives the controller that pressed it.
            if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out pi) && Guide.IsTrialMode)
            {
                // Every screen, this one included, is removed before the nag screen is added.
                foreach (XNScreen s in ScreenManager.GetScreens())
                    ScreenManager.RemoveScreen(s);

                ScreenManager.AddScreen(new NagScreen(), pi);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // The buy prompt appears only while the game runs in trial mode.
            if (Guide.IsTrialMode)
                buy.Draw(batch);

            // Quit takes the transition alpha so it fades with the screen.
            quit.Colour = new Color(Color.White, TransitionAlpha);
            quit.Draw(batch);

            batch.End();
        }
    }
}

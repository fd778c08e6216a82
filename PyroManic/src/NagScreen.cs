/*
 * Shows a full-screen trial-mode nag image and, after two seconds, Buy and Exit prompts. Pressing
 * A checks whether the pressing pad has a signed-in gamer with purchase rights: it opens the
 * marketplace if so, and otherwise shows a message box whose acceptance opens the sign-in guide.
 * Pressing B loads the main menu. Update checks the trial flag every frame and, once the game is
 * no longer in trial mode, pushes a single thank-you box that returns to the main menu however it
 * is dismissed.
 */
using System;
using System.Linq;
using XNVision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace PyroManic {
    class NagScreen : XNScreen {

        Texture2D texture;      // Trial mode nag screen
        XNText buy;             // Buy [A]
        XNText exit;            // Exit [B]

        /// <summary>
        /// Set once elapsed reaches two seconds and never cleared; both HandleInput and the prompt
        /// drawing wait on it.
        /// </summary>
        bool allowInput;        // Don't allow to go past nag screen for 2 seconds
        /// <summary>
        /// Set right after the thank-you box is added, so the per-frame trial check in Update does
        /// not push another box every frame.
        /// </summary>
        bool exiting;           // Indicates whether exiting from here

        TimeSpan elapsed;       // Elapsed time to wait for allow input

        public NagScreen() {
        }

        public override void Initialise() {

            // Both prompts sit 30 pixels above the safe area's bottom edge and are measured from
            // its right edge, with Buy 250 pixels left of Exit.
            buy = new XNText("[A] Buy", new Vector2(ScreenManager.SafeArea.Right - 650,
                ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White,
                XNTextAlignment.Left);
            exit = new XNText("[B] Exit", new Vector2(ScreenManager.SafeArea.Right - 400,
                ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White,
                XNTextAlignment.Left);
        }

        public override void LoadContent() {

            base.LoadContent();

            // A new content manager is built each time this runs, and the nag texture is loaded
            // through it.
            ContentManager content =
                    new ContentManager(ScreenManager.Game.Services, "Content");

            texture = content.Load<Texture2D>("Trial/Nag");
        }

        public override void Update(GameTime gameTime, bool screenHasFocus,
            bool coveredByOtherScreen) {

            base.Update(gameTime, screenHasFocus, coveredByOtherScreen);

            // Game time accumulates here; at 60 frames per second, about 120 updates pass before
            // input is allowed.
            elapsed += gameTime.ElapsedGameTime;

            if (elapsed.TotalSeconds >= 2 && allowInput == false)
                allowInput = true;

            // This check does not depend on allowInput, so a purchase is acknowledged even during
            // the opening two seconds.
            if (!Guide.IsTrialMode && !exiting) {

                string message = "Thankyou for purchasing PyroManic - Solo.";

                MessageBoxScreen thanks = new MessageBoxScreen(message, true);
                // Accepted and Cancelled share one handler, so either way of closing the box leads
                // to the main menu.
                thanks.Accepted +=
                    new EventHandler<PlayerIndexEventArgs>(ConfirmThanksMessageBoxAccepted);
                thanks.Cancelled +=
                    new EventHandler<PlayerIndexEventArgs>(ConfirmThanksMessageBoxAccepted);

                ScreenManager.AddScreen(thanks, ControllingPlayer);

                exiting = true;
            }
        }

        public override void HandleInput(XNInput input) {

            PlayerIndex playerIndex;

            // Wait in this screen without allowing any input.
            if (allowInput) {
                // The out parameter reports which pad pressed A; that index is used for the gamer
                // lookup and for the message box owner.
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex)) {

                    bool localPlayer = false;
                    // The matching gamer must be found before the index lookup on SignedInGamers,
                    // which is only reached when localPlayer is true.
                    foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                        if (gamer.PlayerIndex == playerIndex) {
                            localPlayer = true;
                            break;
                        }
                    }

                    if (localPlayer) {
                        if (Gamer.SignedInGamers[playerIndex].Privileges
                                .AllowPurchaseContent)
                            Guide.ShowMarketplace(playerIndex);
                        else {
                            const string message = "The signed-in Gamer Profile is not allowed\n" +
                                "to purchase content from the marketplace!\n" +
                                "Please select an XBox Live enabled Profile.";

                            // A gamer is signed in but lacks purchase rights; accepting this box
                            // opens sign-in so another profile can be chosen.
                            MessageBoxScreen confirm = new MessageBoxScreen(message);
                            confirm.Accepted +=
                                new EventHandler<PlayerIndexEventArgs>(ConfirmLoginMessageBoxAccepted);

                            ScreenManager.AddScreen(confirm, playerIndex);
                        }
                    }
                    else {
                        const string message = "No profile is signed-in!\n" +
                                "Please select an XBox Live enabled Profile.";

                        MessageBoxScreen confirm = new MessageBoxScreen(message);
                        confirm.Accepted +=
                            new EventHandler<PlayerIndexEventArgs>(ConfirmLoginMessageBoxAccepted);

                        ScreenManager.AddScreen(confirm, playerIndex);
                    }
                }

                // B is tested separately from A, so both can be acted on in the same frame.
                if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex)) {
                    LoadingScreen.Load(ScreenManager, false, null,
                        new MainMenuBackgroundScreen(), new MainMenuScreen());
                }
            }
        }

        /// <summary>
        /// Event handler for when the user wants to sign in on this machine
        /// </summary>
        void ConfirmLoginMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
            // Opens the sign-in guide with one pane and only online-enabled profiles listed.
            Guide.ShowSignIn(1, true);
        }

        /// <summary>
        /// When Thankyou screen exits, go to menu
        /// </summary>
        void ConfirmThanksMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
            LoadingScreen.Load(ScreenManager, false, null,
                    new MainMenuBackgroundScreen(), new MainMenuScreen());
        }

        public override void Draw(GameTime gameTime) {

            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;

            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // The nag texture is stretched to fill the whole viewport, whatever its size.
            batch.Draw(texture, new Rectangle(0, 0,
                ScreenManager.GraphicsDevice.Viewport.Width,
                ScreenManager.GraphicsDevice.Viewport.Height), Color.White);

            // The prompts appear only once the presses they describe are accepted.
            if (allowInput) {
                buy.Draw(batch);
                exit.Draw(batch);
            }
            batch.End();
        }
    }
}

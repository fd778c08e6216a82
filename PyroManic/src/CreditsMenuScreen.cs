/*
 * Shows a static credits page over the shared menu-screen drawing. The back prompt is built once
 * in Initialise. Each Draw lets the base class draw first, then renders three headed text sections
 * and the prompt in one sprite batch. Every colour is rebuilt per frame with TransitionAlpha so
 * the whole page fades with the screen transition.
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
    class CreditsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Back prompt, created in Initialise rather than the constructor because its position is
        /// read from ScreenManager.SafeArea.
        /// </summary>
        private XNText back;

        public CreditsMenuScreen()
            : base("Credits")
        {
        }

        public override void Initialise()
        {
            // Anchored 250 px left of and 85 px above the safe area's bottom-right corner, the
            // same spot the main menu uses for its quit prompt.
            back = new XNText("[B] Back", new Vector2(ScreenManager.SafeArea.Right - 250, ScreenManager.SafeArea.Bottom - 85), new Vector2(1f), Color.White, XNTextAlignment.Left);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch batch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Body text colour for this frame; section headers use OrangeRed with the same alpha.
            Color textColour = new Color(Color.White, TransitionAlpha);

            // NonPremultiplied blending lets the alpha taken from TransitionAlpha fade the text.
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Created by...
            batch.DrawString(ScreenManager.Font1, "- Created By -", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 125), new Color(Color.OrangeRed, TransitionAlpha), 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);
            // All credit lines share a column 375 px in from the viewport's right edge, stepped
            // down from the title-safe top; the 0.7 horizontal scale narrows the font.
            batch.DrawString(ScreenManager.Font1, "Sam Porter", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 175), textColour, 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);
            batch.DrawString(ScreenManager.Font1, "Jo Marsh", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 200), textColour, 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);

            // Music...
            batch.DrawString(ScreenManager.Font1, "- Music -", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 275), new Color(Color.OrangeRed, TransitionAlpha), 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);
            // The embedded newline splits this entry over two lines, drawn at a smaller 0.5 by 0.8
            // scale.
            batch.DrawString(ScreenManager.Font1, "(Basement Floor) Kevin MacLeod\n(incompetech.com)", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 325), textColour, 0, new Vector2(0), new Vector2(0.5f, 0.8f), SpriteEffects.None, 0);

            // Special thanks...
            batch.DrawString(ScreenManager.Font1, "- Special Thanks -", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 400), new Color(Color.OrangeRed, TransitionAlpha), 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);
            batch.DrawString(ScreenManager.Font1, "Family & Friends", new Vector2(viewport.Width - 375, viewport.TitleSafeArea.Top + 450), textColour, 0, new Vector2(0), new Vector2(0.7f, 1), SpriteEffects.None, 0);

            // The prompt's colour is reset every frame so it follows the transition fade like the
            // rest of the text.
            back.Colour = new Color(Color.White, TransitionAlpha);
            back.Draw(batch);

            // End flushes the deferred batch, so every draw above reaches the screen only here.
            batch.End();
        }
    }
}

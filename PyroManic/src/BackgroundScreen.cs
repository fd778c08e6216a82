/*
 * Draws one background texture stretched over the whole viewport, fading it in and out over half a
 * second. The texture is loaded through the screen's own content manager in LoadContent and
 * released with it in UnloadContent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNVision;

namespace PyroManic
{
    class BackgroundScreen : XNScreen
    {
        ContentManager content;
        Texture2D bg;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The manager is created only once, so a repeated LoadContent reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            bg = content.Load<Texture2D>("Backgrounds/bg");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false in place of coveredByOtherScreen, so the base update never sees this
            // screen as covered, whatever lies above it.
            base.Update(gameTime, screenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch                 = ScreenManager.SpriteBatch;
            Viewport viewport                       = ScreenManager.GraphicsDevice.Viewport;
            // A viewport-sized rectangle makes the texture stretch to fill the screen, whatever
            // its own size.
            Rectangle fullScreen                    = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(bg, fullScreen, Color.White);
            spriteBatch.End();
        }
    }
}

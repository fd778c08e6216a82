#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// One line of text in a MenuScreen, highlighted while it is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        string text;
        MenuScreen menuScreen;

        /// <summary>
        /// Eases from 0 to 1 while the entry is selected and back when it is not.
        /// </summary>
        float selectionFade;

        Vector2 scale = Vector2.One;
        Vector2 position;

        #endregion

        #region Properties

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        public MenuEntry(string text, MenuScreen menuScreen)
        {
            this.text = text;
            this.menuScreen = menuScreen;
        }

        /// <summary>
        /// Eases the highlight in or out, fully in a quarter of a second.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the entry in the menu's open batch, orange-red and pulsing while selected.
        /// </summary>
        public virtual void Draw(bool isSelected, GameTime gameTime)
        {
            Color colour = isSelected ? Color.OrangeRed : Color.White;
            colour = new Color(colour, menuScreen.TransitionAlpha);

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            Vector2 drawScale = scale * (1 + pulsate * 0.05f * selectionFade);

            SpriteFont font = menuScreen.ScreenManager.Font1;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            menuScreen.ScreenManager.SpriteBatch.DrawString(font, text, position, colour, 0,
                origin, drawScale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// How tall the entry is drawn.
        /// </summary>
        public virtual int Height()
        {
            return (int)(menuScreen.ScreenManager.Font1.LineSpacing * scale.Y);
        }
    }
}

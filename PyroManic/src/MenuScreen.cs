#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using XNVision;
#endregion

namespace PyroManic
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : XNScreen
    {
        #region Fields

        ContentManager content;
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        SoundEffect highlightSound;
        SoundEffect selectSound;
        SoundEffect exitSound;

        string menuTitle = "";

        /// <summary>
        /// Default pixel positions. PauseMenuScreen overwrites both in Initialise.
        /// </summary>
        Vector2 titlePosition = new Vector2(1050, 80);
        Vector2 menuEntriesStartPosition = new Vector2(1050, 150);

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Properties

        public Vector2 TitlePosition
        {
            get { return titlePosition; }
            set { titlePosition = value; }
        }

        public Vector2 MenuEntriesStartPosition
        {
            get { return menuEntriesStartPosition; }
            set { menuEntriesStartPosition = value; }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            content = new ContentManager(ScreenManager.Game.Services, "Content");

            highlightSound = content.Load<SoundEffect>("Sounds/MenuHighlight");
            selectSound = content.Load<SoundEffect>("Sounds/MenuSelect");
            exitSound = content.Load<SoundEffect>("Sounds/MenuExit");
        }

        public override void UnloadContent()
        {
            // A screen whose LoadContent skips this one's, as the summary does, has no manager.
            if (content != null)
                content.Unload();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Handles input for the screen.
        /// </summary>
        public override void HandleInput(XNInput input)
        {
            PlayerIndex playerIndex;

            // Input is ignored while transitioning or when another screen covers this one.
            if (ScreenState == XNScreenState.Active)
            {

                // Navigation and select need at least one entry. Cancel below works even when the
                // list is empty.
                if (menuEntries.Count > 0)
                {
                    // Move to the previous menu entry?
                    if (input.IsMenuUp(ControllingPlayer))
                    {
                        selectedEntry--;

                        // Wraps around, so moving up from the first entry selects the last.
                        if (selectedEntry < 0)
                            selectedEntry = menuEntries.Count - 1;

                        // Pitch is +0.1 going up and -0.1 going down, so the two directions sound
                        // different.
                        highlightSound.Play(0.4f, 0.1f, 0.0f);
                    }

                    // Move to the next menu entry?
                    if (input.IsMenuDown(ControllingPlayer))
                    {
                        selectedEntry++;

                        if (selectedEntry >= menuEntries.Count)
                            selectedEntry = 0;

                        highlightSound.Play(0.4f, -0.1f, 0.0f);

                    }

                    // Accept or cancel the menu?
                    if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                    {
                        // Plays the select sound, then raises the chosen entry's Selected event.
                        OnSelectEntry(selectedEntry, playerIndex);
                    }
                }

                if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    OnCancel(playerIndex);
                }
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            selectSound.Play(0.4f, 0.0f, 0.0f);

            if (menuEntries.Count > 0)
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            exitSound.Play(0.4f, 0.0f, 0.0f);
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Adapter with an event-handler signature, so OnCancel can be attached to
            // MenuEntry.Selected, as the pause menu's Continue entry does.
            OnCancel(e.PlayerIndex);
        }


        #endregion

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, screenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry counts as selected only while this screen is active.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // make sure our entries are in the right place before we draw them
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font1;
            
            Vector2 position = menuEntriesStartPosition;

            // Squaring eases the slide. At TransitionPosition 0.5 the offset is 0.25, which moves
            // entries 64 pixels right when transitioning on, 32 left when transitioning off, and
            // the title up 25.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == XNScreenState.TransitionOn)
                position.X += transitionOffset * 256;
            else if (ScreenState == XNScreenState.TransitionOff)
                position.X -= transitionOffset * 128;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                // Positions are reassigned every draw, so entries always stack down from the start
                // position. Each step is 1.3 times the entry height; for example, a height of 40
                // gives a spacing of 52.
                menuEntry.Position = position;

                menuEntry.Draw(isSelected, gameTime);

                position.Y += menuEntry.Height() * 1.3f;
            }

            // Draw the menu title.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);
            float titleScale = 1.25f;

            Vector2 titlePos = titlePosition;
            titlePos.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePos, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}

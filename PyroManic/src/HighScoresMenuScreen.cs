/*
 * Shows one ten-row page of high scores taken from the game's XNHighscoreManager component, in one
 * of two modes: the controlling player's scores or the full list. Rebuild refills the shared
 * scores array and count and sets up medals for scores of 100000 or more on the current page. It
 * runs on initialisation, on a page or mode change, and whenever the manager raises
 * HighscoresChanged. HighlightScore marks an entry, and Update then looks for it for up to about
 * three seconds and jumps to its page. Draw relies on objects built in both Initialise and
 * LoadContent.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using XNVision;
#endregion

namespace PyroManic
{
    class HighScoresMenuScreen : MenuScreen
    {
        private ContentManager content;

        private XNHighscoreManager scoreManager;
        /// <summary>
        /// Room for 100 entries, which is ten pages of ten since scorePage stops at 9; count says
        /// how many are filled.
        /// </summary>
        private XNHighscore[] scores = new XNHighscore[100];
        /// <summary>
        /// One medal per visible row, indexed by row within the page rather than by rank, so the
        /// same ten are reused on every page.
        /// </summary>
        private Medal[] medal = new Medal[10];
        private int count;
        /// <summary>
        /// Zero-based page from 0 to 9; a row's entry is scorePage * 10 + row, so page 2 row 3
        /// reads index 23 and shows rank 24.
        /// </summary>
        private int scorePage;

        /// <summary>
        /// Compared with == against the entries in scores, both when searching and when drawing the
        /// red band.
        /// </summary>
        private XNHighscore scoreToHighlight;
        private bool findScorePage;
        /// <summary>
        /// Time spent searching for scoreToHighlight; the search is dropped once this reaches three
        /// seconds.
        /// </summary>
        private TimeSpan findDuration;

        /// <summary>
        /// True asks the manager only for ControllingPlayer's scores, false for all of them; X
        /// toggles it.
        /// </summary>
        private bool local;

        private XNSprite line;
        private XNSprite highlight;
        private XNAnimatedSprite upArrow;
        private XNAnimatedSprite downArrow;

        private XNText tagTimeScore;
        private XNText back;
        private XNText type;

        private XNText rank;
        private XNText tag;
        private XNText time;
        private XNText score;
        

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoresMenuScreen()
            : base("High Scores")
        {

        }


        public override void Initialise()
        {
            tagTimeScore = new XNText("Tag                                 Survived     Score", new Vector2(ScreenManager.SafeArea.Left + 200, ScreenManager.SafeArea.Top + 105), new Vector2(0.8f), Color.OrangeRed, XNTextAlignment.Left);
            back = new XNText("[B] Back", new Vector2(ScreenManager.SafeArea.Right - 400, ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White, XNTextAlignment.Left);
            type = new XNText("[X] Local", new Vector2(ScreenManager.SafeArea.Left + 200, ScreenManager.SafeArea.Bottom - 30), new Vector2(1f), Color.White, XNTextAlignment.Left);
            rank = new XNText("", new Vector2(0), new Vector2(1f), Color.OrangeRed, XNTextAlignment.Left);
            tag = new XNText("", new Vector2(0), new Vector2(1f), Color.SteelBlue, XNTextAlignment.Left);
            time = new XNText("", new Vector2(0), new Vector2(1f), Color.Orange, XNTextAlignment.Left);
            score = new XNText("", new Vector2(0), new Vector2(1f), Color.White, XNTextAlignment.Left);
            
            for (int i = 0; i < 10; i++)
            {
                medal[i] = new Medal();
            }

            TitlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.SafeArea.Top + 50);
            // The manager is located among the game's components by FilterHighscore, and the event
            // subscription made here is removed in UnloadContent.
            scoreManager = XNHighscoreManager.Find(ScreenManager.Game.Components, FilterHighscore);
            scoreManager.HighscoresChanged += HighscoresChanged;
            // Fills scores and count so the first Draw has rows to show.
            Rebuild();
        }

        #endregion

        #region Content

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // Keeps the existing content manager if LoadContent runs again.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            line = new XNSprite(content.Load<Texture2D>("Backgrounds/blank"));
            // The line and the highlight use the same texture, differing only in scale: a thin
            // separator versus a taller band behind the highlighted row.
            line.Scale = new Vector2(200, 0.5f);

            highlight = new XNSprite(content.Load<Texture2D>("Backgrounds/blank"));
            highlight.Scale = new Vector2(230, 8);

            upArrow = new XNAnimatedSprite();
            upArrow.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Pointer"), new Vector2(64, 50), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            upArrow.SetAnimation(0);
            upArrow.Play();
            upArrow.Position = new Vector2(ScreenManager.SafeArea.Right - 80, ScreenManager.SafeArea.Top + 175);
            upArrow.Scale = new Vector2(0.5f, 1f);

            downArrow = new XNAnimatedSprite();
            downArrow.AddAnimation(new XNAnimation(content.Load<Texture2D>("Sprites/Pointer"), new Vector2(64, 50), "Idle", 0.05f, XNAnimationDirection.RIGHT, true));
            downArrow.SetAnimation(0);
            downArrow.Play();
            downArrow.Position = new Vector2(ScreenManager.SafeArea.Right - 80, ScreenManager.SafeArea.Bottom - 125);
            // The down arrow is the same pointer animation turned by pi radians so it points the
            // other way.
            downArrow.Rotation = MathHelper.Pi;
            downArrow.Scale = new Vector2(0.5f, 1f);
        }

        #endregion

        #region Update and Draw

        private static bool FilterHighscore(IGameComponent gc)
        {
            // Returns true only for a component that is an XNHighscoreManager.
            return (gc != null && gc is XNHighscoreManager);
        }


        void Rebuild()
        {
            if (local)
            {
                // The manager fills the shared array and its return value becomes count, which
                // bounds every later read of scores.
                count = scoreManager.GetHighscores(scores, (PlayerIndex)ControllingPlayer);
            }
            else
            {
                count = scoreManager.GetHighscores(scores);
            }

            // Where there are 100000 points insert a medal
            for (int i = 0; i < 10; i++)
            {
                // Only rows whose entry exists and reaches 100000 get their medal set up; other
                // medals keep their old state, but Draw checks the same threshold before drawing
                // one.
                int index = (scorePage * 10) + i;
                if (index < count && scores[index].Score >= 100000)
                {
                    medal[i].Initialise(100000, scores[index].Score);
                    medal[i].Scale = new Vector2(0.2f);
                }
            }
        }

        /// <summary>
        /// The scores manager has detected high scores changed.
        /// </summary>
        private void HighscoresChanged(XNHighscoreManager sender, XNHighscore highestScore)
        {
            // Any change in the stored scores refreshes the current page.
            Rebuild();
        }

        public void HighlightScore(XNHighscore highScore)
        {
            scoreToHighlight = highScore;
            // The search happens in Update, not here, so the page changes on the next frame.
            findScorePage = true;
        }

        /// <summary>
        /// Checks the input, check to see if the user returns home.
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(XNInput input)
        {
            PlayerIndex pi;
            bool change = false;

            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out pi))
            {
                local = !local;
                // Returns to the first page, since the other mode's list may be shorter.
                scorePage = 0;
                Rebuild();
            }

            if (input.IsMenuUp(ControllingPlayer))
            {
                // Clamped to 0 through 9; pressing up on page 0 stays on 0 but still triggers a
                // Rebuild.
                scorePage = scorePage > 0 ? scorePage - 1 : 0;
                change = true;
            }
            if (input.IsMenuDown(ControllingPlayer))
            {

                scorePage = scorePage < 9 ? scorePage + 1 : 9;
                change = true;
            }

            // A single Rebuild covers up and down even if both fire in one frame.
            if (change)
            {
                Rebuild();
            }

            if (input.IsMenuCancel(ControllingPlayer, out pi))
            {
                OnCancel(pi);
            }
        }


        /// <summary>
        /// Updates the menu.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime, bool screenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false instead of the received coveredByOtherScreen value.
            base.Update(gameTime, screenHasFocus, false);

            if (scoreToHighlight != null && findScorePage)
            {
                bool found = false;
                int index = 0;

                // Scans all 100 slots, not just the first count, and index ends at the matching
                // slot's position.
                foreach (XNHighscore score in scores)
                {
                    if (score == scoreToHighlight)
                    {
                        found = true;
                        break;
                    }
                    index++;
                }

                if (found)
                {
                    // Integer division picks the page, so a match at index 37 moves to page 3.
                    scorePage = index / 10;
                    Rebuild();

                    findScorePage = false;
                }

                // Time accrues whether or not the entry was found, so a search that never matches
                // ends after three seconds.
                findDuration += gameTime.ElapsedGameTime;

                if (findDuration.TotalSeconds >= 3)
                {
                    findScorePage = false;
                }

            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha / 1.3f));
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // The label names the mode that pressing X switches to, not the one being shown.
            type.Text = (local == false ? "[X] Local" : "[X] Live");
            type.Colour = new Color(255, 255, 255, (int)TransitionAlpha);
            type.Draw(spriteBatch);

            back.Colour = new Color(255, 255, 255, (int)TransitionAlpha);
            back.Draw(spriteBatch);

            // The arrows are still drawn on the first and last pages but made transparent there.
            upArrow.Colour = scorePage != 0 ? new Color(255, 255, 255, (int)TransitionAlpha) : Color.Transparent;
            downArrow.Colour = scorePage != 9 ? new Color(255, 255, 255, (int)TransitionAlpha) : Color.Transparent;
            upArrow.Draw(gameTime, spriteBatch);
            downArrow.Draw(gameTime, spriteBatch);

            tagTimeScore.Colour = new Color(Color.OrangeRed, TransitionAlpha);
            tagTimeScore.Draw(spriteBatch);

            // First use of the line: a separator under the column header.
            line.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.SafeArea.Top + 120);
            line.Colour = new Color(Color.White, TransitionAlpha);
            line.Draw(spriteBatch);

            for (int i = 0; i < 10; i++)
            {
                int index = (scorePage * 10) + i;

                // Rank numbers and separators are drawn for all ten rows, even when the entry is
                // beyond count.
                rank.Text = (index + 1).ToString() + ".";
                rank.Position = new Vector2(ScreenManager.SafeArea.Left + 140, ScreenManager.SafeArea.Top + 150 + (i * 45));
                line.Position = new Vector2(viewport.Width / 2, rank.Position.Y + 15);

                if (index < count)
                {
                    tag.Text = scores[index].Gamer;
                    tag.Position = new Vector2(rank.Position.X + 65, rank.Position.Y);

                    if (scores[index] == scoreToHighlight)
                    {
                        highlight.Position = new Vector2(viewport.Width / 2, tag.Position.Y - 4);
                        // The red band's alpha is capped at 100 so the row text stays readable.
                        highlight.Colour = new Color(Color.Red, (byte)MathHelper.Min(TransitionAlpha, 100));
                        highlight.Draw(spriteBatch);
                    }

                    // Time is read as seconds, and only the minute and second parts are shown, so
                    // 3725 seconds prints as "2m 5s" because the hour is dropped.
                    TimeSpan duration = TimeSpan.FromSeconds(scores[index].Time);
                    time.Text = duration.Minutes.ToString() + "m " + duration.Seconds.ToString() + "s";
                    time.Position = new Vector2(tag.Position.X + 420, tag.Position.Y);

                    score.Text = scores[index].Score.ToString();
                    score.Position = new Vector2(time.Position.X + 200, time.Position.Y);

                    tag.Colour = new Color(Color.SteelBlue, TransitionAlpha);
                    tag.Draw(spriteBatch);

                    time.Colour = new Color(Color.Orange, TransitionAlpha);
                    time.Draw(spriteBatch);

                    score.Colour = new Color(Color.White, TransitionAlpha);
                    score.Draw(spriteBatch);

                    // Uses the same 100000 threshold as Rebuild, so only medals set up there are
                    // drawn.
                    if (scores[index].Score >= 100000)
                    {
                        medal[i].Position = new Vector2(rank.Position.X - 40, rank.Position.Y - 3);
                        medal[i].Colour = new Color(Color.White, TransitionAlpha);
                        medal[i].Draw(gameTime, spriteBatch);
                    }
                }

                rank.Colour = new Color(Color.OrangeRed, TransitionAlpha);
                rank.Draw(spriteBatch);

                // Separator alpha is kept between 0 and 150.
                line.Colour = new Color(Color.SlateGray, (byte)MathHelper.Clamp(TransitionAlpha, 0, 150));
                line.Draw(spriteBatch);
            }

            spriteBatch.End();
        }

        public override void UnloadContent()
        {
            // Unsubscribes so the manager no longer calls Rebuild on this screen after it is
            // unloaded.
            scoreManager.HighscoresChanged -= HighscoresChanged;
            // Frees the textures loaded through this screen's own content manager.
            content.Unload();
            base.UnloadContent();
        }

        #endregion
    }
}

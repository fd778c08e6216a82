using System;
using Microsoft.Xna.Framework;

namespace XNVision
{
    /// <summary>
    /// One layer of the screen stack that XNScreenManager runs: it transitions on, takes input
    /// while it has focus, and transitions off when it exits.
    /// </summary>
    public abstract class XNScreen
    {
        #region Fields

        private XNScreenManager screenManager;
        private PlayerIndex? controllingPlayer;
        private bool isPopup;
        private bool allowInputToScreenBelow;
        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        private float transitionPosition = 1;
        private XNScreenState screenState = XNScreenState.TransitionOn;
        private bool isExiting;
        private bool otherScreenHasFocus;

        #endregion

        #region Properties

        public XNScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        /// <summary>
        /// The pad that controls this screen, or null when any pad may.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        /// <summary>
        /// A popup leaves the screens beneath it uncovered.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        /// <summary>
        /// Leaves input and focus to the screen beneath as well.
        /// </summary>
        public bool AllowInputToScreenBelow
        {
            get { return allowInputToScreenBelow; }
            protected set { allowInputToScreenBelow = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// 1 when hidden, 0 when fully shown.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        /// <summary>
        /// 255 when fully shown, 0 when hidden.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }

        public XNScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        /// <summary>
        /// Set once the screen transitions off to be removed.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        /// <summary>
        /// Whether the screen has focus and is transitioning on or active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == XNScreenState.TransitionOn || screenState == XNScreenState.Active);
            }
        }

        #endregion

        #region Initialization

        public virtual void Initialise() { }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transitions. Screens covered by another transition off; an exiting screen
        /// is removed once it has.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                screenState = XNScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    screenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                    screenState = XNScreenState.TransitionOff;
                else
                    screenState = XNScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                    screenState = XNScreenState.TransitionOn;
                else
                    screenState = XNScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position; false once it has reached its end.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput(XNInput input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        /// <summary>
        /// Transitions the screen off and then removes it, at once when its off time is zero.
        /// </summary>
        public void ExitScreen()
        {
            isExiting = true;

            if (transitionOffTime == TimeSpan.Zero)
                screenManager.RemoveScreen(this);
        }
    }
}

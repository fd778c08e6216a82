using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XNVision
{
    /// <summary>
    /// The state of the four gamepads this frame and the last, with the menu and game checks
    /// built on them.
    /// </summary>
    public class XNInput
    {
        private const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        /// <summary>
        /// When each pad's rumble is to stop.
        /// </summary>
        private static readonly TimeSpan?[] rumbleUntil = new TimeSpan?[MaxInputs];
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Reads every pad, keeping last frame's states.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Remembers that a pad was connected, so that its loss can be noticed.
                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;

                if (rumbleUntil[i] != null && clock.Elapsed >= rumbleUntil[i].Value)
                    StopRumble((PlayerIndex)i);
            }
        }

        /// <summary>
        /// Whether the button went down this frame, on the controlling pad or on any pad when
        /// controllingPlayer is null; playerIndex gives the pad that pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// A or Start.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// B or Back.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Up on the D-pad or the left stick.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Down on the D-pad or the left stick.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Start or Back.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Vibrates a pad at the given strength for the given time.
        /// </summary>
        public static void Rumble(PlayerIndex playerIndex, TimeSpan duration, float amount)
        {
            GamePad.SetVibration(playerIndex, amount, amount);
            rumbleUntil[(int)playerIndex] = clock.Elapsed + duration;
        }

        /// <summary>
        /// Stops one pad's rumble, or every pad's when playerIndex is null.
        /// </summary>
        public static void StopRumble(PlayerIndex? playerIndex = null)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (playerIndex == null || (int)playerIndex.Value == i)
                {
                    GamePad.SetVibration((PlayerIndex)i, 0, 0);
                    rumbleUntil[i] = null;
                }
            }
        }
    }
}

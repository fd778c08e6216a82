// Stand-in for the Xbox controller (a device these machines lack): the pads XNInput reads.
// A connected pad passes straight through to MonoGame. Until a pad has been connected on player
// one, that pad is built from the keyboard (from then on its real state, disconnected included):
// arrows are the D-pad and left stick, A B X Y those buttons, Enter Start, Escape Back, Space the
// right trigger, Left Shift the left trigger.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XNVision
{
    internal static class GamePad
    {
        private static bool padSeen;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (playerIndex == PlayerIndex.One && state.IsConnected)
                padSeen = true;
            if (padSeen || playerIndex != PlayerIndex.One)
                return state;

            KeyboardState keys = Keyboard.GetState();
            Buttons buttons = 0;
            if (keys.IsKeyDown(Keys.A)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;

            ButtonState up = keys.IsKeyDown(Keys.Up) ? ButtonState.Pressed : ButtonState.Released;
            ButtonState down = keys.IsKeyDown(Keys.Down) ? ButtonState.Pressed : ButtonState.Released;
            ButtonState left = keys.IsKeyDown(Keys.Left) ? ButtonState.Pressed : ButtonState.Released;
            ButtonState right = keys.IsKeyDown(Keys.Right) ? ButtonState.Pressed : ButtonState.Released;
            Vector2 stick = new Vector2((right == ButtonState.Pressed ? 1 : 0) - (left == ButtonState.Pressed ? 1 : 0),
                (up == ButtonState.Pressed ? 1 : 0) - (down == ButtonState.Pressed ? 1 : 0));

            return new GamePadState(
                new GamePadThumbSticks(stick, Vector2.Zero),
                new GamePadTriggers(keys.IsKeyDown(Keys.LeftShift) ? 1 : 0, keys.IsKeyDown(Keys.Space) ? 1 : 0),
                new GamePadButtons(buttons),
                new GamePadDPad(up, down, left, right));
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Microsoft.Xna.Framework.Input.GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
        }
    }
}

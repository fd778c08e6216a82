/*
 * Four screen states; TransitionOn is first, so it is the enum's default value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XNVision
{
    public enum XNScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

}

/*
 * Text alignment choices; Left, as the first member, is zero and thus the default value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XNVision
{
    public enum XNTextAlignment
    {
        Left,
        Centered,
        Right
    }
}

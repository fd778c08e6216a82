/*
 * Collision kinds; None, the first member, is the enum's default value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
namespace XNVision
{
    public enum SpriteCollision
    {
        None,
        Passable,
        Impassable,
        Platform,
        LevelEdge,
    }
}

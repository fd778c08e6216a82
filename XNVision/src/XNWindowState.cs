/*
 * Window states; Starting is first, so an unassigned field of this type reads as Starting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XNVision
{
    public enum XNWindowState
    {
        Starting,
        Active,
        Ending,
        Inactive
    }
}

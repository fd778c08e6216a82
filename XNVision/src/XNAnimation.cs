using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    public enum XNAnimationDirection
    {
        RIGHT,
        DOWN,
    }

    public enum XNAnimationState
    {
        Stopped,
        Paused,
        Playing
    }

    /// <summary>
    /// Describes one strip of equally sized frames in a sprite sheet, laid out across or down the
    /// texture.
    /// </summary>
    public class XNAnimation
    {

        // Animation name
        private string name;

        // Animation dimensions
        private Vector2 frameSize;
        private Rectangle frameRect;

        // Animation origin
        private Vector2 origin;

        // Texture
        private Texture2D texture;

        // Drawing related members
        private float frameTime;
        private XNAnimationDirection direction;
        private bool isLooping;

        // Empty constructor
        public XNAnimation()
        {

        }

        // Constructor
        public XNAnimation(Texture2D texture, Vector2 frameSize, string name,
            float frameTime, XNAnimationDirection direction, bool isLooping)
        {
            Initialise(texture, frameSize, name, frameTime, direction, isLooping);
        }

        // Initializer
        public void Initialise(Texture2D texture, Vector2 frameSize, string name, float frameTime,
            XNAnimationDirection direction, bool isLooping)
        {
            this.texture = texture;
            this.frameSize = frameSize;
            this.name = name;
            this.frameTime = frameTime;
            this.direction = direction;
            this.isLooping = isLooping;

            // The frame size is truncated to whole pixels for the source rectangle.
            frameRect = new Rectangle(0, 0, (int)frameSize.X, (int)frameSize.Y);

            // The origin is the frame centre, e.g. a 64x32 frame gives (32,16).
            origin = frameSize / 2f;
        }


        // Read only property for the animation's name
        public string Name
        { get { return name; } }

        // Read/write property for the animation's frame size
        public Vector2 FrameSize
        {
            get { return frameSize; }
            // Setting FrameSize leaves FrameRect and FrameOrigin unchanged.
            set { frameSize = value; }
        }

        // Read/write property for the animation's frame rect
        public Rectangle FrameRect
        {
            get { return frameRect; }
            set
            {
                frameRect = value;
                // Integer division truncates odd sizes, so a width of 33 gives an origin X of 16.
                origin = new Vector2(
                    FrameRect.Width / 2,
                    FrameRect.Height / 2);
            }
        }

        // Read only property for the animation's texture
        public Texture2D Texture
        {
            get { return texture; }
        }

        // Read/write property for the animation's frame time 
        public float FrameTime
        {
            get { return frameTime; }
            set { frameTime = value; }
        }

        // Read only property for the animation's direction
        public XNAnimationDirection FrameDirection
        {
            get { return direction; }
        }

        // Read only property for the animation's loop flag
        public bool IsLooping
        { get { return isLooping; } }

        // Read only property for the number of frames
        public int FrameCount
        {
            get
            {
                // Integer division drops any partial trailing frame, e.g. a 200 pixel wide texture
                // with 64 pixel frames gives 3 frames. A zero frame size throws
                // DivideByZeroException.
                if (direction == XNAnimationDirection.RIGHT)
                {
                    return Texture.Width / (int)frameSize.X;
                }
                // (direction == XNAnimationDirection.DOWN)
                return Texture.Height / (int)frameSize.Y;
            }
        }

        // Read/write property for the origin
        public Vector2 FrameOrigin
        {
            get { return origin; }
            set { origin = value; }
        }
    }
}

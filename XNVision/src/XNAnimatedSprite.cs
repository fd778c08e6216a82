using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNVision
{
    /// <summary>
    /// Which animation is playing and which of its frames is shown.
    /// </summary>
    public class XNAnimationController
    {
        public XNAnimation Animation { get; internal set; }

        public int FrameIndex { get; internal set; }

        internal XNAnimationState State { get; set; }

        /// <summary>
        /// Seconds the current frame has been shown.
        /// </summary>
        internal float time;
    }

    /// <summary>
    /// A sprite that plays strips of frames from its animations.
    /// </summary>
    public class XNAnimatedSprite : XNSprite
    {
        private readonly List<XNAnimation> animations = new List<XNAnimation>();
        private readonly XNAnimationController animationController = new XNAnimationController();

        public void AddAnimation(XNAnimation animation)
        {
            animations.Add(animation);
        }

        /// <summary>
        /// Shows the first frame of the animation at that index, stopped.
        /// </summary>
        public void SetAnimation(int index)
        {
            animationController.Animation = animations[index];
            animationController.FrameIndex = 0;
            animationController.time = 0;
            animationController.State = XNAnimationState.Stopped;
            Texture = animationController.Animation.Texture;
        }

        public void Play()
        {
            Play(false);
        }

        /// <summary>
        /// Plays the current animation, from its first frame when restart is set.
        /// </summary>
        public void Play(bool restart)
        {
            if (restart)
            {
                animationController.FrameIndex = 0;
                animationController.time = 0;
            }
            animationController.State = XNAnimationState.Playing;
        }

        /// <summary>
        /// Advances the frame every FrameTime seconds, looping or holding the last frame, and
        /// draws it inside the caller's open batch.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            XNAnimation animation = animationController.Animation;
            if (animation == null || animation.Texture == null)
                return;

            if (animationController.State == XNAnimationState.Playing && animation.FrameTime > 0)
            {
                animationController.time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                while (animationController.time >= animation.FrameTime)
                {
                    animationController.time -= animation.FrameTime;
                    if (animationController.FrameIndex < animation.FrameCount - 1)
                        animationController.FrameIndex++;
                    else if (animation.IsLooping)
                        animationController.FrameIndex = 0;
                }
            }

            Rectangle source = animation.FrameRect;
            if (animation.FrameDirection == XNAnimationDirection.RIGHT)
                source.X += animationController.FrameIndex * (int)animation.FrameSize.X;
            else
                source.Y += animationController.FrameIndex * (int)animation.FrameSize.Y;

            spriteBatch.Draw(animation.Texture, Position, source, Colour, Rotation, Origin, Scale, Effect, 0);
        }

        protected override Vector2 DefaultOrigin
        {
            get { return animationController.Animation == null ? base.DefaultOrigin : animationController.Animation.FrameOrigin; }
        }

        protected override Vector2 FrameSize
        {
            get
            {
                XNAnimation animation = animationController.Animation;
                return animation == null ? base.FrameSize : new Vector2(animation.FrameRect.Width, animation.FrameRect.Height);
            }
        }

        public List<XNAnimation> Animations
        {
            get { return animations; }
        }

        public XNAnimation CurrentAnimation
        {
            get { return animationController.Animation; }
        }

        public XNAnimationController AnimationController
        {
            get { return animationController; }
        }
    }
}

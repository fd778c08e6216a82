namespace PyroManic
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Draws a Shockwave Effect.
    /// </summary>
    internal class ShockwaveEffect
    {
        /// <summary>
        /// The device for the game.
        /// </summary>
        private GraphicsDevice graphics;

        /// <summary>
        /// The content manager for the game.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// Shader effect.
        /// </summary>
        private Effect shockwaveEffect;

        /// <summary>
        /// 2D texture buffer.
        /// </summary>
        private RenderTarget2D displacementBuffer;

        /// <summary>
        /// 2D texture buffer.
        /// </summary>
        private Texture2D displacementTexture;

        /// <summary>
        /// List of shockwaves.
        /// </summary>
        private LinkedList<ShockwaveInstance> shockwaves;

        /// <summary>
        /// Max strength of shockwaves.
        /// </summary>
        private float maxStrength = 1.0f;

        /// <summary>
        /// Animation speed.
        /// </summary>
        private float animSpeed = 0.2f;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShockwaveEffect"/> class.
        /// </summary>
        /// <param name="graphics">Device to use.</param>
        /// <param name="content">Content to use.</param>
        public ShockwaveEffect(GraphicsDevice graphics, ContentManager content)
        {
            this.graphics = graphics;
            this.content = content;
            this.shockwaves = new LinkedList<ShockwaveInstance>();
            this.LoadContent();
        }

        /// <summary>
        /// Loads all content.
        /// </summary>
        private void LoadContent()
        {
            this.shockwaveEffect = content.Load<Effect>("Shaders/Shockwave");
            // The displacement map is rendered at a quarter of the back buffer size in each
            // dimension. For example, 1280x720 gives 320x180.
            this.displacementBuffer = new RenderTarget2D(
                graphics,
                graphics.PresentationParameters.BackBufferWidth / 4,
                graphics.PresentationParameters.BackBufferHeight / 4,
                false,
                SurfaceFormat.Vector2,
                DepthFormat.None,
                0,
                RenderTargetUsage.PreserveContents);
        }

        /// <summary>
        /// Adds a new shockwave to the effect.
        /// </summary>
        /// <param name="position">Position to center shockwave.</param>
        public void Add(Vector2 position)
        {
            // The centre is stored as a fraction of the viewport, between 0 and 1 when the point
            // is on screen, to match the shader's texture coordinates.
            Vector2 center = new Vector2(position.X / graphics.Viewport.Width, position.Y / graphics.Viewport.Height);
            ShockwaveInstance instance = new ShockwaveInstance(center, this.maxStrength);
            this.shockwaves.AddLast(instance);
        }

        /// <summary>
        /// Updates the effect.
        /// </summary>
        /// <param name="gameTime">Game time reference.</param>
        public void Update(GameTime gameTime)
        {
            float timeStep = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Increment speed so the shockwave grows a bit faster.
            timeStep *= 1.2f;

            LinkedListNode<ShockwaveInstance> next;
            // The next node is saved before any removal, so the walk can carry on after the
            // current node is unlinked.
            for (LinkedListNode<ShockwaveInstance> node = this.shockwaves.First; node != null; node = next)
            {
                next = node.Next;
                ShockwaveInstance wave = node.Value;
                wave.TimeElapse += timeStep * this.animSpeed;
                // The width eases 10 percent of the way toward 0.25 on every update, whatever the
                // frame time, and never goes past it.
                wave.WidthGrowth += ((0.25f - wave.WidthGrowth) * 0.1f);
                wave.WidthGrowth = MathHelper.Clamp(wave.WidthGrowth, 0, 0.25f);
                // The strength falls at 7 times the scaled time step. At the default speed of 0.2,
                // a wave of strength 1 lasts about 0.6 seconds.
                wave.Strength -= (timeStep * 7.0f) * this.animSpeed;
                if (wave.Strength < 0)
                {
                    node.List.Remove(node);
                    continue;
                }
                else
                {
                    wave.Strength = MathHelper.Clamp(wave.Strength, 0.0f, this.maxStrength);
                }

                // ShockwaveInstance is a struct, so the changed copy has to be written back into
                // the node.
                node.Value = wave;
            }
        }

        /// <summary>
        /// Draws shockwaves to a texture. Use as texture.
        /// </summary>
        /// <param name="textureToWarp">Texture to apply the effect to.</param>
        /// <param name="batch">Graphics to use.</param>
        public void Draw(Texture2D textureToWarp, SpriteBatch batch)
        {
            // The displacement map must be built before the back buffer is cleared, because it is
            // drawn through its own render target.
            this.RenderDisplacement(batch);

            // This clear works only if the render target active at this point is the one that will
            // receive the final image.
            this.graphics.Clear(Color.Black);

            this.shockwaveEffect.CurrentTechnique = this.shockwaveEffect.Techniques["WarpRender"];
            this.shockwaveEffect.Parameters["warpMap"].SetValue(this.displacementTexture);

            // Blending is turned off, so the warped texture replaces what is underneath instead of
            // blending with it.
            batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, this.shockwaveEffect);
            batch.Draw(textureToWarp, new Rectangle(0, 0, this.graphics.PresentationParameters.BackBufferWidth, this.graphics.PresentationParameters.BackBufferHeight), Color.White);

            batch.End();
        }

        /// <summary>
        /// Renders the effect to a texture.
        /// </summary>
        /// <param name="batch">Graphics to use.</param>
        private void RenderDisplacement(SpriteBatch batch)
        {
            this.graphics.SetRenderTarget(this.displacementBuffer);
            // The map is cleared to black first, which stands for no displacement wherever no wave
            // has been drawn.
            this.graphics.Clear(Color.Black);
            this.graphics.SetRenderTarget(null);

            this.displacementTexture = this.displacementBuffer;

            foreach (ShockwaveInstance wave in this.shockwaves)
            {
                // Each wave reads the previous map and draws into the same buffer, so every wave
                // adds its distortion to the waves already drawn.
                this.graphics.SetRenderTarget(this.displacementBuffer);

                this.shockwaveEffect.CurrentTechnique = this.shockwaveEffect.Techniques["WarpBuffer"];
                this.shockwaveEffect.Parameters["growth"].SetValue(wave.WidthGrowth);
                this.shockwaveEffect.Parameters["mag"].SetValue(wave.Strength);
                this.shockwaveEffect.Parameters["center"].SetValue(wave.Center);
                this.shockwaveEffect.Parameters["warpMap"].SetValue(this.displacementTexture);

                batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, this.shockwaveEffect);
                batch.Draw(this.displacementTexture, Vector2.Zero, Color.White);

                batch.End();

                this.graphics.SetRenderTarget(null);
                // The texture is fetched again after each wave so that the next pass, and then
                // Draw, sees the updated map.
                this.displacementTexture = this.displacementBuffer;
            }
        }

        /// <summary>
        /// Gets and sets the maximum strength of shockwaves.
        /// </summary>
        public float MaxStrength
        {
            get
            {
                return this.maxStrength;
            }

            set
            {
                this.maxStrength = value;
            }
        }

        /// <summary>
        /// Gets and sets the animation speed.
        /// </summary>
        public float AnimationSpeed
        {
            get
            {
                return this.animSpeed;
            }

            set
            {
                this.animSpeed = value;
            }
        }

        /// <summary>
        /// Shorthand for shockwaves.
        /// </summary>
        private struct ShockwaveInstance
        {
            /// <summary>
            /// Elapsed time.
            /// </summary>
            public float TimeElapse;

            /// <summary>
            /// Width growth.
            /// </summary>
            public float WidthGrowth;

            /// <summary>
            /// Strength.
            /// </summary>
            public float Strength;

            /// <summary>
            /// Center of shockwave.
            /// </summary>
            public Vector2 Center;

            /// <summary>
            /// Initializes a new instance of the <see cref="ShockwaveInstance"/> struct.
            /// </summary>
            /// <param name="center">Center position.</param>
            /// <param name="strength">Shockwave strength.</param>
            public ShockwaveInstance(Vector2 center, float strength)
            {
                this.Center = center;
                this.TimeElapse = 0.0f;
                this.WidthGrowth = 0;
                this.Strength = strength;
            }
        }
    }
}

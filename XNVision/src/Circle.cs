/*
 * Circle given by a center and radius, tested for overlap against axis-aligned rectangles.
 */
using Microsoft.Xna.Framework;

namespace XNVision
{
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            this.Center = position;
            this.Radius = radius;
        }

        public bool Intersects(Rectangle rectangle)
        {
            // Clamping each axis gives the rectangle point nearest the center; a center inside the
            // rectangle yields itself.
            Vector2 closestPoint = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right), MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));
            Vector2 offset = Center - closestPoint;
            float distanceSquared = offset.LengthSquared();
            // Strict comparison, so a circle merely touching an edge does not intersect.
            return distanceSquared < Radius * Radius;
        }
    }
}

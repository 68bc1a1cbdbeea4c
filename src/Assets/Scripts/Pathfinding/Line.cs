using UnityEngine;

namespace AStar
{
    public struct Line
    {
        // A point on the line
        float pointX;
        float pointY;

        // Unit direction the path crosses the line in, zero when the path doesn't move here
        float dirX;
        float dirY;

        // Vector2s here are on the x,z plane (y is world z)
        public Line(Vector2 pointOnLine, Vector2 crossingDirection)
        {
            pointX = pointOnLine.x;
            pointY = pointOnLine.y;

            float length = (float)System.Math.Sqrt(crossingDirection.x * crossingDirection.x + crossingDirection.y * crossingDirection.y);

            dirX = length > 0 ? crossingDirection.x / length : 0;
            dirY = length > 0 ? crossingDirection.y / length : 0;
        }

        /// <summary>
        /// Is the point past the line (on the side the path goes on to)
        /// </summary>
        public bool hasCrossed(Vector2 point)
        {
            return SideDistance(point) > 0;
        }

        /// <summary>
        /// How far the point is from the line
        /// </summary>
        public float DstFromPoint(Vector2 point)
        {
            return System.Math.Abs(SideDistance(point));
        }

        // Distance from the line along the crossing direction, positive once crossed
        float SideDistance(Vector2 point)
        {
            return (point.x - pointX) * dirX + (point.y - pointY) * dirY;
        }
    }
}

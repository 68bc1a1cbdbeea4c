using UnityEngine;

namespace AStar
{
    public class Path
    {
        public readonly Vector3[] lookPoints;
        public readonly Line[] turnBoundaries;
        public readonly int finishIndex;

        /// <param name="waypoints">Points from the pathfinding, in order</param>
        /// <param name="start">Where the AI comes from</param>
        /// <param name="turnDst">How far before a waypoint the AI starts turning to the next one</param>
        /// <param name="stoppingDst">How far before the end the path counts as finished (-1 = at the end)</param>
        public Path(Vector3[] waypoints, Vector3 start, float turnDst, float stoppingDst)
        {
            lookPoints = waypoints;
            turnBoundaries = new Line[lookPoints.Length];
            finishIndex = turnBoundaries.Length - 1;

            float previousX = start.x;
            float previousZ = start.z;

            for (int i = 0; i < lookPoints.Length; i++)
            {
                float dirX = lookPoints[i].x - previousX;
                float dirZ = lookPoints[i].z - previousZ;
                float length = (float)System.Math.Sqrt(dirX * dirX + dirZ * dirZ);

                // Pull the boundary back towards where we come from, never past it
                float backOff = i == finishIndex ? System.Math.Max(stoppingDst, 0) : turnDst;
                backOff = length > 0 ? System.Math.Min(backOff, length) / length : 0;

                Vector2 boundaryPoint = new Vector2(lookPoints[i].x - dirX * backOff, lookPoints[i].z - dirZ * backOff);
                turnBoundaries[i] = new Line(boundaryPoint, new Vector2(dirX, dirZ));

                previousX = lookPoints[i].x;
                previousZ = lookPoints[i].z;
            }
        }

        public void DrawWithGizmos()
        {
            Gizmos.color = Color.black;

            for (int i = 0; i < lookPoints.Length; i++)
            {
                Gizmos.DrawCube(lookPoints[i], Vector3.one * 0.25f);

                if (i > 0)
                    Gizmos.DrawLine(lookPoints[i - 1], lookPoints[i]);
            }
        }
    }
}

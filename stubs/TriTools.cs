// Plain stand-in for TriTools' TriToolHub, so the game's scripts can run without it.
using UnityEngine;

namespace TriTools
{
    public static class TriToolHub
    {
        // The plane a vector is built on (the game uses the ground's)
        public enum AxisPlane
        {
            XZ
        }

        // A vector on the ground plane (XZ, the only one) from two amounts along relativeTo's own axes laid
        // flat on it: a along its right, b along its heading (where its forward and up point, flattened),
        // times c. GameController turns a drag on screen into a move of the camera over the ground with it.
        public static void CreateVector3(float a, float b, float c, AxisPlane plane, GameObject relativeTo, out Vector3 result)
        {
            Transform t = relativeTo.transform;
            Vector3 right = Flat(t.rotation * Vector3.right);
            Vector3 heading = Flat(t.forward) + Flat(t.up);
            result = (right.normalized * a + heading.normalized * b) * c;
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }
    }
}

/*
 * Small extension helpers: a reference search in a Transform array, the component sum of a
 * Vector3, and a test for whether a world point falls inside a camera's view.
 */
using UnityEngine;

namespace ProGrids
{
    public static class PGExtensions
    {
        public static bool Contains(this Transform[] t_arr, Transform t)
        {
            // Compares with Transform equality in a linear scan; an empty array returns false.
            for (int i = 0; i < t_arr.Length; i++)
            {
                if (t_arr[i] == t) { return true; }
            }
            return false;
        }
        public static float Sum(this Vector3 v) { return v[0] + v[1] + v[2]; }
        public static bool InFrustum(this Camera cam, Vector3 point)
        {
            //http://gamedev.stackexchange.com/questions/116743/how-can-i-tell-if-a-point-is-in-a-cameras-frustum
            //points outside the frustum have a "z" less than the cam near clipping plane
            var screenSpacePoint = cam.WorldToViewportPoint(point);
            // Both viewport bounds are inclusive, so a point exactly on the view edge counts as
            // inside.
            return screenSpacePoint.x >= 0 && screenSpacePoint.x <= 1 && screenSpacePoint.y >= 0 && screenSpacePoint.y <= 1 && screenSpacePoint.z >= 0;
        }
    }
}

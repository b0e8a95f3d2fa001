using UnityEngine;

namespace PRIVIVEX
{
    /// <summary>
    /// A line for the developer to see in the scene view, such as the stored location's mark on the Earth.
    /// </summary>
    public static class DebugLine
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, float width)
        {
            Debug.DrawLine(start, end, color, duration);
        }
    }
}

using System;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Two-finger gestures of the current frame, as BaseViewCamera reads them after calling
    /// Calculate: how much the fingers moved apart (pinch) and how far the line between them
    /// turned, in degrees.
    /// </summary>
    public static class DetectTouchMovement
    {
        /// <summary>
        /// Pixels the fingers moved apart this frame; negative when they pinch together.
        /// </summary>
        public static float pinchDistanceDelta;

        /// <summary>
        /// Degrees the line between the fingers turned this frame, counter-clockwise positive,
        /// within -180 to 180.
        /// </summary>
        public static float turnAngleDelta;

        /// <summary>
        /// Compares the two first touches with where they were a frame ago (position minus
        /// deltaPosition). With fewer than two touches both values are 0.
        /// </summary>
        public static void Calculate()
        {
            pinchDistanceDelta = 0f;
            turnAngleDelta = 0f;

            if (Input.touchCount < 2)
            {
                return;
            }

            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);
            if (first.phase != TouchPhase.Moved && second.phase != TouchPhase.Moved)
            {
                return;
            }

            Vector2 firstBefore = first.position - first.deltaPosition;
            Vector2 secondBefore = second.position - second.deltaPosition;

            pinchDistanceDelta = Vector2.Distance(first.position, second.position) - Vector2.Distance(firstBefore, secondBefore);

            float angleNow = Angle(first.position, second.position);
            float angleBefore = Angle(firstBefore, secondBefore);
            // Wrapped so that crossing the -180/180 seam reads as a small turn: 179 to -179 is 2.
            float turn = (angleNow - angleBefore) % 360f;
            turnAngleDelta = turn > 180f ? turn - 360f : turn < -180f ? turn + 360f : turn;
        }

        private static float Angle(Vector2 from, Vector2 to)
        {
            return (float)(Math.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg);
        }
    }
}

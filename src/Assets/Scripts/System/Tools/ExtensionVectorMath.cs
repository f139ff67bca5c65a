/*
 * Vector helpers for 2D UI: the angle in degrees from one point to another, and a screen point
 * shifted so the screen centre is the origin.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class ExtensionVectorMath
    {

        public float GetLineDirection(Vector2 startPosition, Vector2 targetPosition)
        {
            var pos = startPosition;
            var target = targetPosition;
            // posXY shares pos.y, so c is 0 and the ratio below reduces to a / b: from (0,0) to
            // (1,1) it is -1, giving 45. Results aren't wrapped: (1,-1) gives -45 and (-1,1) gives
            // -225.
            var posXY = new Vector2(target.x, pos.y);

            float a = 0, b = 0, c = 0, d = 0;
            float diffRotation = 0;
            a = pos.y - target.y;
            b = target.x - pos.x;
            c = pos.y - posXY.y;
            d = posXY.x - pos.x;

            // Axis-aligned lines are handled apart: a vertical one zeroes b * d in the division,
            // and atan alone can't tell left from right.
            if (Math.Abs(pos.y - target.y) < Mathf.Epsilon)
            {
                diffRotation = pos.x > target.x ? 180 : 0;
            }
            else
            {
                if (Math.Abs(pos.x - target.x) < Mathf.Epsilon)
                {
                    diffRotation = pos.y > target.y ? 270 : 90;
                }
                else
                {
                    diffRotation = -Mathf.Atan((a * d - c * b) / (a * c + b * d)) * Mathf.Rad2Deg;

                    if ((pos.y > target.y) && (pos.x > target.x)) diffRotation = diffRotation + 180;
                    if ((pos.x > target.x) && (pos.y < target.y)) diffRotation = diffRotation - 180;
                }
            }
            return diffRotation;
        }


        public Vector2 ScreenToCanvasPoint(Vector2 value)
        {
            // Integer halves: a width of 1081 subtracts 540.
            return new Vector2(value.x - Screen.width / 2, value.y - Screen.height / 2);
        }
    }
}

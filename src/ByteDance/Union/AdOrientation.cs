/*
 * Defines the two ad orientations and an extension that converts each to the integer the Android
 * side expects, 1 for Vertical and 2 for Horizontal; any other value, such as a cast int, throws
 * NotSupportedException.
 */
using System;

namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical,
        Horizontal,
    }

    internal static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical:
                    return 1;
                case AdOrientation.Horizontal:
                    return 2;
                default:
                    throw new NotSupportedException($"Unknown AdOrientation:{orientation}");
            }
        }
    }
}

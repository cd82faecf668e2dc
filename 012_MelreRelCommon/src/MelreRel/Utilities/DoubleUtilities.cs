namespace MelreRel.Utilities
{
    /// <summary>
    /// Helpers for double values.
    /// </summary>
    public static class DoubleUtilities
    {
        /// <summary>
        /// The value at <paramref name="x"/> on the straight line through (x1, y1) and (x2, y2);
        /// y1 when the two points have the same x.
        /// </summary>
        public static double InterpolateLinear(double x1, double y1, double x2, double y2, double x)
        {
            if (x2 == x1)
            {
                return y1;
            }

            return y1 + (y2 - y1) * (x - x1) / (x2 - x1);
        }
    }
}

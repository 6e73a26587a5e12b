using System;
using System.Windows;

namespace OBDAVIO
{
    /// <summary>
    /// Computes cubic Bezier control points for a smooth curve through the knots. Interior knots
    /// share a tangent and curvature, and the curvature at both ends is zero.
    /// </summary>
    public static class BezierSpline
    {
        /// <summary>
        /// Get open-ended Bezier Spline Control Points.
        /// </summary>
        /// <param name="knots">Input array of knot points</param>
        /// <param name="firstControlPoints">Output array of first control points associated w/ knot points</param>
        /// <param name="secondControlPoints">Output array of second control points associuated w/ knot points</param>
        public static void GetCurveControlPoints(Point[] knots, out Point[] firstControlPoints, out Point[] secondControlPoints)
        {
            if (knots == null)
                throw new ArgumentNullException("knots");

            // n is the number of segments. Each output array holds one entry per segment.
            int n = knots.Length - 1;
            if (n < 1)
                throw new ArgumentException("At least two knot points required", "knots");

            // A single segment has nothing to solve for. The control points sit at one third and
            // two thirds of the chord, so knots (0,0),(3,0) give (1,0) and (2,0).
            if (n == 1)
            {
                // Special case: Bezier curve should be a straight line.
                firstControlPoints = new Point[1];

                // 3P1 = 2P0 + P3
                firstControlPoints[0].X = (2 * knots[0].X + knots[1].X) / (double)3;
                firstControlPoints[0].Y = (2 * knots[0].Y + knots[1].Y) / (double)3;

                secondControlPoints = new Point[1];

                // P2 = 2P1 – P0
                secondControlPoints[0].X = 2 * firstControlPoints[0].X - knots[0].X;
                // 2P1 - P0 works out to (P0 + 2*P3)/3.
                secondControlPoints[0].Y = 2 * firstControlPoints[0].Y - knots[0].Y;

                return;
            }

            // Calculate first Bezier control points
            // Right hand side vector
            double[] rhs = new double[n];

            // Set right hand side X values
            for (int i = 1; i < n - 1; i++) rhs[i] = 4 * knots[i].X + 2 * knots[i + 1].X;
            // The ends are set after the loop because the loop only covers rows 1..n-2. When n is
            // 2 the loop is empty.
            rhs[0] = knots[0].X + 2 * knots[1].X;
            // Halved to match the 3.5 last diagonal used in GetFirstControlPoints.
            rhs[n - 1] = (8 * knots[n - 1].X + knots[n].X) / 2.0;
            // Get first control points X-values
            double[] x = GetFirstControlPoints(rhs);

            // Set right hand side Y values
            for (int i = 1; i < n - 1; i++) rhs[i] = 4 * knots[i].Y + 2 * knots[i + 1].Y;
            // rhs can be reused because x holds a separate array and the solver does not write to
            // rhs.
            rhs[0] = knots[0].Y + 2 * knots[1].Y;
            rhs[n - 1] = (8 * knots[n - 1].Y + knots[n].Y) / 2.0;
            // Get first control points Y-values
            var y = GetFirstControlPoints(rhs);

            // Fill output arrays.
            firstControlPoints = new Point[n];
            secondControlPoints = new Point[n];
            // The second control point of an interior segment mirrors the next first control point
            // through their shared knot. The last one is the midpoint of the end knot and the last
            // first control point.
            for (int i = 0; i < n; i++)
            {
                // First control point
                firstControlPoints[i] = new Point(x[i], y[i]);

                // Second control point
                if (i < n - 1)
                    secondControlPoints[i] = new Point(2 * knots[i + 1].X - x[i + 1], 2 * knots[i + 1].Y - y[i + 1]);
                else
                    secondControlPoints[i] = new Point((knots[n].X + x[n - 1]) / 2, (knots[n].Y + y[n - 1]) / 2);
            }
        }

        /// <summary>
        /// Solves the tridiagonal system with ones off the diagonal and diagonals 2, 4, ..., 4,
        /// 3.5. These must match the right-hand sides built by the caller. Needs at least one row.
        /// </summary>
        private static double[] GetFirstControlPoints(double[] rhs)
        {
            int n = rhs.Length;
            double[] x = new double[n]; // Solution vector.
            double[] tmp = new double[n]; // Temp workspace.

            double b = 2.0;
            x[0] = rhs[0] / b;
            for (int i = 1; i < n; i++) // Decomposition and forward substitution.
            {
                tmp[i] = 1 / b;
                // tmp keeps each elimination factor for the back substitution below.
                b = (i < n - 1 ? 4.0 : 3.5) - tmp[i];
                x[i] = (rhs[i] - x[i - 1]) / b;
            }
            for (int i = 1; i < n; i++)
                x[n - i - 1] -= tmp[n - i] * x[n - i]; // Backsubstitution.

            return x;
        }
    }
}

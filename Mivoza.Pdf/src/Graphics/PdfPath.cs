/*
 * Builds a PDF path by writing move, line, curve and close operators into a block stream through
 * PdfContentStreamWriter. Alongside the operators it tracks the current point, the last reflected
 * control point and a running bounding box. Relative and smooth variants resolve their arguments
 * against the current point and ctrlPoint and then delegate to the absolute methods, so calls must
 * come in drawing order.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPath
    {
        #region Private fields

        private double minX;
        private double minY;
        private double maxX;
        private double maxY;

        private PdfBlockStream PathData;
        private PdfPoint point;
        /// <summary>
        /// Holds the reflection of the last curve's control point through its end point, used as
        /// the implied control of a following smooth curve. It is null after moves and lines, so a
        /// smooth curve then falls back to the current point.
        /// </summary>
        private PdfPoint ctrlPoint;

        #endregion

        #region Constructor

        public PdfPath()
        {
            PathData = new PdfBlockStream();
            point = new PdfPoint();
            ctrlPoint = null;
            // Starting at the opposite extremes lets the first point passed to UpdateBounds
            // replace both the minimum and the maximum on each axis.
            minX = minY = double.MaxValue;
            maxX = maxY = double.MinValue;
        }

        #endregion
        #region Internal properties

        internal PdfBlockStream PathStream
        {
            get
            {
                return PathData;
            }
        }
        /// <summary>
        /// Returns the same instance that the path methods update in place, so a caller holding it
        /// sees later moves.
        /// </summary>
        internal PdfPoint CurrentPoint
        {
            get
            {
                return point;
            }
        }
        /// <summary>
        /// Width and height are the spans between the extremes seen so far. Curve control points
        /// are included, so the box encloses the curve but can be larger than it.
        /// </summary>
        internal PdfVisualRectangle Bounds
        {
            get
            {
                return new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Widens the box on each axis independently; e.g. after (2,5) and (7,1) it spans x 2..7
        /// and y 1..5.
        /// </summary>
        private void UpdateBounds(double x, double y)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y > maxY)
            {
                maxY = y;
            }
        }

        #endregion

        #region Public methods

        public void StartSubpath(double x, double y)
        {
            point.X = x;
            point.Y = y;
            PdfContentStreamWriter.MoveTo(PathData, x, y);
            ctrlPoint = null;
            UpdateBounds(x, y);
        }

        /// <summary>
        /// Offsets are added to the current point in place; e.g. current (10,10) with delta (5,-2)
        /// moves to (15,8).
        /// </summary>
        internal void StartSubpathRelative(double deltaX, double deltaY)
        {
            point.X += deltaX;
            point.Y += deltaY;
            PdfContentStreamWriter.MoveTo(PathData, point.X, point.Y);
            ctrlPoint = null;
            UpdateBounds(point.X, point.Y);
        }

        public void AddLineTo(double x, double y)
        {
            point.X = x;
            point.Y = y;
            PdfContentStreamWriter.LineTo(PathData, x, y);
            ctrlPoint = null;
            UpdateBounds(point.X, point.Y);
        }


        internal void AddLineToRelative(double deltaX, double deltaY)
        {
            point.X += deltaX;
            point.Y += deltaY;
            PdfContentStreamWriter.LineTo(PathData, point.X, point.Y);
            ctrlPoint = null;
            UpdateBounds(point.X, point.Y);
        }

        public void AddPolyLineTo(PdfPoint[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points", "points cannot be null.");
            }

            for (int i = 0; i < points.Length; i++)
            {
                PdfContentStreamWriter.LineTo(PathData, points[i].X, points[i].Y);
                UpdateBounds(points[i].X, points[i].Y);
            }

            point.X = points[points.Length - 1].X;
            point.Y = points[points.Length - 1].Y;
            ctrlPoint = null;
        }

        /// <summary>
        /// Starts a new subpath at the first point, draws lines through the rest and closes back to
        /// the start. The current point is left at the last vertex, not the start.
        /// </summary>
        public void AddPolygon(PdfPoint[] points)
        {
            if (points == null || points.Length == 0)
            {
                throw new ArgumentNullException("points", "points cannot be null or empty.");
            }
            // The first point starts the subpath.
            PdfContentStreamWriter.MoveTo(PathData, points[0].X, points[0].Y);
            UpdateBounds(points[0].X, points[0].Y);
            for (int i = 1; i < points.Length; i++)
            {
                PdfContentStreamWriter.LineTo(PathData, points[i].X, points[i].Y);
                UpdateBounds(points[i].X, points[i].Y);
            }
            PdfContentStreamWriter.ClosePath(PathData);
            point.X = points[points.Length - 1].X;
            point.Y = points[points.Length - 1].Y;
            ctrlPoint = null;
        }

        /// <summary>
        /// Only the two opposite corners go to the bounding box, and the current point and
        /// ctrlPoint keep their values.
        /// </summary>
        public void AddRectangle(double left, double top, double width, double height)
        {
			PdfContentStreamWriter.RotatedRectangle(PathData, left, top, width, height, 0);
			UpdateBounds(left, top);
			UpdateBounds(left + width, top + height);
        }

        public void AddRoundRectangle(double left, double top, double width, double height, double ellipseWidth, double ellipseHeight)
        {
			PdfContentStreamWriter.ChamferedRectangle(PathData, left, top, width, height, ellipseWidth, ellipseHeight, 0);
			UpdateBounds(left, top);
            UpdateBounds(left + width, top + height);
        }

        public void AddBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            PdfContentStreamWriter.CurveTo(PathData, x1, y1, x2, y2, x3, y3);
            point.X = x3;
            point.Y = y3;
            // Reflects the second control point through the end point for a following smooth
            // curve; e.g. control (4,2) and end (6,0) give (8,-2).
            ctrlPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
            UpdateBounds(x1, y1);
            UpdateBounds(x2, y2);
            UpdateBounds(x3, y3);
        }

        internal void AddBezierToRelative(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // All three points are offsets from the same start point, because the current point
            // only moves inside AddBezierTo after the curve is written.
            AddBezierTo(point.X + x1, point.Y + y1, point.X + x2, point.Y + y2, point.X + x3, point.Y + y3);
        }

        /// <summary>
        /// (x, y) is the second control point and (x3, y3) the end point. The first control is the
        /// reflected ctrlPoint of the previous curve, or the current point when there is none.
        /// </summary>
        internal void AddSmoothBezierTo(double x, double y, double x3, double y3)
        {
            if (ctrlPoint != null)
            {
                PdfContentStreamWriter.CurveTo(PathData, ctrlPoint.X, ctrlPoint.Y, x, y, x3, y3);
                UpdateBounds(ctrlPoint.X, ctrlPoint.Y);
            }
            else
            {
                PdfContentStreamWriter.CurveTo(PathData, point.X, point.Y, x, y, x3, y3);
                UpdateBounds(point.X, point.Y);
            }
            UpdateBounds(x, y);
            UpdateBounds(x3, y3);
            point.X = x3;
            point.Y = y3;
            ctrlPoint = new PdfPoint(x3 + (x3 - x), y3 + (y3 - y));
        }

        internal void AddSmoothBezierToRelative(double x, double y, double x3, double y3)
        {
            AddSmoothBezierTo(point.X + x, point.Y + y, point.X + x3, point.Y + y3);
        }


        /// <summary>
        /// Converts a quadratic curve with control (x, y) into the cubic form that PDF supports:
        /// each cubic control lies two thirds of the way from an end point toward the quadratic
        /// control. E.g. from (0,0) with control (3,3) to (6,0), the cubic controls are (2,2) and
        /// (4,2).
        /// </summary>
        internal void AddQuadraticBezierTo(double x, double y, double x3, double y3)
        {
            double x1 = (x * 2 / 3) + (point.X / 3);
            double y1 = (y * 2 / 3) + (point.Y / 3);
            double x2 = (x * 2 / 3) + (x3 / 3);
            double y2 = (y * 2 / 3) + (y3 / 3);
            PdfContentStreamWriter.CurveTo(PathData, x1, y1, x2, y2, x3, y3);
            point.X = x3;
            point.Y = y3;
            UpdateBounds(x1, y1);
            UpdateBounds(x2, y2);
            UpdateBounds(x3, y3);
            // Stores the reflected quadratic control, (6,0) + ((6,0) - (3,3)) = (9,-3) in the
            // example above, for a following smooth quadratic.
            ctrlPoint = new PdfPoint(x3 + (x3 - x), y3 + (y3 - y));
        }

        internal void AddQuadraticBezierToRelative(double x, double y, double x3, double y3)
        {
            AddQuadraticBezierTo(point.X + x, point.Y + y, point.X + x3, point.Y + y3);
        }

        /// <summary>
        /// The implied control is the reflected ctrlPoint. When there is none, the current point is
        /// used as the control, which yields a straight segment to (x2, y2).
        /// </summary>
        internal void AddSmoothQuadraticBezierTo(double x2, double y2)
        {
            if (ctrlPoint != null)
            {
                AddQuadraticBezierTo(ctrlPoint.X, ctrlPoint.Y, x2, y2);
                return;
            }
            AddQuadraticBezierTo(point.X, point.Y, x2, y2);
        }

        internal void AddSmoothQuadraticBezierToRelative(double x2, double y2)
        {
            AddSmoothQuadraticBezierTo(point.X + x2, point.Y + y2);
        }

        /// <summary>
        /// Reads the array in groups of three, two control points and an end point per curve; each
        /// group starts from the end of the previous curve.
        /// </summary>
        public void AddPolyBezierTo(PdfPoint[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points", "points cannot be null.");
            }
            if (points.Length < 3)
            {
                throw new ArgumentException("points array must have at least 3 elements.", "points");
            }
            for (int i = 0; i < points.Length; i += 3)
            {
                AddBezierTo(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
            }
        }

        public void AddEllipse(double left, double top, double width, double height)
        {
			PdfContentStreamWriter.Ellipse(PathData, left, top, width, height, 0);
			UpdateBounds(left, top);
            UpdateBounds(left + width, top + height);
        }

       

        public void CloseSubpath()
        {
            PdfContentStreamWriter.ClosePath(PathData);
        }

        #endregion
    }
}

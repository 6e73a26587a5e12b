using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Annotations;

using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Svg;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the base class for the graphics drawing surfaces used to generate PDF drawings.
	/// </summary>
	public class PdfGraphics
	{
		/// <summary>
		/// The container that owns the content stream of this drawing surface.
		/// </summary>
		protected PdfContentStreamContainer graphicsContainer;

		/// <summary>
		/// Stack of drawing states that mirrors the saves and restores written to the content
		/// stream. The top entry is the current state, used to decide what pen and brush settings
		/// must be written.
		/// </summary>
		Stack<PdfGraphicsState> graphicsState;
		
		/// <summary>
		/// The content stream that all drawing operators of this surface are appended to.
		/// </summary>
		PdfCosStream content;
		
		internal PdfGraphics (PdfContentStreamContainer graphicsContainer)
		{
			this.graphicsContainer = graphicsContainer;

			// The constructor pushes a single bottom state, which RestoreGraphicsState never
			// removes.
			graphicsState = new Stack<PdfGraphicsState>();
			PdfGraphicsState state = new PdfGraphicsState ();
			// The first state gets a dash phase, an empty dash pattern, and a line cap and line
			// join that are not the defaults. Reset instead pushes a plain new
			// PdfGraphicsState, so the two starting states differ.
			state.DashPhase = 99999999;
			state.DashPattern = new double[0];
			state.LineCap = (PdfLineCap)99999;
			state.LineJoin = (PdfLineJoin)99999;
			graphicsState.Push (state);

			content = new PdfCosStream ();
			content.InternalStream = new PdfBlockStream();
			// CreatedByGraphics is set on the new content stream right after it is created.
			content.CreatedByGraphics = true;
		}

		/// <summary>
		/// Gives internal code access to the container that owns this surface.
		/// </summary>
		internal PdfContentStreamContainer Container
		{
			get
			{
				return graphicsContainer;
			}
		}

		/// <summary>
		/// Lets internal code read or replace the content stream. Every later drawing call writes
		/// to whichever stream is set here.
		/// </summary>
		internal PdfCosStream ContentStream
		{
			get
			{
				return content;
			}
			set
			{
				content = value; 
			}
		}

		/// <summary>
		/// The current drawing state is the top of the stack. Apply on it writes pen and
		/// brush settings into the stream.
		/// </summary>
		internal PdfGraphicsState CurrentState
		{
			get
			{
				PdfGraphicsState state = graphicsState.Peek ();
				return state;
			}
		}

		/// <summary>
		/// Resets the surface for new drawing. It removes the compression filter, empties or
		/// recreates the stream data, and replaces the whole state stack with one default state.
		/// </summary>
		internal virtual void Reset ()
		{
			// The Filter entry is cleared first, because the emptied data is no longer compressed.
			// A stale FlateDecode would describe the new content wrongly.
			content[PdfNames.Filter] = null;

			if (content.InternalStream != null)
			{
				// Existing stream data is truncated rather than replaced, so the stream object
				// stays the same.
				content.InternalStream.SetLength (0);
			}
			else
			{
				content.InternalStream = new PdfBlockStream ();
			}

			// Every saved state is discarded together with the content. The saves they mirrored
			// are no longer in the stream.
			graphicsState.Clear ();
			graphicsState.Push (new PdfGraphicsState ());
		}

		/// <summary>
		/// Draws a line representing in the surface specified by <paramref name="pen"/> and two System.Double objects that represent the x and y coordinates for the 
		/// starting and ending points.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x1">The double type x coordinate value of the first point.</param>
		/// <param name="y1">The double type y coordinate value of the first point.</param>
		/// <param name="x2">The double type x coordinate value of the second point.</param>
		/// <param name="y2">The double type y coordinate value of the second point.</param>
		public void DrawLine (PdfPen pen, double x1, double y1, double x2, double y2)
		{
			// A null pen draws nothing and writes nothing; no exception is thrown.
			if (pen != null)
			{
				// The pen settings are written before the path, because painting uses the settings
				// that are current when the stroke operator runs.
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);

				PdfContentStreamWriter.Line (content.InternalStream, x1, y1, x2, y2);
				PdfContentStreamWriter.Stroke (content.InternalStream);
			}
		}

		/// <summary>
		/// Draws a line representing in the surface specified by <paramref name="pen"/> and two System.Double objects that represent the x and y coordinates for the 
		/// starting and ending points.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="pt1">The <see cref="PdfPoint"/>, the start point of the line.</param>
		/// <param name="pt2">The <see cref="PdfPoint"/>, the end point of the line.</param>
		public void DrawLine (PdfPen pen, PdfPoint pt1, PdfPoint pt2)
		{
			DrawLine (pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
		}

		/// <summary>
		/// Draws a rectangle specified by a System.Double object that represents the width, a System.Double object that represents the height, and a <see cref="PdfPen"/> 
		/// that determines the color, width, and style of the rectangle.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		public void DrawRectangle (PdfPen pen, double x, double y, double width, double height)
		{
			DrawRectangle (pen, null, x, y, width, height);
		}

		/// <summary>
		/// Draws a rectangle specified by a <see cref="System.Double"/> object that represents the width, a <see cref="System.Double"/> object that represents the height, and a <see cref="PdfPen"/> 
		/// that determines the color, width, and style of the rectangle and rotates the rectangle with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRectangle (PdfPen pen, double x, double y, double width, double height, double rotation)
		{
			DrawRectangle (pen, null, x, y, width, height, rotation);
		}

		/// <summary>
		/// Fills the interior of a rectangle specified by a pair of coordinates, a <see cref="PdfPen"/> and a <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that is to be filled.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that is to be filled.</param>
		/// <param name="width">The double type width of the rectangle that is to be filled.</param>
		/// <param name="height">The double type height of the rectangle that is to be filled.</param>
		public void DrawRectangle (PdfBrush brush, double x, double y, double width, double height)
		{
			DrawRectangle (null, brush, x, y, width, height);
		}

		/// <summary>
		/// Fills the interior of a rectangle specified by a pair of coordinates, a <see cref="PdfBrush"/> and rotates the rectangle with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that is to be filled.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that is to be filled.</param>
		/// <param name="width">The double type width of the rectangle that is to be filled.</param>
		/// <param name="height">The double type height of the rectangle that is to be filled.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRectangle (PdfBrush brush, double x, double y, double width, double height, double rotation)
		{
			DrawRectangle (null, brush, x, y, width, height, rotation);
		}

		/// <summary>
		/// Draws the outline of a rectangle specified by a <see cref="PdfPen"/> width, height coordinates and then fills its interior with 
		/// the specified <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		public void DrawRectangle (PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
		{
			DrawRectangle(pen, brush, x, y, width, height, 0);
		}

		/// <summary>
		/// Draws the outline of a rectangle specified by a <see cref="PdfPen"/> width, height coordinates, rotation in degrees around the bottom left corner and then fills its interior with 
		/// the specified <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRectangle (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
		{
			// Every shape follows the same pattern. Nothing is written when both pen and brush are
			// null. Otherwise the settings come first, then the path, then one painting operator
			// chosen by which of the two are set.
			if (pen != null || brush != null)
			{
				// Both calls are made even when one argument is null. Apply is relied on
				// to do nothing for the missing one.
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// A rotation of 0 is what the overloads without a rotation pass.
				PdfContentStreamWriter.RotatedRectangle (content.InternalStream, x, y, width, height, rotation);
				// With both a pen and a brush, one combined operator fills and strokes. The fill
				// goes under the stroke, and the path is painted only once.
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws the outline of round corners rectangle specified by a <see cref="PdfPen"/>, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		public void DrawRoundRectangle (PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			DrawRoundRectangle (pen, null, x, y, width, height, ellipseWidth, ellipseHeight);
		}

		/// <summary>
		/// Draws the outline of round corners rectangle specified by a <see cref="PdfPen"/>, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified and rotates the rectangle with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRoundRectangle (PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
		{
			DrawRoundRectangle (pen, null, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
		}

		/// <summary>
		/// Fills the interior of round corners rectangle specified by a <see cref="PdfBrush"/>, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		public void DrawRoundRectangle (PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			DrawRoundRectangle (null, brush, x, y, width, height, ellipseWidth, ellipseHeight);
		}

		/// <summary>
		/// Fills the interior of round corners rectangle specified by a <see cref="PdfBrush"/>, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified and rotates the rectangle with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRoundRectangle (PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
		{
			DrawRoundRectangle (null, brush, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
		}

		/// <summary>
		/// Draws the outline of round corners rectangle specified by a <see cref="PdfPen"/> width, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified and then fills its interior with the specified <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		public void DrawRoundRectangle (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			DrawRoundRectangle (pen, brush, x, y, width, height, ellipseWidth, ellipseHeight, 0);
		}

		/// <summary>
		/// Draws the outline of round corners rectangle specified by a <see cref="PdfPen"/> width, a pair of coordinates which determines the upper-left corner of the rectangle, 
		/// a width, a height and a pair of ellipse width and ellipse height determines the x and y coordinates of the corner to be modified, rotates the rectangle with the specified rotation in degrees around the bottom left corner and then fills its interior with the specified <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="width">The double type width of the rectangle.</param>
		/// <param name="height">The double type height of the rectangle.</param>
		/// <param name="ellipseWidth">The double type horizontal radius of the corner ellipse.</param>
		/// <param name="ellipseHeight">The double type vertical radius of the corner ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawRoundRectangle (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
		{
			// Round rectangles use the same pen and brush rules as DrawRectangle.
			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// ellipseWidth and ellipseHeight set the corner radii. The rotation turns the
				// shape around its bottom left corner, as the summary states.
				PdfContentStreamWriter.RoundedRectangle (content.InternalStream, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Outlines the path with the color, style, width of the specified <see cref="PdfPen"/>.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		///<exception cref="System.ArgumentNullException"><paramref name="path"/> is null.</exception>
		public void DrawPath(PdfPen pen, PdfPath path)
		{
			DrawPath (pen, null, path);
		}

		/// <summary>
		/// Fills the path with the color of the specified <see cref="PdfBrush"/>.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		///<exception cref="System.ArgumentNullException"><paramref name="path"/> is null.</exception>
		public void DrawPath(PdfBrush brush, PdfPath path)
		{
			DrawPath (null, brush, path);
		}

		/// <summary>
		/// Fills the path with the color and with fillMode specified by the brush.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		/// <param name="fillMode">The specified filling mode. Please refer to <see cref="PdfFillMode"/> Enumerator for more information.</param>
		///<exception cref="System.ArgumentNullException"><paramref name="path"/> is null.</exception>
		public void DrawPath (PdfBrush brush, PdfPath path, PdfFillMode fillMode)
		{
			DrawPath (null, brush, path, fillMode);
		}

		/// <summary>
		/// Outlines and fills the path with the color, style, width of the specified <see cref="PdfPen"/> and brush.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="path"/> is null.</exception>
		public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
		{
			// Paths drawn without an explicit fill mode use non-zero winding.
			DrawPath (pen, brush, path, PdfFillMode.NonZeroWinding);
		}

		/// <summary>
		/// Outlines and fills the path with the color, style, width of the specified <see cref="PdfPen"/> and brush and with fillMode specified by the brush.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		/// <param name="fillMode">The specified filling mode. Please refer to <see cref="PdfFillMode"/> Enumerator for more information.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="path"/> is null.</exception>
		public void DrawPath (PdfPen pen, PdfBrush brush, PdfPath path, PdfFillMode fillMode)
		{
			// A null path throws even when pen and brush are both null, because this check comes
			// first.
			if (path == null)
			{
				throw new ArgumentNullException ("path", "path cannot be null.");
			}

			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// The path's recorded operators are copied into this stream. The path itself is
				// not consumed and can be drawn again.
				path.PathStream.WriteTo (content.InternalStream);

				if (pen != null && brush != null)
				{
					// The fill mode only picks between the non-zero winding and the even-odd
					// painting operators. A stroke without a fill ignores it.
					if (fillMode == PdfFillMode.NonZeroWinding)
					{
						PdfContentStreamWriter.FillStroke (content.InternalStream);
					}
					else
					{
						PdfContentStreamWriter.FillEvenOddStroke (content.InternalStream);
					}
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					if (fillMode == PdfFillMode.NonZeroWinding)
						PdfContentStreamWriter.Fill (content.InternalStream);
					else
						PdfContentStreamWriter.FillEvenOdd (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws the outline of an ellipse specified by a <see cref="PdfPen"/> and the bounds of a rectangle specified by a pair of coordinates, a height, and width. 
		/// The ellipse is drawn in such a way that it fits exactly in the specified rectangle.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		public void DrawEllipse (PdfPen pen, double x, double y, double width, double height)
		{
			DrawEllipse (pen, null, x, y, width, height);
		}

		/// <summary>
		/// Draws the outline of an ellipse specified by a <see cref="PdfPen"/> and the bounds of a rectangle specified by a pair of coordinates, a height, width and rotation in degrees around the bottom left corner
		/// of the rectangle is specified. The ellipse is drawn in such a way that it fits exactly in the specified rectangle.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawEllipse (PdfPen pen, double x, double y, double width, double height, double rotation)
		{
			DrawEllipse (pen, null, x, y, width, height, rotation);
		}

		/// <summary>
		/// Fills the interior of an ellipse specified by a <see cref="PdfBrush"/> and the bounds of a rectangle specified by a pair of coordinates, a height, and width.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		public void DrawEllipse (PdfBrush brush, double x, double y, double width, double height)
		{
			DrawEllipse (null, brush, x, y, width, height);
		}

		/// <summary>
		/// Fills the interior of an ellipse specified by a <see cref="PdfBrush"/> and the bounds of a rectangle specified by a pair of coordinates, a height, width, and rotation in degrees around the bottom left corner
		/// of the rectangle is specified.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawEllipse (PdfBrush brush, double x, double y, double width, double height,  double rotation)
		{
			DrawEllipse (null, brush, x, y, width, height, rotation);
		}

		/// <summary>
		/// Draws the outline of an ellipse specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/> and the bounds of a rectangle 
		/// specified by a pair of coordinates, a height, and width.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		public void DrawEllipse (PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
		{
			DrawEllipse (pen, brush, x, y, width, height, 0);
		}

		/// <summary>
		/// Draws the outline of an ellipse specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/> and the bounds of a rectangle 
		/// specified by a pair of coordinates, a height, width and rotation in degrees around the bottom left corner
		/// of the rectangle is specified.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The double type x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The double type y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The double type width of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="height">The double type height of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="rotation">The double type clockwise rotation in degrees.</param>
		public void DrawEllipse (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
		{
			// Ellipses use the same pen and brush rules as DrawRectangle. The shape fits exactly
			// in the given rectangle.
			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				PdfContentStreamWriter.Ellipse (content.InternalStream, x, y, width, height, rotation);
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws the outline of an arc specified by a <see cref="PdfPen"/> and a specified bounding rectangle, start angle and sweeps the arc around.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		public void DrawArc (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawArc (pen, null, x, y, width, height, startAngle, sweepAngle);
		}

		/// <summary>
		/// Draws the outline of an arc specified by a <see cref="PdfPen"/> and a specified bounding rectangle, start angle and sweeps the arc around. and then rotates the arc with the specified rotation in degrees around the bottom left corner of the bounding rectangle.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawArc (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawArc (pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Fills the interior of an arc specified by a <see cref="PdfBrush"/> and a specified bounding rectangle, start angle and sweeps the arc around.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		public void DrawArc (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawArc (null, brush, x, y, width, height, startAngle, sweepAngle);
		}

		/// <summary>
		/// Fills the interior of an arc specified by a <see cref="PdfBrush"/> and a specified bounding rectangle, start angle and sweeps the arc around and then rotates the arc with the specified rotation in degrees around the bottom left corner of the bounding rectangle.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawArc (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawArc (null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Draws the outline of an arc specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/> and a specified bounding rectangle, start angle and sweeps the arc around.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		public void DrawArc (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawArc (pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws the outline of an arc specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/> and a specified bounding rectangle, start angle and sweeps the arc around. and then rotates the arc with the specified rotation in degrees around the bottom left corner of the bounding rectangle.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the bounds of the ellipse.</param>
		/// <param name="width">The width of the outline of the ellipse.</param>
		/// <param name="height">The height of the outline of the ellipse.</param>
		/// <param name="startAngle">The starting angle of the arc in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the arc.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawArc (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			// Arc, pie and chord share Arc. Only the last argument differs: 0 here, 1 in
			// DrawPie and 2 in DrawChord.
			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// The final 0 selects the arc form of the shared path builder. Changing it changes
				// which of the three shapes is produced.
				PdfContentStreamWriter.Arc (content.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 0);
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws the outline of a pie slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified pen.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		public void DrawPie (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawPie (pen, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws the outline of a pie slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified pen.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawPie (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawPie (pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Draws a filled pie slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified brush.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		public void DrawPie (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawPie (brush, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws a filled pie slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified brush.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawPie (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawPie (null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Draws a filled pie slice specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/>, a x,y coordinates that determines the upper-left corner, a width, and a height.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		public void DrawPie (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawPie (pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws a filled pie slice specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/>, a x,y coordinates that determines the upper-left corner, a width, and a height.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the pie slice.</param>
		/// <param name="startAngle">The starting angle of the pie slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the pie slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>	
		public void DrawPie (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// The final 1 selects the pie form of the shared path builder.
				PdfContentStreamWriter.Arc (content.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 1);
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws the outline of a chord specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified pen.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		public void DrawChord (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawChord (pen, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws the outline of a chord specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified pen.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawChord (PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawChord (pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Draws a filled chord slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified brush.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		public void DrawChord (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawChord (brush, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws a filled chord slice specified by a x,y coordinates that determines the upper-left corner, a width, a height and a specified brush.
		/// </summary>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawChord (PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			DrawChord (null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
		}

		/// <summary>
		/// Draws a filled chord slice specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/>, a x,y coordinates that determines the upper-left corner, a width, and a height.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		public void DrawChord (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			DrawChord (pen, brush, x, y, width, height, startAngle, sweepAngle, 0);
		}

		/// <summary>
		/// Draws a filled chord slice specified by a <see cref="PdfPen"/>, a <see cref="PdfBrush"/>, a x,y coordinates that determines the upper-left corner, a width, and a height.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="y">The y coordinate of the upper-left corner of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="width">The width of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="height">The height of the rectangle that defines the height and width of the chord slice.</param>
		/// <param name="startAngle">The starting angle of the chord slice in degrees, measured clockwise from the x-axis.</param>
		/// <param name="sweepAngle">The angle in degrees between the start and end of the chord slice.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawChord (PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
		{
			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);

				// The final 2 selects the chord form of the shared path builder.
				PdfContentStreamWriter.Arc (content.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 2);
				if (pen != null && brush != null)
				{
					PdfContentStreamWriter.FillStroke (content.InternalStream);
				}
				else if (pen != null)
				{
					PdfContentStreamWriter.Stroke (content.InternalStream);
				}
				else
				{
					PdfContentStreamWriter.Fill (content.InternalStream);
				}
			}
		}

		/// <summary>
		/// Draws a cubic Bézier curve defined by four points: the start point, the two control points and the end point.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="pt1">The <see cref="PdfPoint"/> startPoint</param>
		/// <param name="pt2">The <see cref="PdfPoint"/> controlPoint1</param>
		/// <param name="pt3">The <see cref="PdfPoint"/> controlPoint2</param>
		/// <param name="pt4">The <see cref="PdfPoint"/> endPoint</param>
		public void DrawBezier (PdfPen pen, PdfPoint pt1, PdfPoint pt2, PdfPoint pt3, PdfPoint pt4)
		{
			DrawBezier (pen, pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
		}

		/// <summary>
		/// Draws a cubic Bézier curve defined by four ordered pairs that represent the x, y coordinates of the start point, the end point and the two control points.
		/// </summary>
		/// <param name="pen">The specified pen. Please refer to <see cref="PdfPen"/> Class for more information.</param>
		/// <param name="x1">The x coordinate of the start point.</param>
		/// <param name="y1">The y coordinate of the start point.</param>
		/// <param name="x2">The x coordinate of the first control point.</param>
		/// <param name="y2">The y coordinate of the first control point.</param>
		/// <param name="x3">The x coordinate of the second control point.</param>
		/// <param name="y3">The y coordinate of the second control point.</param>
		/// <param name="x4">The x coordinate of the end point.</param>
		/// <param name="y4">The y coordinate of the end point.</param>
		public void DrawBezier (PdfPen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			// A Bézier curve is only stroked and is never filled, so only a pen is accepted.
			if (pen != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);

				PdfContentStreamWriter.Bezier (content.InternalStream, x1, y1, x2, y2, x3, y3, x4, y4);
				PdfContentStreamWriter.Stroke (content.InternalStream);
			}
		}

		/// <summary>
		/// Draws an image by a <see cref="PdfImage"/>, the passed in x, y coordinates and image width height.
		/// </summary>
		/// <param name="image">The <see cref="PdfImage"/> to be rendered.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="width">The width of the <see cref="PdfImage"/>.</param>
		/// <param name="height">The height of the <see cref="PdfImage"/>.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered image.</returns>
		public PdfSize DrawImage (PdfImage image, double x, double y, double width, double height)
		{
			return DrawImage (image, x, y, width, height, 0, PdfFlipDirection.NoFlip);
		}

		/// <summary>
		/// Draws an image by a <see cref="PdfImage"/>, the passed in x, y coordinates and image width height, and a specified clockwise rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="image">The <see cref="PdfImage"/> to be rendered.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="width">The width of the <see cref="PdfImage"/>.</param>
		/// <param name="height">The height of the <see cref="PdfImage"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered image.</returns>
		public PdfSize DrawImage (PdfImage image, double x, double y, double width, double height, double rotation)
		{
			return DrawImage (image, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
		}

		/// <summary>
		/// Draws an image by a <see cref="PdfImage"/>, the passed in x, y coordinates, image width height, a specified clockwise rotation in degrees around the bottom left corner
		/// and a specified <see cref="PdfFlipDirection"/>.
		/// </summary>
		/// <param name="image">The <see cref="PdfImage"/> to be rendered.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfImage"/>.</param>
		/// <param name="width">The width of the <see cref="PdfImage"/>.</param>
		/// <param name="height">The height of the <see cref="PdfImage"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		/// <param name="flipDirection">The flip direction of the <see cref="PdfImage"/>.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered image.</returns>
		public PdfSize DrawImage (PdfImage image, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
		{
			if (image == null)
			{
				throw new ArgumentNullException ("image", "image cannot be null");
			}
			
			// Both sizes being zero leaves nothing to derive the other from, so this case throws.
			// A single zero is allowed because the branches below compute it from the ratio.
			if (width == 0 && height == 0)
			{
				throw new ArgumentOutOfRangeException ("Image width and image height cannot be both zero");
			}

			// retVal starts with the requested size and is updated in every branch that changes
			// width or height, so the caller always receives the size that was actually drawn.
			PdfSize retVal = new PdfSize (width, height);

			// The ratio of the image's OrientedWidth to its OrientedHeight drives the
			// aspect-preserving sizing below. For example, 200 over 100 gives a ratio of 2.
			double ratio = (double)image.OrientedWidth / (double)image.OrientedHeight;

			// When both sizes are negative, their absolute values act as a bounding box, and the
			// image is fitted inside it without changing the ratio. With ratio 2, width -100 and
			// height -80, width1 is 50, which is not more than 80. The height becomes 50 and the
			// result is 100 x 50.
			if (width < 0 && height < 0)
			{
				width = -width;
				height = -height;

				retVal.Width = width;
				retVal.Height = height;

				// width1 is the height the image would need at the full box width. If it is taller
				// than the box, the box height limits the fit and the width shrinks to height *
				// ratio instead.
				double width1 = width / ratio;
				if (width1 > height)
				{
					width = height * ratio;
					retVal.Width = width;
				}
				else
				{
					height = width1;
					retVal.Height = height;
				}
			}
			else if (height <= 0)
			{
				height = width / ratio;
				retVal.Height = height;
			}
			else if (width <= 0)
			{
				width = height * ratio;
				retVal.Width = width;
			
			}

			// Only images whose Orientation equals ImageOrientation.TopLeft are written
			// directly as an image resource. Any other image is wrapped in a new PdfFormXObject
			// and drawn through DrawFormXObject, which also applies the rotation and the flip.
			if (image.Orientation == ImageOrientation.TopLeft)
			{
				string imageResource = graphicsContainer.AddXObjectResource (image.CosStream);

				// Each flip flag turns into a factor of -1 or 1 on one axis. Both flags can be set
				// together because the flip direction is tested as a bit mask.
				int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
				int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1: 1;

				// For a direct image, the scale passed on equals the drawn width and height. An
				// image resource is painted into a unit square, so the drawn size is also the
				// scale factor.
				PdfContentStreamWriter.DrawXObject (content.InternalStream, imageResource, x, y, width, height, rotation, width, height, verticalFlip, horizontalFlip);
			}
			else
			{
				PdfFormXObject formXObject = new PdfFormXObject (image);
				DrawFormXObject (formXObject, x, y, width, height, rotation, flipDirection);
			}

			return retVal;
		}

		/// <summary>
		/// Draws a <see cref="PdfStencilMask"/> with the specified <see cref="PdfBrush"/>, x, y coordinates, width, height. The specified image will be cropped to its minimum size to fit in the given width and height.
		/// </summary>
		/// <param name="stencilMask">The <see cref="PdfStencilMask"/> to be rendered.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="width">The width of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="height">The height of the <see cref="PdfStencilMask"/>.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered mask.</returns>
		public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height)
		{
			return DrawStencilMask(stencilMask, brush, x, y, width, height, 0);
		}

		/// <summary>
		/// Draws a <see cref="PdfStencilMask"/> with the specified <see cref="PdfBrush"/>, x, y coordinates, width, height and a specified clockwise rotation in degrees around the bottom left corner. The specified image will be cropped to its minimum size to fit in the given width and height.
		/// </summary>
		/// <param name="stencilMask">The <see cref="PdfStencilMask"/> to be rendered.</param> 
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="width">The width of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="height">The height of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered mask.</returns>
		public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height, double rotation)
		{
			return DrawStencilMask(stencilMask, brush, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
		}

		/// <summary>
		/// Draws a <see cref="PdfStencilMask"/> with the specified <see cref="PdfBrush"/>, x, y coordinates, width, height, a specified clockwise rotation in degrees around the bottom left corner and a specified <see cref="PdfFlipDirection"/>. The specified image will be cropped to its minimum size to fit in the given width and height.
		/// </summary>
		/// <param name="stencilMask">The <see cref="PdfStencilMask"/> to be rendered.</param>
		/// <param name="brush">The specified brush. Please refer to <see cref="PdfBrush"/> Class for more information.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="width">The width of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="height">The height of the <see cref="PdfStencilMask"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		/// <param name="flipDirection">The flip direction of the <see cref="PdfStencilMask"/>.</param>
		/// <returns>The actual <see cref="PdfSize"/> of the rendered mask.</returns>
		public PdfSize DrawStencilMask (PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width,  double height, double rotation, PdfFlipDirection flipDirection)
		{
			if (stencilMask == null)
			{
				throw new ArgumentNullException ("stencilMask", "stencilMask cannot be null");
			}

			// A brush without a colour is rejected together with a null brush, because the mask is
			// painted in the brush colour set just before the mask is drawn.
			if (brush == null || brush.Color == null)
			{
				throw new ArgumentNullException ("brush", "brush cannot be null");
			}

			if (width == 0 && height == 0)
			{
				throw new ArgumentOutOfRangeException ("Stencil mask width and stencil mask heigt cannot be both zero");
			}

			// The mask's own width and height come from its stream's /Width and /Height entries,
			// read with a default of 0. A missing entry therefore makes the ratio below a division
			// involving zero.
			PdfCosStream stencilMaskStream = stencilMask.GetMaskObject() as PdfCosStream;
			string stencilMaskResource = graphicsContainer.AddXObjectResource (stencilMaskStream);

			double maskWidth = stencilMaskStream.GetKeyValueAsNumber("/Width", 0);
			double maskHeight = stencilMaskStream.GetKeyValueAsNumber("/Height", 0);

			PdfSize retVal = new PdfSize (width, height);

			// The stencil mask uses the same sizing rules as DrawImage, with the ratio taken from
			// the mask's pixel size. A 300 x 150 mask gives a ratio of 2.
			double ratio = maskWidth / maskHeight;

			if (width < 0 && height < 0)
			{
				width = -width;
				height = -height;

				retVal.Width = width;
				retVal.Height = height;

				double width1 = width / ratio;
				if (width1 > height)
				{
					width = height * ratio;
					retVal.Width = width;
				}
				else
				{
					height = width1;
					retVal.Height = height;
				}
			}
			else if (height <= 0)
			{
				height = width / ratio;
				retVal.Height = height;
			}
			else if (width <= 0)
			{
				width = height * ratio;
				retVal.Width = width;

			}

			int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
			int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1 : 1;

			// The brush has to be written before the mask, because the mask takes its colour from
			// the fill colour that is current when it is painted.
			CurrentState.Apply (content.InternalStream, brush, graphicsContainer);
			// Like an image, the mask is placed in a unit square, so the drawn width and height
			// are also passed as the scale.
			PdfContentStreamWriter.DrawXObject (content.InternalStream, stencilMaskResource, x, y, width, height, rotation, width, height, verticalFlip, horizontalFlip);

			return retVal;

		}
		
		/// <summary>
		/// Draws the specified text string at the specified location with the specified <see cref="PdfBrush"/> and <see cref="PdfFont"/> objects.
		/// </summary>
		/// <param name="s">Pass in string to be drawn.</param>
		/// <param name="font">Font to be drawn.</param>
		/// <param name="brush">Brush to be drawn.</param>
		/// <param name="x">The x coordinate of the upper left corner of the text container.</param>
		/// <param name="y">The y coordinate of the upper left corner of the text container.</param>
		public void DrawString(string s, PdfFont font, PdfBrush brush, double x, double y)
		{
			PdfStringAppearanceOptions stringAppearanceOpt = new PdfStringAppearanceOptions ( font, null, brush);
			PdfStringLayoutOptions stringLayoutOpt = new PdfStringLayoutOptions();
			stringLayoutOpt.X = x;
			stringLayoutOpt.Y = y;
			DrawString(s, stringAppearanceOpt, stringLayoutOpt);
		}

		/// <summary>
		/// Draws the specified text string within the specified rectangle by the specified <see cref="PdfBrush"/> and <see cref="PdfFont"/> objects. Text lines will be wrapped if they exceed the size of the container rectangle.
		/// </summary>
		/// <param name="s">Pass in string to be drawn.</param>
		/// <param name="font">Font to be drawn.</param>
		/// <param name="brush">Brush to be drawn.</param>
		/// <param name="rectangle">Rectangle illustrated where the text will be written.</param>
		public void DrawString(string s, PdfFont font, PdfBrush brush, PdfVisualRectangle rectangle)
		{
			if (rectangle == null)
			{
				throw new ArgumentNullException ("rectangle");
			}

			PdfStringAppearanceOptions stringAppearanceOpt = new PdfStringAppearanceOptions ( font, null, brush);
			PdfStringLayoutOptions stringLayoutOpt = new PdfStringLayoutOptions();
			stringLayoutOpt.X = rectangle.Left;
			stringLayoutOpt.Y = rectangle.Top;
			stringLayoutOpt.Width = rectangle.Width;
			stringLayoutOpt.Height = rectangle.Height;
			DrawString(s, stringAppearanceOpt, stringLayoutOpt);
		}

		/// <summary>
		/// Draws the specified text string at the specified location with a specified <see cref="PdfStringAppearanceOptions"/> and a specified <see cref="PdfStringLayoutOptions"/>.
		/// </summary>
		/// <param name="s">String to be drawn.</param>
		/// <param name="stringAppearanceOptions">Pass in the <see cref="PdfStringAppearanceOptions"/> object that describes the string appearance properties.</param>
		/// <param name="stringLayoutOptions">Pass in the <see cref="PdfStringLayoutOptions"/> object that describes the string layout properties.</param>
		public void DrawString(string s, PdfStringAppearanceOptions stringAppearanceOptions, PdfStringLayoutOptions stringLayoutOptions)
		{
			if (s == null)
			{
				throw new ArgumentNullException ("s");
			}
			if (stringAppearanceOptions == null)
			{
				throw new ArgumentNullException ("stringAppearanceOptions");
			}
			if (stringLayoutOptions == null)
			{
				throw new ArgumentNullException ("stringlayoutOptions");
			}
			// A width of zero or less means no wrapping, and the text is drawn as one line at X,
			// Y. Any positive width sends it to the wrapping path, which also uses the justified
			// and line spacing options.
			if (stringLayoutOptions.Width <= 0)
			{
				DrawSingleLineString (s, stringAppearanceOptions.Font, stringAppearanceOptions.Pen, stringAppearanceOptions.Brush,
					stringLayoutOptions.X, stringLayoutOptions.Y, stringLayoutOptions.Rotation, stringLayoutOptions.HorizontalAlign, stringLayoutOptions.VerticalAlign);
			}
			else
			{
				DrawWrappedString(s, stringAppearanceOptions, stringLayoutOptions);
			}
		}

		void DrawSingleLineString (string text, PdfFont font, PdfPen pen, PdfBrush brush, double x, double y, double rotation, 
		                    PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlignment)
		{
			// A missing font, a null text or an empty text returns silently. The public DrawString
			// has already thrown for a null string.
			if (font == null || text == null || text == "")
			{
				return;
			}

			// The container's Resources and Font dictionaries are created on demand. The font
			// registration below then has a place to be stored.
			PdfCosDictionary resourceDictionary = graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resourceDictionary == null)
			{
				resourceDictionary = new PdfCosDictionary ();
				graphicsContainer.ContentStreamContainer [PdfNames.Resources] = resourceDictionary;
			}

			PdfCosDictionary fontDictionary = resourceDictionary [PdfNames.Font] as PdfCosDictionary;
			if (fontDictionary == null)
			{
				fontDictionary = new PdfCosDictionary ();
				resourceDictionary [PdfNames.Font] = fontDictionary;
			}

			if (pen != null || brush != null)
			{
				CurrentState.Apply (content.InternalStream, pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, brush, graphicsContainer);
			}

			// The font is registered with the container, and the returned resource name is what
			// the text operator refers to.
			string fontResource = graphicsContainer.AddFontResource (font);

			PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
			if (trueTypeFont != null)
			{
				// A TrueType font is told which characters the text uses before encoding.
				// UpdateTextSubset must run before EncodeDelimitedString so the encoding covers this text.
				var surrogate = font.FontDictionary ["/XFPDF:P"] as SurrogateObject;
				if (surrogate != null)
				{
					trueTypeFont.FontFile = surrogate.Application as TrueTypeFontProgram;
				}
				trueTypeFont.UpdateTextSubset (text);
			}

			// A rendering mode of -1 means the mode is chosen from the pen and brush, through
			// PdfStringTools.GetTextRenderMode.
			int textRenderingMode = (int)font.TextRenderingMode;
			if (textRenderingMode == -1)
			{
				textRenderingMode = PdfStringTools.GetTextRenderMode(pen, brush);
			}

			byte[] encodedString = font.EncodeDelimitedString (text);

			// x and y are passed by reference and are changed to the aligned text origin.
			// Underline and strikethrough below start from this shifted point.
			PdfStringTools.AlignText(text, font, horizontalAlign, verticalAlignment, ref x, ref y, rotation);
		
			PdfContentStreamWriter.DrawText (content.InternalStream, encodedString, fontResource, font.Size, textRenderingMode, x, y, rotation);

			if (font.Underline || font.Strikethrough)
			{
				// The decoration thickness comes from the widths of "i" and "m". If they are
				// equal, as in a fixed-pitch font, the thickness is a tenth of the "i" width;
				// otherwise it is a third. With "i" 3 and "m" 9 the thickness is 1, and with both
				// at 6 it is 0.6.
				double interWidth = font.GetTextWidth ("i");
				double mWidth = font.GetTextWidth ("m");
				double lineWidth = interWidth == mWidth ? interWidth / 10 : interWidth / 3;

				// The pen uses the brush colour, or the pen colour when the text is drawn with a
				// pen only. The stroke width is 75 percent of the computed thickness.
				PdfPen linePen = new PdfPen (brush != null ? brush.Color : pen.Color, lineWidth * 0.75);

				if (font.Underline)
				{
					double p11X = x;
					// The underline sits one thickness below the baseline and is as long as the
					// measured text.
					double p11Y = y + lineWidth;
					double p12X = p11X + font.GetTextWidth (text);
					double p12Y = y + lineWidth;

					// Both end points are rotated around the text origin, so the underline follows
					// rotated text.
					PdfContentStreamWriter.RotatePoint (x, y, p11X, p11Y, rotation, out p11X, out p11Y);
					PdfContentStreamWriter.RotatePoint (x, y, p12X, p12Y, rotation, out p12X, out p12Y);

					DrawLine (linePen, p11X, p11Y, p12X, p12Y);
				}
				if (font.Strikethrough)
				{
					double p21X = x;
					double p22X = p21X + font.GetTextWidth (text);

					double p21Y = y;
					double p22Y = y;

					// A StrikethroughOffset of 0 means the position comes from half of
					// ScaledAscent, moved down by one thickness. Any other value is used directly
					// as the distance above the baseline.
					if( font.StrikethroughOffset == 0)
					{
						p21Y = p21Y - font.ScaledAscent / 2 + lineWidth;
						p22Y = p22Y - font.ScaledAscent / 2 + lineWidth;
					}
					else
					{
						p21Y -= font.StrikethroughOffset;
						p22Y -= font.StrikethroughOffset;
					}

					PdfContentStreamWriter.RotatePoint (x, y, p21X, p21Y, rotation, out p21X, out p21Y);
					PdfContentStreamWriter.RotatePoint (x, y, p22X, p22Y, rotation, out p22X, out p22Y);

					DrawLine (linePen, p21X, p21Y, p22X, p22Y);
				}
			}
		}

		/// <summary>
		/// Draws the wrapped text inside a single text object. After each line it moves relative to
		/// the previous line, and it records each line's position and width for the decorations
		/// drawn afterwards.
		/// </summary>
		void DrawWrappedString (string text, PdfStringAppearanceOptions appearanceOptions, PdfStringLayoutOptions layoutOptions)
		{
			PdfCosDictionary resourceDictionary = graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resourceDictionary == null)
			{
				resourceDictionary = new PdfCosDictionary ();
				graphicsContainer.ContentStreamContainer [PdfNames.Resources] = resourceDictionary;
			}

			PdfCosDictionary fontDictionary = resourceDictionary [PdfNames.Font] as PdfCosDictionary;
			if (fontDictionary == null)
			{
				fontDictionary = new PdfCosDictionary ();
				resourceDictionary [PdfNames.Font] = fontDictionary;
			}

			// Pen and brush settings are only written when one of them has a colour. Apply
			// is still called for both.
			if ((appearanceOptions.Pen != null && appearanceOptions.Pen.Color != null) ||
			    (appearanceOptions.Brush != null && appearanceOptions.Brush.Color != null))
			{
				CurrentState.Apply (content.InternalStream, appearanceOptions.Pen, graphicsContainer);
				CurrentState.Apply (content.InternalStream, appearanceOptions.Brush, graphicsContainer);
			}

			string fontResource = graphicsContainer.AddFontResource (appearanceOptions.Font);

			PdfTrueTypeFont trueTypeFont = appearanceOptions.Font as PdfTrueTypeFont;
			if (trueTypeFont != null)
			{
				var surrogate = appearanceOptions.Font.FontDictionary ["/XFPDF:P"] as SurrogateObject;
				if (surrogate != null)
				{
					trueTypeFont.FontFile = surrogate.Application as TrueTypeFontProgram;
				}

				trueTypeFont.UpdateTextSubset (text);

			}

			int textRenderingMode = (int)appearanceOptions.Font.TextRenderingMode;
			if (textRenderingMode == -1)
			{
				textRenderingMode = PdfStringTools.GetTextRenderMode(appearanceOptions.Pen, appearanceOptions.Brush);
			}

			// The text is split into lines for the layout width. The second call then adjusts the
			// split, and splitCharWidth comes back from it; that value is used below as the
			// starting offset for the first line.
			var splitText = PdfStringTools.SplitText(text, appearanceOptions.Font, layoutOptions);

			double splitCharWidth;
			splitText = PdfStringTools.ArrangeLines(splitText, appearanceOptions, layoutOptions, out splitCharWidth);

			if (splitText.Count > 0)
			{
			
				double lineX = layoutOptions.X;
				double lineY = layoutOptions.Y;

				List<double> wordCoords = new List<double> ();

				double x = layoutOptions.X;
				double y = layoutOptions.Y;

				// The start point is moved by splitCharWidth along the rotated direction before
				// the text object begins.
				PdfStringTools.OffsetPoint(ref x, ref y, 0, splitCharWidth, layoutOptions.Rotation);

				double prevLineWidth = 0;
				double prevLeading = 0;
				double tempY = splitCharWidth;			

				// Text wrapping/buffering
				PdfContentStreamWriter.BeginText(content.InternalStream, textRenderingMode, x, y, layoutOptions.Rotation);
				PdfContentStreamWriter.SetTextFontAndSize(content.InternalStream, fontResource, appearanceOptions.Font.Size);

				for (int i = 0; i < splitText.Count; ++i)
				{
					// A line that ended at a line break is remembered before the break is trimmed.
					// Such lines are not justified.
					bool lastLineSplitByNewline = splitText[i].EndsWith("\r") || splitText[i].EndsWith("\n");
					string line = splitText[i].TrimEnd('\r', '\n',' ');
					double lineWidth = 0;
					// lineHeight actually holds the measured width of the line. It is used for the
					// alignment offsets and for the decoration length.
					double lineHeight = appearanceOptions.Font.GetTextWidth(line);



					lineWidth = 0;

					if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Center)
					{
						// Centre alignment offsets the line by half the unused width. On a 200
						// wide box with a 120 wide line the offset is 40; with right alignment it
						// would be 80.
						lineWidth = (layoutOptions.Width - lineHeight) / 2;
					}
					if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Right)
					{
						lineWidth = layoutOptions.Width - lineHeight;
					}

					// The text position moves relative to the previous line. Subtracting
					// prevLineWidth undoes the last line's alignment offset, and prevLeading steps
					// down one line.
					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, lineWidth - prevLineWidth, prevLeading);

					byte[] stringBytes = null;

					//Justified alignment code
					if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lastLineSplitByNewline && i != splitText.Count - 1)
					{
						stringBytes = appearanceOptions.Font.EncodeJustifiedString (line, layoutOptions.Width);
					}
					else
					{
						stringBytes = appearanceOptions.Font.EncodeDelimitedString (line);
					}

					PdfContentStreamWriter.ShowTextArray(content.InternalStream, stringBytes);

					// Each line adds three numbers, x, y and width, and the decoration loop below
					// reads them back in steps of 3.
					wordCoords.Add(lineX + lineWidth);
					wordCoords.Add(lineY + tempY);
					wordCoords.Add(lineHeight);

					// The line step is the font's AdjustedSize plus the spacing adjustment, stored
					// as a negative so the next move goes down. tempY collects the same distance
					// for the decoration positions.
					prevLeading = -(appearanceOptions.Font.AdjustedSize + layoutOptions.LineSpacingAdjustment);
					prevLineWidth = lineWidth;
					tempY -= prevLeading;
				}

				// The text object is closed before the decorations are drawn, because the lines
				// are path painting and are written outside it.
				PdfContentStreamWriter.EndText (content.InternalStream);
				if (appearanceOptions.Font.Underline || appearanceOptions.Font.Strikethrough)
				{
					double interWidth = appearanceOptions.Font.GetTextWidth ("i");
					double mWidth = appearanceOptions.Font.GetTextWidth ("m");
					double lineWidth = interWidth == mWidth ? interWidth / 10 : interWidth / 3;

					// The wrapped decorations use the computed thickness directly as the pen
					// width, while the single-line path multiplies it by 0.75.
					PdfPen linePen = new PdfPen (appearanceOptions.Brush != null ? appearanceOptions.Brush.Color : appearanceOptions.Pen.Color, lineWidth);

					for (int i = 0; i < wordCoords.Count; i += 3)
					{
						if (appearanceOptions.Font.Underline)
						{
							double p11X = wordCoords [i];
							double p11Y = wordCoords [i + 1] + lineWidth;
							double p12X = p11X + wordCoords [i + 2];
							double p12Y = wordCoords [i + 1] + lineWidth;

							// Decoration points are rotated around the layout origin, not around
							// each line, so they follow the same rotation as the text object.
							PdfContentStreamWriter.RotatePoint (lineX, lineY, p11X, p11Y, layoutOptions.Rotation, out p11X, out p11Y);
							PdfContentStreamWriter.RotatePoint (lineX, lineY, p12X, p12Y, layoutOptions.Rotation, out p12X, out p12Y);

							DrawLine (linePen, p11X, p11Y, p12X, p12Y);

						}

						if (appearanceOptions.Font.Strikethrough)
						{

							double p21X = wordCoords [i];
							double p21Y = wordCoords [i + 1] - appearanceOptions.Font.ScaledAscent / 2;
							double p22X = p21X + wordCoords [i + 2];
							double p22Y = wordCoords [i + 1] - appearanceOptions.Font.ScaledAscent / 2;

							PdfContentStreamWriter.RotatePoint (lineX, lineY, p21X, p21Y, layoutOptions.Rotation, out p21X, out p21Y);
							PdfContentStreamWriter.RotatePoint (lineX, lineY, p22X, p22Y, layoutOptions.Rotation, out p22X, out p22Y);

							DrawLine (linePen, p21X, p21Y, p22X, p22Y);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Draws the specified <see cref="PdfFormattedContent"/> at the specified location.
		/// </summary>
		/// <param name="formattedContent">Pass in the <see cref="PdfFormattedContent"/>.</param>
		/// <param name="x">The x coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawFormattedContent (PdfFormattedContent formattedContent, double x, double y, double rotation)
		{
			DrawFormattedContent (formattedContent, x, y, 0, 0, rotation);
		}

		/// <summary>
		/// Draws the specified <see cref="PdfFormattedContent"/> at the specified location.
		/// </summary>
		/// <param name="formattedContent">Pass in the <see cref="PdfFormattedContent"/>.</param>
		/// <param name="x">The x coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the formatted content area.</param>
		public void DrawFormattedContent (PdfFormattedContent formattedContent, double x, double y)
		{
			DrawFormattedContent (formattedContent, x, y, 0);
		}

		/// <summary>
		/// Draws the specified <see cref="PdfFormattedContent"/> at the specified location and size.
		/// </summary>
		/// <param name="formattedContent">Pass in the <see cref="PdfFormattedContent"/>.</param>
		/// <param name="x">The x coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="width">The width of the formatted content area.</param>
		/// <param name="height">The height of the formatted content area.</param>
		public void DrawFormattedContent (PdfFormattedContent formattedContent, double x, double y, double width, double height)
		{
			DrawFormattedContent (formattedContent, x, y, width, height, 0);
		}

		/// <summary>
		/// Draws the specified <see cref="PdfFormattedContent"/> at the specified location and size, rotates the formatted content with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="formattedContent">Pass in the <see cref="PdfFormattedContent"/>.</param>
		/// <param name="x">The x coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the formatted content area.</param>
		/// <param name="width">The width of the formatted content area.</param>
		/// <param name="height">The height of the formatted content area.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawFormattedContent (PdfFormattedContent formattedContent, double x, double y, double width, double height, double rotation)
		{
			if (formattedContent == null)
			{
				throw new ArgumentNullException ("formattedContent");
			}
			// Negative sizes throw. A width of 0 is passed through unchanged.
			if (width < 0)
			{
				throw new ArgumentOutOfRangeException ("width");
			}
			if (height < 0)
			{
				throw new ArgumentOutOfRangeException ("height");
			}

			// A height of 0 is replaced by a large fixed height before the lines are measured, so
			// zero is never passed on as the height limit.
			if (height == 0)
			{
				height = 9999999;
			}
			DrawFormattedLines (formattedContent, x, y, width, height, rotation);
		}


		/// <summary>
		/// Formatted content is drawn in four passes over the same laid-out lines: backgrounds,
		/// text and decorations inside a saved and transformed state, then link annotations outside
		/// it. All four passes must compute line positions the same way, or the links and
		/// decorations will drift away from the text.
		/// </summary>
		void DrawFormattedLines (PdfFormattedContent formattedContent, double x, double y, double width, double height, double rotation)
		{
			// The lines are laid out for the given width. A total height of zero or less means
			// there is nothing to draw.
			FormattedLineCollection lines = formattedContent.WrapContent (width);

			double linesHeight = lines.TotalHeight;
			if (linesHeight <= 0)
				return;

			double firstLineHeight = lines[0].Height;

			PdfCosDictionary resourceDictionary = graphicsContainer.ContentStreamContainer [PdfNames.Resources] as PdfCosDictionary;
			if (resourceDictionary == null)
			{
				resourceDictionary = new PdfCosDictionary ();
				graphicsContainer.ContentStreamContainer [PdfNames.Resources] = resourceDictionary;
			}

			PdfCosDictionary fontDictionary = resourceDictionary [PdfNames.Font] as PdfCosDictionary;
			if (fontDictionary == null)
			{
				fontDictionary = new PdfCosDictionary ();
				resourceDictionary [PdfNames.Font] = fontDictionary;
			}

			// The state push here and the pop below match the save and restore operators written
			// around the passes.
			PdfGraphicsState newState = new PdfGraphicsState (CurrentState);

			graphicsState.Push (newState);

			PdfContentStreamWriter.SaveGraphicsState (content.InternalStream);

			// The origin is moved to x, y and then rotated. The second transform moves down by the
			// first line's height, so the passes can lay out lines from the first baseline.
			PdfMatrix trans1 = new PdfMatrix (1, 0, 0, 1, x, y);
			trans1.Rotate (rotation);
			PdfContentStreamWriter.ConcatenateMatrix (content.InternalStream, trans1.M11, trans1.M12, trans1.M21, trans1.M22, trans1.TX, trans1.TY);

			PdfContentStreamWriter.ConcatenateMatrix (content.InternalStream, 1, 0, 0, 1, 0, firstLineHeight);

			// end is the number of lines that fit in the height. Every pass stops at that line, so
			// overflow is neither drawn nor linked.
			int end = formattedContent.GetBoxSplitIndex (height);

			DrawFormattedBackgrounds (lines, end);
			// The third argument is the content's own width. Blocks of type DelimitedTextBlock use
			// it to fill up to that position.
			DrawFormattedText (lines, end, formattedContent.WrappedWidth);
			DrawFormattedDecorations (lines, end);

			PdfContentStreamWriter.RestoreGraphicsState (content.InternalStream);

			graphicsState.Pop ();

			// Links are placed in page coordinates, at x and y plus the first line's height. The
			// transform above is not applied to them, so links on rotated content are not rotated.
			AddFormattedLinks (lines, x, y + firstLineHeight, end, formattedContent.WrappedWidth);
		}

		/// <summary>
		/// Fills the background rectangle of each block and its superscripts and subscripts. It
		/// walks the lines with the same width and offset rules as the text pass.
		/// </summary>
		void DrawFormattedBackgrounds (FormattedLineCollection lines, int end)
		{
			PdfFormattedTextBlock textBlock = null;
			PdfFormattedBlockCollection blocks = null;

			double width = 0;
			double topOffset = 0;
			int i = 0;
			for (int lineIndex = 0;lineIndex < end;++lineIndex)
			{
				blocks = lines [lineIndex].Blocks;
				width = lines [lineIndex].Offset;
				if (lines [lineIndex].IsFirstInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingBefore;
				}

				i = 0;

				for (; i < blocks.Count; ++i)
				{
					textBlock = blocks [i] as PdfFormattedTextBlock;
					// Justified lines use the stretched block width, except for the last line of a
					// paragraph and lines flagged EndsWithLineBreak. The same condition appears in the
					// text, decoration and link passes and has to stay identical in all four.
					double textRectangleWidth = lines [lineIndex].Format.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lines [lineIndex].IsLastInParagraph && !lines [lineIndex].EndsWithLineBreak ?
						textBlock.LayoutWidth : textBlock.Width;

					// The larger of SuperscriptWidth and SubscriptWidth is taken off the block's width and
					// added back after its scripts. Backgrounds therefore do not cover that
					// spacing.
					double leading = System.Math.Max (textBlock.SuperscriptWidth, textBlock.SubscriptWidth);

					textRectangleWidth -= leading;

					if (textBlock.BackgroundColor != null && textBlock.BackgroundColor.Color != null)
					{
						CurrentState.Apply (content.InternalStream, textBlock.BackgroundColor, graphicsContainer);
						// The rectangle uses a negative height, so it extends from the background
						// baseline offset by the line height.
						PdfContentStreamWriter.RotatedRectangle (content.InternalStream, width, topOffset - textBlock.BackgroundBaselineOffset, textRectangleWidth,
							-lines [lineIndex].Height, 0);
						PdfContentStreamWriter.Fill (content.InternalStream);
					}

					width += textRectangleWidth;

					// Pass 0 handles superscripts and pass 1 subscripts. Each starts at the end of
					// the base block and is shifted vertically by its own font size value.
					for (int counter = 0;counter < 2;++counter)
					{
						double fontSize = 0;
						List<PdfFormattedTextBlock> list = null;
						if (counter == 0)
						{
							list = textBlock.Superscript;
							fontSize = textBlock.SuperscriptBaseline;
						}
						else
						{
							list = textBlock.Subscript;
							fontSize = textBlock.SubscriptBaseline;
						}
						double tempWidth = width;
						for (int j = 0;j < list.Count;++j)
						{
							PdfFormattedTextBlock scriptTextBlock = list [j];
							double rectangleWidth = scriptTextBlock.Width;

							if (scriptTextBlock.BackgroundColor != null && scriptTextBlock.BackgroundColor.Color != null)
							{
								CurrentState.Apply (content.InternalStream, scriptTextBlock.BackgroundColor, graphicsContainer);
								PdfContentStreamWriter.RotatedRectangle (content.InternalStream, tempWidth, -fontSize + topOffset, rectangleWidth,
									-scriptTextBlock.Height, 0);
								PdfContentStreamWriter.Fill (content.InternalStream);
							}

							tempWidth += rectangleWidth;
						}
					}


					width += leading;
				}

				// The line advance must match the text pass. Paragraph ends use the plain line
				// height, and other lines follow the paragraph's Single, Exact or Multiple
				// spacing. For example, Multiple 1.5 on a 12 high line advances 18.
				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Height;
				}
				else
				{
					switch (lines [lineIndex].Format.LineSpacingMode)
					{
						case PdfFormattedParagraphLineSpacing.Single:
							topOffset += lines [lineIndex].Height;
							break;
						case PdfFormattedParagraphLineSpacing.Exact:
							topOffset += lines [lineIndex].Format.LineSpacing;
							break;
						case PdfFormattedParagraphLineSpacing.Multiple:
							topOffset += lines [lineIndex].Height * lines [lineIndex].Format.LineSpacing;
							break;
					}
				}

				// SpacingAfter is added only on lines that end a paragraph, just as SpacingBefore
				// is added only on lines flagged IsFirstInParagraph.
				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingAfter;
				}
			}
		}

		/// <summary>
		/// Writes all formatted text inside one text object. It uses only relative moves, so every
		/// horizontal move must be undone by the negative width at the line change.
		/// </summary>
		void DrawFormattedText (FormattedLineCollection lines, int end, double position)
		{
			PdfFormattedTextBlock textItem = null;
			string itemText = "";
			PdfFormattedBlockCollection blocks = null;
			double width = 0;
			int i = 0;

			int textRenderingMode = 2;

			// The text object starts at the origin set by the transform. The rendering mode is
			// then set for each block.
			PdfContentStreamWriter.BeginText(content.InternalStream, 2, 0, 0, 0);

			for (int lineIndex = 0;lineIndex < end;++lineIndex)
			{
				if (lines [lineIndex].IsFirstInParagraph)
				{
					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, 0, -lines [lineIndex].Format.SpacingBefore);
				}

				blocks = lines [lineIndex].Blocks;
				width = lines [lineIndex].Offset;

				if (width != 0)
				{
					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, width, 0);
				}

				i = 0;
				for (; i < blocks.Count; ++i)
				{
					textItem = blocks [i] as PdfFormattedTextBlock;
					itemText = textItem.Text;

					// Trailing spaces are dropped from the last block of a line, so justification
					// and measuring do not count them.
					if (i == blocks.Count - 1)
					{
						itemText = itemText.TrimEnd(' ');
					}

					if ((textItem.TextColor != null) && (textItem.TextColor.Color != null))
					{
						CurrentState.Apply (content.InternalStream, textItem.TextColor, graphicsContainer);
					}

					// A rendering mode of -1 is worked out from the block's text colour alone.
					textRenderingMode = (int)textItem.Font.TextRenderingMode;
					if (textRenderingMode == -1)
					{
						textRenderingMode = PdfStringTools.GetTextRenderMode(null, textItem.TextColor);
					}

					PdfContentStreamWriter.SetTextRendering(content.InternalStream, textRenderingMode);

					string fontResource = graphicsContainer.AddFontResource (textItem.Font);

					// The TrueType font must learn the block's characters before the text is
					// encoded below.
					PdfTrueTypeFont trueTypeFont = textItem.Font as PdfTrueTypeFont;
					if (trueTypeFont != null)
					{
						var surrogate = textItem.Font.FontDictionary ["/XFPDF:P"] as SurrogateObject;
						if (surrogate != null)
						{
							trueTypeFont.FontFile = surrogate.Application as TrueTypeFontProgram;
						}
						trueTypeFont.UpdateTextSubset (itemText);
					}

					PdfContentStreamWriter.SetTextFontAndSize(content.InternalStream, fontResource, textItem.Font.Size);     

					byte[] stringBytes = null;
					double renderTextWidth = 0;

					double textRectangleWidth = System.Math.Max (textItem.SubscriptWidth, textItem.SuperscriptWidth);

					if (lines [lineIndex].Format.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lines [lineIndex].IsLastInParagraph && !lines [lineIndex].EndsWithLineBreak)
					{
						renderTextWidth = textItem.LayoutWidth;
						stringBytes = textItem.Font.EncodeJustifiedString (itemText, renderTextWidth);
					}
					else
					{
						renderTextWidth = textItem.Width;
						stringBytes = textItem.Font.EncodeDelimitedString (itemText);
					}

					// The spacing part is taken out of the text width here and moved over
					// separately after the scripts. A later move can then place it after
					// superscripts and subscripts.
					renderTextWidth -= textRectangleWidth;

					// A DelimitedTextBlock block first moves up to the given position. If its
					// WordsDelimeter character is non-zero, the gap is filled with repeats of that
					// character. With a gap of 50 and a character width of 6, it writes 8
					// characters after a 2 unit move.
					DelimitedTextBlock textItemBatch = textItem as DelimitedTextBlock;
					if (textItemBatch != null)
					{
						double spaceLen = position - width - renderTextWidth;

						if (textItemBatch.WordsDelimeter != 0)
						{
							double charWidth = textItemBatch.Font.GetTextWidth (textItemBatch.WordsDelimeter.ToString ());

							int count = (int)(spaceLen / charWidth);
							if (count > 0)
							{
								PdfContentStreamWriter.MoveTextPosition(content.InternalStream, spaceLen - count * charWidth, 0);

								string parList = "".PadLeft (count, textItemBatch.WordsDelimeter);
								byte[] parText = textItemBatch.Font.EncodeDelimitedString (parList);
								PdfContentStreamWriter.ShowTextArray(content.InternalStream, parText);

								spaceLen = count * charWidth;
							}
						}
						PdfContentStreamWriter.MoveTextPosition(content.InternalStream, spaceLen, 0);
						// After such a block, width is reset from the fixed position, so the
						// end-of-line move returns to the line start correctly.
						width = position - renderTextWidth;
					}

					PdfContentStreamWriter.ShowTextArray(content.InternalStream, stringBytes);
					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, renderTextWidth, 0);

					DrawScriptText (textItem);

					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, textRectangleWidth, 0);

					width = width + renderTextWidth + textRectangleWidth;
				}

				// The last laid-out line makes no move, because no line follows it.
				if (lineIndex < lines.Count - 1)
				{
					if (lines [lineIndex].IsLastInParagraph)
					{
						PdfContentStreamWriter.MoveTextPosition(content.InternalStream, 0, -lines [lineIndex].Format.SpacingAfter);
						// At a paragraph end, the move first applies SpacingAfter and then moves
						// back by the line's width and down by the next line's height.
						PdfContentStreamWriter.MoveTextPosition(content.InternalStream, -width, -lines [lineIndex + 1].Height);
					}
					else
					{
						// Within a paragraph, the step down is taken from the spacing mode of the
						// next line, which is the line being moved to.
						switch (lines [lineIndex + 1].Format.LineSpacingMode)
						{
							case PdfFormattedParagraphLineSpacing.Single:
								PdfContentStreamWriter.MoveTextPosition(content.InternalStream, -width, -lines [lineIndex + 1].Height);
								break;
							case PdfFormattedParagraphLineSpacing.Exact:
								PdfContentStreamWriter.MoveTextPosition(content.InternalStream, -width, -lines [lineIndex + 1].Format.LineSpacing);
								break;
							case PdfFormattedParagraphLineSpacing.Multiple:
								PdfContentStreamWriter.MoveTextPosition(content.InternalStream, -width, -lines [lineIndex + 1].Height * lines [lineIndex + 1].Format.LineSpacing);
								break;
						}
					}
				}
			}

			PdfContentStreamWriter.EndText (content.InternalStream);
		}

		/// <summary>
		/// Writes a block's superscripts and then its subscripts inside the open text object. Each
		/// group shifts vertically by its font size value and moves back by the same amounts, so
		/// the base line position is unchanged afterwards.
		/// </summary>
		void DrawScriptText (PdfFormattedTextBlock textBlock)
		{
			PdfFormattedTextBlock textItem = null;
			int textRenderingMode = -1;
			double relY = 0;
			double fontSize = 0;

			for (int counter = 0;counter < 2;++counter)
			{
				List<PdfFormattedTextBlock> list = null;
				if (counter == 0)
				{
					list = textBlock.Superscript;
					fontSize = textBlock.SuperscriptBaseline;						
				}
				else
				{
					list = textBlock.Subscript;
					fontSize = textBlock.SubscriptBaseline;
				}

				relY = 0;

				PdfContentStreamWriter.MoveTextPosition(content.InternalStream, relY, fontSize);

				for (int j = 0;j < list.Count;++j)
				{
					textItem = list [j];

					if (textItem.TextColor != null && textItem.TextColor.Color != null)
					{
						CurrentState.Apply (content.InternalStream, textItem.TextColor, graphicsContainer);
					}

					textRenderingMode = (int)textItem.Font.TextRenderingMode;
					if (textRenderingMode == -1)
					{
						textRenderingMode = PdfStringTools.GetTextRenderMode(null, textItem.TextColor);
					}

					PdfContentStreamWriter.SetTextRendering(content.InternalStream, textRenderingMode);

					string fontResource = graphicsContainer.AddFontResource (textItem.Font);

					PdfTrueTypeFont trueTypeFont = textItem.Font as PdfTrueTypeFont;
					if (trueTypeFont != null)
					{
						var surrogate = textItem.Font.FontDictionary ["/XFPDF:P"] as SurrogateObject;
						if (surrogate != null)
						{
							trueTypeFont.FontFile = surrogate.Application as TrueTypeFontProgram;
						}
						trueTypeFont.UpdateTextSubset (textItem.Text);
					}

					PdfContentStreamWriter.SetTextFontAndSize(content.InternalStream, fontResource, textItem.Font.Size);

					byte[] stringBytes = null;
					double renderTextWidth = 0;
					double textRectangleWidth = System.Math.Max (textItem.SubscriptWidth, textItem.SuperscriptWidth);

					renderTextWidth = textItem.Width;
					stringBytes = textItem.Font.EncodeDelimitedString (textItem.Text);

					renderTextWidth -= textRectangleWidth;

					PdfContentStreamWriter.ShowTextArray(content.InternalStream, stringBytes);
					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, renderTextWidth, 0);

					PdfContentStreamWriter.MoveTextPosition(content.InternalStream, textRectangleWidth, 0);
					relY = relY + renderTextWidth + textRectangleWidth;
				}

				// Undoes this group's horizontal and vertical move, leaving the position where the
				// block's text ended.
				PdfContentStreamWriter.MoveTextPosition(content.InternalStream, -relY, -fontSize);
			}
		}

		/// <summary>
		/// Strokes underline and strikethrough for each block and script. Positions follow the same
		/// width and offset rules as the background pass.
		/// </summary>
		void DrawFormattedDecorations (FormattedLineCollection lines, int end)
		{
			PdfFormattedTextBlock textItem = null;
			PdfFormattedBlockCollection blocks = null;
			double width = 0;
			double topOffset = 0;
			int i = 0;

			for (int lineIndex = 0;lineIndex < end;++lineIndex)
			{
				blocks = lines [lineIndex].Blocks;
				width = lines [lineIndex].Offset;
				if (lines [lineIndex].IsFirstInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingBefore;
				}

				i = 0;

				for (; i < blocks.Count; ++i)
				{
					textItem = blocks [i] as PdfFormattedTextBlock;
					double textRectangleWidth = lines [lineIndex].Format.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lines [lineIndex].IsLastInParagraph && !lines [lineIndex].EndsWithLineBreak ?
						textItem.LayoutWidth : textItem.Width;

					double leading = System.Math.Max (textItem.SuperscriptWidth, textItem.SubscriptWidth);

					textRectangleWidth -= leading;

					// Decorations are drawn only for blocks with a text colour, and they use that
					// colour for the line.
					if (textItem.TextColor != null && textItem.TextColor.Color != null)
					{
						if (textItem.Font.Underline || textItem.Font.Strikethrough)
						{
							double interWidth = textItem.Font.GetTextWidth ("i");
							double mWidth = textItem.Font.GetTextWidth ("m");
							double lineWidth = interWidth == mWidth ? interWidth / 10 : interWidth / 3;

							PdfPen linePen = new PdfPen (textItem.TextColor.Color, lineWidth * 0.75);
							CurrentState.Apply (content.InternalStream, linePen, graphicsContainer);


							if (textItem.Font.Underline)
							{
								// The underline is placed one and a half thicknesses below the
								// line offset.
								PdfContentStreamWriter.MoveTo(content.InternalStream, width, topOffset + lineWidth * 1.5);
								PdfContentStreamWriter.LineTo(content.InternalStream, width + textRectangleWidth, topOffset + lineWidth * 1.5);
							}

							if (textItem.Font.Strikethrough)
							{
								// A StrikethroughOffset of 0 falls back to half of ScaledAscent.
								// This pass does not add the one-thickness shift that single-line
								// text uses.
								double tempStrikethroughOffset = textItem.Font.StrikethroughOffset == 0 ? textItem.Font.ScaledAscent / 2 : textItem.Font.StrikethroughOffset;
								PdfContentStreamWriter.MoveTo(content.InternalStream, width, topOffset - tempStrikethroughOffset);
								PdfContentStreamWriter.LineTo(content.InternalStream, width + textRectangleWidth, topOffset - tempStrikethroughOffset);
							}
							// Underline and strikethrough of one block are stroked by a single
							// operator as separate segments.
							PdfContentStreamWriter.Stroke(content.InternalStream);
						}
					}

					width += textRectangleWidth;

					for (int counter = 0;counter < 2;++counter)
					{
						double fontSize = 0;
						List<PdfFormattedTextBlock> list = null;
						if (counter == 0)
						{
							list = textItem.Superscript;
							fontSize = textItem.SuperscriptBaseline;							
						}
						else
						{
							list = textItem.Subscript;
							fontSize = textItem.SubscriptBaseline;
						}
						double tempWidth = width;
						for (int j = 0;j < list.Count;++j)
						{
							PdfFormattedTextBlock scriptTextBlock = list [j];
							double rectangleWidth = scriptTextBlock.Width;

							if (scriptTextBlock.TextColor != null && scriptTextBlock.TextColor.Color != null)
							{
								if (scriptTextBlock.Font.Underline || scriptTextBlock.Font.Strikethrough)
								{
									double interWidth = scriptTextBlock.Font.GetTextWidth ("i");
									double mWidth = scriptTextBlock.Font.GetTextWidth ("m");
									double lineWidth = interWidth == mWidth ? interWidth / 10 : interWidth / 3;

									PdfPen linePen = new PdfPen (scriptTextBlock.TextColor.Color, lineWidth * 0.75);
									CurrentState.Apply (content.InternalStream, linePen, graphicsContainer);

									if (scriptTextBlock.Font.Underline)
									{
										PdfContentStreamWriter.MoveTo(content.InternalStream, tempWidth, -fontSize + topOffset + lineWidth * 1.5);
										PdfContentStreamWriter.LineTo(content.InternalStream, tempWidth + rectangleWidth, -fontSize + topOffset + lineWidth * 1.5);
									}

									if (scriptTextBlock.Font.Strikethrough)
									{
										PdfContentStreamWriter.MoveTo(content.InternalStream, tempWidth, -fontSize + topOffset - scriptTextBlock.Font.ScaledAscent / 2);
										PdfContentStreamWriter.LineTo(content.InternalStream, tempWidth + rectangleWidth, -fontSize + topOffset - scriptTextBlock.Font.ScaledAscent / 2);
									}

									PdfContentStreamWriter.Stroke(content.InternalStream);
								}
							}
							tempWidth += rectangleWidth;
						}
					}

					width += leading;
				}

				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Height;
				}
				else
				{
					switch (lines [lineIndex].Format.LineSpacingMode)
					{
						case PdfFormattedParagraphLineSpacing.Single:
							topOffset += lines [lineIndex].Height;
							break;
						case PdfFormattedParagraphLineSpacing.Exact:
							topOffset += lines [lineIndex].Format.LineSpacing;
							break;
						case PdfFormattedParagraphLineSpacing.Multiple:
							topOffset += lines [lineIndex].Height * lines [lineIndex].Format.LineSpacing;
							break;
					}
				}

				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingAfter;
				}
			}
		}

		/// <summary>
		/// Adds one borderless link annotation for every block or script that has an action.
		/// Annotations are only added when the container is a PdfPage; on any other container,
		/// links are skipped without notice.
		/// </summary>
		void AddFormattedLinks (FormattedLineCollection lines, double x, double y, int end, double contentWidth)
		{
			PdfFormattedTextBlock textBlock = null;
			PdfFormattedBlockCollection blocks = null;
			double width = 0;
			double topOffset = 0;
			int i = 0;

			for (int lineIndex = 0;lineIndex < end;++lineIndex)
			{
				blocks = lines [lineIndex].Blocks;
				width = lines [lineIndex].Offset;
				if (lines [lineIndex].IsFirstInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingBefore;
				}

				i = 0;

				for (; i < blocks.Count; ++i)
				{
					textBlock = blocks [i] as PdfFormattedTextBlock;
					double textRectangleWidth = lines [lineIndex].Format.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lines [lineIndex].IsLastInParagraph && !lines [lineIndex].EndsWithLineBreak ?
						textBlock.LayoutWidth : textBlock.Width;

					double leading = System.Math.Max (textBlock.SuperscriptWidth, textBlock.SubscriptWidth);

					textRectangleWidth -= leading;

					if (textBlock.Action != null)
					{
						DelimitedTextBlock textItemBatch = textBlock as DelimitedTextBlock;
						if (textItemBatch != null)
						{
							// A DelimitedTextBlock link spans from its start to the content width,
							// which matches the fill written in the text pass.
							textRectangleWidth = contentWidth - width;
						}

						PdfPage rootPage = graphicsContainer as PdfPage;
						if (rootPage != null)
						{
							PdfLinkAnnotation linkAnnotation = new PdfLinkAnnotation ();
							rootPage.Annotations.Add (linkAnnotation);
							linkAnnotation.BorderWidth = 0;
							linkAnnotation.BorderColor = null;
							linkAnnotation.Action = textBlock.Action;
							linkAnnotation.HighlightStyle = PdfLinkAnnotationHighlightStyle.None;
							// The rectangle runs from the line's top to its bottom offset, in page
							// coordinates. It covers the block's width without the trailing
							// spacing.
							linkAnnotation.VisualRectangle = new PdfVisualRectangle (x + width, y + topOffset - lines [lineIndex].Height,
								textRectangleWidth, lines [lineIndex].Height);
						}
					}

					width += textRectangleWidth;

					for (int counter = 0;counter < 2;++counter)
					{
						double fontSize = 0;
						List<PdfFormattedTextBlock> list = null;
						if (counter == 0)
						{
							list = textBlock.Superscript;
							fontSize = textBlock.SuperscriptBaseline;							
						}
						else
						{
							list = textBlock.Subscript;
							fontSize = textBlock.SubscriptBaseline;
						}
						double tempWidth = width;
						for (int j = 0;j < list.Count;++j)
						{
							PdfFormattedTextBlock scriptTextBlock = list [j];
							double rectangleWidth = scriptTextBlock.Width;

							if (scriptTextBlock.Action != null)
							{
								PdfPage rootPage = graphicsContainer as PdfPage;
								if (rootPage != null)
								{
									PdfLinkAnnotation linkAnnotation = new PdfLinkAnnotation ();
									rootPage.Annotations.Add (linkAnnotation);
									linkAnnotation.BorderWidth = 0;
									linkAnnotation.BorderColor = null;
									linkAnnotation.Action = scriptTextBlock.Action;
									linkAnnotation.HighlightStyle = PdfLinkAnnotationHighlightStyle.None;
									linkAnnotation.VisualRectangle = new PdfVisualRectangle (x + tempWidth, - fontSize + y + topOffset - scriptTextBlock.Height,
										rectangleWidth, scriptTextBlock.Height);
								}
							}
							tempWidth += rectangleWidth;
						}
					}

					width += leading;
				}

				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Height;
				}
				else
				{
					switch (lines [lineIndex].Format.LineSpacingMode)
					{
						case PdfFormattedParagraphLineSpacing.Single:
							topOffset += lines [lineIndex].Height;
							break;
						case PdfFormattedParagraphLineSpacing.Exact:
							topOffset += lines [lineIndex].Format.LineSpacing;
							break;
						case PdfFormattedParagraphLineSpacing.Multiple:
							topOffset += lines [lineIndex].Height * lines [lineIndex].Format.LineSpacing;
							break;
					}
				}

				if (lines [lineIndex].IsLastInParagraph)
				{
					topOffset += lines [lineIndex].Format.SpacingAfter;
				}
			}
		}

		/// <summary>
		/// Fills the entire drawing area with the current shading.
		/// </summary>
		/// <param name="shading">The specified shading. Please refer to <see cref="PdfShading"/> Class for more information.</param>
		/// <exception cref="ArgumentNullException"><paramref name="shading"/> is null</exception>
		public void DrawShading (PdfShading shading)
		{
			if (shading == null)
			{
				throw new ArgumentNullException ("shading", "shading cannot be null.");
			}

			// The shading is registered as a resource. The paint operator fills the whole current
			// clipping area, so any limits must be set before this call.
			string shadingResource = graphicsContainer.AddShadingResource (shading);

			PdfContentStreamWriter.PaintShading (content.InternalStream, shadingResource);
		}

		/// <summary>
		/// Constrains the clipping region to the interior of path.
		/// </summary>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is null</exception>
		public void SetClip (PdfPath path)
		{
			SetClip (path, PdfFillMode.NonZeroWinding);
		}

		/// <summary>
		/// Constrains the clipping region to the interior of path and with fillMode.
		/// </summary>
		/// <param name="path">The specified path. Please refer to <see cref="PdfPath"/> Class for more information.</param>
		/// <param name="fillMode">The specified filling mode. Please refer to <see cref="PdfFillMode"/> Enumerator for more information.</param>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is null</exception>
		public void SetClip (PdfPath path, PdfFillMode fillMode)
		{
			if (path == null)
			{
				throw new ArgumentNullException ("path", "path cannot be null.");
			}

			// The path is written and then turned into a clip. The clip stays in force until a
			// graphics state restore, which is the only way to widen it again.
			path.PathStream.WriteTo (content.InternalStream);

			// Clips use non-zero winding unless even-odd is asked for.
			if (fillMode == PdfFillMode.NonZeroWinding)
			{
				PdfContentStreamWriter.SetClipNonZero (content.InternalStream);
			}
			else
			{
				PdfContentStreamWriter.SetClipEvenOdd (content.InternalStream);
			}
		}

		/// <summary>
		/// Saves the current state of the <see cref="PdfGraphics"/> object.
		/// </summary>
		public void SaveGraphicsState ()
		{
			// The new state is a copy of the current one, so changes made after the save are
			// dropped again by the matching restore.
			PdfGraphicsState newState = new PdfGraphicsState (CurrentState);

			graphicsState.Push (newState);

			// The stack entry and the save operator in the stream are pushed together.
			// RestoreGraphicsState pops both together, which keeps the stack depth equal to the
			// save nesting in the content.
			PdfContentStreamWriter.SaveGraphicsState (content.InternalStream);
		}

		/// <summary>
		/// Sets the <see cref="PdfGraphics"/> object to the last saved state.
		/// </summary>
		public void RestoreGraphicsState ()
		{
			// The bottom entry of the state stack is never popped. Without it, CurrentState
			// would have no current state for later drawing calls. Each RestoreGraphicsState must
			// match an earlier SaveGraphicsState.
			if (graphicsState.Count == 1)
			{
				throw new InvalidOperationException ("Invalid graphics state restore.");
			}

			// The restore operator is written before the state is popped, which mirrors the order
			// used when saving.
			PdfContentStreamWriter.RestoreGraphicsState (content.InternalStream);
			graphicsState.Pop ();
		}

		/// <summary>
		/// Compress and close drawing stream.
		/// </summary>
		public void CompressAndClose ()
		{
			// The Filter entry and the compressed data are set together. The stream dictionary
			// must describe the data that actually follows it.
			content [PdfNames.Filter] = PdfNames.FlateDecode;

			// The uncompressed data is replaced by the result of StreamFilters.EncodeFlate.
			// Drawing after this call would append to that replaced stream.
			content.InternalStream = StreamFilters.EncodeFlate (content.InternalStream);
		}

		/// <summary>
		/// Draws the specified <see cref="PdfExtendedGraphicState"/> object.
		/// </summary>
		/// <param name="extendedGraphicState">Pass in the <see cref="PdfExtendedGraphicState"/> object to be drawn.</param>
		public void SetExtendedGraphicState (PdfExtendedGraphicState extendedGraphicState)
		{
			// The extended state is registered with the container, and the name returned is
			// referenced by the operator.
			string exGState = graphicsContainer.AddGraphicsStateResource (extendedGraphicState);

			PdfContentStreamWriter.SetGraphicsState(content.InternalStream, exGState);
		}

		/// <summary>
		/// Applies a specified transform to the graphics based on the matrix 
		/// that represents the element values of the affine transformation matrix. 
		/// </summary>
		/// <param name="m11">The element in the first row and first column of the matrix.</param>
		/// <param name="m12">The element in the first row and second column of the matrix.</param>
		/// <param name="m21">The element in the second row and first column of the matrix.</param>
		/// <param name="m22">The element in the second row and second column of the matrix.</param>
		/// <param name="tx">The horizontal translation.</param>
		/// <param name="ty">The vertical translation.</param>
		public void MultiplyTransform (double m11, double m12, double m21, double m22, double tx, double ty)
		{
			// The matrix is combined with the current transform, not substituted for it. Use
			// SaveGraphicsState and RestoreGraphicsState to return to an earlier transform.
			PdfContentStreamWriter.ConcatenateMatrix (content.InternalStream, m11, m12, m21, m22, tx, ty);
		}

		/// <summary>
		/// Applies a specified translation operation to the graphics
		/// </summary>
		/// <param name="tx">transition x coordinate.</param>
		/// <param name="ty">transition y coordinate.</param>
		public void TranslateTransform (double tx, double ty)
		{
			MultiplyTransform (1, 0, 0, 1, tx, ty);
		}

		/// <summary>
		/// Applies a specified scale to the graphics.
		/// </summary>
		/// <param name="sx">horizontal scale vector.</param>
		/// <param name="sy">vertical scale vector.</param>
		public void ScaleTransform (double sx, double sy)
		{
			MultiplyTransform (sx, 0, 0, sy, 0, 0);
		}

		/// <summary>
		/// Applys a clockwise rotation to the graphics.
		/// </summary>
		/// <param name="rotate">rotation value in degree.</param>
		public void RotateTransform (double rotate)
		{
			// The angle is negated so that a positive value turns clockwise. Sine and cosine are
			// stored as Single, which rounds them; for example, 90 degrees gives a cosine close to
			// but not exactly 0.
			Single sinValue = (Single)System.Math.Sin (-rotate * System.Math.PI / 180);
			Single cosValue = (Single)System.Math.Cos (-rotate * System.Math.PI / 180);

			MultiplyTransform (cosValue, sinValue, -sinValue, cosValue, 0, 0);
		}

		/// <summary>
		/// Draws a barcode by the specified Barcode symbology with passed in the x, y Coordinates.
		/// </summary>
		/// <param name="barcode">Pass in a basic <see cref="PdfBarcode"/>.</param>
		/// <param name="x">The x-coordinate location of the barcode.</param>
		/// <param name="y">The y-coordinate location of the barcode.</param>
		public void DrawBarcode (PdfBarcode barcode, double x, double y)
		{
			// The barcode is given its position and this surface, and it then draws itself through
			// the surface.
			barcode.Left = x;
			barcode.Top = y;
			barcode.TargetGraphics = this;
			barcode.Render ();
		}

		/// <summary>
		/// Draws a <see cref="PdfFormXObject"/> at the specified location.
		/// </summary>
		/// <param name="formXObject">The specified <see cref="PdfFormXObject"/> Object.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="width">The default width of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="height">The default height of the <see cref="PdfFormXObject"/>.</param>
		public void DrawFormXObject (PdfFormXObject formXObject, double x, double y, double width, double height)
		{
			DrawFormXObject (formXObject, x, y, width, height, 0, PdfFlipDirection.NoFlip);
		}

		/// <summary>
		/// Draws a <see cref="PdfFormXObject"/> at the specified location, and rotates the <see cref="PdfFormXObject"/> with the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="formXObject">The specified <see cref="PdfFormXObject"/> Object.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="width">The default width of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="height">The default height of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		public void DrawFormXObject (PdfFormXObject formXObject, double x, double y, double width, double height, double rotation)
		{
			DrawFormXObject (formXObject, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
		}

		/// <summary>
		/// Draws a <see cref="PdfFormXObject"/> at the specified location and with the specified <see cref="PdfFlipDirection"/>.
		/// </summary>
		/// <param name="formXObject">The specified <see cref="PdfFormXObject"/> Object.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="width">The default width of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="height">The default height of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="flipDirection">The flip direction of the <see cref="PdfFormXObject"/>.</param>
		public void DrawFormXObject (PdfFormXObject formXObject, double x, double y, double width, double height, PdfFlipDirection flipDirection)
		{
			DrawFormXObject (formXObject, x, y, width, height, 0, flipDirection);
		}

		/// <summary>
		/// Draws a <see cref="PdfFormXObject"/> at the specified location, specified <see cref="PdfFlipDirection"/> and rotates the <see cref="PdfFormXObject"/> with 
		/// the specified rotation in degrees around the bottom left corner.
		/// </summary>
		/// <param name="formXObject">The specified <see cref="PdfFormXObject"/> Object.</param>
		/// <param name="x">The x coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="y">The y coordinate of the upper left corner of the <see cref="PdfFormXObject"/> default image area.</param>
		/// <param name="width">The default width of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="height">The default height of the <see cref="PdfFormXObject"/>.</param>
		/// <param name="rotation">The clockwise rotation in degrees.</param>
		/// <param name="flipDirection">The flip direction of the <see cref="PdfFormXObject"/>.</param>
		public void DrawFormXObject (PdfFormXObject formXObject, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
		{
			if (formXObject == null)
			{
				throw new ArgumentNullException ("formXObject", "formXObject cannot be null");
			}

			// Zero sizes are rejected here instead of being derived, because the form is scaled by
			// width / formXObject.Width and height / formXObject.Height. A zero size would
			// collapse the drawing.
			if (width == 0)
			{
				throw new ArgumentOutOfRangeException ("width", "Form XObject width cannot be zero");
			}

			if (height == 0)
			{
				throw new ArgumentOutOfRangeException ("height", "Form XObject height cannot be zero");
			}

			// An SVG drawing is rendered into its content on first use only; RenderingComplete
			// marks that this has already been done. The rendering must happen before the
			// container is registered, so that the resource refers to the finished content.
			var svgDrawing = formXObject as PdfSvgDrawing;
			if (svgDrawing != null && !svgDrawing.RenderingComplete)
			{
				svgDrawing.RenderSvgDrawing();
			} 

			// The form's container is registered as a resource of this surface's container. The
			// returned name is what the content stream refers to.
			string formXObjectResource = graphicsContainer.AddXObjectResource (formXObject.ContentStreamContainer);

			int verticalFlip = (flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip ? -1 : 1;
			int horizontalFlip = (flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip ? -1 : 1;

			// The scale is the requested size divided by the form's own size. A 100 x 50 form
			// drawn at 200 x 50 is scaled by 2 horizontally and 1 vertically.
			PdfContentStreamWriter.DrawXObject (content.InternalStream, formXObjectResource, x, y, width, height, rotation, width / formXObject.Width, height / formXObject.Height, verticalFlip, horizontalFlip);
		}

		/// <summary>
		/// Add the specified tag to the stream without specifying property list.
		/// </summary>
		/// <param name="tag">The tag.</param>
		public void BeginMarkedContent (string tag)
		{
			// Each BeginMarkedContent must be closed by an EndMarkedContent on the same surface.
			PdfContentStreamWriter.BeginMarkedContent(content.InternalStream, tag);
		}

		/// <summary>
		/// Add the specified tag to the stream indicating the inline property list.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <param name="inlineDictionary">The inline property list</param>
		public void BeginMarkedContent (string tag, PdfCosDictionary inlineDictionary)
		{
			PdfContentStreamWriter.BeginMarkedContent(content.InternalStream, tag, inlineDictionary);
		}

		/// <summary>
		/// Closes last marked content sequence.
		/// </summary>
		public void EndMarkedContent ()
		{
			PdfContentStreamWriter.EndMarkedContent (content.InternalStream);
		}
	}
}

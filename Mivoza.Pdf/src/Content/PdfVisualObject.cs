using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a visual element of a PDF content displayed on a page.
	/// </summary>
	public abstract class PdfVisualObject
	{
		/// <summary>
		/// Specifies the type of the visual element.
		/// </summary>
		protected PdfVisualObjectType type;

		/// <summary>
		/// Both fields stay at their default until code in this assembly sets them through the
		/// internal setters.
		/// </summary>
		private PdfMatrix ctm;
		private PdfVisualObjectGraphicsState graphicsState;

		/// <summary>
		/// Initializes a new instance of the visual element.
		/// </summary>
		public PdfVisualObject()
		{
		}

		/// <summary>
		/// Gets the type of the visual element.
		/// </summary>
		public PdfVisualObjectType Type
		{
			// Reports the enum's default value unless a derived class has assigned type.
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Gets the CTM (current transformation matrix) of the visual element.
		/// </summary>
		public PdfMatrix CTM
		{
			get
			{
				return this.ctm;
			}

			internal set
			{
				this.ctm = value;
			}
		}

		/// <summary>
		/// Gets the current graphics state of the visual element.
		/// </summary>
		public PdfVisualObjectGraphicsState GraphicsState
		{
			get
			{
				return this.graphicsState;
			}

			internal set
			{
				this.graphicsState = value;
			}
		}
	}
}

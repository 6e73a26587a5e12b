using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a pattern. 
	/// </summary>
	public abstract class PdfPattern
	{
		internal virtual PdfCosDictionaryContainer CosResource
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null for pattern types other than 1, for paint types other than 1 or 2, and for
		/// type 2 shading patterns.
		/// </summary>
		internal static PdfPattern Parse(PdfCosDictionary cosContainer)
		{
			PdfPattern pdfPattern = null;

			// GetSetIntegerValue is given 0 as the fallback, so a missing PatternType yields no
			// pattern.
			var pattern_type = cosContainer.GetKeyValueAsInteger(PdfNames.PatternType, 0);

			switch (pattern_type)
			{
				case 1:
					// Tiling patterns are stored as streams; the dictionary is cast to
					// PdfCosStream before being wrapped as a form.
					var formContainer = new PdfFormXObject(cosContainer as PdfCosStream);

					int paint_type = cosContainer.GetKeyValueAsInteger(PdfNames.PaintType, 0);

					switch (paint_type)
					{
						case 1:

							// The 1 by 1 size is a placeholder; the parsed form replaces the
							// container right after, so XStep and YStep come from the file.
							pdfPattern = new PdfColoredTilingPattern(1D, 1D);
							(pdfPattern as PdfColoredTilingPattern).PatternContainer = formContainer;

							break;

						case 2:

							pdfPattern = new PdfUncoloredTilingPattern(1D, 1D);
							(pdfPattern as PdfUncoloredTilingPattern).PatternContainer = formContainer;

							break;
					}

					break;

				case 2:
					break;
			}

			return pdfPattern;
		}
	}

	/// <summary>
	/// Represents a tiling pattern.
	/// </summary>
	public abstract class PdfTilingPattern : PdfPattern
	{
		/// <summary>
		/// Represents the <see cref="PdfFormXObject">PatternContainer</see> of <see cref="PdfTilingPattern"/>.
		/// </summary>
		protected PdfFormXObject patternContainer;

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfTilingPattern">PdfTilingPattern</see> class.
		/// </summary>
		/// <param name="width">Tiling pattern width.</param>
		/// <param name="height">Tiling pattern height.</param>
		public PdfTilingPattern(double width, double height)
		{
			this.patternContainer = new PdfFormXObject(width, height);

			// The form's Subtype is cleared and Type set to Pattern, since a pattern stream
			// carries neither the form subtype nor the form type.
			this.patternContainer.ContentStreamContainer[PdfNames.Type] = PdfNames.Pattern;
			this.patternContainer.ContentStreamContainer[PdfNames.Subtype] = null;

			// PatternType 1 marks a tiling pattern; TilingType 1 keeps cell spacing constant.
			this.patternContainer.ContentStreamContainer[PdfNames.PatternType] = new PdfCosNumber(1D);
			this.patternContainer.ContentStreamContainer[PdfNames.TilingType] = new PdfCosNumber(1D);

			// Steps default to the cell size, so cells tile edge to edge; a 20 by 10 cell repeats
			// every 20 units across and 10 up.
			this.patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(width);
			this.patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(height);
		}

		/// <summary>
		/// Gets the pattern cos container.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfFormXObject PatternContainer
		{
			get
			{
				return this.patternContainer;
			}
			set
			{
				this.patternContainer = value;
			}
		}

		internal override PdfCosDictionaryContainer CosResource
		{
			get
			{
				// Once PatternContainer is replaced, the new form's dictionary is what gets
				// written as the resource.
				return this.patternContainer.ContentStreamContainer;
			}
		}

		/// <summary>
		/// Gets a <see cref="PdfGraphics">PdfGraphics</see> that can be used to modify the pattern contents.
		/// </summary>
		public PdfGraphics Graphics
		{
			get
			{
				return this.patternContainer.Graphics;
			}
		}

		/// <summary>
		/// Gets the width of the pattern cell in PDF units.
		/// </summary>
		public double Width
		{
			get
			{
				return this.patternContainer.Width;
			}
		}

		/// <summary>
		/// Gets the height of the pattern cell in PDF units.
		/// </summary>
		public double Height
		{
			get
			{
				return this.patternContainer.Height;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal spacing between pattern cells, measured in the pattern coordinate system.
		/// </summary>
		public double XStep
		{
			get
			{
				// Returns 0 when the entry is missing, as can happen after a parsed container is
				// assigned.
				return this.patternContainer.ContentStreamContainer.GetKeyValueAsNumber("/XStep", 0D);
			}
			set
			{
				this.patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the vertical spacing between pattern cells, measured in the pattern coordinate system.
		/// </summary>
		public double YStep
		{
			get
			{
				return this.patternContainer.ContentStreamContainer.GetKeyValueAsNumber("/YStep", 0D);
			}
			set
			{
				this.patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the pattern coordinate system.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix pdfMatrix = null;

				// Returns null when no Matrix entry is stored rather than an identity matrix.
				var cosArray = this.patternContainer.ContentStreamContainer[PdfNames.Matrix] as PdfCosArray;

				if (cosArray != null)
				{
					var matrix = cosArray.ToDoubleArray();
					pdfMatrix = new PdfMatrix(matrix);
				}

				return pdfMatrix;
			}
			set
			{
				PdfCosArray cosArray = null;

				// Setting null writes null for the Matrix entry; the six values follow PDF order a
				// b c d e f.
				if (value != null)
				{
					var m = new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY };
					cosArray = new PdfCosArray(m);
				}

				this.patternContainer.ContentStreamContainer[PdfNames.Matrix] = cosArray;
			}
		}
	}

	/// <summary>
	/// Represents a colored tiling pattern.
	/// </summary>
	public class PdfColoredTilingPattern : PdfTilingPattern
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfColoredTilingPattern"/> class.
		/// </summary>
		/// <param name="width">Tiling pattern width.</param>
		/// <param name="height">Tiling pattern height.</param>
		public PdfColoredTilingPattern(double width, double height)
			: base(width, height)
		{
			// PaintType 1: the cell content supplies its own colours.
			this.PatternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(1D);
		}
	}

	/// <summary>
	/// Represents a shading pattern. 
	/// </summary>
	public class PdfShadingPattern : PdfPattern
	{
		PdfCosDictionaryContainer cosContainer;

		PdfShading shading;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfShadingPattern">PdfShadingPattern</see> class.
		/// </summary>
		public PdfShadingPattern()
		{
			this.cosContainer = new PdfCosDictionaryContainer();

			this.cosContainer[PdfNames.Type] = PdfNames.Pattern;
			// PatternType 2 marks a shading pattern; it is a plain dictionary, not a stream.
			this.cosContainer[PdfNames.PatternType] = new PdfCosNumber(2D);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivoza.Pdf.Graphics.PdfShadingPattern">PdfShadingPattern</see> class.
		/// </summary>
		/// <param name="shading">Shading</param>
		public PdfShadingPattern(PdfShading shading)
			: this()
		{
			this.Shading = shading;
		}

		#endregion

		#region Properties

		internal override PdfCosDictionaryContainer CosResource
		{
			get
			{
				return this.cosContainer;
			}
		}

		/// <summary>
		/// Gets or sets the shading object.
		/// </summary>
		public PdfShading Shading
		{
			get
			{
				return this.shading;
			}

			set
			{
				this.shading = value;

				// The shading's CosObject is stored directly, so later changes to that object show
				// up in this pattern.
				if (this.shading != null)
				{
					this.cosContainer[PdfNames.Shading] = this.shading.CosDictionary;
				}
				else
				{
					this.cosContainer[PdfNames.Shading] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the pattern coordinate system.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix pdfMatrix = null;

				var cosArray = this.cosContainer[PdfNames.Matrix] as PdfCosArray;

				if (cosArray != null)
				{
					var matrix = cosArray.ToDoubleArray();
					pdfMatrix = new PdfMatrix(matrix);
				}

				return pdfMatrix;
			}
			set
			{
				PdfCosArray cosArray = null;

				if (value != null)
				{
					var m = new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY };
					cosArray = new PdfCosArray(m);
				}

				this.cosContainer[PdfNames.Matrix] = cosArray;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents an uncolored tiling pattern. 
	/// </summary>
	public class PdfUncoloredTilingPattern : PdfTilingPattern
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfUncoloredTilingPattern"/> class.
		/// </summary>
		/// <param name="width">Tiling pattern width.</param>
		/// <param name="height">Tiling pattern height.</param>
		public PdfUncoloredTilingPattern(double width, double height)
			: base(width, height)
		{
			// PaintType 2: the cell holds only shapes and takes its colour at painting time.
			this.PatternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(2D);
		}
	}

	/// <summary>
	/// Represents a brush.
	/// </summary>
	public class PdfBrush
	{
		/// <summary>
		/// Represents the <see cref="PdfColor">Color</see> of the <see cref="PdfBrush"/>.
		/// </summary>
		protected PdfColor color;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfBrush">PdfBrush</see> class.
		/// </summary>
		public PdfBrush()
			: this(new PdfRgbColor(0, 0, 0))
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfBrush">PdfBrush</see> class.
		/// </summary>
		/// <param name="color">A <see cref="PdfColor">PdfColor</see>.</param>
		public PdfBrush(PdfColor color)
		{
			// Goes through the virtual setter so derived brushes apply their own checks during
			// construction.
			this.Color = color;
		}

		/// <summary>
		/// Gets or sets a brush color. 
		/// </summary>
		public virtual PdfColor Color
		{
			get
			{
				return this.color;
			}

			set
			{
				// Any other colour, null included, is accepted; only pattern colours are refused
				// here.
				var pdfPatternColor = value as PdfPatternColor;

				if (pdfPatternColor != null)
				{
					throw new System.ArgumentException("A pattern color can be used only with a pattern brush.");
				}
				else
				{
					this.color = value;
				}
			}
		}
	}
}

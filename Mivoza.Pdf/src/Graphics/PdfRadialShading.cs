using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF radial shading.
	/// </summary>
	public class PdfRadialShading : PdfShading
	{
		#region Members
		
		private PdfFunction m_patternFunction;
		private PdfColor m_startColor;
		private PdfColor m_endColor;

		#endregion //Members

		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRadialShading"/> class.
		/// </summary>
		public PdfRadialShading() : base()
		{
			// PDF shading type 3 is the radial type; the Coords array below holds x0, y0, r0, x1,
			// y1, r1 in that order.
			CosDictionary[PdfNames.ShadingType] = new PdfCosNumber(3);

			// Function must be set before StartColor and EndColor, because their setters write C0
			// and C1 into it and throw unless it is a PdfExponentialFunction.
			PdfExponentialFunction function = new PdfExponentialFunction();
			function.Domain = new double[] { 0, 1 };
			// An exponent of 1 gives a linear blend, so t = 0.5 yields the midpoint color, e.g.
			// 0.5 gray between black and white.
			function.Exponent = 1;
			Function = function;

			StartColor = new PdfRgbColor(0, 0, 0);
			EndColor = new PdfRgbColor(1, 1, 1);
			// All six coordinates start at zero, so both circles are points at the origin until
			// the properties are set.
			CosDictionary[PdfNames.Coords] = new PdfCosArray(new double[6]);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRadialShading"/> class from an existing shading dictionary.
		/// </summary>
		internal PdfRadialShading(PdfCosDictionaryContainer shadingDictionary) : base(shadingDictionary)
		{
			PdfCosDictionary functionDictionary = shadingDictionary[PdfNames.Function] as PdfCosDictionary;
			if (functionDictionary != null)
			{
				m_patternFunction = PdfFunction.CreateFromCosFunction(functionDictionary);
			}

			// Colors are recovered only for exponential functions with a known color space; for
			// any other function StartColor and EndColor stay null.
			if (ColorSpace != null && m_patternFunction != null)
			{
				PdfExponentialFunction expFunction = m_patternFunction as PdfExponentialFunction;
				if (expFunction != null)
				{
					// C0 is the function output at t = 0, i.e. the start color.
					m_startColor = ColorSpace.CreateColor(expFunction.C0);
					m_endColor = ColorSpace.CreateColor(expFunction.C1);
				}
			}
		}
		
		#endregion //Constructors

		#region Properties
		
		/// <summary>
		/// Represents a 1-in, n-out function or an array of n 1-in, 1-out functions where n is the current number of color components in the target color space.
		/// </summary>
		public PdfFunction Function
		{
			get
			{
				return m_patternFunction;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Function", "Function cannot be null.");
				}
				
				m_patternFunction = value;
				// The dictionary entry points at the function's own RootCos, so later edits to the
				// function show up in the shading.
				CosDictionary[PdfNames.Function] = m_patternFunction.CosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets circle center of the first circle.
		/// </summary>
		public PdfPoint StartCircleCenter
		{
			get
			{
				PdfPoint start = null;
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (coords != null)
				{
					// Assumes the Coords array holds at least six numbers; a shorter array read
					// from a document fails here.
					double[] coordinates = coords.ToDoubleArray();
					start = new PdfPoint(coordinates[0], coordinates[1]);
				}
				return start;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("StartCircleCenter cannot be null.");
				}
				
				// No null check: if Coords is missing or not an array, the indexer assignment
				// throws.
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				coords[0] = new PdfCosNumber(value.X);
				coords[1] = new PdfCosNumber(value.Y);
			}
		}

		/// <summary>
		/// Gets or sets the radius of the first circle.
		/// </summary>
		public double StartCircleRadius
		{
			get
			{
				double start = 0;
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (coords != null)
				{
					double[] coordinates = coords.ToDoubleArray();
					start = coordinates[2];
				}
				return start;
			}
			set
			{
				// Negative radii are clamped to zero rather than rejected; -2 is stored as 0.
				if (value < 0)
				{
					value = 0;
				}
				
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				coords[2] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets circle center of the second circle.
		/// </summary>
		public PdfPoint EndCircleCenter
		{
			get
			{
				PdfPoint start = null;
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (coords != null)
				{
					double[] coordinates = coords.ToDoubleArray();
					start = new PdfPoint(coordinates[3], coordinates[4]);
				}
				return start;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("EndCircleCenter cannot be null.");
				}
				
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				coords[3] = new PdfCosNumber(value.X);
				coords[4] = new PdfCosNumber(value.Y);
			}
		}

		/// <summary>
		/// Gets or sets the radius of the second circle.
		/// </summary>
		public double EndCircleRadius
		{
			get
			{
				double end = 0;
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (coords != null)
				{
					double[] coordinates = coords.ToDoubleArray();
					end = coordinates[5];
				}
				return end;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				
				PdfCosArray coords = CosDictionary[PdfNames.Coords] as PdfCosArray;
				coords[5] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets domain
		/// </summary>
		public double[] Domain
		{
			get
			{
				double[] domain = null;
				PdfCosArray domainCos = CosDictionary[PdfNames.Domain] as PdfCosArray;
				if (domainCos != null)
				{
					domain = domainCos.ToDoubleArray();
				}
				return domain;
			}
			set
			{
				if (value != null)
				{
					// A null value removes the Domain entry, but any non-null array must have
					// exactly two elements.
					if (value.Length != 2)
					{
						throw new ArgumentOutOfRangeException("Domain", "Domain array must have 2 elements.");
					}
					
					// Each bound is clamped into [0, 1] in place, so the caller's array is
					// changed; { -0.5, 3 } becomes { 0, 1 }.
					if (value[0] < 0)
					{
						value[0] = 0;
					}
					
					if (value[0] > 1)
					{
						value[0] = 1;
					}
					
					if (value[1] < 0)
					{
						value[1] = 0;
					}
					
					if (value[1] > 1)
					{
						value[1] = 1;
					}
					
					CosDictionary[PdfNames.Domain] = new PdfCosArray(value);
				}
				else
				{
					CosDictionary[PdfNames.Domain] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the color at the starting point (domain value t = 0.0).
		/// </summary>
		public PdfColor StartColor
		{
			get
			{
				return m_startColor;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("StartColor", "StartColor cannot be null.");
				}
				
				m_startColor = value;
				// The shading's color space follows whichever color was set last, so start and end
				// colors should share one color space.
				ColorSpace = m_startColor.ColorSpace;

				// m_startColor and ColorSpace are already updated before this check, so a failing
				// call still leaves them changed.
				PdfExponentialFunction expFunction = Function as PdfExponentialFunction;
				if (expFunction == null)
				{
					throw new ArgumentException("StartColor can be set only when the shading function is a PdfExponentialFunction object.");
				}
				
				expFunction.C0 = m_startColor.Components;
			}
		}

		/// <summary>
		/// Gets or sets the color at the ending point (domain value t = 1.0).
		/// </summary>
		public PdfColor EndColor
		{
			get
			{
				return m_endColor;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("EndColor", "EndColor cannot be null.");
				}
				
				m_endColor = value;
				ColorSpace = m_endColor.ColorSpace;

				PdfExponentialFunction expFunction = Function as PdfExponentialFunction;
				if (expFunction == null)
				{
					throw new ArgumentException("EndColor can be set only when the shading function is a PdfExponentialFunction object.");
				}
				
				expFunction.C1 = m_endColor.Components;
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating whether to extend the radial shading beyond the starting circle.
		/// </summary>
		public bool ExtendStart
		{
			get
			{
				bool extend = false;
				PdfCosArray extendArray = CosDictionary[PdfNames.Extend] as PdfCosArray;
				// Fewer than two entries counts as not extended, even if the first entry is true.
				if (extendArray != null && extendArray.Length >= 2)
				{
					PdfCosBoolean extendValue = extendArray[0] as PdfCosBoolean;
					if (extendValue != null)
					{
						extend = extendValue.Value;
					}
				}
				return extend;
			}
			set
			{
				PdfCosArray extendArray = CosDictionary[PdfNames.Extend] as PdfCosArray;
				if (extendArray == null)
				{
					extendArray = new PdfCosArray();
					extendArray.Add(new PdfCosBoolean(false));
					extendArray.Add(new PdfCosBoolean(false));
					CosDictionary[PdfNames.Extend] = extendArray;
				}

				// A one-element array is padded to two so that both indices 0 and 1 are valid
				// before writing.
				if (extendArray.Length == 1)
				{
					extendArray.Add(new PdfCosBoolean(false));
				}

				if (extendArray != null)
				{
					extendArray[0] = new PdfCosBoolean(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating whether to extend the radial shading beyond the ending circle.
		/// </summary>
		public bool ExtendEnd
		{
			get
			{
				bool extend = false;
				PdfCosArray extendArray = CosDictionary[PdfNames.Extend] as PdfCosArray;
				if (extendArray != null && extendArray.Length >= 2)
				{
					PdfCosBoolean extendValue = extendArray[1] as PdfCosBoolean;
					if (extendValue != null)
					{
						extend = extendValue.Value;
					}
				}
				return extend;
			}
			set
			{
				PdfCosArray extendArray = CosDictionary[PdfNames.Extend] as PdfCosArray;
				if (extendArray == null)
				{
					extendArray = new PdfCosArray();
					extendArray.Add(new PdfCosBoolean(false));
					extendArray.Add(new PdfCosBoolean(false));
					CosDictionary[PdfNames.Extend] = extendArray;
				}
				// Padding keeps index 1 in range for arrays read with a single entry.
				if (extendArray.Length == 1)
				{
					extendArray.Add(new PdfCosBoolean(false));
				}
				if (extendArray != null)
				{
					extendArray[1] = new PdfCosBoolean(value);
				}
			}
		}

		#endregion //Properties
	}
}

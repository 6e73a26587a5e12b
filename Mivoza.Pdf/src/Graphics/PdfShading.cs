using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a smooth shading object.
	/// </summary>
	public class PdfShading
	{
		/// <summary>
		/// Underlying <see cref="PdfCosDictionaryContainer" />.
		/// </summary>
		private PdfCosDictionaryContainer cosDictionaryContainer;

		/// <summary>
		/// Underlying <see cref="PdfColorSpace" /> object.
		/// </summary>
		private PdfColorSpace colorSpace;

		#region Constructors
		internal PdfShading()
		{
			this.cosDictionaryContainer = new PdfCosDictionaryContainer();
			// Goes through the setter so the dictionary's /ColorSpace entry is written along with
			// the field.
			this.ColorSpace = new PdfRgbColorSpace();
		} //end constructor

		/// <summary>
		/// The color space is read from an existing dictionary; if the entry is missing, ColorSpace
		/// stays null.
		/// </summary>
		internal PdfShading(PdfCosDictionaryContainer cosDictionaryContainer)
		{			
			this.cosDictionaryContainer = cosDictionaryContainer;
			
			PdfCosObject colorspaceObject = cosDictionaryContainer[PdfNames.ColorSpace];
			if (colorspaceObject != null)
			{
				this.colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorspaceObject);
			} //end if
		} //end constructor
		#endregion Constructors

		internal PdfCosDictionaryContainer CosDictionary
		{
			get
			{
				return this.cosDictionaryContainer;
			} //end get
		} //end CosDictionary

		#region Properties
		/// <summary>
		/// Gets or sets the color space for this <see cref="PdfShading" />.
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get
			{
				return this.colorSpace;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("ColorSpace", "ColorSpace cannot be null.");

				this.colorSpace = value;
				// Field and dictionary are updated together so the stored object always matches
				// ColorSpace.
				this.cosDictionaryContainer["/ColorSpace"] = this.colorSpace.ColorSpaceObject;
			} //end set
		} //end ColorSpace

		/// <summary>
		/// Gets or sets a boolean value indicating whether the shading should be anti-aliased.
		/// </summary>
		public bool AntiAlias
		{
			get
			{
				// A missing /AntiAlias entry reads as false.
				return this.cosDictionaryContainer.GetKeyValueAsBool("/AntiAlias", false);
			} //end get

			set
			{
				this.cosDictionaryContainer[PdfNames.AntiAlias] = new PdfCosBoolean(value);
			} //end set
		} //end AntiAlias
		#endregion Properties

		#region StaticMethods
		internal static PdfShading Create(PdfCosDictionaryContainer container)
		{
			PdfShading shading = null;
			// A missing /ShadingType reads as 0, which falls to the plain PdfShading case.
			int shadingType = (int)container.GetKeyValueAsNumber(PdfNames.ShadingType, 0);
			switch (shadingType)
			{
				// Types 1, 2 and 3 get their specific classes; any other value still yields a
				// usable base shading over the same dictionary.
				case 1:
					shading = new PdfFunctionShading(container);
					break;
				case 2:
					shading = new PdfAxialShading(container);
					break;
				case 3:
					shading = new PdfRadialShading(container);
					break;
				default:
					shading = new PdfShading(container);
					break;
			} //end switch

			return shading;
		} //end Create
		#endregion StaticMethods
	} //end PdfShading

	/// <summary>
	/// Defines the axial shading object.
	/// </summary>
	public class PdfAxialShading : PdfShading
	{
		/// <summary>
		/// Underlying <see cref="Mivoza.Pdf.PdfFunctions.PdfFunction" /> object.
		/// </summary>
		private Mivoza.Pdf.PdfFunctions.PdfFunction function;

		/// <summary>
		/// Underlying, <see cref="PdfColor" /> for the start interpolation.
		/// </summary>
		private PdfColor startColor;

		/// <summary>
		/// Underlying, <see cref="PdfColor" /> for the end interpolation.
		/// </summary>
		private PdfColor endColor;

		#region Constructors
		public PdfAxialShading()
		{
			// The base constructor has already created the dictionary and set an RGB color space.
			this.CosDictionary[PdfNames.ShadingType] = new PdfCosNumber(2);

			// A linear exponential function over [0, 1] blends straight from C0 to C1.
			PdfExponentialFunction function = new PdfExponentialFunction();
			function.Domain = new double[] { 0, 1 };
			function.Exponent = 1;
			// Function must be set before StartColor and EndColor, as their setters require an
			// exponential function.
			this.Function = function;

			this.StartColor = new PdfRgbColor(0, 0, 0);
			this.EndColor = new PdfRgbColor(1, 1, 1);

			// Coords starts as four zeros so StartPoint and EndPoint can write into existing
			// slots.
			this.CosDictionary[PdfNames.Coords] = new PdfCosArray(new double[] {0, 0, 0, 0});
		} //end constructor

		internal PdfAxialShading(PdfCosDictionaryContainer container)
			: base(container)
		{
			PdfCosDictionary functionoDictionary = container[PdfNames.Function] as PdfCosDictionary;
			if (functionoDictionary != null)
			{
				this.function = PdfFunction.CreateFromCosFunction(functionoDictionary);
			} //end if

			// Start and end colors are rebuilt only for an exponential function with a known color
			// space; otherwise they stay null.
			if (this.ColorSpace != null && this.function != null)
			{
				PdfExponentialFunction ef = this.function as PdfExponentialFunction;
				if (ef != null)
				{
					this.startColor = this.ColorSpace.CreateColor(ef.C0);
					this.endColor = this.ColorSpace.CreateColor(ef.C1);
				} //end if
			} //end if
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the <see cref="Mivoza.Pdf.PdfFunctions.PdfFunction" /> that will determine the colors between the <see cref="PdfAxialShading.StartColor" /> and <see cref="PdfAxialShading.EndColor" />.
		/// </summary>
		/// <remarks>Only the <see cref="PdfExponentialFunction" /> is currently supported.</remarks>
		public Mivoza.Pdf.PdfFunctions.PdfFunction Function
		{
			get
			{
				return this.function;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("Function", "Function cannot be null.");

				this.function = value;
				// The function's own dictionary is stored, so later edits to the function show in
				// this shading.
				this.CosDictionary[PdfNames.Function] = this.function.CosDictionary;
			} //end set
		} //end Function

		/// <summary>
		/// Gets or sets the <see cref="PdfPoint" /> for the start point of the axial shading.
		/// </summary>
		public PdfPoint StartPoint
		{
			get
			{
				PdfPoint result = null;
				PdfCosArray array = this.CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (array != null)
				{
					double[] vs = array.ToDoubleArray();
					result = new PdfPoint(vs[0], vs[1]);
				} //end if

				return result;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("StartPoint cannot be null.");

				// Assumes Coords exists; it is created by the public constructor but may be
				// missing in a loaded shading.
				PdfCosArray array = this.CosDictionary[PdfNames.Coords] as PdfCosArray;
				array[0] = new PdfCosNumber(value.X);
				array[1] = new PdfCosNumber(value.Y);
			} //end set
		} //end StartPoint

		/// <summary>
		/// Gets or sets the <see cref="PdfPoint" /> for the end point of the axial shading.
		/// </summary>
		public PdfPoint EndPoint
		{
			get
			{
				PdfPoint result = null;
				PdfCosArray array = this.CosDictionary[PdfNames.Coords] as PdfCosArray;
				if (array != null)
				{
					double[] vs = array.ToDoubleArray();
					result = new PdfPoint(vs[2], vs[3]);
				} //end if

				return result;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("EndPoint cannot be null.");

				PdfCosArray array = this.CosDictionary[PdfNames.Coords] as PdfCosArray;
				array[2] = new PdfCosNumber(value.X);
				array[3] = new PdfCosNumber(value.Y);
			} //end set
		} //end EndPoint

		/// <summary>
		/// Gets or sets the values that will determine parametric variable.
		/// </summary>
		public double[] Domain
		{
			get
			{
				double[] domain = null;
				PdfCosArray array = this.CosDictionary[PdfNames.Domain] as PdfCosArray;
				if (array != null)
				{
					domain = array.ToDoubleArray();
				} //end if
				return domain;
			} //end get

			set
			{
				if (value != null)
				{
					// Values are clamped into [0, 1] after the length check; [-0.5, 2] is stored
					// as [0, 1]. The caller's array is changed in place.
					if (value.Length != 2)
						throw new ArgumentOutOfRangeException("Domain", "Domain array must have 2 elements.");

					if (value[0] < 0)
						value[0] = 0;

					if (value[0] > 1)
						value[0] = 1;

					if (value[1] < 0)
						value[1] = 0;

					if (value[1] > 1)
						value[1] = 1;

					this.CosDictionary[PdfNames.Domain] = new PdfCosArray(value);
				}
				else
				{
					// Null removes the /Domain entry.
					this.CosDictionary[PdfNames.Domain] = null;
				} //end if
			} //end set
		} //end Domain

		/// <summary>
		/// Gets or sets the start color.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="ArgumentNullException"></exception>
		/// <remarks>Can be set only when the shading function is a <see cref="PdfExponentialFunction" />. New color spcae will apply for the shading.</remarks>
		public PdfColor StartColor
		{
			get
			{
				return this.startColor;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("StartColor", "StartColor cannot be null.");

				this.startColor = value;
				// Replaces the whole shading's color space with this color's space, so start and
				// end colors should share one space.
				this.ColorSpace = this.startColor.ColorSpace;

				PdfExponentialFunction ef = this.Function as PdfExponentialFunction;
				// The color and color space are already set before this check, so a failed set
				// still leaves them changed.
				if (ef == null)
					throw new ArgumentException("StartColor can be set only when the shading function is a PdfExponentialFunction object.");

				// The color's components become C0, the value of the function at the start of the
				// domain.
				ef.C0 = this.startColor.Components;
			} //end set
		} //end StartColor

		/// <summary>
		/// Gets or sets the end color.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="ArgumentNullException"></exception>
		/// <remarks>Can be set only when the shading function is a <see cref="PdfExponentialFunction" />. New color spcae will apply for the shading.</remarks>
		public PdfColor EndColor
		{
			get
			{
				return this.endColor;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("EndColor", "EndColor cannot be null.");

				this.endColor = value;
				// Same order as StartColor: the color space changes before the function check can
				// throw.
				this.ColorSpace = this.endColor.ColorSpace;

				PdfExponentialFunction ef = this.Function as PdfExponentialFunction;
				if (ef == null)
					throw new ArgumentException("EndColor can be set only when the shading function is a PdfExponentialFunction object.");

				// The color's components become C1, the value of the function at the end of the
				// domain.
				ef.C1 = this.endColor.Components;
			} //end set
		} //end EndColor

		/// <summary>
		/// Gets or sets a boolean value indicating whether to extend the start color.
		/// </summary>
		public bool ExtendStart
		{
			get
			{
				bool extend = false;
				// An /Extend array with fewer than two entries, or a non-boolean first entry,
				// reads as false.
				PdfCosArray cosArray = this.CosDictionary.GetKeyValueAsArray("/Extend", null);
				if (cosArray != null && cosArray.Length >= 2)
				{
					PdfCosBoolean cosBoolean = cosArray[0] as PdfCosBoolean;
					if (cosBoolean != null)
					{
						extend = cosBoolean.Value;
					} //end if
				} //end if
				return extend;
			} //end get

			set
			{
				// A missing /Extend is created as [false false], and a one-entry array is padded,
				// so index 0 and index 1 both exist.
				PdfCosArray cosArray = this.CosDictionary[PdfNames.Extend] as PdfCosArray;
				if (cosArray == null)
				{
					cosArray = new PdfCosArray();
					cosArray.Add(new PdfCosBoolean(false));
					cosArray.Add(new PdfCosBoolean(false));
					this.CosDictionary[PdfNames.Extend] = cosArray;
				} //end if

				if (cosArray.Length == 1)
				{
					cosArray.Add(new PdfCosBoolean(false));
				} //end if

				if (cosArray != null)
				{
					cosArray[0] = new PdfCosBoolean(value);
				} //end if
			} //end set
		} //end ExtendStart

		/// <summary>
		/// Gets or sets a boolean value indicating whether to extend the end color.
		/// </summary>
		public bool ExtendEnd
		{
			get
			{
				bool extend = false;
				PdfCosArray cosArray = this.CosDictionary[PdfNames.Extend] as PdfCosArray;
				// An /Extend array with fewer than two entries, or a non-boolean second entry,
				// reads as false.
				if (cosArray != null && cosArray.Length >= 2)
				{
					PdfCosBoolean cosBoolean = cosArray[1] as PdfCosBoolean;
					if (cosBoolean != null)
					{
						extend = cosBoolean.Value;
					} //end if
				} //end if
				return extend;
			} //end get

			set
			{
				PdfCosArray cosArray = this.CosDictionary[PdfNames.Extend] as PdfCosArray;
				if (cosArray == null)
				{
					cosArray = new PdfCosArray();
					cosArray.Add(new PdfCosBoolean(false));
					cosArray.Add(new PdfCosBoolean(false));
					this.CosDictionary[PdfNames.Extend] = cosArray;
				} //end if

				if (cosArray.Length == 1)
				{
					cosArray.Add(new PdfCosBoolean(false));
				} //end if

				if (cosArray != null)
				{
					cosArray[1] = new PdfCosBoolean(value);
				} //end if
			} //end set
		} //end ExtendEnd
		#endregion Properties
	} //end PdfAxialShading

	/// <summary>
	/// Defines the function-based shading object.
	/// </summary>
	public class PdfFunctionShading : PdfShading
	{
		/// <summary>
		/// Underlying <see cref="Mivoza.Pdf.PdfFunctions.PdfFunction" /> object.
		/// </summary>
		private Mivoza.Pdf.PdfFunctions.PdfFunction function;

		#region Constructors
		public PdfFunctionShading()
		{
			// No function or domain is set here; Function stays null until assigned.
			this.CosDictionary[PdfNames.ShadingType] = new PdfCosNumber(1);
		} //end constructor

		internal PdfFunctionShading(PdfCosDictionaryContainer container)
			: base(container)
		{
			PdfCosDictionary functionoDictionary = container[PdfNames.Function] as PdfCosDictionary;
			if (functionoDictionary != null)
			{
				this.function = PdfFunction.CreateFromCosFunction(functionoDictionary);
			} //end if
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the <see cref="PdfFunction" /> that will determine the shading color at the origin and at individual points.
		/// </summary>
		public Mivoza.Pdf.PdfFunctions.PdfFunction Function
		{
			get
			{
				return this.function;
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("Function", "Function cannot be null.");

				this.function = value;
				this.CosDictionary[PdfNames.Function] = this.function.CosDictionary;
			} //end set
		} //end Function

		/// <summary>
		/// Gets or sets the values that will determine the domain.
		/// </summary>
		public double[] Domain
		{
			get
			{
				double[] domain = null;
				PdfCosArray array = this.CosDictionary[PdfNames.Domain] as PdfCosArray;
				if (array != null)
				{
					domain = array.ToDoubleArray();
				} //end if
				return domain;
			} //end get

			set
			{
				if (value != null)
				{
					// Four values, taken as two ranges; each is clamped into [0, 1] in place, so
					// [-1, 2, 0.5, 3] becomes [0, 1, 0.5, 1].
					if (value.Length != 4)
						throw new ArgumentOutOfRangeException("Domain", "Domain array must have 4 elements.");

					if (value[0] < 0)
						value[0] = 0;

					if (value[0] > 1)
						value[0] = 1;

					if (value[1] < 0)
						value[1] = 0;

					if (value[1] > 1)
						value[1] = 1;

					if (value[2] < 0)
						value[2] = 0;

					if (value[2] > 1)
						value[2] = 1;

					if (value[3] < 0)
						value[3] = 0;

					if (value[3] > 1)
						value[3] = 1;

					this.CosDictionary[PdfNames.Domain] = new PdfCosArray(value);
				}
				else
				{
					// Null removes the /Domain entry.
					this.CosDictionary[PdfNames.Domain] = null;
				} //end if
			} //end set
		} //end Domain

		/// <summary>
		/// Gets or sets a matrix that will map the domain coordinate space into shading coordinac space.
		/// </summary>
		public double[] Matrix
		{
			get
			{
				double[] matrix = null;
				PdfCosArray array = this.CosDictionary[PdfNames.Matrix] as PdfCosArray;
				if (array != null)
				{
					matrix = array.ToDoubleArray();
				} //end if
				return matrix;
			} //end get

			set
			{
				if (value != null)
				{
					// Six numbers form the matrix; they are stored as given, with no range check.
					if (value.Length != 6)
						throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 6 elements.");

					this.CosDictionary[PdfNames.Matrix] = new PdfCosArray(value);
				}
				else
				{
					// Null removes the /Matrix entry.
					this.CosDictionary[PdfNames.Matrix] = null;
				} //end if
			} //end set
		} //end Matrix  	
		#endregion Properties
	} //end PdfFunctionShading
}//end namespace Mivoza.Pdf.Graphics

namespace Mivoza.Pdf.Annotations
{
    using System;
    using Core;
    using Core.Cos;

    /// <summary>
    /// Represents a 3D view which specifies the projection, clipping plane and 3D nodes attributes.
    /// </summary>
	public class Pdf3DView
	{
        private PdfCosDictionary cosDictionary;
        private Pdf3DProjection projection;
		private Pdf3DBackground background;
		private Pdf3DRendering renderMode;
		private Pdf3DLightingScheme lightingScheme;
		private Pdf3DCrossSectionCollection crossSections;
		private Pdf3DNodeCollection nodes;

    /// <summary>
    /// Creates an instance of the 3D view class.
    /// </summary>
		public Pdf3DView()
		{
			// A new view creates its cross-section and node collections over its own dictionary
			// right away, so both are never null.
			cosDictionary = new PdfCosDictionaryContainer();
			cosDictionary[PdfNames.Type] = PdfNames._3DView;
			crossSections = new Pdf3DCrossSectionCollection(cosDictionary);
			nodes = new Pdf3DNodeCollection(cosDictionary);
		}

    /// <summary>
    /// Creates an instance of the 3D view class.
    /// </summary>
		internal Pdf3DView(PdfCosDictionary cosDictionary)
		{
			// The projection, background, render mode and lighting wrappers are only created when
			// the matching sub-dictionary exists, so their getters return null otherwise.
			this.cosDictionary = cosDictionary;
			crossSections = new Pdf3DCrossSectionCollection(cosDictionary);
			nodes = new Pdf3DNodeCollection(cosDictionary);
			PdfCosDictionary cosDictionaryProjectionStyle = cosDictionary[PdfNames.P] as PdfCosDictionary;
			if (cosDictionaryProjectionStyle != null)
			{
				projection = new Pdf3DProjection(cosDictionaryProjectionStyle);
			}
			PdfCosDictionary cosDictionaryBackground = cosDictionary[PdfNames.BG] as PdfCosDictionary;
			if (cosDictionaryBackground != null)
			{
				background = new Pdf3DBackground(cosDictionaryBackground);
			}
			PdfCosDictionary cosDictionaryRenderingMode = cosDictionary[PdfNames.RM] as PdfCosDictionary;
			if (cosDictionaryRenderingMode != null)
			{
				renderMode = new Pdf3DRendering(cosDictionaryRenderingMode);
			}
			PdfCosDictionary cosDictionaryLightning = cosDictionary[PdfNames.LS] as PdfCosDictionary;
			if (cosDictionaryLightning != null)
			{
				lightingScheme = new Pdf3DLightingScheme(cosDictionaryLightning);
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
		}

		/// <summary>
		/// Gets or sets the name of the view as it will appear in the user interface that is provided for choosing among various 3D views.
		/// </summary>
		/// <value>The name of the view as it will appear in the user interface that is provided for choosing among various 3D views.</value>
		public string ExternalName
		{
			get { return cosDictionary.GetKeyValueAsString("/XN", null); }
			set
			{
				// Empty strings are rejected here, so a view name cannot be removed through this
				// setter.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentNullException("ExternalName", "ExternalName cannot be null or empty.");
				cosDictionary[PdfNames.XN] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the name used to interface with an external program's user interface.
		/// </summary>
		/// <value>The name used to interface with an external program's user interface.</value>
		public string InternalName
		{
			get { return cosDictionary.GetKeyValueAsString("/IN", null); }
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentNullException("InternalName", "InternalName cannot be null or empty.");
				cosDictionary[PdfNames.IN] = new PdfCosString(value);
			}
		}

    /// <summary>
    /// Gets or sets a matrix mapping from camera space to world space.
    /// </summary>
    /// <value>The matrix mapping from camera space to world space.</value>
		public double[] CameraToWorldMatrix
		{
			get
			{
				double[] result = null;
				PdfCosArray renderArray = cosDictionary[PdfNames.C2W] as PdfCosArray;
				if (renderArray != null)
					result = renderArray.ToDoubleArray();
				return result;
			}
			set
			{
				if (value != null)
				{
					// The camera matrix must hold exactly 12 numbers; any other length throws and
					// leaves the dictionary unchanged.
					if (value.Length != 12)
						throw new ArgumentOutOfRangeException("CameraToWorldMatrix", "CameraToWorldMatrix array must have 12 elements.");
					PdfCosArray renderArray = new PdfCosArray(value);
					cosDictionary[PdfNames.C2W] = renderArray;
					// Setting the matrix also sets MS to M so the matrix is the one used; clearing
					// it removes MS too.
					cosDictionary[PdfNames.MS] = PdfNames.M;
				}
				else
				{
					cosDictionary[PdfNames.C2W] = null;
					cosDictionary[PdfNames.MS] = null;
				}
			}
		}

    /// <summary>
    /// Gets or sets the path to a U3D stream that can be viewed with PDF viewers.
    /// </summary>
    /// <value>The path to a U3D stream.</value>
		public string U3DPath
		{
			get { return cosDictionary.GetKeyValueAsString("/U3DPath", null); }
			set
			{
				// An empty or null path removes both the path and MS, which also discards an MS of
				// M set by CameraToWorldMatrix.
				if (string.IsNullOrEmpty(value))
				{
					cosDictionary[PdfNames.U3DPath] = null;
					cosDictionary[PdfNames.MS] = null;
				}
				else
				{
					cosDictionary[PdfNames.U3DPath] = new PdfCosString(value);
					// A path switches MS to U3D, so CameraToWorldMatrix and U3DPath overwrite each
					// other's MS value.
					cosDictionary[PdfNames.MS] = PdfNames.U3D;
				}
			}
		}

    /// <summary>
    /// Gets or sets the orbit center attribute value.
    /// </summary>
    /// <value>The orbit center attribute value.</value>
		public double CenterOfOrbit
		{
            // Reads as 0 when the CO entry is absent.
            get { return cosDictionary.GetKeyValueAsNumber("/CO", 0.0); }
            set { cosDictionary[PdfNames.CO] = new PdfCosNumber(value); }
		}

    /// <summary>
    /// Gets or sets the projection style.
    /// </summary>
    /// <value>The projection style.</value>
		public Pdf3DProjection Projection
		{
			get { return projection; }
			set
			{
				projection = value;
				if (projection != null)
					cosDictionary[PdfNames.P] = projection.CosDictionary;
				else
					cosDictionary[PdfNames.P] = null;
			}
		}

    /// <summary>
    /// Gets or sets the background style.
    /// </summary>
    /// <value>The background style.</value>
		public Pdf3DBackground Background
		{
			get { return background; }
			set
			{
				background = value;
				if (background != null)
					cosDictionary[PdfNames.BG] = (background.CosDictionary);
				else
					cosDictionary[PdfNames.BG] = null;
			}
		}

    /// <summary>
    /// Gets or sets the render mode.
    /// </summary>
    /// <value>The render mode.</value>
		public Pdf3DRendering RenderMode
		{
			get { return renderMode; }
			set
			{
				renderMode = value;
				if (renderMode != null)
					cosDictionary[PdfNames.RM] = (renderMode.CosDictionary);
				else
					cosDictionary[PdfNames.RM] = null;
			}
		}

    /// <summary>
    /// Gets or sets the lighting scheme.
    /// </summary>
    /// <value>The lighting scheme.</value>
		public Pdf3DLightingScheme LightingScheme
		{
			get { return lightingScheme; }
			set
			{
				lightingScheme = value;
				if (lightingScheme != null)
					cosDictionary[PdfNames.LS] = (lightingScheme.CosDictionary);
				else
					cosDictionary[PdfNames.LS] = null;
			}
		}

    /// <summary>
    /// Gets the collection of cross-sections culling appearance.
    /// </summary>
    /// <value>The collection of cross-sections culling appearance.</value>
		public Pdf3DCrossSectionCollection CrossSections { get { return crossSections; } }

    /// <summary>
    /// Gets the collection of 3D nodes that culls the 3D objects.
    /// </summary>
    /// <value>The collection of 3D nodes.</value>
		public Pdf3DNodeCollection Nodes { get { return nodes; } }

    /// <summary>
    /// Gets or sets a value indicating whether to reset the world space matrix that specifies the positions and orientations of the 3D nodes.
    /// </summary>
    /// <value>True if reset the world space matrix, otherwise False.</value>
		public bool ResetNodes
		{
			// Reads as false when the NR entry is absent.
			get { return cosDictionary.GetKeyValueAsBool("/NR", false); }
			set { cosDictionary[PdfNames.NR] = new PdfCosBoolean(value); }
		}
	}

}

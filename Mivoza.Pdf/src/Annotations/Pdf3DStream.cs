namespace Mivoza.Pdf.Annotations
{
	using Core;
	using Core.Cos;
	using Graphics;
	using Pcl;

	/// <summary>
	/// Represents a 3D stream.
	/// </summary>
	public class Pdf3DStream
	{
		/// <summary>
		/// The view, animation and script wrappers are kept in fields beside the dictionary so
		/// getters return the same objects that were assigned.
		/// </summary>
		private PdfCosDictionary cosDictionary;
		private PdfJavaScriptBlock onInstantiate;
		private Pdf3DViewCollection views;
		private Pdf3DView defaultView;
		private Pdf3DAnimation animation;

		/// <summary>
		/// Creates an instance of the 3D stream class.
		/// </summary>
		public Pdf3DStream()
		{
			// A new 3D stream is typed as U3D and starts with an empty view array that the Views
			// collection wraps and keeps in step.
			cosDictionary = new PdfCosStream();
			cosDictionary[PdfNames.Type] = PdfNames._3D;
			cosDictionary[PdfNames.Subtype] = PdfNames.U3D;
			PdfCosArray viewsArray = new PdfCosArray();
			cosDictionary[PdfNames.VA] = viewsArray;
			views = new Pdf3DViewCollection(viewsArray);
		}

		internal Pdf3DStream(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
			PdfCosArray viewsArray = cosDictionary[PdfNames.VA] as PdfCosArray;
			// A stream read without a view array gets an empty one, so Views always has a backing
			// array to write to.
			if (viewsArray == null)
			{
				viewsArray = new PdfCosArray();
				cosDictionary[PdfNames.VA] = viewsArray;
			}
			views = new Pdf3DViewCollection(viewsArray);
			PdfCosDictionary cosAnimationStyle = cosDictionary[PdfNames.AN] as PdfCosDictionary;
			if (cosAnimationStyle != null)
			{
				animation = new Pdf3DAnimation(cosAnimationStyle);
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
			set { cosDictionary = value; }
		}

		/// <summary>
		/// Gets or sets the Contents attribute or a 3D stream including U3D data streams.
		/// </summary>
		/// <value>The Contents attribute or a 3D stream including U3D data streams.</value>
		public byte[] Content
		{
			// Returns the decoded bytes; this assumes the dictionary is a stream, which holds for
			// streams made by the public constructor.
			get { return ((cosDictionary as PdfCosStream).DecodedStream as PdfBlockStream).ToArray(); }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("Content", "Content canot be null.");
				(cosDictionary as PdfCosStream).InternalStream = StreamFilters.EncodeFlate(new System.IO.MemoryStream(value));
				cosDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
			}
		}

		/// <summary>
		/// Gets or sets JavaScript to be run when the stream is first instantiated.
		/// </summary>
		/// <value>The JavaScript to be run when the stream is first instantiated.</value>
		public PdfJavaScriptBlock OnInstantiate
		{
			get { return onInstantiate; }
			set
			{
				onInstantiate = value;
				// Only the script dictionary under the JS entry of the script block is stored, not
				// the block itself.
				if (onInstantiate != null)
				{
					PdfCosDictionary cosDictionaryJavaScript = onInstantiate.CosDictionary[PdfNames.JS] as PdfCosDictionary;
					cosDictionary[PdfNames.OnInstantiate] = cosDictionaryJavaScript;
				}
				else
					cosDictionary[PdfNames.OnInstantiate] = null;
			}
		}

		/// <summary>
		/// Gets the collection of 3D standard views.
		/// </summary>
		/// <value>The collection of 3D standard views.</value>
		public Pdf3DViewCollection Views { get { return views; } }

		/// <summary>
		/// Gets or sets the default view.
		/// </summary>
		/// <value>The default view.</value>
		public Pdf3DView DefaultView
		{
			get { return defaultView; }
			set
			{
				defaultView = value;
				// DefaultView, DefaultViewIndex and DefaultViewName all write the same DV entry,
				// so the last one set wins.
				if (defaultView != null)
					cosDictionary[PdfNames.DV] = (defaultView.CosDictionary);
				else
					cosDictionary[PdfNames.DV] = null;
			}
		}

		/// <summary>
		/// Gets or sets the index of the default view in the view collection.
		/// </summary>
		/// <value>The index of the default view in the view collection.</value>
		public int DefaultViewIndex
		{
			// Returns -1 when DV is absent or is not a number, such as when it holds a view or a
			// name.
			get { return cosDictionary.GetKeyValueAsInteger("/DV", -1); }
			set { cosDictionary[PdfNames.DV] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets or sets the name of the default view. 
		/// </summary>
		/// <value>The name of the default view.</value>
		public string DefaultViewName
		{
			get { return cosDictionary.GetKeyValueAsString("/DV", null); }
			set
			{
				if (value != null)
					cosDictionary[PdfNames.DV] = new PdfCosString(value);
				else
					cosDictionary[PdfNames.DV] = null;
			}
		}

		/// <summary>
		/// Gets or sets the 3D animation style.
		/// </summary>
		/// <value>The 3D animation style.</value>
		public Pdf3DAnimation Animation
		{
			get { return animation; }
			set
			{
				animation = value;
				if (animation != null)
					cosDictionary[PdfNames.AN] = (animation.Root);
				else
					cosDictionary[PdfNames.AN] = null;
			}
		}
	}

}

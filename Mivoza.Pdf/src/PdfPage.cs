/*
 * Models one PDF page on top of its COS dictionary: it reads and writes the page boxes, rotation
 * and viewports, and keeps the annotation, form field and optional content collections. A page
 * built in code gets one drawing layer. A page read from a file gets an "under" layer and an
 * "over" layer when DisableGraphics wraps its existing /Contents. ResetPdfCoordinateSystem and
 * RestoreVisualCoordinateSystem write matrices into the current layer's stream, using the crop box
 * or else the media box. Saving is done piece by piece inside a BeginSave block: SaveFields and
 * SaveAnnotations prepare the content, SaveImages and SaveGraphics stream out heavy objects, and
 * Save writes the rest and releases the page dictionary.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics.OptionalContent;

namespace Mivoza.Pdf
{
	// Represents a page in a PDF document.
	public class PdfPage : PdfContentStreamContainer
	{
		// true if target page is a page in a view of an existing page
		// false in other cases
		private bool inView = false;
		private PdfFixedDocument document;
		private PdfAnnotationCollection annotations;
		private PdfFieldCollection fields;
		/// <summary>
		/// The layer that drawing goes to. It is set to graphicsOver by the public constructor and
		/// by DisableGraphics, and SetGraphicsPosition can switch it to graphicsUnder.
		/// </summary>
		private PdfPageGraphics graphics;
		/// <summary>
		/// Layer placed before the original content. It is created only by DisableGraphics, so it
		/// stays null on new pages.
		/// </summary>
		private PdfPageGraphics graphicsUnder;
		private PdfPageGraphics graphicsOver;		
		// This is the actual media box in the stream 
		private PdfStandardRectangle mediaBox;
		// this is a size for result pdf (visible) pdf. 
		private PdfStandardRectangle cropBox;
		private PdfStandardRectangle artBox;
		private PdfStandardRectangle trimBox;
		private PdfStandardRectangle bleedBox;
		private PdfViewportCollection viewports;
		private PdfOptionalContentGroupCollection ocgs;

		/// <summary>
		/// Builds a page read from an existing dictionary. The two bool flags decide whether the
		/// annotation and field collections are created; the methods that fill and flush them need
		/// those collections.
		/// </summary>
		internal PdfPage(PdfCosDictionaryContainer pageDictionary, bool inView, bool toPage, bool toPageToo) : base(pageDictionary)
		{
			// The boxes are read first so that DisableGraphics below can already size its layers
			// from cropBox or mediaBox.
			ReadPageAttributes(contentStreamContainer);
			
			if (inView)
			{
				// Without this call graphics, graphicsUnder and graphicsOver all stay null, so
				// Graphics returns null for this page.
				this.DisableGraphics();
			}

			if (toPage)
			{
				this.annotations = new PdfAnnotationCollection(this);
			}

			if (toPageToo)
			{
				// The field collection is created with no parent and then bound to this page.
				// FindWidget and SaveFields later work through it.
				this.fields = new PdfFieldCollection(null);
				this.fields.Page = this;
			}

			// /VP is read only when it is an array; otherwise viewports stays null.
			PdfCosArray viewports = pageDictionary["/VP"] as PdfCosArray;
			if (viewports != null)
			{
				this.viewports = new PdfViewportCollection(viewports);
			}

			this.ocgs = new PdfOptionalContentGroupCollection();
		}
		
		// Creates an empty page.
		// The DefaultMediaBox for a page is letter. 
		public PdfPage() : base(new PdfCosDictionaryContainer())
		{
			// A new page has only the over layer. Its three COS parts become the whole /Contents
			// array, so there is no under layer and SetGraphicsPosition has no effect.
			this.graphicsOver = new PdfPageGraphics(this);
						
			this.contentStreamContainer[PdfNames.Type] = PdfNames.Page;
			this.contentStreamContainer[PdfNames.Resources] = new PdfCosDictionary();
			PdfCosArray baseContents = new PdfCosArray();
			this.contentStreamContainer[PdfNames.Contents] = baseContents;
			baseContents.Add(this.graphicsOver.ConnectCosStream);
			baseContents.Add(this.graphicsOver.StreamCosStream);
			baseContents.Add(this.graphicsOver.CosResources);
			// Going through the property writes /MediaBox into the dictionary and sizes
			// graphicsOver, because cropBox is still null. The default 0 0 612 792 is US Letter in
			// points.
			this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
			this.graphicsOver.SetBoundaries(cropBox != null ? cropBox : mediaBox);

			this.graphics = this.graphicsOver;

			this.annotations = new PdfAnnotationCollection(this);
			
			this.fields = new PdfFieldCollection(null);
			this.fields.Page = this;

			this.ocgs = new PdfOptionalContentGroupCollection();
		}

		// Used to identify actual page in a view
		internal bool IsView
		{
			get
			{
				return this.inView;
			}
			set
			{
				this.inView = value;
			}
		}
		
		#region CosDictionaryRead

		private void ReadPageAttributes(PdfCosDictionaryContainer pageDictionary)
		{
			// Each box is looked up with inheritance from parent page-tree nodes. A media box or
			// crop box whose array does not have exactly four elements throws. A missing media box
			// falls back to Letter through the property, which also writes it into the dictionary.
			PdfCosArray mb = PdfPageTransformTools.GetInheritedEntry(pageDictionary, PdfNames.MediaBox) as PdfCosArray;

			//MediaBox is REQUIRED
			if (mb != null)
			{
				if (mb.Length == 4)
				{
					this.mediaBox = new PdfStandardRectangle(mb);
				}
				else
				{
					throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid page definition. MediaBox array has not 4 elements.");
				}
			}
			else
			{
				//Not defined media box. Using default - Letter
				this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
			}


			PdfCosArray cb = PdfPageTransformTools.GetInheritedEntry(pageDictionary, PdfNames.CropBox) as PdfCosArray;

			if (cb != null)
			{
				if (cb.Length == 4)
				{
					this.cropBox = new PdfStandardRectangle(cb);
				}
				else
				{
					throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid page definition. CropBox array has not 4 elements.");
				}
			}


			PdfCosArray ab = PdfPageTransformTools.GetInheritedEntry(pageDictionary, PdfNames.ArtBox) as PdfCosArray;

			// Art, trim and bleed boxes of the wrong length are ignored, not rejected, and the
			// field stays null.
			if (ab != null && ab.Length == 4)
			{
				this.artBox = new PdfStandardRectangle(ab);
			}
			

			PdfCosArray tb = PdfPageTransformTools.GetInheritedEntry(pageDictionary, PdfNames.TrimBox) as PdfCosArray;

			if (tb != null && tb.Length == 4)
			{
				this.trimBox = new PdfStandardRectangle(tb);
			}


			PdfCosArray bb = PdfPageTransformTools.GetInheritedEntry(pageDictionary, PdfNames.BleedBox) as PdfCosArray;

			if (bb != null && bb.Length == 4)
			{
				this.bleedBox = new PdfStandardRectangle(bb);
			}
		}


		/// <summary>
		/// Fills ocgs from the /Properties resource entries whose /Type is /OCG. Their default
		/// state and lock flag come from the /ON, /OFF and /Locked arrays of the view dictionary's
		/// /D entry. Entries whose type is not /OCG are passed over.
		/// </summary>
		internal void ReadGuides(PdfCosDictionary viewDictionary)
		{
			PdfCosArray on = null;
			PdfCosArray off = null;
			PdfCosArray locked = null;

			if (viewDictionary != null)
			{
				PdfCosDictionary d = viewDictionary["/D"] as PdfCosDictionary;
				if (d != null)
				{
					on = d["/ON"] as PdfCosArray;
					off = d["/OFF"] as PdfCosArray;
					locked = d["/Locked"] as PdfCosArray;
				}
			}

			PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
				if (properties != null)
				{
					// Inserts are allowed only for the length of this loop and are closed again
					// after it.
					this.ocgs.AllowInsert = true;
					string[] propertyKeys = properties.Keys;
					foreach (string key in propertyKeys)
					{
						// Join all OCG and OCMD
						PdfCosDictionaryContainer propertyDictionary = properties[key] as PdfCosDictionaryContainer;
						if (propertyDictionary != null)
						{
							string type = propertyDictionary.GetKeyValueAsString(PdfNames.Type, "");
							if (type == "/OCG")
							{
								PdfOptionalContentGroup group = new PdfOptionalContentGroup(propertyDictionary);
								this.ocgs.Add(group);

								// When /ON is missing, every group starts On. When /ON is present,
								// a group listed in neither array keeps whatever default state its
								// constructor gave it.
								if (on != null)
								{
									int j = 0;
									for (; j < on.Length; j++)
									{
										PdfCosReference reference = on[j] as PdfCosReference;
										if (reference != null)
										{
											// Groups are matched by object number alone; the
											// generation number is not compared.
											if (reference.ObjectNumber == propertyDictionary.OriginalObjectNumber)
											{
												group.DefaultState = PdfOptionalContentGroupDefaultState.On;
											}
										}
									}
								}
								else
								{
									group.DefaultState = PdfOptionalContentGroupDefaultState.On;
								}

								// /OFF is checked after /ON, so a group listed in both ends up
								// Off. For example, with object 12 in both arrays, group 12 is
								// first set On and then Off.
								if (off != null)
								{
									int j = 0;
									for (; j < off.Length; j++)
									{
										PdfCosReference reference = off[j] as PdfCosReference;
										if (reference != null)
										{
											if (reference.ObjectNumber == propertyDictionary.OriginalObjectNumber)
											{
												group.DefaultState = PdfOptionalContentGroupDefaultState.Off;
											}
										}
									}
								}

								if (locked != null)
								{
									int j = 0;
									for (; j < locked.Length; j++)
									{
										PdfCosReference reference = locked[j] as PdfCosReference;
										if (reference != null)
										{
											if (reference.ObjectNumber == propertyDictionary.OriginalObjectNumber)
											{
												group.Locked = true;
											}
										}
									}
								}
							}
						}
					}

					this.ocgs.AllowInsert = false;
				}
			}
		}

		internal void DisableGraphics()
		{
			PdfCosArray contents = null;

			// Normalizes /Contents to an array. A missing entry becomes an empty array, and a
			// single stream or reference is wrapped in a new one-element array. Any other value is
			// replaced by an empty array.
			if (this.contentStreamContainer[PdfNames.Contents] == null)
			{
				// Create a new array for contents
				contents = new PdfCosArray();
				// Set the page's contents to the array
				this.contentStreamContainer[PdfNames.Contents] = contents;
			}
			else
			{
				contents = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;
			}

			if (contents == null)
			{
				// Create a new array for contents
				contents = new PdfCosArray();
				PdfCosStream contentStream = this.contentStreamContainer[PdfNames.Contents] as PdfCosStream;
				if (contentStream != null)
				{
					contents.Add(contentStream);
				}
				else
				{
					PdfCosReference contentStreamReference = this.contentStreamContainer[PdfNames.Contents] as PdfCosReference;
					if (contentStreamReference != null)
					{
						contents.Add(contentStreamReference);
					}
				}
				// Set the page's contents to the array
				this.contentStreamContainer[PdfNames.Contents] = contents;
			}

			this.graphicsUnder = new PdfPageGraphics(this);
			this.graphicsOver = new PdfPageGraphics(this);
			this.graphicsOver.State.StrokeColorSpace = null;
			this.graphicsOver.State.FillColorSpace = null;

			// The q and Q pair wraps the original content. Graphics state changes made by that
			// content are then undone before the over layer draws.
			PdfCosStream underCosStream = new PdfCosStream();
			underCosStream["/MIVOZA.Pdf:Type"] = new PdfCosName("/PageEnvelope");
			underCosStream.InternalStream = new PdfBlockStream();
			ContentStreamWriter.WriteString(underCosStream.InternalStream, " q\n");

			// The envelope is inserted at 0 before the under parts, so the under parts end up
			// ahead of it. The final order is: under connect, under stream, under resources, q,
			// original content, Q, then the over parts.
			contents.Insert(0, underCosStream);

			PdfCosStream underCosStreamEnd = new PdfCosStream();
			underCosStreamEnd.InternalStream = new PdfBlockStream();
			ContentStreamWriter.WriteString(underCosStreamEnd.InternalStream, " Q\n");
			contents.Add(underCosStreamEnd);

			contents.Insert(0, this.graphicsUnder.ConnectCosStream);
			contents.Insert(1, this.graphicsUnder.StreamCosStream);
			contents.Insert(2, this.graphicsUnder.CosResources);

			contents.Add(this.graphicsOver.ConnectCosStream);
			contents.Add(this.graphicsOver.StreamCosStream);
			contents.Add(this.graphicsOver.CosResources);

			this.graphicsUnder.SetBoundaries(cropBox != null ? cropBox : mediaBox);
			this.graphicsOver.SetBoundaries(cropBox != null ? cropBox : mediaBox);
			this.graphics = this.graphicsOver;
		}

		/// <summary>
		/// Fills the annotation collection from the /Annots array. It needs both collections
		/// created, and does nothing when /Annots is not an array. Entries that are not
		/// PdfCosDictionary are skipped.
		/// </summary>
		internal void ConvertAnnotationToField()
		{
			PdfCosArray annotations = this.contentStreamContainer[PdfNames.Annots] as PdfCosArray;

			if (annotations == null)
			{
				return;
			}

			for (int i = 0; i < annotations.Length; i++)
			{
				PdfAnnotation annotation = null;

				PdfCosDictionary annotationDictionary = annotations[i] as PdfCosDictionary;
				if (annotationDictionary != null)
				{
					// Each annotation gets /P pointing back to this page's dictionary.
					annotationDictionary[PdfNames.P] = this.contentStreamContainer;

					
					string subtype = annotationDictionary.GetKeyValueAsString("/Subtype", "");

					if (subtype == "/Widget")
					{
						// A widget that already belongs to a field is reused, so the field and the
						// annotation list share one object. Only when no field claims it is a
						// plain annotation created.
						annotation = fields.FindWidget(annotationDictionary);
					}

					if (annotation == null)
					{
						annotation = PdfAnnotation.CreateAnnotation(annotationDictionary);
					}

					this.annotations.Add(annotation);
				}
			}
		}

		/// <summary>
		/// Turns each widget annotation into a new field built from a copy of its dictionary. The
		/// list slot is replaced by the field's first widget. If no copy can be made, the
		/// annotation stays as it was.
		/// </summary>
		internal void ConvertAnnotationToStream()
		{
			for (int i = 0; i < this.annotations.Count; i++)
			{
				string subtype = annotations[i].CosDictionary.GetKeyValueAsString("/Subtype", "");

				if (subtype == "/Widget")
				{
					PdfCosDictionary dictionary = PdfFieldFactory.GetCosCopy(annotations[i].CosDictionary);
					if (dictionary != null)
					{
						PdfField field = PdfFieldFactory.CreateField(dictionary, true);
						annotations[i] = field.Widgets[0];
						fields.Add(field);
					}
				}
			}


		}

		/// <summary>
		/// Flattens form widgets into page content. The appearances of visible widgets, printable
		/// or not, are written into a stream tagged /FormFieldsLayer. Every widget is then removed
		/// from the annotations and all fields are cleared. /Contents must already be an array, as
		/// the public constructor and DisableGraphics leave it.
		/// </summary>
		internal void SaveFields()
		{
			PdfCosStream fieldsLayer = null;
			bool isNewLayer = true;

			if (this.contentStreamContainer != null)
			{
				PdfCosArray contents = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;

				// If several streams carry the tag, the last one found is used.
				for (int i = 0; i < contents.Length; i++)
				{
					PdfCosStream contentStream = contents[i] as PdfCosStream;
					if (contentStream != null && contentStream.GetKeyValueAsString("/XFPdf:Type", "") == "/FormFieldsLayer")
					{
						fieldsLayer = contentStream;
						isNewLayer = false;
					}
				}

				if (fieldsLayer == null)
				{
					fieldsLayer = new PdfCosStream();
					fieldsLayer["/XFPdf:Type"] = new PdfCosName("/FormFieldsLayer");
					fieldsLayer.InternalStream = new PdfBlockStream();
				}

				bool hasDrawnWidgets = false;
				int j = 0;
				// j advances only past non-widgets, because Remove shifts the next item into slot
				// j. With [widget, link, widget], the loop removes index 0 twice and keeps the
				// link.
				while (j < annotations.Count)
				{
					PdfFieldWidget widget = annotations[j] as PdfFieldWidget;
					if (widget != null)
					{
						if (widget.Visibility == PdfFieldWidgetVisibility.Visible || widget.Visibility == PdfFieldWidgetVisibility.VisibleNonPrintable)
						{
							widget.WriteAppearance(fieldsLayer.InternalStream);
							hasDrawnWidgets = true;
						}
						annotations.Remove(widget);
					}
					else
					{
						j++;
					}
				}

				fields.Clear();

				// An existing layer is already in /Contents, and a new layer with nothing drawn
				// into it is left out.
				if (hasDrawnWidgets && isNewLayer)
				{
					contents.Add(fieldsLayer);
				}
			}
		}

		/// <summary>
		/// Embeds font subsets used by the page resources, then lets each annotation process its
		/// appearance resources. The annotation step is skipped once Save has set the collection to
		/// null.
		/// </summary>
		internal void SaveAnnotations()
		{
			PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			
			if (resources != null)
			{
				PdfPageTransformTools.EmbedFontSubsets(resources);
			}

			if (annotations != null)
			{
				for (int i = 0; i < annotations.Count; i++)
				{
					annotations[i].ProcessAppearanceResources();
				}
			}
		}

		/// <summary>
		/// Writes into the current layer's stream. Rotation comes back from the getter already in 0
		/// to 359. Example: box 0 0 612 792 with rotation 0 gives a Y flip and then a translation
		/// by (0, -792). Points are translated first, so standard (0, 792) maps to (0, 0) and
		/// standard (0, 0) maps to (0, 792).
		/// </summary>
		internal override void ResetPdfCoordinateSystem()
		{
			// Undoes the visual transform of the layer: the inverse steps in reverse order.
			PdfStandardRectangle box = cropBox != null ? cropBox : mediaBox;
			Stream stream = this.graphics.StreamCosStream.InternalStream;
			int rotation = this.Rotation;
			if (rotation != 180)
			{
				PdfContentStreamWriter.ConcatenateMatrix(stream, 1, 0, 0, -1, 0, 0);
			}
			if (rotation == 90)
			{
				PdfContentStreamWriter.ConcatenateMatrix(stream, 0, -1, 1, 0, 0, 0);
			}
			else if (rotation == 180)
			{
				PdfContentStreamWriter.ConcatenateMatrix(stream, -1, 0, 0, 1, 0, 0);
			}
			else if (rotation == 270 || rotation == -90)
			{
				PdfContentStreamWriter.ConcatenateMatrix(stream, 0, 1, -1, 0, 0, 0);
			}
			// The translation origin is the box corner that the rotated, y-down visual space
			// treats as its top-left. For example, rotation 90 uses (LLX, LLY) and rotation 180
			// uses (URX, LLY).
			double x = rotation == 180 || rotation == 270 || rotation == -90 ? box.URX : box.LLX;
			double y = rotation == 90 || rotation == 180 ? box.LLY : box.URY;
			PdfContentStreamWriter.ConcatenateMatrix(stream, 1, 0, 0, 1, -x, -y);
		}

		/// <summary>
		/// Writes the forward y-down transform for the same box and rotation that
		/// ResetPdfCoordinateSystem undoes.
		/// </summary>
		internal override void RestoreVisualCoordinateSystem()
		{
			PdfStandardRectangle box = cropBox != null ? cropBox : mediaBox;
			PdfContentStreamWriter.WriteYDownTransform(this.graphics.StreamCosStream.InternalStream, box.LLX, box.LLY, box.URX, box.URY, this.Rotation);
		}

		/// <summary>
		/// Walks an XObject resource tree and sets every image entry to null. It recurses into the
		/// /Resources of each XObject stream. Save calls it on the page resources after the page
		/// has been written.
		/// </summary>
		private void ResolveReferences(PdfCosDictionary parentDictionary)
		{
			if (parentDictionary == null)
			{
				return;
			}

			PdfCosDictionary resources = parentDictionary[PdfNames.XObject] as PdfCosDictionary;
			if (resources != null)
			{
				string[] keys = resources.Keys;

				foreach (string key in keys)
				{
					PdfCosStream xObjectStream = resources[key] as PdfCosStream;

					if (xObjectStream != null)
					{
						string subtype = xObjectStream.GetKeyValueAsString(PdfNames.Subtype, "");

						if (subtype == "/Image")
						{
							resources[key] = null;
						}

						PdfCosDictionary streamResources = xObjectStream[PdfNames.Resources] as PdfCosDictionary;

						if (streamResources != null)
						{
							ResolveReferences(streamResources);
						}
					}
				}
			}
		}

		#endregion // CosDictionaryRead	

		// Gets the underlying cos dictionary used to define the page in a document.
		public PdfCosDictionary CosDictionary
		{
			get
			{
				return this.contentStreamContainer;
			}
		}

		// Gets the document associated with the page.
		public PdfFixedDocument Document
		{
			get
			{
				return this.document;
			}
			internal set
			{
				this.document = value;
			}
		}

		// Gets the page's <see cref="PdfAnnotationCollection"/>.
		public PdfAnnotationCollection Annotations
		{
			get
			{
				return this.annotations;
			}
		}

		// Gets the page's <see cref="PdfFieldCollection"/>.
		public PdfFieldCollection Fields
		{
			get
			{
				return this.fields;
			}
		}

		// Gets the page graphics to enable drawing.
		public PdfPageGraphics Graphics
		{
			get
			{
				return this.graphics;
			}
			internal set
			{
				if (this.graphics == this.graphicsUnder && value == null)
				{
					this.graphics = this.graphicsOver;
					this.graphicsUnder = null;
				}
			}
		}

		/// <summary>
		/// A null value throws. Setting the same instance again does not rewrite the dictionary
		/// entry. Layer boundaries follow the media box only while no crop box exists, because a
		/// crop box takes precedence.
		/// </summary>
		public PdfStandardRectangle MediaBox
		{
			get
			{
				return this.mediaBox;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("MediaBox", "MediaBox cannot be null.");
				}
				else
				{
					// if set to (the same) instance of the mediabox don't invalidate graphics
					if (this.mediaBox != value)
					{
						this.mediaBox = value;
						this.contentStreamContainer[PdfNames.MediaBox] = this.mediaBox.CosArray;
					}
                    if (cropBox == null)
                    {
                        if (this.graphicsOver != null)
                            this.graphicsOver.SetBoundaries(this.mediaBox);
                        if (this.graphicsUnder != null)
                            this.graphicsUnder.SetBoundaries(this.mediaBox);
                    }
				}					
			}
		}

		public PdfStandardRectangle CropBox
		{
			get
			{
				return this.cropBox;
			}
			set
			{
				// Null removes /CropBox, and the layer boundaries then fall back to the media box.
				// The boundaries are refreshed in both cases, even for the same instance.
				if (value == null)
				{
					this.contentStreamContainer.RemoveKey("/CropBox");
					this.cropBox = value;
				}
				else
				{
					// if set to (the same) instance of the cropbox don't invalidate graphics
					if (this.cropBox != value)
					{
						this.cropBox = value;
						this.contentStreamContainer[PdfNames.CropBox] = this.cropBox.CosArray;
					}
				}

				if (this.graphicsOver != null)
					this.graphicsOver.SetBoundaries(this.cropBox != null ? this.cropBox : this.mediaBox);

				if (this.graphicsUnder != null)
					this.graphicsUnder.SetBoundaries(this.cropBox != null ? this.cropBox : this.mediaBox);
			}
		}

		/// <summary>
		/// Art, trim and bleed boxes are only stored in the dictionary; they do not affect drawing
		/// boundaries.
		/// </summary>
		public PdfStandardRectangle ArtBox
		{
			get
			{
				return this.artBox;
			}
			set
			{
				if (value == null)
				{
					this.contentStreamContainer.RemoveKey("/ArtBox");
					this.artBox = value;
				}
				else
				{
					if (this.artBox != value)
					{
						this.artBox = value;
						this.contentStreamContainer[PdfNames.ArtBox] = this.artBox.CosArray;
					}
				}
			}
		}

		public PdfStandardRectangle TrimBox
		{
			get
			{
				return this.trimBox;
			}
			set
			{
				if (value == null)
				{
					this.contentStreamContainer.RemoveKey("/TrimBox");
					this.trimBox = value;
				}
				else
				{
					if (this.trimBox != value)
					{
						this.trimBox = value;
						this.contentStreamContainer[PdfNames.TrimBox] = this.trimBox.CosArray;
					}
				}
			}
		}

		public PdfStandardRectangle BleedBox
		{
			get
			{
				return this.bleedBox;
			}
			set
			{
				if (value == null)
				{
					this.contentStreamContainer.RemoveKey("/BleedBox");
					this.bleedBox = value;
				}
				else
				{
					if (this.bleedBox != value)
					{
						this.bleedBox = value;
						this.contentStreamContainer[PdfNames.BleedBox] = this.bleedBox.CosArray;
					}
				}
			}
		}

		/// <summary>
		/// Width as the viewer sees it. With rotation 90 or 270 the box's height is reported, so a
		/// 612 by 792 box at 90 degrees gives Width 792.
		/// </summary>
		public double Width
		{
			get
			{
				int absRotation = Math.Abs(this.Rotation);
				PdfStandardRectangle currentBox = this.CropBox;

				if (currentBox == null)
				{
					currentBox = this.MediaBox;
				}

				switch (absRotation)
				{
					case 0:
					case 180:
						{
							return currentBox.Width;
						}
					default:
						{
							return currentBox.Height;
						}
				}
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width");
				}

				int absRotation = Math.Abs(this.Rotation);
				bool vertical = absRotation == 90 || absRotation == 270;

				PdfStandardRectangle currentBox = this.CropBox;

				if (currentBox == null)
				{
					// With no crop box, a copy of the media box is made, so the setter below
					// creates a /CropBox entry that was not there before.
					currentBox = new PdfStandardRectangle(this.mediaBox.LLX, this.mediaBox.LLY, this.mediaBox.URX, this.mediaBox.URY);
				}

				// On a page turned 90 or 270 degrees, the visible width is the box height. The
				// media box is changed in place, without going through MediaBox, so its dictionary
				// entry is not rewritten here.
				if (vertical)
				{
					currentBox.Height = value;
					this.mediaBox.Height = value;
				}
				else
				{			
					currentBox.Width = value;
					this.mediaBox.Width = value;
				}

				// Assigning through CropBox also refreshes the layer boundaries.
				this.CropBox = currentBox;
			}
		}

		public double Height
		{
			get
			{
				int absRotation = Math.Abs(this.Rotation);
				PdfStandardRectangle currentBox = this.CropBox;

				if (currentBox == null)
				{
					currentBox = this.MediaBox;
				}

				switch (absRotation)
				{
					case 0:
					case 180:
						{
							return currentBox.Height;
						}
					default:
						{
							return currentBox.Width;
						}
				}
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height");
				}

				int absRotation = Math.Abs(this.Rotation);
				bool vertical = absRotation == 90 || absRotation == 270;

				PdfStandardRectangle currentBox = this.CropBox;

				if (currentBox == null)
				{
					currentBox = new PdfStandardRectangle(this.mediaBox.LLX, this.mediaBox.LLY, this.mediaBox.URX, this.mediaBox.URY);
				}

				if (vertical)
				{
					currentBox.Width = value;
					this.mediaBox.Width = value;
				}
				else
				{
					currentBox.Height = value;
					this.mediaBox.Height = value;
				}

				this.CropBox = currentBox;
			}
		}

		/// <summary>
		/// Read with inheritance and truncated to an integer, then brought into 0 to 359. For
		/// example, -90 becomes 270 and 450 becomes 90.
		/// </summary>
		public int Rotation
		{
			get
			{
				PdfCosNumber rotate = PdfPageTransformTools.GetInheritedEntry(this.contentStreamContainer, PdfNames.Rotate) as PdfCosNumber;
				int rotation = rotate != null ? (int)rotate.Value : 0;
				while (rotation < 0)
				{
					rotation += 360;
				}
				while (rotation >= 360)
				{
					rotation -= 360;
				}
				return rotation;
			}
			set
			{
				// Only 0, 90, 180 and 270 are accepted; any other value throws. Writing the same
				// value leaves the dictionary untouched.
				switch (value)
				{
					case 0:
					case 90:
					case 180:
					case 270:
						{
							if (this.Rotation != value)
							{
								this.contentStreamContainer["/Rotate"] = new PdfCosNumber((double)value);

								if (this.graphicsOver != null)
									this.graphicsOver.SetBoundaries(this.cropBox != null ? this.cropBox : this.mediaBox);

								if (this.graphicsUnder != null)
									this.graphicsUnder.SetBoundaries(this.cropBox != null ? this.cropBox : this.mediaBox);
							}
						}
						return;
				}

				throw new System.ArgumentOutOfRangeException("Rotation");
			}
		}

		public PdfViewportCollection Viewports
		{
			get
			{
				return this.viewports;
			}
			set
			{
				this.viewports = value;

				if (this.viewports != null)
				{
					// Null writes a null /VP entry.
					this.CosDictionary[PdfNames.VP] = this.viewports.CosArray;
				}
				else
				{
					this.CosDictionary[PdfNames.VP] = null;
				}
			}
		}

		public PdfOptionalContentGroupCollection OptionalContentGroups
		{
			get
			{
				return this.ocgs;
			}
			internal set
			{
				this.ocgs = value;
			}
		}

		// Sets graphics positions relative to a page content.
		// If set to PdfPageGraphicsPosition.OverExistingPageContent graphics will be placed over existing page content..
		// If set to PdfPageGraphicsPosition.UnderExistingPageContent graphics will be placed under existing page content.
		public void SetGraphicsPosition(PdfPageGraphicsPosition graphicsPosition)
		{
			// Only pages that went through DisableGraphics have an under layer. On other pages the
			// call leaves Graphics unchanged.
			if (this.graphicsUnder != null)
			{
				this.graphics = graphicsPosition == PdfPageGraphicsPosition.OverExistingPageContent ? this.graphicsOver : this.graphicsUnder;
			}
		}


		// Saves any changes to page to the document's stream.
		// Needs to be used to finalize changes done to page.
		// When called PdfDocument.BeginSave must be called before.
		// Throws an InvalidOperationException when page is no assigned to document or Save is called outside of a BeginSave block.
		public void Save()
		{		
			// Requires a document and an active save task. The page's reachable objects are
			// collected and numbered, then written. The dictionary is afterwards cut down to
			// /Parent, /Resources and /Type, so the page can still be referenced from the page
			// tree.
			if (document == null)
			{
				throw new InvalidOperationException("The page must be included in a document before it can be saved.");
			}
			if (document.SaveTask == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the page.");
			}
		
			// All numbers are assigned before any write, so an object written early can already
			// refer to an object written later in the loop.
			Dictionary<IIndirectObject, bool> toSave = CatalogDictionary.CollectContainers(contentStreamContainer);
			long nextNumber = document.SaveTask.NextObjectNumber;

			foreach(KeyValuePair<IIndirectObject, bool> pair in toSave)
			{
				nextNumber = pair.Key.AssignObjectNumber(document.SaveTask, nextNumber);
			}

			document.SaveTask.EnsureObjectOffsetsCapacity(nextNumber - 1);

			foreach (KeyValuePair<IIndirectObject, bool> pair in toSave)
			{
				PdfCosName type = null;

				PdfCosDictionaryContainer dictionary = pair.Key as PdfCosDictionaryContainer;
				if (dictionary != null)
				{
					type = dictionary[PdfNames.Type] as PdfCosName;
                    // Font and font descriptor dictionaries receive numbers here but are not
                    // written in this loop.
                    if (type != null && (type.Value == "/FontDescriptor" || type.Value == "/Font"))
                    {
                        continue;
                    }
				}
			  
				pair.Key.Write(document.SaveTask, pair.Key.Number);
			}

			document.SaveTask.NextObjectNumber = nextNumber;
			// The collections and layers are dropped after writing, so SaveFields,
			// ConvertAnnotation* and SetGraphicsPosition no longer apply to this page.
			this.annotations = null;
			this.fields = null;
			this.graphicsUnder = null;
			this.graphicsOver = null;

			PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			PdfCosObject parentDictionaryReference = this.contentStreamContainer[PdfNames.Parent];
			// Release clears the dictionary, so the three kept entries are captured first and put
			// back afterwards.
			contentStreamContainer.Release();
			this.contentStreamContainer[PdfNames.Parent] = parentDictionaryReference;
			this.contentStreamContainer[PdfNames.Resources] = resources;
			this.contentStreamContainer[PdfNames.Type] = PdfNames.Page;
	
			// Image entries are then removed from the resources. Calling SaveImages after Save
			// therefore finds no images.
			ResolveReferences(resources);
		}

		// Saves the images and other XObjects used by the page to the document's stream.
		// Throws an InvalidOperationException when page is no assigned to document or SaveImages is called outside of a BeginSave block.
		public void SaveImages()
		{		
			if (document == null)
			{
				throw new InvalidOperationException("The page must be included in a document before images can be saved.");
			}
			if (document.SaveTask == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
			}

			// Writes the objects reachable from each XObject stream in the page resources, then
			// drops the stream data. It has the same preconditions as Save and should run before
			// it.
			List<IIndirectObject> imagesToSave = new List<IIndirectObject>();
			PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				PdfCosDictionary xobjects = resources[PdfNames.XObject] as PdfCosDictionary;
				if (xobjects != null)
				{
					string[] keys = xobjects.Keys;
					foreach (string key in keys)
					{
						PdfCosStream xobject = xobjects[key] as PdfCosStream;
						if (xobject != null)
						{
							Dictionary<IIndirectObject, bool> toSave = CatalogDictionary.CollectContainers(xobject);
							foreach (KeyValuePair<IIndirectObject, bool> pair in toSave)
							{
								imagesToSave.Add(pair.Key);
							}
						}
					}
				}
			}
			
	
			long nextNumber = document.SaveTask.NextObjectNumber;

			for (int j = 0; j < imagesToSave.Count; j++)
			{
				nextNumber = imagesToSave[j].AssignObjectNumber(document.SaveTask, nextNumber);
			}

			document.SaveTask.EnsureObjectOffsetsCapacity(nextNumber - 1);

			for (int j = 0; j < imagesToSave.Count; j++)
			{
				imagesToSave[j].Write(document.SaveTask, imagesToSave[j].Number);
			}

			document.SaveTask.NextObjectNumber = nextNumber;

			// Once written, the data of each stream is released by setting InternalStream to null.
			for (int j = 0; j < imagesToSave.Count; j++)
			{
				PdfCosStream stream = imagesToSave[j] as PdfCosStream;
				if (stream != null)
				{
					stream.InternalStream = null; // dispose of internal data
				}
			}
		}


		/// <summary>
		/// Writes ahead of time only the /Contents streams that carry a /Filter entry, then drops
		/// their data. It needs an active save task and an array in /Contents.
		/// </summary>
		public void SaveGraphics()
		{		
			if (document == null)
			{
				throw new InvalidOperationException("The page must be included in a document before images can be saved.");
			}
			if (document.SaveTask == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
			}

			long nextNumber = document.SaveTask.NextObjectNumber;

			PdfCosArray contents = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;
			for (int i = 0; i < contents.Length; i++)
			{
				PdfCosStream contentStreamCos = contents[i] as PdfCosStream;
				// The Filter test appears twice, in the numbering pass and the writing pass, so
				// the same streams are chosen both times.
				if (contentStreamCos != null && contentStreamCos[PdfNames.Filter] != null)
				{
					nextNumber = contentStreamCos.AssignObjectNumber(document.SaveTask, nextNumber);
				}
			}

			document.SaveTask.EnsureObjectOffsetsCapacity(nextNumber - 1);

			for (int i = 0; i < contents.Length; i++)
			{
				PdfCosStream contentStreamCos = contents[i] as PdfCosStream;
				if (contentStreamCos != null && contentStreamCos[PdfNames.Filter] != null)
				{
					contentStreamCos.WriteTo(document.SaveTask, contentStreamCos.ObjectNumber);
					contentStreamCos.InternalStream = null; // dispose of internal data
				}
			}

			document.SaveTask.NextObjectNumber = nextNumber;
		}


		/// <summary>
		/// Both conversions delegate to PdfPageTransformTools, which receives the whole page so it
		/// can use its boxes and rotation.
		/// </summary>
		public PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point)
		{
			return PdfPageTransformTools.VisualToStandard(point, this);
		}

		public PdfPoint ConvertStandardPointToVisualPoint(PdfPoint point)
		{
			return PdfPageTransformTools.StandardToVisual(point, this);
			
		}
	}
}

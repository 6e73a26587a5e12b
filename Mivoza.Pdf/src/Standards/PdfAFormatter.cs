/*
 * Checks a fixed PDF document's object tree against a set of PDF/A rules. Only when no rule fails
 * does it mark the XMP metadata with the PDF/A part and conformance level and save the document to
 * the stream. Save creates a fresh formatter for each call, and its checks append PdfAException
 * entries to a shared list instead of throwing, so one PdfAAggregateException reports every
 * failure together. Catalog checks and ReadOutputIntents run before CheckPages, because the page,
 * annotation, color space and shading checks read the RGB and CMYK profile flags that
 * ReadOutputIntents sets. Pages are visited leaf by leaf, and their resources are followed
 * recursively through XObjects and patterns, with an in-progress set stopping cycles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// The formatter class that converts a PDF document with a valid format. Format examples: PDF/A-1b, PDF/A-2b, PDF/A-2u, PDF/A-2a, PDF/A-3b, PDF/A-3u, PDF/A-3a
	/// </summary>
	public class PdfAFormatter
	{
		/// <summary>
		/// Holds every rule failure found during one check. The checks keep going after a failure,
		/// and Save throws the whole list at once when it is not empty.
		/// </summary>
		private List<PdfAException> _exceptions;
		/// <summary>
		/// Resource dictionaries on the current recursion path. CheckResources returns early for
		/// one already here, which ends cycles such as a form XObject whose resources list that
		/// same form.
		/// </summary>
		private HashSet<PdfCosDictionary> _resourcesInProgress;
		/// <summary>
		/// Set by ReadOutputIntents when a /GTS_PDFA1 output intent has a 3-component profile. It
		/// is read by the content, annotation color, color space and shading checks.
		/// </summary>
		private bool _documentOutputProfileRGB;
		/// <summary>
		/// Counterpart of the RGB flag for a 4-component profile. Both flags can be true when
		/// several intents are present, and both stay false without a matching intent, so then
		/// every device RGB or CMYK use is reported.
		/// </summary>
		private bool _documentOutputProfileCMYK;

		/// <summary>
		/// Private, so the only instances are those Save creates; each starts with an empty error
		/// list, an empty in-progress set and both profile flags false.
		/// </summary>
		private PdfAFormatter()
		{
			_exceptions = new List<PdfAException>();
			_resourcesInProgress = new HashSet<PdfCosDictionary>();
		}
		

		/// <summary>
		/// Saves the document using specified format.
		/// </summary>
		public static void Save( PdfFixedDocument document, Stream stream, PdfAFormat format )
		{
			// Label used in every message. For example, PdfA2u gives "PDF/A-2", and a format value
			// not matched below keeps the plain "PDF/A".
			string exFormatText = "PDF/A";

			switch ( format )
			{
				case PdfAFormat.PdfA1b:
					exFormatText = "PDF/A-1";
					break;

				case PdfAFormat.PdfA2a:
				case PdfAFormat.PdfA2b:
				case PdfAFormat.PdfA2u:
					exFormatText = "PDF/A-2";
					break;

				case PdfAFormat.PdfA3a:
				case PdfAFormat.PdfA3b:
				case PdfAFormat.PdfA3u:
					exFormatText = "PDF/A-3";
					break;
			}

			// A new instance per call means errors and profile flags never carry over from one
			// save to the next.
			var formatter = new PdfAFormatter();

			document.UpdatePages();

			// Collects failures instead of throwing, so the count check below decides whether
			// saving goes on.
			formatter.CheckDocument( document.CosDictionary, format, exFormatText );

			if ( formatter._exceptions.Count > 0 )
			{
				// When any rule failed, nothing is written to the stream and the XMP metadata is
				// left as it was; the aggregate carries every collected exception in the order the
				// checks found them.
				throw new PdfAAggregateException( PdfAError.InvalidPdfADocument, "One or more errors have occured.", formatter._exceptions );
			}

			// The metadata is changed only after validation has passed, so a rejected document
			// keeps its earlier PDF/A settings.
			document.XmpMetadata.PdfaEnabled = true;

			// A format not listed here leaves PdfaPart and PdfaConformance unset, but the
			// document is still saved.
			switch ( format )
			{
				// Maps the format to the XMP part number and conformance letter, for example
				// PdfA3u to part "3" with conformance "U".
				case PdfAFormat.PdfA1b:
					document.XmpMetadata.PdfaPart = "1";
					document.XmpMetadata.PdfaConformance = "B";
					break;

				case PdfAFormat.PdfA2a:
					document.XmpMetadata.PdfaPart = "2";
					document.XmpMetadata.PdfaConformance = "A";
					break;

				case PdfAFormat.PdfA2b:
					document.XmpMetadata.PdfaPart = "2";
					document.XmpMetadata.PdfaConformance = "B";
					break;

				case PdfAFormat.PdfA2u:
					document.XmpMetadata.PdfaPart = "2";
					document.XmpMetadata.PdfaConformance = "U";
					break;

				case PdfAFormat.PdfA3a:
					document.XmpMetadata.PdfaPart = "3";
					document.XmpMetadata.PdfaConformance = "A";
					break;

				case PdfAFormat.PdfA3b:
					document.XmpMetadata.PdfaPart = "3";
					document.XmpMetadata.PdfaConformance = "B";
					break;

				case PdfAFormat.PdfA3u:
					document.XmpMetadata.PdfaPart = "3";
					document.XmpMetadata.PdfaConformance = "U";
					break;
			}

			document.Save( stream );
		}

		/// <summary>
		/// Order matters only for ReadOutputIntents, which has to finish before CheckPages; the
		/// catalog checks before it are independent of each other and only add failures.
		/// </summary>
		private void CheckDocument( PdfCosDictionary rootDict, PdfAFormat format, string formatText )
		{
			if ( format == PdfAFormat.PdfA1b )
			{
				// Attachments and optional content are rejected only for PDF/A-1b; for the other
				// formats both checks are skipped.
				CheckAttachments( rootDict, formatText );
			}

			if ( format == PdfAFormat.PdfA1b )
			{
				CheckOptionalContent( rootDict, formatText );
			}

			CheckDocumentActions( rootDict, formatText );
			CheckMetadata( rootDict, formatText );
			CheckAcroForm( rootDict, formatText );
			// Fills the profile flags that the page, annotation, color space and shading checks
			// compare against. Run after CheckPages, it would leave every device color use looking
			// as if no profile existed.
			ReadOutputIntents( rootDict );
			CheckPages( rootDict, format, formatText );
		}

		/// <summary>
		/// Looks for an /EmbeddedFiles dictionary inside the catalog /Names dictionary. Its
		/// presence alone fails, even when the name tree inside it is empty.
		/// </summary>
		private void CheckAttachments( PdfCosDictionary rootDict, string formatText )
		{
			var names = rootDict[PdfNames.Names] as PdfCosDictionary;

			if ( names != null )
			{
				var embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;

				if ( embeddedFiles != null )
				{
					_exceptions.Add( new PdfAException( PdfAError.DocumentAttachmentsAreNotAllowed, "Document: File attachments are not allowed in a " + formatText + " document." ) );
				}
			}
		}

		private void CheckOptionalContent( PdfCosDictionary rootDict, string formatText )
		{
			var ocProperties = rootDict[PdfNames.OCProperties] as PdfCosDictionary;

			if ( ocProperties != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.OptionalContentIsNotAllowed, "Document: Optional content is not allowed in a " + formatText + " document." ) );
			}
		}

		/// <summary>
		/// Any /AA dictionary on the catalog fails, whatever actions it holds. /OpenAction is
		/// tested only when it is an action dictionary, so an open action given as a destination
		/// array passes.
		/// </summary>
		private void CheckDocumentActions( PdfCosDictionary rootDict, string formatText )
		{
			var dictAa = rootDict[PdfNames.AA] as PdfCosDictionary;

			if ( dictAa != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.DocumentAdditionalActionsAreNotAllowed, "Document: Document additional actions are not allowed in a " + formatText + " document." ) );
			}

			var openAction = rootDict[PdfNames.OpenAction] as PdfCosDictionary;

			if ( openAction != null )
			{
				// A missing /S gives the empty string, which IsActionNotAllowed lets through.
				var actionType = openAction.GetKeyValueAsString( "/S", "" );

				if ( IsActionNotAllowed( actionType ) )
				{
					_exceptions.Add( new PdfAException( PdfAError.DocumentOpenActionTypeIsNotAllowed, "Document: The type of the document's open action is not allowed in a " + formatText + " document." ) );
				}
			}
		}

		/// <summary>
		/// Only checks that /Metadata is a stream; the XMP content itself is not parsed here. A
		/// /Metadata value that is not a stream is reported as missing.
		/// </summary>
		private void CheckMetadata( PdfCosDictionary rootDict, string formatText )
		{
			var dictMetadata = rootDict[PdfNames.Metadata] as PdfCosStream;

			if ( dictMetadata == null )
			{
				_exceptions.Add( new PdfAException( PdfAError.DocumentMetadataIsMissing, "Document: Document metadata is mandatory in a " + formatText + " document." ) );
			}
		}

		private void CheckAcroForm( PdfCosDictionary rootDict, string formatText )
		{
			var acroForm = rootDict[PdfNames.AcroForm] as PdfCosDictionary;

			if ( acroForm != null )
			{
				// The default is false, so only an explicit true value fails.
				var needAppearances = acroForm.GetKeyValueAsBool( "/NeedAppearances", false );

				if ( needAppearances )
				{
					_exceptions.Add( new PdfAException( PdfAError.DocumentAcroFormNeedAppearancesKeyIsNotAllowed, "Document: The /NeedAppearances key in document's AcroForm cannot be set to true in a " + formatText + " document." ) );
				}
			}
		}

		/// <summary>
		/// Adds no exceptions itself: a missing or unusable intent shows up later as profile
		/// mismatches in the checks that need a profile. Intents whose /S is not /GTS_PDFA1, or
		/// whose /DestOutputProfile is not a stream, are ignored.
		/// </summary>
		private void ReadOutputIntents( PdfCosDictionary rootDict )
		{
			var outputIntents = rootDict[PdfNames.OutputIntents] as PdfCosArray;

			if ( outputIntents != null )
			{
				for ( int i = 0; i < outputIntents.Length; ++i )
				{
					var outputIntent = outputIntents[i] as PdfCosDictionary;

					if ( outputIntent != null )
					{
						var outputIntentSubtype = outputIntent.GetKeyValueAsString( "/S", "" );

						// The subtype must match exactly, name slash included.
						if ( outputIntentSubtype == "/GTS_PDFA1" )
						{
							var destOutputProfile = outputIntent[PdfNames.DestOutputProfile] as PdfCosStream;

							if ( destOutputProfile != null )
							{
								// A profile with /N 1, or with no /N (read as 0), sets neither
								// flag; only 3 and 4 count.
								var profileComponents = destOutputProfile.GetKeyValueAsInteger( "/N", 0 );

								// RGB profile
								if ( profileComponents == 3 )
								{
									_documentOutputProfileRGB = true;
								}
								// CMYK profile
								if ( profileComponents == 4 )
								{
									_documentOutputProfileCMYK = true;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// When the catalog has no /Pages dictionary, or the root has no /Kids array, no page is
		/// checked and nothing is reported.
		/// </summary>
		private void CheckPages( PdfCosDictionary rootDict, PdfAFormat format, string formatText )
		{
			var pages = rootDict[PdfNames.Pages] as PdfCosDictionary;

			if ( pages != null )
			{
				int countPages = 0;

				var arrKids = pages[PdfNames.Kids] as PdfCosArray;

				if ( arrKids != null )
				{
					// The tree is walked from a work list, starting at the root, in which a /Pages
					// node gives way to its own /Kids, so the pages below it are checked in page
					// order and the node itself is not. A node is opened once, so a loop in the
					// tree ends.
					var kids = new List<PdfCosObject> { pages };
					var nodes = new HashSet<PdfCosDictionary>();

					// The list grows during the loop, so Count is read again on each pass. For
					// example, root Kids [A, N] with N Kids [B, C] gives the list [root, A, N, B,
					// C]; A is page 0, B page 1 and C page 2.
					for ( int i = 0; i < kids.Count; ++i )
					{
						var page = kids[i] as PdfCosDictionary;
						// Any dictionary with a /Kids array is treated as an inner node whatever
						// its /Type, and anything else is treated as a leaf.
						var nodeKids = page != null ? page[PdfNames.Kids] as PdfCosArray : null;

						if ( nodeKids != null )
						{
							// Add returns false for a node already expanded, so its kids are not
							// inserted a second time; the continue below means it is never checked
							// as a page either.
							if ( nodes.Add( page ) )
							{
								for ( int j = 0; j < nodeKids.Length; ++j )
								{
									// Inserting at i + 1 + j keeps the kids in order and places
									// them before the node's later siblings, which gives a
									// depth-first page order.
									kids.Insert( i + 1 + j, nodeKids[j] );
								}
							}

							continue;
						}

						if ( page != null )
						{
							CheckPage( page, countPages, format, formatText );
						}

						// The counter advances even for entries that are not dictionaries, so page
						// numbers in messages match the zero-based position among the leaves of
						// the page tree.
						++countPages;
					}
				}
			}
		}

		/// <summary>
		/// For each page, the annotations are checked first, then the content streams, then the
		/// page's own /Resources under the scope "Page n".
		/// </summary>
		private void CheckPage( PdfCosDictionary rootDict, int countPages, PdfAFormat format, string formatText )
		{
			CheckAnnotations( rootDict, countPages, format, formatText );
			CheckPageContent( rootDict, countPages, formatText );

			var resourceDict = rootDict[PdfNames.Resources] as PdfCosDictionary;

			// A page without a /Resources dictionary passes null, which CheckResources ignores.
			CheckResources( resourceDict, "Page " + countPages, format, formatText );
		}

		/// <summary>
		/// /Contents can be an array of streams or a single stream. A single stream is wrapped in a
		/// new array so one loop handles both, and a missing /Contents gives an empty array,
		/// nothing parsed and no error.
		/// </summary>
		private void CheckPageContent( PdfCosDictionary rootDict, int countPages, string formatText )
		{
			var contentInStream = rootDict[PdfNames.Contents] as PdfCosArray;
			PdfCosStream contentOutStream;

			if ( contentInStream == null )
			{
				contentInStream = new PdfCosArray();
				contentOutStream = rootDict[PdfNames.Contents] as PdfCosStream;

				if ( contentOutStream != null )
				{
					contentInStream.Add( contentOutStream );
				}
			}

			var usesDeviceRgb = false;
			var usesDeviceCmyk = false;
			var usesDeviceGray = false;
			// One detector, with the page as its context, parses every content stream in turn. Its
			// flags are ORed in after each stream, so a single stream using device RGB marks the
			// whole page.
			var extractor = new DeviceColorDetector();
			extractor.Context = rootDict;

			for ( int i = 0; i < contentInStream.Length; ++i )
			{
				contentOutStream = contentInStream[i] as PdfCosStream;

				if ( contentOutStream != null )
				{
					// The raw stream position is saved and put back around parsing the decoded
					// content, so later readers of the raw stream find it where it was.
					long pos = contentOutStream.InternalStream.Position;

					extractor.ParseContent( contentOutStream.DecodedStream, false, false );

					contentOutStream.InternalStream.Position = pos;
				}

				usesDeviceRgb = usesDeviceRgb || extractor.UsesDeviceRgb;
				usesDeviceCmyk = usesDeviceCmyk || extractor.UsesDeviceCmyk;
				usesDeviceGray = usesDeviceGray || extractor.UsesDeviceGray;
			}

			extractor.HandleEndParsing();

			// Device gray is tracked but plays no part in this rule. RGB or CMYK fails only when
			// neither profile flag is set, so device RGB on a page still passes here when the
			// document has only a CMYK profile.
			if ( usesDeviceRgb || usesDeviceCmyk )
			{
				if ( !_documentOutputProfileRGB && !_documentOutputProfileCMYK )
				{
					_exceptions.Add( new PdfAException( PdfAError.RgbCmykMixIsNotAllowed, "Page " + countPages + ": RGB and/or CMYK colors cannot be used if the document does not include an output profile." ) );
				}
			}
		}

		/// <summary>
		/// Every annotation gets the general checks, and /Widget annotations also get the widget
		/// checks. The number in messages is the annotation's zero-based position in /Annots.
		/// </summary>
		private void CheckAnnotations( PdfCosDictionary rootDict, int countPages, PdfAFormat format, string formatText )
		{
			// A page without /Annots gets no annotation checks.
			var annots = rootDict.GetKeyValueAsArray( "/Annots", null );

			if ( annots != null )
			{
				for ( int i = 0; i < annots.Length; ++i )
				{
					var annot = annots[i] as PdfCosDictionary;
					var annotSubtype = annot.GetKeyValueAsString( "/Subtype", "" );

					CheckAnnotation( annot, countPages, i, format, formatText );

					if ( annotSubtype == "/Widget" )
					{
						CheckWidgetAnnotation( annot, countPages, i, format, formatText );
					}
				}
			}
		}

		/// <summary>
		/// Each rule adds its own failure and the checking goes on. Only the appearance section can
		/// return early, and because it comes last, an early return skips just the rest of the
		/// appearance checks.
		/// </summary>
		private void CheckAnnotation( PdfCosDictionary rootDict, int countPages, int countAnnots, PdfAFormat format, string formatText )
		{
			var subtype = rootDict.GetKeyValueAsString( "/Subtype", "" );
			// A missing /Subtype gives the empty string, which is not in this list and is
			// reported. Subtypes such as /FileAttachment or /Sound are not listed either and fail.
			var validSubtypeValue = subtype == "/Text" ||
			                        subtype == "/Link" ||
			                        subtype == "/FreeText" ||
			                        subtype == "/Line" ||
			                        subtype == "/Square" ||
			                        subtype == "/Circle" ||
			                        subtype == "/Highlight" ||
			                        subtype == "/Underline" ||
			                        subtype == "/Squiggly" ||
			                        subtype == "/StrikeOut" ||
			                        subtype == "/Stamp" ||
			                        subtype == "/Ink" ||
			                        subtype == "/Popup" ||
			                        subtype == "/Widget" ||
			                        subtype == "/PrinterMark" ||
			                        subtype == "/TrapNet";

			if ( !validSubtypeValue )
			{
				_exceptions.Add( new PdfAException( PdfAError.AnnotationTypeIsNotAllowed, "Page " + countPages + " Annotation " + countAnnots + ": Annotation type \"" + subtype + "\" is not allowed in a " + formatText + " document." ) );
			}

			var dictAa = rootDict[PdfNames.AA] as PdfCosDictionary;

			if ( dictAa != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.AnnotationAdditionalActionsAreNotAllowed, "" ) );
			}

			// Uses the same list of rejected action types as the document open action.
			var dictAction = rootDict[PdfNames.A] as PdfCosDictionary;

			if ( dictAction != null )
			{
				var actionType = dictAction.GetKeyValueAsString( "/S", "" );

				if ( IsActionNotAllowed( actionType ) )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationActionTypeIsNotAllowed, "Page " + countPages + " Annotation " + countAnnots + ": Annotation action type \"" + actionType + "\" is not allowed in a " + formatText + " document." ) );
				}
			}

			// Opacity is limited only for PDF/A-1b. A missing /CA defaults to 1.0 and passes.
			if ( format == PdfAFormat.PdfA1b )
			{
				var opacity = rootDict.GetKeyValueAsNumber( "/CA", 1.0 );

				if ( opacity < 1.0 )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationOpacityIsNotAllowed, "Page " + countPages + " Annotation " + countAnnots + ": Annotation opacity cannot be less than 1 in a " + formatText + " document." ) );
				}
			}

			// Checks only that the /F key exists; the bits are tested below only when it is
			// present.
			var flagF = rootDict[PdfNames.F];

			if ( flagF == null )
			{
				_exceptions.Add( new PdfAException( PdfAError.AnnotationFKeyIsMissing, "Page " + countPages + " Annotation " + countAnnots + ": Annotation F (Flags) key is mandatory in a " + formatText + " document." ) );
			}
			else
			{
				// The bits are Invisible 1, Hidden 2, Print 4, NoZoom 8 and NoRotate 16. /F 4
				// passes for most subtypes, a /Text annotation needs 28 (4+8+16) to pass every
				// flag check, and /F 6 fails as hidden.
				var flagFValues = rootDict.GetKeyValueAsInteger( "/F", 0 );

				if ( ( flagFValues & 0x0001 ) == 0x0001 )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationIsNotVisible, "Page " + countPages + " Annotation " + countAnnots + ": Invisible annotation is not allowed in a " + formatText + " document." ) );
				}

				if ( ( flagFValues & 0x0002 ) == 0x0002 )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationIsHidden, "Page " + countPages + " Annotation " + countAnnots + ": Annotation cannot be hidden in a " + formatText + " document." ) );
				}

				if ( ( flagFValues & 0x0004 ) == 0 )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationIsNotPrintable, "Page " + countPages + " Annotation " + countAnnots + ": Unprintable annotation is not allowed in a " + formatText + " document." ) );
				}

				if ( subtype == "/Text" )
				{
					if ( ( flagFValues & 0x0008 ) == 0 )
					{
						_exceptions.Add( new PdfAException( PdfAError.TextAnnotationCanBeZoomed, "Page " + countPages + " Annotation " + countAnnots + ": Text annotation with NoZoom flag set to false is not allowed in a " + formatText + " document." ) );
					}

					if ( ( flagFValues & 0x0010 ) == 0 )
					{
						_exceptions.Add( new PdfAException( PdfAError.TextAnnotationCanBeRotated, "Page " + countPages + " Annotation " + countAnnots + ": Text annotation with NoRotate flag set to false is not allowed in a " + formatText + " document." ) );
					}
				}
			}
			
			// A /C value that is not an array passes. An array passes only when it has exactly
			// three entries and the RGB profile flag is set, so a gray /C [0] fails even when both
			// profiles exist.
			if ( rootDict[PdfNames.C] != null )
			{
				var isValid = true;

				var annotColor = rootDict[PdfNames.C] as PdfCosArray;

				if ( annotColor != null )
				{
					if ( annotColor.Length != 3 || ( annotColor.Length == 3 && !_documentOutputProfileRGB ) )
					{
						isValid = false;
					}
				}

				if ( !isValid )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationColorIsNotRgb, "Page " + countPages + " Annotation " + countAnnots + ": Annotation color must be RGB and document Output Profile must be RGB in a " + formatText + " document." ) );
				}
			}

			// Applies the same rule as /C to the interior color: a non-array /IC passes, and an
			// array needs three entries plus the RGB profile flag.
			if ( rootDict[PdfNames.IC] != null )
			{
				var isValid = true;

				var annotInteriorColor = rootDict[PdfNames.IC] as PdfCosArray;

				if ( annotInteriorColor != null )
				{
					if ( annotInteriorColor.Length != 3 || ( annotInteriorColor.Length == 3 && !_documentOutputProfileRGB ) )
					{
						isValid = false;
					}
				}

				if ( !isValid )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationInteriorColorIsNotRgb, "Page " + countPages + " Annotation " + countAnnots + ": Annotation interior color must be RGB and document Output Profile must be RGB in a " + formatText + " document." ) );
				}
			}

			// When /AP is missing or not a dictionary, the appearance checks are skipped here; the
			// widget checks report a missing /AP for widgets only.
			var dictAppearanceStream = rootDict[PdfNames.AP] as PdfCosDictionary;

			if ( dictAppearanceStream != null )
			{
				var appNStream = dictAppearanceStream[PdfNames.N];

				if ( appNStream == null )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + countPages + " Annotation " + countAnnots + ": Annotation normal appearance is mandatory in a " + formatText + " document." ) );
					return;
				}

				// Any key besides /N, such as /D or /R, makes Count exceed 1. The check still goes
				// on to the normal appearance.
				if ( dictAppearanceStream.Count != 1 )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationAppearancesAreNotAllowed, "Page " + countPages + " Annotation " + countAnnots + ": Annotation down and rollover appearances are not allowed in a " + formatText + " document." ) );
				}

				var appearanceStateNormal = appNStream as PdfCosDictionary;

				if ( appearanceStateNormal == null )
				{
					_exceptions.Add( new PdfAException( PdfAError.AnnotationNormalAppearanceIsMissing, "Page " + countPages + " Annotation " + countAnnots + ": Annotation normal appearance is mandatory in a " + formatText + " document." ) );
					return;
				}

				// /N is either a form XObject, told apart here by its /BBox key, or a dictionary
				// of appearance states. In both cases the resources found there are checked under
				// this annotation's scope.
				if ( appearanceStateNormal[PdfNames.BBox] != null )
				{
					var innerResources = appearanceStateNormal[PdfNames.Resources] as PdfCosDictionary;

					this.CheckResources( innerResources, "Page " + countPages + " Annotation " + countAnnots, format, formatText );
				}
				else
				{
					// Each state, such as the on and off states of a check box, has to map to a
					// stream. A non-stream value is reported, and the remaining states are still
					// checked.
					var keys = appearanceStateNormal.Keys;

					foreach ( var key in keys )
					{
						var appearanceStream = appearanceStateNormal[key] as PdfCosStream;

						if ( appearanceStream == null )
						{
							_exceptions.Add( new PdfAException( PdfAError.AnnotationAppearanceIsInvalid, "Page " + countPages + " Annotation " + countAnnots + ": Annotation normal appearance must be a form XObject in a " + formatText + " document." ) );
						}
						else
						{
							var innerResources = appearanceStream[PdfNames.Resources] as PdfCosDictionary;

							this.CheckResources( innerResources, "Page " + countPages + " Annotation " + countAnnots, format, formatText );
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the widget rules on top of the general annotation checks. Any /A action dictionary
		/// fails here whatever its type, unlike the type list used for other annotations.
		/// </summary>
		private void CheckWidgetAnnotation( PdfCosDictionary rootDict, int countPages, int countWidgetAnnots, PdfAFormat format, string formatText )
		{
			var dictAction = rootDict[PdfNames.A] as PdfCosDictionary;

			if ( dictAction != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.FieldWidgetActionIsNotAllowed, "Page " + countPages + " Widget annotation " + countWidgetAnnots + ": Widget action is not allowed in a " + formatText + " document." ) );
			}

			var dictAppearanceStream = rootDict[PdfNames.AP] as PdfCosDictionary;

			// An /AP that is missing, not a dictionary, or empty counts as missing. A widget with
			// a bad /AP can therefore be reported both here and in CheckAnnotation.
			if ( dictAppearanceStream == null || dictAppearanceStream.Count == 0 )
			{
				_exceptions.Add( new PdfAException( PdfAError.FieldWidgetAppearanceIsMissing, "Page " + countPages + " Widget annotation " + countWidgetAnnots + ": Widget normal appearance is mandatory in a " + formatText + " document." ) );
			}

			// Walks the /Parent chain of the field hierarchy and reports each ancestor that has an
			// /AA dictionary, so two such ancestors give two failures.
			var nextParent = rootDict[PdfNames.Parent] as PdfCosDictionary;
			var visitedParents = new HashSet<PdfCosDictionary>();

			// visitedParents stops the walk at the first repeated parent, so a cyclic /Parent
			// chain ends.
			while ( nextParent != null && visitedParents.Add( nextParent ) )
			{
				var dictAa = nextParent[PdfNames.AA] as PdfCosDictionary;

				if ( dictAa != null )
				{
					_exceptions.Add( new PdfAException( PdfAError.FieldWidgetAdditionalActionsAreNotAllowed, "Page " + countPages + " Widget annotation " + countWidgetAnnots + ": Widget additional actions are not allowed in a " + formatText + " document." ) );
				}

				nextParent = nextParent[PdfNames.Parent] as PdfCosDictionary;
			}
		}

		/// <summary>
		/// A null dictionary returns at once. The resource kinds are checked in the order XObject,
		/// Font, ExtGState, ColorSpace, Pattern, Shading, and failures from nested resources land
		/// in the same list.
		/// </summary>
		private void CheckResources( PdfCosDictionary rootDict, string scope, PdfAFormat format, string formatText )
		{
			if ( rootDict == null )
			{
				return;
			}

			// Add returns false when this dictionary is already on the recursion path, so the
			// method returns before looking at it again.
			if ( !_resourcesInProgress.Add( rootDict ) )
			{
				return;
			}

			var dictXObject = rootDict[PdfNames.XObject] as PdfCosDictionary;

			if ( dictXObject != null )
			{
				TestStreamResources( dictXObject, scope, format, formatText );
			}

			var dictFont = rootDict[PdfNames.Font] as PdfCosDictionary;

			if ( dictFont != null )
			{
				TestFontResources( dictFont, scope, formatText );
			}

			var dictExtGState = rootDict[PdfNames.ExtGState] as PdfCosDictionary;

			if ( dictExtGState != null )
			{
				TestExtGStateResources( dictExtGState, scope, format, formatText );
			}

			var dictColorSpace = rootDict[PdfNames.ColorSpace] as PdfCosDictionary;

			if ( dictColorSpace != null )
			{
				TestColorSpaceResources( dictColorSpace, scope, formatText );
			}

			var dictPattern = rootDict[PdfNames.Pattern] as PdfCosDictionary;

			if ( dictPattern != null )
			{
				TestPatternResources( dictPattern, scope, format, formatText );
			}

			var dictShading = rootDict[PdfNames.Shading] as PdfCosDictionary;

			if ( dictShading != null )
			{
				TestShadingResources( dictShading, scope );
			}

			// Removal after the checks means only cycles are cut. A resource dictionary shared by
			// several pages is checked, and its failures reported, once for every page that uses
			// it.
			_resourcesInProgress.Remove( rootDict );
		}

		/// <summary>
		/// For each named XObject, the PDF/A-1b transparency rules come first, then the subtype
		/// rules, then recursion into its own /Resources. The scope text has the form "Page 0
		/// /Im1".
		/// </summary>
		private void TestStreamResources( PdfCosDictionary rootDict, string scope, PdfAFormat format, string formatText )
		{
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var stream = rootDict[key] as PdfCosStream;

				if ( format == PdfAFormat.PdfA1b )
				{
					CheckTransparencyResources( stream, scope + " " + key, formatText );
				}

				// Only /Image, /Form and /PS are acted on; any other subtype gets no subtype
				// check.
				var subtype = stream.GetKeyValueAsString( "/Subtype", "" );

				if ( subtype == "/Image" )
				{
					CheckImageResources( stream, scope + " " + key, formatText );
				}

				if ( subtype == "/Form" )
				{
					CheckFormResources( stream, scope + " " + key, formatText );
				}

				if ( subtype == "/PS" )
				{
					_exceptions.Add( new PdfAException( PdfAError.PostScriptFormXObjectIsNotAllowed, scope + " " + key + " XObject resource: PostScript form XObject is not allowed in a " + formatText + " document." ) );
				}

				// Nested resources reuse the outer scope without this key, so failures inside a
				// form are labeled with the page or annotation that uses the form.
				var innerResources = stream[PdfNames.Resources] as PdfCosDictionary;

				if ( innerResources != null )
				{
					CheckResources( innerResources, scope, format, formatText );
				}
			}
		}

		/// <summary>
		/// Only called for PDF/A-1b. When /SMask is absent the default "/None" is returned and
		/// passes; any value read as a different string is reported.
		/// </summary>
		private void CheckTransparencyResources( PdfCosStream rootDict, string scope, string format )
		{
			var sMaskDict = rootDict.GetKeyValueAsString( "/SMask", "/None" );
			var hasSMask = sMaskDict != "/None";

			if ( hasSMask )
			{
				_exceptions.Add( new PdfAException( PdfAError.XObjectSoftMaskIsNotAllowed, scope + " XObject Resource: XObject softmask is not allowed in a " + format + " document." ) );
			}

			// A /Group dictionary fails only when its /S is /Transparency; other group subtypes
			// pass.
			var groupDict = rootDict[PdfNames.Group] as PdfCosDictionary;

			if ( groupDict != null )
			{
				var groupSubtype = groupDict.GetKeyValueAsString( "/S", "" );
				var hasTrGroup = groupSubtype == "/Transparency";

				if ( hasTrGroup )
				{
					_exceptions.Add( new PdfAException( PdfAError.XObjectTransparencyGroupIsNotAllowed, scope + " XObject Resource: XObject transparency group is not allowed in a " + format + " document." ) );
				}
			}
		}

		/// <summary>
		/// /Alternates and /OPI fail on presence alone, /Interpolate only when it is true. /Intent
		/// must be one of the four standard rendering intents, and a missing /Intent defaults to
		/// /RelativeColorimetric.
		/// </summary>
		private void CheckImageResources( PdfCosStream rootDict, string scope, string format )
		{
			if ( rootDict[PdfNames.Alternates] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.ImageAlternatesKeyIsNotAllowed, scope + " XObject Resource: /Alternates key in image XObject is not allowed in a " + format + " document." ) );
			}

			if ( rootDict[PdfNames.OPI] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.ImageOPIKeyIsNotAllowed, scope + " XObject Resource: /OPI key in image XObject is not allowed in a " + format + " document." ) );
			}

			var hasInterpolate = rootDict.GetKeyValueAsBool( "/Interpolate", false );

			if ( hasInterpolate )
			{
				_exceptions.Add( new PdfAException( PdfAError.ImageInterpolateKeyIsNotAllowed, scope + " XObject Resource: /Interpolate key in image XObject is not allowed in a " + format + " document." ) );
			}

			var hasIntent = rootDict.GetKeyValueAsString( "/Intent", "/RelativeColorimetric" );

			if ( hasIntent != "/RelativeColorimetric" &&
				 hasIntent != "/AbsoluteColorimetric" &&
				 hasIntent != "/Perceptual" &&
				 hasIntent != "/Saturation" )
			{
				_exceptions.Add( new PdfAException( PdfAError.ImageRenderingIntentIsNotAllowed, scope + " XObject Resource: /Intent key in image XObject has a value that is not allowed in a " + format + " document." ) );
			}
		}

		/// <summary>
		/// Each of these keys fails on presence alone, whatever its value, and every one found is
		/// reported.
		/// </summary>
		private void CheckFormResources( PdfCosStream rootDict, string scope, string format )
		{
			if ( rootDict[PdfNames.OPI] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.XObjectOPIKeyIsNotAllowed, scope + " XObject Resource: /OPI key in form XObject is not allowed in a " + format + " document." ) );
			}

			if ( rootDict[PdfNames.Subtype2] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.XObjectSubtype2KeyIsNotAllowed, scope + " XObject Resource: /Subtype2 key in form XObject is not allowed in a " + format + " document." ) );
			}

			if ( rootDict[PdfNames.PS] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.XObjectPSKeyIsNotAllowed, scope + " XObject Resource: /PS key in form XObject is not allowed in a " + format + " document." ) );
			}

			if ( rootDict[PdfNames.Ref] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.XObjectRefKeyIsNotAllowed, scope + " XObject Resource: /Ref key in form XObject is not allowed in a " + format + " document." ) );
			}
		}

		/// <summary>
		/// Each font is checked under the scope plus its resource name, for example "Page 0 /F1".
		/// </summary>
		private void TestFontResources( PdfCosDictionary rootDict, string scope, string formatText )
		{
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var targetFontDesc = rootDict[key] as PdfCosDictionary;

				CheckFontResources( targetFontDesc, scope + " " + key, formatText );
			}
		}

		/// <summary>
		/// A Type0 font has no descriptor of its own, so its first descendant font is used instead.
		/// Because rootDict is replaced by that descendant, the /Subtype read below is the
		/// descendant's, for example /CIDFontType2, which then requires /FontFile2.
		/// </summary>
		private void CheckFontResources( PdfCosDictionary rootDict, string scope, string format )
		{
			var dictFontDescriptor = rootDict[PdfNames.FontDescriptor] as PdfCosDictionary;

			if ( dictFontDescriptor == null )
			{
				var descendantFonts = rootDict[PdfNames.DescendantFonts] as PdfCosArray;

				if ( descendantFonts != null )
				{
					rootDict = descendantFonts[0] as PdfCosDictionary;

					if ( rootDict != null )
					{
						dictFontDescriptor = rootDict[PdfNames.FontDescriptor] as PdfCosDictionary;
					}
				}
			}

			// A font with no descriptor at either level is reported as a standard base 14 font and
			// skips the embedding checks.
			if ( dictFontDescriptor == null )
			{
				_exceptions.Add( new PdfAException( PdfAError.StandardPdfFontIsNotAllowed, scope + " Font Resource: Standard base 14 PDF fonts are not allowed in a " + format + " document." ) );
				return;
			}

			// Each flag is true only when that entry is a stream; any other value counts as not
			// embedded.
			var fontFile = dictFontDescriptor[PdfNames.FontFile] as PdfCosStream != null;
			var fontFile2 = dictFontDescriptor[PdfNames.FontFile2] as PdfCosStream != null;
			var fontFile3 = dictFontDescriptor[PdfNames.FontFile3] as PdfCosStream != null;

			// Subtypes not named below, such as /Type3, pass as soon as a descriptor exists.
			var subtype = rootDict.GetKeyValueAsString( "/Subtype", "" );

			if ( subtype == "/Type1" )
			{
				if ( !fontFile3 && !fontFile )
				{
					_exceptions.Add( new PdfAException( PdfAError.Type1FontIsNotEmbedded, scope + " Font Resource: Type1 font must be embedded in a " + format + " document." ) );
				}
			}

			if ( subtype == "/TrueType" || subtype == "/CIDFontType2" )
			{
				if ( !fontFile2 )
				{
					_exceptions.Add( new PdfAException( PdfAError.TrueTypeFontIsNotEmbedded, scope + " Font Resource: TrueType font must be embedded in a " + format + " document." ) );
				}
			}

			if ( subtype == "/CIDFontType0" )
			{
				if ( !fontFile3 )
				{
					_exceptions.Add( new PdfAException( PdfAError.Type0FontIsNotEmbedded, scope + " Font Resource: Type0 font must be embedded in a " + format + " document." ) );
				}
			}
		}

		/// <summary>
		/// Each graphics state is checked under the scope plus its resource name.
		/// </summary>
		private void TestExtGStateResources( PdfCosDictionary rootDict, string scope, PdfAFormat format, string formatText )
		{
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var targetState = rootDict[key] as PdfCosDictionary;

				CheckExtGStateResources( targetState, scope + " " + key, format, formatText );
			}
		}

		/// <summary>
		/// /TR fails on presence alone, /TR2 must be absent or /Default, and the rendering intent
		/// must be one of the four standard intents. These three rules apply to every format.
		/// </summary>
		private void CheckExtGStateResources( PdfCosDictionary rootDict, string scope, PdfAFormat format, string formatText )
		{
			if ( rootDict[PdfNames.TR] != null )
			{
				_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateTRKeyIsNotAllowed, scope + " Extended Graphic State Resource: /TR key is not allowed in an extended graphic state in a " + formatText + " document." ) );
			}

			var transfer = rootDict.GetKeyValueAsString( "/TR2", "/Default" );

			if ( transfer != "/Default" )
			{
				_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateTR2KeyIsNotAllowed, scope + " Extended Graphic State Resource: /TR2 key with a value other than \"Default\" is not allowed in an extended graphic state in a " + formatText + " document." ) );
			}

			var intent = rootDict.GetKeyValueAsString( "/RI", "/RelativeColorimetric" );

			if ( intent != "/RelativeColorimetric" &&
				 intent != "/AbsoluteColorimetric" &&
				 intent != "/Perceptual" &&
				 intent != "/Saturation" )
			{
				_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateRenderingIntentIsNotAllowed, scope + " Extended Graphic State Resource: Rendering intent \"" + intent + "\" is not allowed in an extended graphic state in a " + formatText + " document." ) );
			}

			// PDF/A-1b adds these rules: no soft mask, a blend mode of /Normal or /Compatible, and
			// stroke and fill alpha of exactly 1.0. /ca 0.5, for example, fails, while missing
			// keys take passing defaults.
			if ( format == PdfAFormat.PdfA1b )
			{
				var hasSMask = rootDict.GetKeyValueAsString( "/SMask", "/None" );

				if ( hasSMask != "/None" )
				{
					_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateSoftMaskIsNotAllowed, scope + " Extended Graphic State Resource: Softmask is not allowed in an extended graphic state in a " + formatText + " document." ) );
				}

				var blend = rootDict.GetKeyValueAsString( "/BM", "/Normal" );

				if ( blend != "/Normal" && blend != "/Compatible" )
				{
					_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateBlendModeIsNotAllowed, scope + " Extended Graphic State Resource: Blend mode \"" + blend + "\" is not allowed in an extended graphic state in a " + formatText + " document." ) );
				}

				var strokeAlpha = rootDict.GetKeyValueAsNumber( "/CA", 1.0 );
				var fillAlpha = rootDict.GetKeyValueAsNumber( "/ca", 1.0 );

				if ( strokeAlpha < 1.0 || strokeAlpha > 1.0 )
				{
					_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, scope + " Extended Graphic State Resource: Stroke alpha with a value less than 1 is not allowed in an extended graphic state in a " + formatText + " document." ) );
				}

				if ( fillAlpha < 1.0 || fillAlpha > 1.0 )
				{
					_exceptions.Add( new PdfAException( PdfAError.ExtendedGraphicStateAlphaChannelIsNotAllowed, scope + " Extended Graphic State Resource: Fill alpha with a value less than 1 is not allowed in an extended graphic state in a " + formatText + " document." ) );
				}
			}
		}

		/// <summary>
		/// Only entries that are arrays are examined, and only /Separation and /DeviceN whose
		/// alternate space is the name /DeviceRGB or /DeviceCMYK set a flag. The flags cover one
		/// resource dictionary, so a mix of RGB and CMYK is detected only within that dictionary.
		/// </summary>
		private void TestColorSpaceResources( PdfCosDictionary rootDict, string scope, string format )
		{
			var usedRgb = false;
			var usedCMYK = false;
			var iccTransformed = false;
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var array = rootDict.GetKeyValueAsArray( key, null );

				if ( array == null )
				{
					continue;
				}

				// Both layouts keep the alternate space at index 2: [/Separation name alt tint]
				// and [/DeviceN names alt tint].
				var firstValue = array[0] as PdfCosName;

				if ( firstValue != null )
				{
					if ( firstValue.Value == "/Separation" )
					{
						var cs = array[2] as PdfCosName;

						if ( cs != null )
						{
							if ( cs.Value == "/DeviceRGB" )
							{
								usedRgb = true;
							}

							if ( cs.Value == "/DeviceCMYK" )
							{
								usedCMYK = true;
							}
						}
					}

					if ( firstValue.Value == "/DeviceN" )
					{
						var cs = array[2] as PdfCosName;

						if ( cs != null )
						{
							if ( cs.Value == "/DeviceRGB" )
							{
								usedRgb = true;
							}

							if ( cs.Value == "/DeviceCMYK" )
							{
								usedCMYK = true;
							}
						}
					}
				}
			}

			// A mix is reported once per dictionary, and the profile rules below can add further
			// failures. A Separation with a /DeviceCMYK alternate in a document with only an RGB
			// profile, for example, gives a CMYK mismatch.
			if ( usedRgb )
			{
				if ( usedCMYK )
				{
					_exceptions.Add( new PdfAException( PdfAError.RgbCmykMixIsNotAllowed, scope + " ColorSpace Resource: RGB and CMYK colors cannot be used in the same time in a " + format + " document." ) );
				}
			}

			if ( iccTransformed || usedRgb )
			{
				if ( !_documentOutputProfileRGB )
				{
					_exceptions.Add( new PdfAException( PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, scope + " ColorSpace Resource: ColorSpace uses RGB colors but the document Output Profile is not set to RGB." ) );
				}
			}

			if ( iccTransformed || usedCMYK )
			{
				if ( !_documentOutputProfileCMYK )
				{
					_exceptions.Add( new PdfAException( PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, scope + " ColorSpace Resource: ColorSpace uses CMYK colors but the document Output Profile is not set to CMYK." ) );
				}
			}
		}

		/// <summary>
		/// A tiling pattern (type 1, also the default when /PatternType is missing) recurses into
		/// its /Resources. A shading pattern (type 2) checks its own /ExtGState and /Shading
		/// dictionaries directly, and other pattern types are not checked.
		/// </summary>
		private void TestPatternResources( PdfCosDictionary rootDict, string scope, PdfAFormat format, string formatText )
		{
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var patType = PdfNames.GetMatchingName( key );

				var targetPattern = rootDict[patType] as PdfCosDictionary;
				var patternType = targetPattern.GetKeyValueAsInteger( "/PatternType", 1 );

				if ( patternType == 1 )
				{
					var targetTilePattern = targetPattern[PdfNames.Resources] as PdfCosDictionary;

					if ( targetTilePattern == null )
					{
						continue;
					}

					// The scope text has the form "Page 0 /P1 Pattern Resource", so failures
					// inside the tile name the pattern.
					CheckResources( targetTilePattern, scope + " " + key + " Pattern Resource", format, formatText );
				}
				else if ( patternType == 2 )
				{
					// A pattern's /ExtGState is a single graphics state, so it goes straight to
					// CheckExtGStateResources rather than through the per-name loop.
					var extGState = targetPattern[PdfNames.ExtGState] as PdfCosDictionary;

					if ( extGState != null )
					{
						CheckExtGStateResources( extGState, scope + " " + key, format, formatText );
					}

					var shading = targetPattern[PdfNames.Shading] as PdfCosDictionary;

					if ( shading != null )
					{
						CheckShadingResources( shading, scope + " " + key );
					}
				}
			}
		}

		/// <summary>
		/// Each shading is checked under the scope plus its resource name.
		/// </summary>
		private void TestShadingResources( PdfCosDictionary rootDict, string scope )
		{
			var keys = rootDict.Keys;

			foreach ( var key in keys )
			{
				var targetShading = rootDict[key] as PdfCosDictionary;

				CheckShadingResources( targetShading, scope + " " + key );
			}
		}

		/// <summary>
		/// Only a /ColorSpace given as one of the device names is tested; any other value matches
		/// none of the rules below. /DeviceRGB needs the RGB profile and /DeviceCMYK needs the CMYK
		/// one. With only a CMYK profile, /DeviceGray skips the first rule and passes the second.
		/// </summary>
		private void CheckShadingResources( PdfCosDictionary rootDict, string scope )
		{
			var colorSpace = rootDict.GetKeyValueAsString( "/ColorSpace", "" );

			// /DeviceGray passes when either profile flag is set. When neither is set it is
			// reported once under each of the rules below.
			if ( colorSpace == "/DeviceRGB" || ( colorSpace == "/DeviceGray" && !_documentOutputProfileCMYK ) )
			{
				if ( !_documentOutputProfileRGB )
				{
					_exceptions.Add( new PdfAException( PdfAError.RgbOutputProfileDoesNotMatchDocumentContent, scope + " Shading Resource: Shading content uses RGB colors but the document Output Profile is not set to RGB." ) );
				}
			}

			if ( colorSpace == "/DeviceCMYK" || ( colorSpace == "/DeviceGray" && !_documentOutputProfileRGB ) )
			{
				if ( !_documentOutputProfileCMYK )
				{
					_exceptions.Add( new PdfAException( PdfAError.CmykOutputProfileDoesNotMatchDocumentContent, scope + " Shading Resource: Shading content uses CMYK colors but the document Output Profile is not set to CMYK." ) );
				}
			}
		}

		/// <summary>
		/// This list is shared by the document open action and annotation actions. Any other type
		/// passes, including /GoTo, /URI and the empty string returned for a missing /S.
		/// </summary>
		private bool IsActionNotAllowed( string subtype )
		{
			return subtype == "/Launch" || subtype == "/Sound" || subtype == "/Movie" || subtype == "/ResetForm" || subtype == "/ImportData" || subtype == "/JavaScript";
		}
	}
}

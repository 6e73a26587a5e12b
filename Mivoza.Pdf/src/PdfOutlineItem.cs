/*
 * Wraps one outline entry's COS dictionary and exposes its keys as typed properties that read and
 * write the dictionary on each call. The exceptions are the parent, action and destination, which
 * are held in fields and written through to the dictionary. Each item owns a child collection, and
 * that collection maintains the sibling links. The action and destination are kept mutually
 * exclusive: assigning either one clears the other in both the field and the dictionary. Expansion
 * state is encoded in the sign of /Count.
 */
using System;

using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf
{
    /// <summary>
	/// Represents outline item(entry) in the <see cref="PdfOutlineItemCollection"/>.
    /// </summary>
	public class PdfOutlineItem
	{
        /// <summary>
        /// Backing store for every key-based property; the getters read it on each call, so edits
        /// made through CosDictionary show up in Title, Color, VisualStyle and Expanded.
        /// </summary>
        private PdfCosDictionary dictionary;
        private PdfOutlineItem parent;
        private PdfOutlineItemCollection items;
        /// <summary>
        /// Parsed from /A or /Dest at construction and afterwards kept in step with those keys by
        /// the Action and Destination setters.
        /// </summary>
        private PdfAction action;
        private PdfDestination destination;

        /// <summary>
        /// Represents outline item(entry) in the <see cref="PdfOutlineItemCollection"/>.
        /// </summary>
        public PdfOutlineItem()
            : this(new PdfCosDictionaryContainer())
        {
            // Runs after the chained constructor has stored the new dictionary, so a fresh item
            // starts with /Count 0, which Expanded reads as expanded.
            this.dictionary[PdfNames.Count] = new PdfCosNumber(0);
        }

        /// <summary>
        /// Wraps an existing dictionary; the child collection starts empty and is not filled from
        /// the dictionary's child links by this constructor.
        /// </summary>
        internal PdfOutlineItem(PdfCosDictionary dictionary)
        {
            this.items = new PdfOutlineItemCollection(this);

            this.dictionary = dictionary;

            if (dictionary[PdfNames.A] != null)
            {
                // The as cast means a /A entry that is not a dictionary reaches CreateAction as
                // null.
                action = PdfAction.CreateAction(dictionary[PdfNames.A] as PdfCosDictionary);
            }

            if (dictionary[PdfNames.Dest] != null)
            {
                PdfCosArray array = dictionary[PdfNames.Dest] as PdfCosArray;
                if (array != null)
                {
                    // An explicit destination array is classified by its first element: a number
                    // means a page index, anything else a direct page destination.
                    if (array[0] is PdfCosNumber)
                    {
                        destination = new PdfPageNumberDestination(array);
                    }
                    else
                    {
                        destination = new PdfPageDirectDestination(array);
                    }
                }
                else
                {
                    // Named destinations may be stored as a string or as a name; both end up as a
                    // PdfNamedDestination holding a string, and any other kind of /Dest leaves
                    // destination null.
                    PdfCosString str = dictionary[PdfNames.Dest] as PdfCosString;
                    if (str != null)
                    {
                        destination = new PdfNamedDestination();
                        (destination as PdfNamedDestination).NameObj = str;
                    }
                    else
                    {
                        PdfCosName name = dictionary[PdfNames.Dest] as PdfCosName;
                        if (name != null)
                        {
                            destination = new PdfNamedDestination();
                            (destination as PdfNamedDestination).NameObj = new PdfCosString(name.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used by the collection to link siblings and to point children's /Parent at this
        /// dictionary.
        /// </summary>
        internal PdfCosDictionary OutlineDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        /// <summary>
        /// This property represents the cos dictionary for the underlying document object.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
        }

        /// <summary>
        /// This property represents the text that is displayed on the screen. 
        /// </summary>
        public string Title
        {
            get
            {
                // Returns null when /Title is absent.
                return dictionary.GetKeyValueAsString("/Title", null);
            }
            set
            {
                if (value == null)
                {
                    dictionary[PdfNames.Title] = null;
                }
                else
                {
                    dictionary[PdfNames.Title] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Represents item parent.
        /// </summary>
        public PdfOutlineItem Parent
        {
            get
            {
                return parent;
            }
            internal set
            {
                // Writes /Parent only on an actual change, so assigning the same parent, including
                // null for top-level items, leaves the dictionary untouched; the collection relies
                // on this when it sets a top-level /Parent itself.
                if (value != parent)
                {
                    parent = value;

                    if (parent != null)
                    {
                        dictionary[PdfNames.Parent] = parent.OutlineDictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Parent] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Represents outline child items.
        /// </summary>
        public PdfOutlineItemCollection Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Represents the color that outline item displays as text.
        /// </summary>
        public PdfRgbColor Color
        {
            get
            {
                PdfCosArray array = dictionary[PdfNames.C] as PdfCosArray;

                // /C is used only when it holds exactly three components; a missing or differently
                // sized entry reads as black.
                if (array != null && array.Length == PdfConstants.IntegerThree)
                {
                    double[] components = array.ToDoubleArray();
                    // Each component is scaled to the byte range and rounded half up by adding 0.5
                    // before the truncating cast: a scaled 127.5 becomes 128.0 and casts to 128,
                    // while 127.4 becomes 127.9 and casts to 127.
                    return new PdfRgbColor((byte)(PdfConstants.IntegerByteMaxValue * components[0] + 0.5), (byte)(PdfConstants.IntegerByteMaxValue * components[1] + 0.5), (byte)(PdfConstants.IntegerByteMaxValue * components[2] + 0.5));
                }

                return new PdfRgbColor(0, 0, 0);
            }
            set
            {
                if (value != null)
                {
                    dictionary[PdfNames.C] = new PdfCosArray(value.Components);
                }
                else
                {
                    dictionary[PdfNames.C] = null;
                }
            }
        }

        /// <summary>
        /// Represents the style that outline item will use to display itself on the screen.
        /// </summary>
        public PdfOutlineItemVisualStyle VisualStyle
        {
            get
            {
                // An absent /F reads as 0, and values above 3 also fall back to 0; otherwise the
                // raw number is cast to the enum.
                int style = dictionary.GetKeyValueAsInteger("/F", PdfConstants.IntegerZero);

                if (style > 3)
                {
                    style = PdfConstants.IntegerZero;
                }

                return (PdfOutlineItemVisualStyle)style;
            }
            set
            {
                // Compares against the decoded current value, so setting the style it already
                // reads as, including 0 when /F is absent, writes nothing.
                if (value != VisualStyle)
                {
                    int style = (int)value;

                    // Out-of-range enum values are stored as 0 instead of being rejected.
                    if (style < PdfConstants.IntegerZero || style > PdfConstants.IntegerThree)
                    {
                        style = PdfConstants.IntegerZero;
                    }

                    dictionary[PdfNames.F] = new PdfCosNumber(style);
                }
            }
        }

        /// <summary>
        /// Represents <see cref="PdfAction"/> associated with the outline item.
        /// </summary>
        public PdfAction Action
        {
            get
            {
                return action;
            }
            set
            {
                if (action != value)
                {
                    action = value;

                    if (action == null)
                    {
                        dictionary[PdfNames.A] = null;
                    }
                    else
                    {
                        // Assigning an action drops /Dest and the cached destination; assigning
                        // null only clears /A.
                        dictionary[PdfNames.A] = action.CosAction;
                        dictionary[PdfNames.Dest] = null;
                        destination = null;
                    }
                }
            }
        }

        /// <summary>
        /// Represents <see cref="PdfDestination"/> for <see cref="PdfOutlineItem"/>.
        /// </summary>
        public PdfDestination Destination
        {
            get
            {
                return destination;
            }
            set
            {
                if (destination != value)
                {
                    destination = value;

                    if (destination == null)
                    {
                        dictionary[PdfNames.Dest] = null;
                    }
                    else
                    {
                        // Named destinations are stored by their name string, all others by their
                        // COS array.
                        PdfNamedDestination namedDestination = value as PdfNamedDestination;
                        if (namedDestination != null)
                        {
                            dictionary[PdfNames.Dest] = namedDestination.NameObj;
                        }
                        else
                        {
                            dictionary[PdfNames.Dest] = destination.CosArray;
                        }

                        // Mirrors the Action setter: a non-null destination removes /A and the
                        // cached action.
                        dictionary[PdfNames.A] = null;
                        action = null;
                    }
                }
            }
        }

		/// <summary>
		/// Determines whether outline item is expanded.
		/// </summary>
		public bool Expanded
		{
			get
			{
				// Zero or positive /Count is open, negative is closed.
				return this.RawCount >= PdfConstants.IntegerZero;
			}
			set
			{
				if (value != Expanded)
				{
					// Toggling negates /Count, e.g. 3 becomes -3; with /Count 0 the negation is
					// still 0, so the item keeps reading as expanded.
					this.RawCount = -this.RawCount;
				}
			}
		}

		internal int RawCount
		{
			get
			{
				// An absent /Count reads as 0.
				return dictionary.GetKeyValueAsInteger("/Count", PdfConstants.IntegerZero);
			}
			set
			{
				// Skips the write when the value is unchanged, so toggling an item whose /Count is
				// absent never adds the key.
				if (value != this.RawCount)
				{
					dictionary[PdfNames.Count] = new PdfCosNumber(value);
				}
			}
		}

        /// <summary>
        /// Get human-readable string representation of outline tiem.
        /// </summary>
        /// <returns><see cref="System.String"/> containing human-readable string representation of outline tiem.</returns>
        public override string ToString()
        {
            // Returns null when the item has no /Title.
            return this.Title;
        }
    }
}

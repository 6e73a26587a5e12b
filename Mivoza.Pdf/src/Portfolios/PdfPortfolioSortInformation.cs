/*
 * Wraps a collection sort dictionary, either a new one typed as CollectionSort or one passed in
 * from a loaded document, and exposes its A and S entries as .NET arrays. The getters accept both
 * the single-value form and the array form of each entry and return them as arrays. The setters
 * always store arrays. Every change is written straight into the wrapped dictionary, which
 * CosDictionary hands out for publishing.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Portfolios;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents a sort information object
    /// </summary>
    public class PdfPortfolioSortInformation
    {
        /// <summary>
        /// The internal constructor stores the caller's dictionary itself, so edits made through
        /// this object show up wherever that dictionary is referenced.
        /// </summary>
        private PdfCosDictionary sortDictionary;

        /// <summary>
        /// Initializes a new instances of PdfPortfolioSortInformation class
        /// </summary>
        public PdfPortfolioSortInformation()
        {
            sortDictionary = new PdfCosDictionary();
            sortDictionary[PdfNames.Type] = PdfNames.CollectionSort;
        }

        internal PdfPortfolioSortInformation(PdfCosDictionary sortDictionary)
        {
            // No check of the dictionary's Type entry is made here.
            this.sortDictionary = sortDictionary;
        }

        /// <summary>
        /// Gets the sort dictionary for publishing
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return sortDictionary;
            }
        }

        /// <summary>
        /// Gets or sets an ascending array
        /// </summary>
        public bool[] Ascending
        {
            get
            {
                bool[] fileData = null;

                PdfCosArray ascendingArray = sortDictionary[PdfNames.A] as PdfCosArray;
                // A lone boolean is wrapped into a one-element array so that both stored forms go
                // through the same loop; for example, A = false yields { false }.
                if (ascendingArray == null)
                {
                    PdfCosBoolean subData = sortDictionary[PdfNames.A] as PdfCosBoolean;
                    if (subData != null)
                    {
                        ascendingArray = new PdfCosArray();
                        ascendingArray.Add(subData);
                    }
                }

                if (ascendingArray != null)
                {
                    fileData = new bool[ascendingArray.Length];
                    for (int i = 0; i < fileData.Length; i++)
                    {
                        PdfCosBoolean root = ascendingArray[i] as PdfCosBoolean;
                        if (root != null)
                        {
                            fileData[i] = root.Value;
                        }
                        else
                        {
                            // Array entries that are not booleans count as ascending.
                            fileData[i] = true;
                        }
                    }
                }

                // Null when A is absent or is neither a boolean nor an array.
                return fileData;
            }

            set
            {
                // A null or empty value sets A to null rather than storing an empty array.
                if (value == null || value.Length == 0)
                {
                    sortDictionary[PdfNames.A] = null;
                    return;
                }

                PdfCosArray ascendingArray = new PdfCosArray();
                for (int i = 0; i < value.Length; i++)
                {
                    ascendingArray.Add(new PdfCosBoolean(value[i]));
                }

                sortDictionary[PdfNames.A] = ascendingArray;
            }
        }

        /// <summary>
        /// Gets or sets an array of sort field names
        /// </summary>
        public string[] SortFields
        {
            get
            {
                string[] sortFields = null;

                PdfCosArray fields = sortDictionary[PdfNames.S] as PdfCosArray;
                // A single name is wrapped into a one-element array, the same as Ascending does
                // with a lone boolean.
                if (fields == null)
                {
                    PdfCosName name = sortDictionary[PdfNames.S] as PdfCosName;
                    if (name != null)
                    {
                        fields = new PdfCosArray();
                        fields.Add(name);
                    }
                }

                if (fields != null)
                {
                    sortFields = new string[fields.Length];
                    for (int i = 0; i < sortFields.Length; i++)
                    {
                        string fieldName = fields.GetElementAsString(i);
                        // The leading slash is removed before unescaping when the string form
                        // carries it; for example, "/Size" becomes "Size".
                        if (fieldName.StartsWith("/"))
                        {
                            fieldName = fieldName.Substring(1);
                        }
                        fieldName = PdfUtils.UnescapeName(fieldName);

                        sortFields[i] = fieldName;
                    }
                }

                return sortFields;
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    // Unlike Ascending, a null or empty value is rejected here instead of clearing
                    // S.
                    throw new ArgumentNullException("SortFields", "SortFields property cannot be null or empty.");
                }

                PdfCosArray fieldArray = new PdfCosArray();
                for (int i = 0; i < value.Length; i++)
                {
                    // Each field is escaped and given a leading slash, the reverse of the getter's
                    // stripping and unescaping.
                    string fieldName = "/" + PdfUtils.EscapeName(value[i]);
                    fieldArray.Add(new PdfCosName(fieldName));
                }

                sortDictionary[PdfNames.S] = fieldArray;
            }
        }
    }
}

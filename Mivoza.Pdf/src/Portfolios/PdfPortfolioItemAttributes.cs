/*
 * Wraps a collection item dictionary holding custom attribute values for one portfolio entry,
 * keyed by escaped PDF names. The indexer turns a plain key into a name with PdfUtils.EscapeName
 * and a leading slash, and Keys reverses that with PdfUtils.UnescapeName, so callers work with
 * plain keys throughout.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Portfolios
{
    public class PdfPortfolioItemAttributes
    {
        private PdfCosDictionary dictionary;

        public PdfPortfolioItemAttributes() 
        {
            dictionary = new PdfCosDictionary();
            // The CollectionItem type entry is the one key that Keys leaves out and that the
            // setter refuses to overwrite.
            dictionary[PdfNames.Type] = PdfNames.CollectionItem;
        }

        internal PdfPortfolioItemAttributes(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary Dictionary
        {
            get { return dictionary; }
        }

        public PdfCosObject this[string attributeKey]
        {
            get
            {
                if (string.IsNullOrEmpty(attributeKey))
                {
                    throw new ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                // Key passes through PdfUtils.EscapeName and gets a leading slash before
                // lookup.
                attributeKey = "/" + PdfUtils.EscapeName(attributeKey);
                return dictionary[attributeKey];
            }

            set
            {
                if (string.IsNullOrEmpty(attributeKey))
                {
                    throw new ArgumentNullException("attributeKey", "Attribute key cannot be null or empty.");
                }

                // The reserved check compares the raw key before escaping, so only exactly "Type"
                // is rejected; the getter has no such check and returns the type entry.
                if (attributeKey == "Type")
                {
                    throw new ArgumentException("'Type' is a reserved key, it cannot be used as an attribute key.", "attributeKey");
                }

                attributeKey = "/" + PdfUtils.EscapeName(attributeKey);
                // A null value removes the key instead of storing null, so the key then no longer
                // appears in Keys.
                if (value != null)
                {
                    dictionary[attributeKey] = value;
                }
                else
                {
                    dictionary.RemoveKey(attributeKey);
                }
            }
        }

        public string[] Keys
        {
            get
            {
                System.Collections.Generic.List<string> keysList = new System.Collections.Generic.List<string>();

                // The returned names follow the order of dictionary.Keys.
                string[] keys = dictionary.Keys;
                for (int cursor = 0; cursor < keys.Length; cursor++)
                {
                    // Type is left out, so only custom keys are listed; the others lose their
                    // leading slash and pass through PdfUtils.UnescapeName.
                    if (keys[cursor] != "/Type")
                    {
                        string dictionaryKey = PdfUtils.UnescapeName(keys[cursor].Substring(1));
                        keysList.Add(dictionaryKey);
                    }
                }

                return keysList.ToArray();
            }
        }
    }
}

/*
 * Holds one list entry as a display name and a value; a null name is stored as an empty string,
 * while a value must always be given.
 */
using System;

namespace Mivoza.Pdf.Forms
{
    public class PdfListItem
    {
        private string name;
        private string value;

        #region public PdfListItem (string name, string value)

        /// <summary>
        /// The constructor rejects only a null value, so an empty value can be stored here even
        /// though the Value setter refuses one.
        /// </summary>
        public PdfListItem (string name, string value)
        {
            if (value == null)
                throw new ArgumentNullException ("Value cannot be null.");

            this.name = name == null ? "" : name;
            this.value = value;
        }

        #endregion public PdfListItem (string name, string value)

        #region internal static PdfListItem Create (string name, string value)

        /// <summary>
        /// Forwards to the public constructor, so the same null handling applies.
        /// </summary>
        internal static PdfListItem Create (string name, string value)
        {
            return new PdfListItem (name, value);
        }

        #endregion internal static PdfListItem Create (string name, string value)

        #region public string Name

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value == null ? "" : value;
            }
        }

        #endregion public string Name

        #region public string Value

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Unlike the constructor, an empty string is refused here as well as null.
                if (String.IsNullOrEmpty (value))
                    throw new ArgumentNullException ("Value", "Value cannot be null or empty.");

                this.value = value;
            }
        }

        #endregion public string Value
    }
}

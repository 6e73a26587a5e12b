using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Uri action.
    /// </summary>
    public class PdfUriAction : PdfAction
    {
        /// <summary>
        /// Creates an instance of PdfUriAction.
        /// </summary>
        public PdfUriAction()
            : base()
        {
            CosAction[PdfNames.S] = PdfNames.URI;
        }

        /// <summary>
        /// Creates an instance of PdfUriAction.
        /// </summary>
        /// <param name="uri">The uri of action.</param>
        public PdfUriAction(string uri)
            : this()
        {
            // This chains to the parameterless constructor so that /S is already /URI before the
            // URI is written.
            this.URI = uri;
        }

        /// <summary>
        /// Creates an instance of PdfUriAction.
        /// </summary>
        internal PdfUriAction(PdfCosDictionary root)
            : base(root)
        {
        }

        /// <summary>
        /// Gets or sets uri of this action.
        /// </summary>
        public string URI
        {
            get
            {
                string result = "";
                // A missing or non-string /URI gives an empty string. When the string carries raw
                // bytes, they are decoded as UTF-8 rather than using Value.
                PdfCosString iAction = CosAction[PdfNames.URI] as PdfCosString;
                if (iAction != null)
                {
                    if (iAction.BinaryValue != null)
                    {
                        result = System.Text.Encoding.UTF8.GetString(iAction.BinaryValue, 0, iAction.BinaryValue.Length);
                    }
                    else
                    {
                        result = iAction.Value;
                    }
                }
                return result;
            }
            set
            {
                // Null is rejected, but an empty string is stored as given.
                if (value == null)
                {
                    throw new ArgumentNullException("URI");
                }

                CosAction[PdfNames.URI] = new PdfCosString(value);
            }
        }
    }
}

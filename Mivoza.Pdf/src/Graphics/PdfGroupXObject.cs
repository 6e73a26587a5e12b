/*
 * Wraps a PDF group dictionary. Create picks the wrapper class for an existing dictionary: one
 * whose /S entry is /Transparency becomes a PdfTransparencyGroup, and any other, including one
 * without /S, stays a plain group.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.Graphics
{
    public class PdfGroupXObject
    {
        protected PdfCosDictionary cosGroup;
        
        /// <summary>
        /// A new group starts as an empty dictionary that carries only /Type /Group; subclass
        /// constructors add their own keys after this runs.
        /// </summary>
        internal PdfGroupXObject()
        {
            cosGroup = new PdfCosDictionaryContainer();
            cosGroup[PdfNames.Type] = PdfNames.Group;
        }

        
        internal PdfGroupXObject(PdfCosDictionary dictionary)
        {
            cosGroup = dictionary;
        }

        
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosGroup;
            }
        }

        
        internal static PdfGroupXObject Create(PdfCosDictionary dictionary)
        {
			PdfGroupXObject groupXObject = null;
			
			if (dictionary.GetKeyValueAsString(PdfNames.S, "") == "/Transparency")
			{
				groupXObject = new PdfTransparencyGroup(dictionary);
			}
			else
			{
				groupXObject = new PdfGroupXObject(dictionary);
			}

			return groupXObject;
        }
    }
}

/*
 * Holds the fourteen standard stamp names as string constants and tests whether a given name is
 * one of them; the rubber stamp annotation uses that test to decide whether to regenerate its
 * appearance.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotationName
    {
        public const string Approved = "Approved";
        public const string AsIs = "AsIs";
        public const string Confidential = "Confidential";
        public const string Departmental = "Departmental";
        public const string Draft = "Draft";
        public const string Experimental = "Experimental";
        public const string Expired = "Expired";
        public const string Final = "Final";
        public const string ForComment = "ForComment";
        public const string ForPublicRelease = "ForPublicRelease";
        public const string NotApproved = "NotApproved";
        public const string NotForPublicRelease = "NotForPublicRelease";
        public const string Sold = "Sold";
        public const string TopSecret = "TopSecret";

        /// <summary>
        /// The private constructor prevents instances outside the class, leaving only the constants
        /// and the static check for callers.
        /// </summary>
        private PdfRubberStampAnnotationName()
        {
        }

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison, so "approved", " Draft" and null all
        /// return false; StampName escapes such names and does not redraw for them.
        /// </summary>
        internal static bool IsStandardName(string name)
        {
            return name == Approved     ||
                   name == AsIs         ||
                   name == Confidential ||
                   name == Departmental ||
                   name == Draft        ||
                   name == Experimental ||
                   name == Expired      ||
                   name == Final        ||
                   name == ForComment   ||
                   name == ForPublicRelease ||
                   name == NotApproved  ||
                   name == NotForPublicRelease ||
                   name == Sold         ||
                   name == TopSecret;
        }
    }
}

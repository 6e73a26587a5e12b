using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds a pane's root item, its settings object, key map and associated value; it writes
    /// nothing to any document.
    /// </summary>
    internal class TiffField
    {
        // root caption
        private TiffFieldTag tag;

        // rtl generator header for root caption
        private TiffFieldType fieldType;

        // character key map for root caption if any
        private uint value;

        // value associated with root caption
        private int count;

        internal TiffField()
		{
		}

        // gets and sets root caption for pane
        internal TiffFieldTag Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        // gets and sets rtl generator header for root caption of this pane
        internal TiffFieldType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        // gets and sets character key map for root item in this pane
        internal uint Value
        {
            get { return value; }
            set { this.value = value; }
        }
		
		// gets and sets value associated with root caption
        internal int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}

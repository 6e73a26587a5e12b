using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds a pane's root item, its settings object, key map and associated value; it writes
    /// nothing to any document.
    /// </summary>
    internal class PaneHelper
    {
        // root caption
        private OutlineSite rootCaption;

        // rtl generator header for root caption
        private IconManager generatorHeader;

        // character key map for root caption if any
        private uint keywordsMap;

        // value associated with root caption
        private int filterToken;

        internal PaneHelper()
		{
		}

        // gets and sets root caption for pane
        internal OutlineSite AttachOptions
        {
            get { return rootCaption; }
            set { rootCaption = value; }
        }

        // gets and sets rtl generator header for root caption of this pane
        internal IconManager UncheckNode
        {
            get { return generatorHeader; }
            set { generatorHeader = value; }
        }

        // gets and sets character key map for root item in this pane
        internal uint SearchPath
        {
            get { return keywordsMap; }
            set { keywordsMap = value; }
        }
		
		// gets and sets value associated with root caption
        internal int ListDeployment
        {
            get { return filterToken; }
            set { filterToken = value; }
        }
    }
}

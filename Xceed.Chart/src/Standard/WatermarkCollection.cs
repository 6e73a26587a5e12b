using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;

using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Standard
{
	/////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// A collection of watermarks.
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////////////	
    [ClassInterface(ClassInterfaceType.AutoDual)]
	[Serializable()]
	[Editor(typeof(WatermarkCollectionEditor), typeof(UITypeEditor))]
    public class WatermarkCollection : RebindableArrayList
    {
        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Constructor.
        /// </summary>
        ///////////////////////////////////////////////////////////////////////////////
        public WatermarkCollection()
            : base(typeof(Watermark))
		{
        }

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Renders all watermarks in the collection which AlwaysOnTop property is set
        /// to the specified value.
        /// </summary>
        /// <param name="device">A GraphicsDeviceBase object that specifies the device to
        /// use in the rendering.</param>		
        /// <param name="bTopOnly">(true) specifies that only the watermarks that will
        /// be drawn on top of the chart will be drawn; (false) specifies that only
        /// the watermarks that will be drawn behind the chart will be drawn.</param>
        ///////////////////////////////////////////////////////////////////////////////		
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(GraphicsDeviceBase device, bool bTopOnly)
        {
            // Watermarks are drawn in collection order, so later ones paint over earlier ones in
            // the same layer. An element that is not a Watermark throws InvalidCastException in
            // the foreach.
            foreach (Watermark w in this)
            {
                // The flag is matched exactly. False draws only the watermarks with AlwaysOnTop
                // false, not all of them, so both layers need one call each.
                if (bTopOnly == w.AlwaysOnTop)
                    w.Render(device);
            }
        }

        #region new
        /// <summary>
        /// Typed indexer that hides the base object indexer. Callers get a Watermark without
        /// casting.
        /// </summary>
        public Watermark this[int index]
        {
            get
            {
                return (Watermark)base[index];
            }
            set
            {
                base[index] = (Watermark)value;
            }
        }
        #endregion
    }
}

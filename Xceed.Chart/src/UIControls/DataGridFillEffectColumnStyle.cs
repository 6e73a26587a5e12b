using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Xceed.Chart.UIControls;

namespace Xceed.Chart.UIControls
{	
	///////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// An internal column style used to edit FillEffect objects in a DataGrid.
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////
	[ToolboxItem(false)]
	public class DataGridFillEffectColumnStyle : DataGridControlColumnStyleBase
	{
		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a new DataGridFillEffectColumnStyle.
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////
		public DataGridFillEffectColumnStyle()
		{
			// Edits made through the button are forwarded to the grid by EditedObjectChanged.
			m_Control = new Xceed.Chart.Standard.FillEffectButton();
			m_Control.Visible = false;

			((Xceed.Chart.Standard.FillEffectButton)m_Control).FillEffectChanged +=
				new EventHandler(EditedObjectChanged);
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// This method is called by the internal FillEffectButton when the fill effect has changed. 
		/// It tells the DataGrid that the object has been changed.
		/// </summary>
		/// <param name="sender">The button.</param>
		/// <param name="args">Event Args.</param>
		///////////////////////////////////////////////////////////////////////////////
		private void EditedObjectChanged(System.Object sender, EventArgs args)
		{			
			// Tell the DataGrid that the object in this column (the FillEffect object) has 
			// been changed.
			OnEditedObjectChanged(args);
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Called by the control to get the current value of the control. Needed
		/// for populating the corresponding grid with the new value.
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////
		public override Object GetControlObject()
		{
			// Returns the button's current fill effect. This is the clone handed over in
			// SetControlObject, not the grid's original object.
			return ((Xceed.Chart.Standard.FillEffectButton)m_Control).FillEffect;
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Called by the base object to populate the control with the current value.
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////
		public override void SetControlObject(Object obj)
		{
			// Clone the object before assigning it to the control so the control has
			// its own copy of the object.
			Xceed.Chart.Standard.FillEffect newStyle = (Xceed.Chart.Standard.FillEffect)
				((Xceed.Chart.Standard.FillEffect)obj).Clone();

			((Xceed.Chart.Standard.FillEffectButton)m_Control).FillEffect = newStyle;
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Called by the base object to paint the object in the specified bounds.
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////
		public override void PaintObject(Object obj, Rectangle bounds, Graphics g)
		{
			// call to OnPaint may occur before bounds have been computed.
			if ((bounds.Width <= 0) || (bounds.Height <= 0))
				return;

			// We want to paint an "object" at the specified bounds.

			// Cast the fill effect value.
			Xceed.Chart.Standard.FillEffect current = (Xceed.Chart.Standard.FillEffect)obj;

			// Since painting an object directly is a pain, we'll use a Bitmap to paint the thing,
			// THEN render that image into the specified rect.
			Bitmap previewBitmap = 
				current.CreatePreviewBitmap(new Size(bounds.Size.Width, bounds.Size.Height));
			// The preview bitmap is created at the cell size, so it is drawn without scaling.
			g.DrawImage(previewBitmap, bounds);
			// A new bitmap is created and released on every paint of the cell.
			previewBitmap.Dispose();
		}
	}
}

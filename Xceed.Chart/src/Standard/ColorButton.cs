/*
 * An owner-drawn button that shows a color swatch and lets the user pick a color from a popup
 * window. A click opens the popup, or closes it if it is already showing. On opening, the popup is
 * seeded with the current color. A color chosen there is assigned back through the Color property,
 * which raises ColorChanged and repaints only when the value actually differs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using Xceed.Chart.UIControls;
using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Standard
{
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ColorButton : BaseOwnerDrawButton
    {
        public ColorButton()
        {
            // Transparent is the starting color until a caller or the popup sets one.
            m_Color = Color.FromKnownColor(KnownColor.Transparent);

            m_Window = new ColorPopupWindow();
            m_Window.ColorMode = ColorSelectMode.Default;
            m_Window.ColorChanged += new EventHandler(Window_ColorChanged);
            m_Window.WindowPopup += new EventHandler(Window_WindowPopup);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color Color
        {
            get { return m_Color; }
            set
            {
                // Assigning an equal color is ignored, so handlers that set the same value back
                // cause no further ColorChanged events.
                if (m_Color == value)
                    return;

                m_Color = value;
                OnColorChanged();
                Invalidate();
            }
        }

        // The color that has been currently selected.
        private Color m_Color;

        // A private window from which the end-user can select an appropriate color
        private ColorPopupWindow m_Window;

        public event EventHandler ColorChanged;

        // Overrides the OnPaint method to draw a ColorButton.
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // draw the background
            Rectangle rect = GetDrawRectangle();

            // fill the necessary interior area 
            SolidBrush backBrush = new SolidBrush(Color.FromArgb(255, m_Color));
            // The brush is built with alpha forced to 255, so a translucent color paints opaque;
            // Transparent, whose RGB is white, paints as white.
            g.FillRectangle(backBrush, rect);
            backBrush.Dispose();

            base.OnPaint(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A click on the button while the popup is open closes it instead of reopening it.
            if (m_Window.Visible)
            {
                m_Window.HidePopupWindow();
                return;
            }

            Rectangle rect = RectangleToScreen(ClientRectangle);
            // The popup gets the button's bounds in screen coordinates along with the button
            // itself.
            m_Window.ShowPopupWindow(rect, this);
        }

        protected void OnColorChanged()
        {
            if (ColorChanged != null)
                ColorChanged(this, new EventArgs());
        }

        private void Window_ColorChanged(Object sender, EventArgs e)
        {
            // Going through the property means the equality check, the ColorChanged event and the
            // repaint all apply to popup picks.
            Color = m_Window.Color;
        }

        private void Window_WindowPopup(object sender, EventArgs e)
        {
            // The popup is reseeded on every opening, so it reflects color changes made in code
            // since it was last shown.
            m_Window.InitColor(m_Color);
        }
    }
}

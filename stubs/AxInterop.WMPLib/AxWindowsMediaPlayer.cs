// Stand-in for the Windows Media Player ActiveX control (AxWMPLib/WMPLib interop). The player is
// a Windows component; this control keeps the URL it is given, shows it, and plays nothing.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0, wmppsStopped = 1
    }
}

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class AxWindowsMediaPlayer : Control
    {
        private string _url = string.Empty;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public AxWindowsMediaPlayer()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        public string URL
        {
            get { return _url; }
            set { _url = value ?? string.Empty; Text = _url; Invalidate(); }
        }

        public bool enableContextMenu { get; set; } = true;
        public bool fullScreen { get; set; }

        /// <summary>Releases the media; the player goes back to the undefined state.</summary>
        public void close()
        {
            _url = string.Empty;
            Text = string.Empty;
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)WMPLib.WMPPlayState.wmppsUndefined));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, _url, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}

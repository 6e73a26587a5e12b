/*
 * Wraps one external renderer process whose numeric ID also serves as its localhost port in the
 * connection URL. Start launches the executable with the ID, password and server URL joined by
 * semicolons, and IsAlive, GetProcessID and GetMemoryUsage then query that process. The busy flag,
 * last processed size, render count and last render start time are only stored here for callers to
 * read and set. Kill stops the process on a background thread, first asking it to close when a
 * timeout is given and then forcing it.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;

namespace Xceed.Chart.Server.Service {
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class ChartRendererProcess  {
        protected bool                    m_bIsBusy;
        protected int                     m_nID;
        protected int                     m_nKillTimeout;
        protected Process                 m_Process;
        protected Size                   m_LastProcessedSize;
        protected int                     m_nRenderCount;
        protected DateTime                m_LastStartRenderTime;
        protected ChartRendererServiceManager m_Manager;

        public ChartRendererProcess( int nID, ChartRendererServiceManager manager ) {
            m_nID = nID;
            m_nRenderCount = 0;
            m_Manager = manager;
        }

        public int ID {
            get {
                return m_nID;
            }
        }

        public bool IsBusy {
            get {
                return m_bIsBusy;
            }
            set {
                m_bIsBusy = value;
            }
        }

        public Size LastProcessedSize {
            get {
                return m_LastProcessedSize;
            }
            set {
                m_LastProcessedSize = value;
            }
        }

        public int RenderCount {
            get {
                return m_nRenderCount;
            }
            set {
                m_nRenderCount = value;
            }
        }

        public DateTime LastStartRenderTime {
            get {
                return m_LastStartRenderTime;
            }
            set {
                m_LastStartRenderTime = value;
            }
        }

        public void Start( string sAppPath, string sPassword, string sServerConnectionURL ) {
            // For example, ID 8081, password p and URL u give the single argument string
            // "8081;p;u".
            m_Process = Process.Start( sAppPath, m_nID.ToString() + ";" + sPassword + ";" + sServerConnectionURL );
        }

        public bool IsAlive() {
            if ( m_Process == null )
                return false;
            return !m_Process.HasExited;
        }

        public int GetProcessID() {
            return m_Process.Id;
        }

        public long GetMemoryUsage() {
            // Refresh discards cached process counters so the four summed sizes reflect current
            // values rather than an earlier read.
            m_Process.Refresh();

            return m_Process.NonpagedSystemMemorySize64 +
                m_Process.PagedMemorySize64 +
                m_Process.PagedSystemMemorySize64 +
                m_Process.PrivateMemorySize64;
        }

        public void Kill( int nTimeOut ) {
            if ( !IsAlive() )
                return;

            m_nKillTimeout = nTimeOut;
            // The wait and kill run on a new thread so Kill returns at once; the timeout reaches
            // that thread through the field set just above.
            Thread t = new Thread( new ThreadStart( OnKillThread ) );
            t.Start();
        }

        public string GetConnectionURL() {
            return "http://localhost:" + m_nID.ToString() + "/" + "ChartRendererManagerRC";
        }

        protected void OnKillThread() {
            lock( this ) {
                try {
                    // A zero timeout skips the close request and the wait and goes straight to the
                    // forced kill.
                    if ( m_nKillTimeout != 0 ) {
                        m_Process.CloseMainWindow();
                        Thread.Sleep( m_nKillTimeout );
                    }

                    if ( IsAlive() ) {
                        m_Process.Kill();
                    }
                }
                catch ( Exception ) { }

                // Clearing the reference makes IsAlive return false afterwards, even when closing
                // or killing threw.
                m_Process = null;
            }
        }
    }
}
